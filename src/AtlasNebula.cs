/*
 * Runs a GPU benchmark by drawing a full-window quad through an OpenGL fragment shader that
 * ray-marches a noise-based nebula. GL resolves the shader entry points at run time through
 * wglGetProcAddress, which only works once a context is current, so GpuWindow must create and bind
 * the context before GL.Load and build the program after that. When the form is shown, rendering
 * starts from Application.Idle and continues while no window message is pending. After a 3 s
 * warm-up it counts frames for 17 s, scales the rate to a 1280×720 frame, stores it in Result and
 * closes; stress mode keeps rendering until cancelled or closed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AtlasNebula
{
    // ===== Atlas Nebula (GPU) — OpenGL fragment-shader volumetric nebula ==========
    // This benchmark targets the display GPU through a WGL/OpenGL render loop. The
    // host below uses only the Win32 OpenGL API.

    internal static class GL
    {
        /// <summary>
        /// Mirrors the Win32 pixel format descriptor field for field, so the sequential layout and
        /// member order must not change or ChoosePixelFormat will read the wrong bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PIXELFORMATDESCRIPTOR
        {
            public ushort nSize, nVersion; public uint dwFlags;
            public byte iPixelType, cColorBits, cRedBits, cRedShift, cGreenBits, cGreenShift,
                cBlueBits, cBlueShift, cAlphaBits, cAlphaShift, cAccumBits, cAccumRedBits,
                cAccumGreenBits, cAccumBlueBits, cAccumAlphaBits, cDepthBits, cStencilBits,
                cAuxBuffers, iLayerType, bReserved; public uint dwLayerMask, dwVisibleMask, dwDamageMask;
        }

        [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("gdi32.dll")] public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR pfd);
        [DllImport("gdi32.dll")] public static extern bool SetPixelFormat(IntPtr hdc, int format, ref PIXELFORMATDESCRIPTOR pfd);
        [DllImport("gdi32.dll")] public static extern bool SwapBuffers(IntPtr hdc);
        [DllImport("opengl32.dll")] public static extern IntPtr wglCreateContext(IntPtr hdc);
        [DllImport("opengl32.dll")] public static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hrc);
        [DllImport("opengl32.dll")] public static extern bool wglDeleteContext(IntPtr hrc);
        [DllImport("opengl32.dll")] public static extern IntPtr wglGetProcAddress(string name);
        [DllImport("opengl32.dll")] public static extern IntPtr glGetString(uint name);
        [DllImport("opengl32.dll")] public static extern void glViewport(int x, int y, int w, int h);
        [DllImport("opengl32.dll")] public static extern void glBegin(uint mode);
        [DllImport("opengl32.dll")] public static extern void glEnd();
        [DllImport("opengl32.dll")] public static extern void glVertex2f(float x, float y);
        [DllImport("opengl32.dll")] public static extern void glFinish();

        public const uint QUADS = 7;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate uint dCreateShader(uint type);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dShaderSource(uint sh, int count, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] src, IntPtr len);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dCompileShader(uint sh);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dGetShaderiv(uint sh, uint pname, out int v);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate uint dCreateProgram();
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dAttachShader(uint p, uint sh);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dLinkProgram(uint p);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dGetProgramiv(uint p, uint pname, out int v);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dUseProgram(uint p);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate int dGetUniformLocation(uint p, [MarshalAs(UnmanagedType.LPStr)] string name);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dUniform1f(int loc, float v);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate void dUniform2f(int loc, float a, float b);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)] private delegate bool dSwapInterval(int i);

        private static dCreateShader createShader; private static dShaderSource shaderSource; private static dCompileShader compileShader; private static dGetShaderiv getShaderiv;
        private static dCreateProgram createProgram; private static dAttachShader attachShader; private static dLinkProgram linkProgram; private static dGetProgramiv getProgramiv; private static dUseProgram useProgram;
        private static dGetUniformLocation getUniformLocation; private static dUniform1f uniform1f; private static dUniform2f uniform2f; private static dSwapInterval swapInterval;

        /// <summary>
        /// Resolves one extension entry point and wraps it in a delegate of type T; a null result
        /// means the name was not found, and Load decides which missing entries are fatal.
        /// </summary>
        private static T F<T>(string name) where T : class
        {
            IntPtr p = wglGetProcAddress(name);
            long v = p.ToInt64();
            // wglGetProcAddress can return small values or -1 instead of zero on failure, so all
            // of these are treated as not found rather than turned into a delegate that would
            // crash when called.
            if (v == 0 || v == 1 || v == 2 || v == 3 || v == -1) return null;
            return Marshal.GetDelegateForFunctionPointer(p, typeof(T)) as T;
        }

        /// <summary>
        /// Must run with a context current on this thread. It returns true only if all ten entries
        /// the render path always calls were found. getShaderiv, getProgramiv and the swap-interval
        /// entry may be missing; the code that uses them checks for null.
        /// </summary>
        public static bool Load()
        {
            createShader = F<dCreateShader>("glCreateShader");
            shaderSource = F<dShaderSource>("glShaderSource");
            compileShader = F<dCompileShader>("glCompileShader");
            getShaderiv = F<dGetShaderiv>("glGetShaderiv");
            createProgram = F<dCreateProgram>("glCreateProgram");
            attachShader = F<dAttachShader>("glAttachShader");
            linkProgram = F<dLinkProgram>("glLinkProgram");
            getProgramiv = F<dGetProgramiv>("glGetProgramiv");
            useProgram = F<dUseProgram>("glUseProgram");
            getUniformLocation = F<dGetUniformLocation>("glGetUniformLocation");
            uniform1f = F<dUniform1f>("glUniform1f");
            uniform2f = F<dUniform2f>("glUniform2f");
            swapInterval = F<dSwapInterval>("wglSwapIntervalEXT");
            return createShader != null && shaderSource != null && compileShader != null && createProgram != null
                && attachShader != null && linkProgram != null && useProgram != null && getUniformLocation != null && uniform1f != null && uniform2f != null;
        }

        /// <summary>
        /// With no swap-interval extension, or if the call throws, the frame rate stays whatever
        /// the driver imposes.
        /// </summary>
        public static void SwapInterval(int i) { if (swapInterval != null) { try { swapInterval(i); } catch { } } }

        /// <summary>
        /// Builds a program from a single fragment shader with no vertex shader, and returns 0 as
        /// the failure value for a failed compile or link. If the status queries were not loaded,
        /// ok keeps its start value of 1 and both steps count as successful.
        /// </summary>
        public static uint BuildProgram(string fragment)
        {
            uint sh = createShader(0x8B30);
            shaderSource(sh, 1, new string[] { fragment }, IntPtr.Zero);
            compileShader(sh);
            int ok = 1;
            if (getShaderiv != null) getShaderiv(sh, 0x8B81, out ok);
            if (ok == 0) return 0;
            uint p = createProgram();
            attachShader(p, sh);
            linkProgram(p);
            if (getProgramiv != null) { getProgramiv(p, 0x8B82, out ok); if (ok == 0) return 0; }
            return p;
        }

        public static void UseProgram(uint p) { useProgram(p); }
        public static int GetUniformLocation(uint p, string n) { return getUniformLocation(p, n); }
        /// <summary>
        /// A location of -1 means the program has no such uniform, so the upload is skipped rather
        /// than sent to the driver.
        /// </summary>
        public static void Uniform1f(int l, float v) { if (l >= 0) uniform1f(l, v); }
        public static void Uniform2f(int l, float a, float b) { if (l >= 0) uniform2f(l, a, b); }
    }

    internal sealed class GpuWindow : Form
    {
        /// <summary>
        /// Progress, Fps and the title update run at most every half second from the render loop on
        /// the UI thread; Cancel is polled before each frame.
        /// </summary>
        public Action<double> Progress;
        public Action<double> Fps;        // reports the live measured frame rate
        public Func<bool> Cancel;
        private readonly bool stress;
        /// <summary>
        /// Filled in while the window runs: Renderer from the context, Fps when a benchmark
        /// finishes, and Error with "nogl", "shader" or "closed" when no score is produced.
        /// </summary>
        public GpuResult Result = new GpuResult();

        // Keep the nvapi loader referenced for the whole process lifetime, so the
        // driver can keep initialising asynchronously without the DLL unloading.
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)] private static extern IntPtr LoadLibrary(string name);

        private IntPtr hdc, hrc;
        private uint program;
        /// <summary>
        /// Start at -1 so the Uniform wrappers skip uploads until InitGl has looked up the real
        /// locations.
        /// </summary>
        private int uT = -1, uRes = -1;
        private readonly Stopwatch clock = new Stopwatch();
        private long frames;
        private double lastTitle;

        // Fixed-time measurement: render until a fixed wall time has elapsed and score
        // the frames actually rendered in that window. The first seconds run uncounted
        // so shader compilation costs nothing.
        private const double Warmup = 3.0, Measure = 17.0;
        /// <summary>
        /// -1 means the measured span has not opened yet; RenderFrame uses the sign of this value
        /// to choose its branch.
        /// </summary>
        private double measureStart = -1;
        private long measureFrames;

        public GpuWindow(bool stress)
        {
            this.stress = stress;
            Text = Loc.T("app_name");
            BackColor = Color.Black;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // Size the window to fit the primary screen, prefer 1280×720, then keep it
            // on-screen.
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Example: a 1366×728 working area gives min(1280, 1326) = 1280 by min(720, 648) = 648
            // client pixels.
            int w = Math.Min(1280, wa.Width - 40), h = Math.Min(720, wa.Height - 80);
            ClientSize = new Size(w, h);
            KeyPreview = true;
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
            // Opaque painting with all painting in WM_PAINT stops WinForms from clearing the
            // background, which would flicker over the OpenGL output.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
        }

        // CS_OWNDC: a private device context for this window, so the pixel format set
        // during context creation belongs to this window alone.
        protected override CreateParams CreateParams
        {
            get { var cp = base.CreateParams; cp.ClassStyle |= 0x20 /*CS_OWNDC*/; return cp; }
        }

        // Esc is the advertised hard-stop.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape) Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                LoadLibrary(Environment.Is64BitProcess ? "nvapi64.dll" : "nvapi.dll");
            }
            catch { }
            // Keeps the more specific "shader" error InitGl may have set, and closes before any
            // idle handler is attached.
            if (!InitGl() ) { if (Result.Error == null) Result.Error = "nogl"; Close(); return; }
            clock.Start();
            Application.Idle += OnIdle;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Application.Idle -= OnIdle;
            // A benchmark run closed before it scored, for example by Esc, is reported as
            // "closed"; stress runs never set an error here.
            if (!stress && Result.Fps <= 0 && Result.Error == null) Result.Error = "closed";
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unbinds the context before deleting it; any failure during teardown is ignored so
            // the form can still close.
            try { if (hrc != IntPtr.Zero) { GL.wglMakeCurrent(IntPtr.Zero, IntPtr.Zero); GL.wglDeleteContext(hrc); } } catch { }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// PeekMessage with a remove flag of 0 only checks the queue, so frames render back to back
        /// while the queue is empty. Once a message arrives the handler returns, WinForms processes
        /// the message, and the next Idle event resumes rendering.
        /// </summary>
        private void OnIdle(object s, EventArgs e)
        {
            while (!IsDisposed && !GpuWindow.PeekMessage(out NativeMessage m, IntPtr.Zero, 0, 0, 0))
            {
                if (Cancel != null && Cancel()) { Close(); return; }
                RenderFrame();
                // Close inside RenderFrame disposes the form, so the loop must stop here before it
                // draws into a released context.
                if (IsDisposed) return;
            }
        }

        private void RenderFrame()
        {
            double time = clock.Elapsed.TotalSeconds;
            GL.glViewport(0, 0, ClientSize.Width, ClientSize.Height);
            // Time is the clock since rendering began, warm-up included, so the animation does not
            // jump when measurement starts.
            GL.Uniform1f(uT, (float)time);
            GL.Uniform2f(uRes, ClientSize.Width, ClientSize.Height);
            GL.glBegin(GL.QUADS);
            GL.glVertex2f(-1, -1); GL.glVertex2f(1, -1); GL.glVertex2f(1, 1); GL.glVertex2f(-1, 1);
            GL.glEnd();
            GL.SwapBuffers(hdc);
            // Counts every frame, warm-up included; this total only feeds the live reading before
            // the measured span opens.
            frames++;

            // Open the measurement window once warm-up is done, flushing first so queued
            // work does not bleed into the timed span — but flush ONLY once, at window
            // open. A per-frame glFinish would stop the driver overlapping frames, so it
            // would measure a stop-and-go loop instead of peak sustained throughput.
            if (time >= Warmup && measureStart < 0) { GL.glFinish(); measureStart = clock.Elapsed.TotalSeconds; measureFrames = 0; }
            else if (measureStart >= 0) measureFrames++;

            // Zero until the span opens; the final check compares this value against Measure.
            double within = measureStart >= 0 ? clock.Elapsed.TotalSeconds - measureStart : 0;
            if (time - lastTitle > 0.5)
            {
                lastTitle = time;
                // Live reading: the measured window once it has opened, else a running
                // average over the whole run. Either way it is frames actually rendered.
                double liveFps = within > 0.3 ? measureFrames / within : frames / Math.Max(0.001, time);
                string ts = TimeSpan.FromSeconds(time).ToString(@"mm\:ss");
                Text = stress ? Loc.T("gpu_stress_title", Fmt0(liveFps), ts)
                              : Loc.T("gpu_title", Fmt0(liveFps));
                if (Fps != null) Fps(liveFps);
                // The bar fills as the benchmark finishes. In stress mode it stays full after that.
                if (Progress != null) Progress(Math.Min(1.0, time / (Warmup + Measure)));
            }

            // The final flush waits for every queued frame to finish, and the elapsed time is
            // re-read afterwards so that wait is part of the measured span.
            if (!stress && within >= Measure)
            {
                GL.glFinish();
                within = clock.Elapsed.TotalSeconds - measureStart;
                double fps = measureFrames / within;
                // Normalise to a 1280·720 = 921,600 pixel frame.
                Result.Fps = fps * ((double)ClientSize.Width * ClientSize.Height) / 921600.0;
                // Closing here raises OnFormClosing with Fps already positive, so no "closed"
                // error is recorded.
                Close();
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeMessage { public IntPtr hWnd; public uint msg; public IntPtr wParam; public IntPtr lParam; public uint time; public Point p; }
        /// <summary>
        /// Only used to peek at the queue; with a null window handle it sees any message for this
        /// thread.
        /// </summary>
        [DllImport("user32.dll")] private static extern bool PeekMessage(out NativeMessage m, IntPtr hWnd, uint min, uint max, uint remove);

        // The live title shows one decimal below 100 and whole numbers above.
        private static string Fmt0(double v) { return Loc.Num(v, v < 100 ? "0.0" : "0"); }

        /// <summary>
        /// Each step depends on the one before: pixel format, context, making it current, loading
        /// entry points, then building the program. Any failure or exception returns false, and
        /// only a failed shader build records its own error.
        /// </summary>
        private bool InitGl()
        {
            try
            {
                // The window class has its own device context, so this handle stays valid for
                // SwapBuffers for the life of the window.
                hdc = GL.GetDC(Handle);
                var pfd = new GL.PIXELFORMATDESCRIPTOR
                {
                    nSize = (ushort)Marshal.SizeOf(typeof(GL.PIXELFORMATDESCRIPTOR)), nVersion = 1,
                    dwFlags = 0x4 | 0x20 | 0x1, iPixelType = 0, cColorBits = 32, cDepthBits = 0, iLayerType = 0
                };
                int fmt = GL.ChoosePixelFormat(hdc, ref pfd);
                if (fmt == 0 || !GL.SetPixelFormat(hdc, fmt, ref pfd)) return false;
                hrc = GL.wglCreateContext(hdc);
                if (hrc == IntPtr.Zero || !GL.wglMakeCurrent(hdc, hrc)) return false;
                // Read right after the context is made current, so a later failure still reports
                // which renderer was found.
                Result.Renderer = Marshal.PtrToStringAnsi(GL.glGetString(0x1F01 /*GL_RENDERER*/));
                if (!GL.Load()) return false;
                // Requests an interval of 0 so buffer swaps do not wait for the display and the
                // score is not capped by the refresh rate.
                GL.SwapInterval(0);
                program = GL.BuildProgram(Shader);
                if (program == 0) { Result.Error = "shader"; return false; }
                GL.UseProgram(program);
                uT = GL.GetUniformLocation(program, "t");
                uRes = GL.GetUniformLocation(program, "res");
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// For each pixel, a ray is marched through 44 samples of six-octave value noise. Each
        /// sample adds colour weighted by the transmittance T, then reduces T, and the march stops
        /// early once T falls below 0.02. The total is tone-mapped with 1 - exp, and sparse
        /// hash-based stars are added, dimmed by the T left after the march. Only t and res come
        /// from the host; the fixed 44-step loop keeps the cost per pixel roughly constant, which
        /// is what the pixel-count normalisation assumes.
        /// </summary>
        private const string Shader = @"#version 120
uniform float t; uniform vec2 res;
float hash(vec3 p){ p=fract(p*0.3183099+0.1); p*=17.0; return fract(p.x*p.y*p.z*(p.x+p.y+p.z)); }
float noise(vec3 x){ vec3 i=floor(x); vec3 f=fract(x); f=f*f*(3.0-2.0*f);
 return mix(mix(mix(hash(i),hash(i+vec3(1,0,0)),f.x),mix(hash(i+vec3(0,1,0)),hash(i+vec3(1,1,0)),f.x),f.y),
            mix(mix(hash(i+vec3(0,0,1)),hash(i+vec3(1,0,1)),f.x),mix(hash(i+vec3(0,1,1)),hash(i+vec3(1,1,1)),f.x),f.y),f.z); }
float fbm(vec3 p){ float v=0.0; float a=0.5; for(int i=0;i<6;i++){ v+=a*noise(p); p=p*2.03+vec3(1.7,9.2,3.1); a*=0.5; } return v; }
float fbm3(vec3 p){ float v=0.0; float a=0.5; for(int i=0;i<3;i++){ v+=a*noise(p); p=p*2.11; a*=0.5; } return v; }
void main(){
 vec2 uv=(gl_FragCoord.xy-0.5*res)/res.y;
 vec3 ro=vec3(0.0,0.0,t*0.5);
 vec3 rd=normalize(vec3(uv,1.3));
 float ca=cos(t*0.07); float sa=sin(t*0.07);
 rd.xy=mat2(ca,-sa,sa,ca)*rd.xy;
 vec3 col=vec3(0.0); float T=1.0;
 for(int i=0;i<44;i++){
  vec3 p=ro+rd*(0.3+float(i)*0.13);
  float d=fbm(p*0.8);
  float dens=smoothstep(0.55,0.92,d);
  dens*=dens;
  float k=fbm3(p*0.35+vec3(4.0,1.0,7.0));
  vec3 c=mix(vec3(0.20,0.85,0.95),vec3(1.00,0.30,0.70),smoothstep(0.30,0.52,k));
  c=mix(c,vec3(0.55,0.30,1.00),smoothstep(0.55,0.80,noise(p*0.25)));
  col+=T*dens*c*0.55;
  T*=1.0-dens*0.35;
  if(T<0.02) break;
 }
 col=1.0-exp(-col*1.4);
 float s=pow(hash(vec3(floor(gl_FragCoord.xy),3.0)),150.0)*T*2.2;
 float s2=pow(hash(vec3(floor(gl_FragCoord.xy*0.5),9.0)),200.0)*T*3.0;
 col+=vec3(s+s2)*vec3(0.9,0.95,1.0);
 col+=vec3(0.010,0.012,0.035);
 gl_FragColor=vec4(col,1.0);
}";
    }
}

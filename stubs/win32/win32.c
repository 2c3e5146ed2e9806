/*
 * Stand-in for the few Windows entry points that src/ imports, for Mono on Linux. One library,
 * installed as libkernel32.so, libuser32.so, libgdi32.so and libopengl32.so:
 *   kernel32  GetLogicalProcessorInformationEx (cores from the machine description's topology.txt),
 *             CreateFile + DeviceIoControl on \\.\PhysicalDriveN (the SMART / NVMe pages of
 *             drives/PhysicalDriveN.txt), LoadLibrary (nothing to load here)
 *   user32    GetDC, PeekMessage (a waiting message every 30 ms, so the window handles its input)
 *   gdi32     ChoosePixelFormat, SetPixelFormat, SwapBuffers
 *   opengl32  wgl*, with every gl* call handed to Mesa's off-screen renderer (OSMesa)
 * The machine description is the folder named by ATLAS_MACHINE, read anew at every call.
 */
#include <GL/osmesa.h>
#include <GL/gl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef int BOOL;
typedef uint16_t WCHAR;

static FILE *open_machine(const char *name)
{
    const char *root = getenv("ATLAS_MACHINE");
    char path[4096];
    if (!root) return NULL;
    snprintf(path, sizeof path, "%s/%s", root, name);
    return fopen(path, "r");
}

/* ------------------------------------------------------------------ kernel32: topology */

/* topology.txt: one core a line, its efficiency class, then its logical processors "group,cpu". */
BOOL GetLogicalProcessorInformationEx(int relationship, unsigned char *buf, uint32_t *length)
{
    unsigned char out[65536];
    uint32_t used = 0;
    char line[4096];
    FILE *f = open_machine("topology.txt");
    if (!f || relationship != 0) { if (f) fclose(f); *length = 0; return 0; }
    while (fgets(line, sizeof line, f) && used + 32 + 16 * 8 <= sizeof out) {
        char *p = line, *tok;
        uint64_t masks[8] = { 0 };
        int groups[8], ngroups = 0, logical = 0, cls;
        if (line[0] == '#' || sscanf(line, "%d", &cls) != 1) continue;
        strtok_r(p, " \t\r\n", &p);
        while ((tok = strtok_r(NULL, " \t\r\n", &p))) {
            int g, c, i;
            if (sscanf(tok, "%d,%d", &g, &c) != 2 || c < 0 || c > 63) continue;
            for (i = 0; i < ngroups && groups[i] != g; i++) { }
            if (i == ngroups) { if (ngroups == 8) continue; groups[ngroups++] = g; }
            masks[i] |= 1ULL << c;
            logical++;
        }
        unsigned char *r = out + used;
        uint32_t size = 32 + 16 * ngroups;
        memset(r, 0, size);
        memcpy(r, &relationship, 4);
        memcpy(r + 4, &size, 4);
        r[8] = logical > 1 ? 1 : 0;              /* LTP_PC_SMT */
        r[9] = (unsigned char)cls;               /* EfficiencyClass */
        uint16_t gc = (uint16_t)ngroups;
        memcpy(r + 30, &gc, 2);
        for (int i = 0; i < ngroups; i++) {
            uint16_t g = (uint16_t)groups[i];
            memcpy(r + 32 + 16 * i, &masks[i], 8);
            memcpy(r + 40 + 16 * i, &g, 2);
        }
        used += size;
    }
    fclose(f);
    if (!buf || *length < used) { *length = used; return 0; }
    memcpy(buf, out, used);
    *length = used;
    return used > 0;
}

/* ------------------------------------------------------------------ kernel32: drives */

/* A handle is a zeroed block that carries the drive number behind a tag. */
typedef struct { unsigned char zero[256]; uint32_t tag; int drive; } Drive;
#define DRIVE_TAG 0x44525631u

static void *CreateFileImpl(const WCHAR *name)
{
    char path[64], file[64];
    int n = 0, i;
    FILE *f;
    for (i = 0; name[i] && i < 63; i++) path[i] = (char)name[i];
    path[i] = 0;
    if (sscanf(path, "\\\\.\\PhysicalDrive%d", &n) != 1) return (void *)(intptr_t)-1;
    snprintf(file, sizeof file, "drives/PhysicalDrive%d.txt", n);
    if (!(f = open_machine(file))) return (void *)(intptr_t)-1;
    fclose(f);
    Drive *d = calloc(1, sizeof(Drive));
    d->tag = DRIVE_TAG;
    d->drive = n;
    return d;
}
void *CreateFile(const WCHAR *name, uint32_t access, uint32_t share, void *sec, uint32_t disp, uint32_t flags, void *tmpl) { return CreateFileImpl(name); }
void *CreateFileW(const WCHAR *name, uint32_t access, uint32_t share, void *sec, uint32_t disp, uint32_t flags, void *tmpl) { return CreateFileImpl(name); }

BOOL CloseHandle(void *h)
{
    Drive *d = h;
    if (!d || d == (void *)(intptr_t)-1 || d->tag != DRIVE_TAG) return 0;
    d->tag = 0;
    free(d);
    return 1;
}

typedef struct { int nvme; unsigned char page[512], attrs[512], thresholds[512]; int nattr; } Pages;

static void put(unsigned char *p, int off, uint64_t v, int bytes) { for (int i = 0; i < bytes; i++) p[off + i] = (unsigned char)(v >> (8 * i)); }

/* drives/PhysicalDriveN.txt: "type = nvme" with the health log's fields by name, or "type = ata"
   with "attr = id value worst threshold raw" lines. */
static int read_pages(int drive, Pages *pg)
{
    static const struct { const char *name; int off, bytes; } nv[] = {
        { "critical_warning", 0, 1 }, { "temperature_k", 1, 2 }, { "available_spare", 3, 1 },
        { "spare_threshold", 4, 1 }, { "percent_used", 5, 1 }, { "data_units_read", 32, 8 },
        { "data_units_written", 48, 8 }, { "host_reads", 64, 8 }, { "host_writes", 80, 8 },
        { "busy_minutes", 96, 8 }, { "power_cycles", 112, 8 }, { "power_on_hours", 128, 8 },
        { "unsafe_shutdowns", 144, 8 }, { "media_errors", 160, 8 }, { "error_log_entries", 176, 8 },
        { "warning_temp_minutes", 192, 4 }, { "critical_temp_minutes", 196, 4 },
        { "sensor1_k", 200, 2 }, { "sensor2_k", 202, 2 }, { "sensor3_k", 204, 2 }, { "sensor4_k", 206, 2 },
    };
    char file[64], line[512], key[64], val[256];
    snprintf(file, sizeof file, "drives/PhysicalDrive%d.txt", drive);
    FILE *f = open_machine(file);
    if (!f) return 0;
    memset(pg, 0, sizeof *pg);
    pg->attrs[0] = pg->thresholds[0] = 0x10;     /* data structure revision */
    while (fgets(line, sizeof line, f)) {
        if (line[0] == '#' || sscanf(line, " %63[^= ] = %255[^\r\n]", key, val) != 2) continue;
        if (!strcmp(key, "type")) pg->nvme = !strncmp(val, "nvme", 4);
        else if (!strcmp(key, "attr") && pg->nattr < 30) {
            unsigned id, value, worst, thr;
            unsigned long long raw;
            if (sscanf(val, "%u %u %u %u %llu", &id, &value, &worst, &thr, &raw) != 5) continue;
            int p = 2 + 12 * pg->nattr++;
            pg->attrs[p] = (unsigned char)id; pg->attrs[p + 3] = (unsigned char)value; pg->attrs[p + 4] = (unsigned char)worst;
            put(pg->attrs, p + 5, raw, 6);
            pg->thresholds[p] = (unsigned char)id; pg->thresholds[p + 1] = (unsigned char)thr;
        } else
            for (size_t i = 0; i < sizeof nv / sizeof nv[0]; i++)
                if (!strcmp(key, nv[i].name)) put(pg->page, nv[i].off, strtoull(val, NULL, 0), nv[i].bytes);
    }
    fclose(f);
    return 1;
}

#define IOCTL_STORAGE_QUERY_PROPERTY 0x002D1400u
#define SMART_RCV_DRIVE_DATA 0x0007C088u

BOOL DeviceIoControl(void *h, uint32_t code, unsigned char *in, uint32_t inSize, unsigned char *out, uint32_t outSize, uint32_t *returned, void *ov)
{
    Drive *d = h;
    Pages pg;
    *returned = 0;
    if (!d || d->tag != DRIVE_TAG || !read_pages(d->drive, &pg)) return 0;
    if (code == IOCTL_STORAGE_QUERY_PROPERTY) {
        int32_t prop, proto, type, req, off;
        if (!pg.nvme || inSize < 32) return 0;
        memcpy(&prop, in, 4); memcpy(&proto, in + 8, 4); memcpy(&type, in + 12, 4); memcpy(&req, in + 16, 4); memcpy(&off, in + 24, 4);
        /* StorageDeviceProtocolSpecificProperty, NVMe, log page 2 (SMART / health), the data
           after the 40-byte protocol block. */
        if (prop != 0x32 || proto != 3 || type != 2 || req != 2 || off < 40 || (uint32_t)(8 + off + 512) > outSize) return 0;
        unsigned char block[24];
        memcpy(block, in + 8, 24);
        memset(out, 0, outSize);
        put(out, 0, 40, 4); put(out, 4, 40, 4);  /* Version, Size of the descriptor */
        memcpy(out + 8, block, 24);
        put(out, 24, off, 4); put(out, 28, 512, 4);
        memcpy(out + 8 + off, pg.page, 512);
        *returned = 8 + off + 512;
        return 1;
    }
    if (code == SMART_RCV_DRIVE_DATA) {
        if (inSize < 13 || outSize < 528 || in[10] != 0xB0 || in[7] != 0x4F || in[8] != 0xC2) return 0;
        memset(out, 0, 528);
        put(out, 0, 512, 4);
        if (pg.nvme || (in[4] != 0xD0 && in[4] != 0xD1)) { out[4] = 1; *returned = 16; return 1; }   /* driver error */
        memcpy(out + 16, in[4] == 0xD0 ? pg.attrs : pg.thresholds, 512);
        *returned = 528;
        return 1;
    }
    return 0;
}

void *LoadLibrary(const WCHAR *name) { return NULL; }
void *LoadLibraryW(const WCHAR *name) { return NULL; }

/* ------------------------------------------------------------------ user32, gdi32 */

void *GetDC(void *hwnd) { return hwnd; }

static double now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

BOOL PeekMessage(void *msg, void *hwnd, uint32_t min, uint32_t max, uint32_t remove)
{
    static double last;
    double t = now_ms();
    if (msg) memset(msg, 0, 48);
    if (t - last < 30) return 0;
    last = t;
    return 1;
}
BOOL PeekMessageW(void *msg, void *hwnd, uint32_t min, uint32_t max, uint32_t remove) { return PeekMessage(msg, hwnd, min, max, remove); }

int ChoosePixelFormat(void *hdc, const void *pfd) { return 1; }
BOOL SetPixelFormat(void *hdc, int format, const void *pfd) { return 1; }

/* A frame is done when it is presented, so the swap waits for the renderer. */
BOOL SwapBuffers(void *hdc) { glFinish(); return 1; }

/* ------------------------------------------------------------------ opengl32 */

typedef struct { OSMesaContext ctx; void *buf; int w, h; } Context;
static Context *current;

static int bind(Context *c, int w, int h)
{
    if (c->w != w || c->h != h || !c->buf) {
        free(c->buf);
        c->buf = malloc((size_t)w * h * 4);
        c->w = w; c->h = h;
    }
    return c->buf && OSMesaMakeCurrent(c->ctx, c->buf, GL_UNSIGNED_BYTE, w, h);
}

void *wglCreateContext(void *hdc)
{
    Context *c = calloc(1, sizeof(Context));
    c->ctx = OSMesaCreateContextExt(OSMESA_RGBA, 0, 0, 0, NULL);
    if (!c->ctx) { free(c); return NULL; }
    return c;
}

BOOL wglMakeCurrent(void *hdc, void *hrc)
{
    Context *c = hrc;
    if (!c) { current = NULL; return 1; }
    if (!bind(c, c->w ? c->w : 1280, c->h ? c->h : 720)) return 0;
    current = c;
    return 1;
}

BOOL wglDeleteContext(void *hrc)
{
    Context *c = hrc;
    if (!c) return 0;
    if (current == c) current = NULL;
    OSMesaDestroyContext(c->ctx);
    free(c->buf);
    free(c);
    return 1;
}

static BOOL swap_interval(int i) { return 1; }

void *wglGetProcAddress(const char *name)
{
    if (!strcmp(name, "wglSwapIntervalEXT")) return (void *)swap_interval;
    return (void *)OSMesaGetProcAddress(name);
}

/* The buffer follows the viewport, so it is as large as the window. */
void glViewport(GLint x, GLint y, GLsizei w, GLsizei h)
{
    static void (*real)(GLint, GLint, GLsizei, GLsizei);
    if (!real) real = (void (*)(GLint, GLint, GLsizei, GLsizei))OSMesaGetProcAddress("glViewport");
    if (current && w > 0 && h > 0 && (w != current->w || h != current->h)) bind(current, w, h);
    real(x, y, w, h);
}

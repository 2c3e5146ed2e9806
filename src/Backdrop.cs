/*
 * Paints a page-sized space backdrop once and derives a blurred, darkened copy of it for the
 * cards' frosted glass. MakePage fills a vertical gradient, layers soft radial clouds through
 * Glow, scatters seeded stars with an occasional Space.Flare, then shrinks the finished backdrop
 * to a twelfth and stretches it back to make the glass. Both bitmaps are created here and handed
 * out through out parameters, so the caller owns and disposes them. Space.Flare draws a
 * four-pointed star as a faint radial halo, two thin diamonds and a small round core.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace AtlasNebula
{
    /// <summary>
    /// The page's space backdrop, and its frosted copy that the cards show through.
    /// </summary>
    internal static class Backdrop
    {
        /// <summary>
        /// glowHeight sets the size of the hero clouds and the spacing of the lower ones; scale
        /// multiplies star size and divides the star count by its square, so doubling scale
        /// quarters the number of stars while doubling their size.
        /// </summary>
        public static void MakePage(int width, int height, float glowHeight, float scale, out Bitmap back, out Bitmap glass)
        {
            // Each side is clamped to at least 1 pixel, because a Bitmap cannot be created with a
            // zero size.
            back = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppPArgb);
            using (Graphics g = Graphics.FromImage(back))
            {
                Theme.Quality(g);
                Rectangle all = new Rectangle(0, 0, back.Width, back.Height);
                // An angle of 90 degrees runs the gradient from top to bottom, from a dark
                // violet-blue down to near black.
                using (LinearGradientBrush bg = new LinearGradientBrush(all, Color.FromArgb(12, 10, 34), Color.FromArgb(4, 5, 16), 90f))
                    g.FillRectangle(bg, all);
                // Nebula clouds over the hero, then fainter ones down the page.
                Glow(g, width * 0.5f, glowHeight * 0.25f, width * 0.55f, glowHeight * 0.45f, Theme.A(Theme.Violet, 90));
                // The two side clouds, at 18% and 85% of the width, are much weaker than the
                // central one: alpha 45 and 40 against 90.
                Glow(g, width * 0.18f, glowHeight * 0.55f, width * 0.35f, glowHeight * 0.35f, Theme.A(Theme.Pink, 45));
                Glow(g, width * 0.85f, glowHeight * 0.45f, width * 0.35f, glowHeight * 0.4f, Theme.A(Theme.Cyan, 40));
                // Lower clouds come every 0.9 glowHeight and switch sides by y / glowHeight modulo
                // 2, below 1 giving 20% of the width and otherwise 80%. With glowHeight 400, y =
                // 400, 760, 1120 give 1.0, 1.9 and 0.8, so right, right, left.
                for (float y = glowHeight; y < height; y += glowHeight * 0.9f)
                    Glow(g, (y / glowHeight % 2 < 1 ? 0.2f : 0.8f) * width, y, width * 0.4f, glowHeight * 0.4f, Theme.A(Theme.Violet, 30));
                // Stars from a fixed seed, so the page looks the same on every render.
                Random rnd = new Random(7);
                // The count grows with area: a 1300 by 2000 page at scale 1 gets 1300 * 2000 /
                // 2600 = 1000 stars.
                int count = (int)(width * (float)height / (2600f * scale * scale));
                for (int i = 0; i < count; i++)
                {
                    // The order of calls on the seeded Random must stay fixed; adding, removing or
                    // reordering a NextDouble or Next call moves every later star.
                    float x = (float)rnd.NextDouble() * width, y = (float)rnd.NextDouble() * height;
                    // The product of two uniform values leans toward small, so sizes run from 0.5
                    // to 2.3 times scale with most stars near the bottom of that range.
                    float s = (float)(0.5 + rnd.NextDouble() * rnd.NextDouble() * 1.8) * scale;
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(60 + rnd.Next(170), 220, 225, 255)))
                        g.FillEllipse(b, x, y, s, s);
                    // About one star in 60 also gets a flare, decided by a further draw from the
                    // same Random.
                    if (rnd.Next(60) == 0) Space.Flare(g, x, y, 6f * scale, Color.FromArgb(200, 230, 235, 255));
                }
            }
            // Frosted glass: the backdrop shrunk and stretched back, which blurs it, then darkened.
            glass = new Bitmap(back.Width, back.Height, PixelFormat.Format32bppPArgb);
            // A twelfth of each side, at least 1 pixel: a 1200 by 800 backdrop shrinks to 100 by
            // 66.
            int sw = Math.Max(1, back.Width / 12), sh = Math.Max(1, back.Height / 12);
            using (Bitmap small = new Bitmap(sw, sh, PixelFormat.Format32bppPArgb))
            {
                using (Graphics g = Graphics.FromImage(small))
                {
                    // Bilinear shrinking averages the stars and clouds into coarse pixels; the
                    // bicubic stretch below spreads them back out smoothly, which is the blur.
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    g.DrawImage(back, new Rectangle(0, 0, sw, sh));
                }
                using (Graphics g = Graphics.FromImage(glass))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(small, new Rectangle(0, 0, glass.Width, glass.Height));
                    // A translucent dark blue wash at alpha 70 darkens and cools the blurred
                    // image.
                    using (SolidBrush tint = new SolidBrush(Color.FromArgb(70, 20, 22, 60)))
                        g.FillRectangle(tint, 0, 0, glass.Width, glass.Height);
                }
            }
        }

        /// <summary>
        /// Fills an ellipse with radii rx and ry around (cx, cy) that fades from c at the centre to
        /// fully transparent at the rim; a non-positive radius returns before any path is built.
        /// </summary>
        private static void Glow(Graphics g, float cx, float cy, float rx, float ry, Color c)
        {
            if (rx <= 0 || ry <= 0) return;
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddEllipse(cx - rx, cy - ry, rx * 2, ry * 2);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterColor = c;
                    // A single surround colour applies to every point of the rim, giving an even
                    // fade in all directions.
                    pg.SurroundColors = new Color[] { Theme.A(c, 0) };
                    g.FillPath(pg, gp);
                }
            }
        }
    }

    internal static class Space
    {
        /// <summary>A four-pointed star flare of the given size, centred on (x, y).</summary>
        public static void Flare(Graphics g, float x, float y, float size, Color c)
        {
            // The arm half-width is 12% of size but never below 0.6: size 6 gives 0.72, size 4
            // gives 0.6.
            float w = Math.Max(0.6f, size * 0.12f);
            using (GraphicsPath gp = new GraphicsPath())
            {
                // The halo reaches 1.2 times the arm length and starts at a third of c's alpha, so
                // it stays dimmer than the arms drawn over it.
                gp.AddEllipse(x - size * 1.2f, y - size * 1.2f, size * 2.4f, size * 2.4f);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterColor = Theme.A(c, c.A / 3);
                    pg.SurroundColors = new Color[] { Theme.A(c, 0) };
                    g.FillPath(pg, gp);
                }
            }
            using (SolidBrush b = new SolidBrush(c))
            {
                // The horizontal diamond has tips size away to the left and right and w above and
                // below; the next polygon is the same shape turned upright.
                g.FillPolygon(b, new PointF[] { new PointF(x - size, y), new PointF(x, y - w), new PointF(x + size, y), new PointF(x, y + w) });
                g.FillPolygon(b, new PointF[] { new PointF(x, y - size), new PointF(x + w, y), new PointF(x, y + size), new PointF(x - w, y) });
                // A round core of diameter 3w covers the point where the two diamonds cross.
                g.FillEllipse(b, x - w * 1.5f, y - w * 1.5f, w * 3, w * 3);
            }
        }
    }
}

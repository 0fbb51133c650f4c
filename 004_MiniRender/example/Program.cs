/*
 * Draws one frame into a 200 by 200 form twice, first with the Direct2D1 renderer and then with
 * the Direct3D9 one, and writes the sizes each reports to the console. A 32 by 16 bitmap filled
 * orange is made once and handed to both image types. Each renderer and the objects made from it
 * sit in one chain of using statements, so they are disposed in reverse order. The whole Direct2D1
 * set is gone before the Direct3D9 renderer opens on the same window handle.
 */
using System;
using System.Windows.Forms;
using SharpDX;
using MiniRender.Direct2D1;
using MiniRender.Direct3D9;

namespace MiniRender.Example
{
    /// <summary>
    /// Draws one frame on a form with each renderer of MiniRender and prints what the library
    /// reports back.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { ClientSize = new System.Drawing.Size(200, 200), Text = "MiniRender" };
            // Shown before any renderer is made, so the frames are drawn into a visible window.
            form.Show();
            var bitmap = new System.Drawing.Bitmap(32, 16);
            // The Graphics is disposed right after the fill, but the bitmap lives to the end of
            // Main and is read by both Image2D1 and Image3D9.
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) graphics.Clear(System.Drawing.Color.Orange);

            using (var render = new Renderer2D1(form.Handle, new Size2(200, 200)))
            using (var image = new Image2D1(render, bitmap))
            using (var brush = new ColorBrush2D1(render, new Color4(0f, 0.5f, 1f, 1f)))
            using (var font = new Font2D1(render, "MS Gothic", 12))
            using (var geometry = new Geometry2D1(render))
            using (var triangle = new Triangle2D1(render, new SharpDX.Direct2D1.Triangle { Point1 = new Vector2(10, 190), Point2 = new Vector2(60, 190), Point3 = new Vector2(35, 150) }))
            {
                // The figure runs from (100, 100) to (180, 120) and (120, 180) and is closed back
                // to its start, so its points span x and y from 100 to 180: an 80 by 80 box at
                // (100, 100).
                geometry.Begin(new Vector2(100, 100));
                geometry.AddLine(new[] { new Vector2(180, 120), new Vector2(120, 180) });
                geometry.End(SharpDX.Direct2D1.FigureEnd.Closed);

                render.Begin(new Color4(0f, 0f, 0f, 1f));
                render.DrawBitmap(image, new Vector2(10, 10), null, Matrix3x2.Identity);
                render.FillRectangle(new RectangleF(60, 10, 40, 20), brush, Matrix3x2.Identity);
                render.DrawText("MiniRender", font, new RectangleF(10, 40, 180, 20), brush, Matrix3x2.Identity);
                render.FillGeometry(geometry, brush, Matrix3x2.Identity);
                render.FillTriangle(triangle, brush, Matrix3x2.Identity);
                render.End();
                Console.WriteLine("Image2D1.Size: " + image.Size);
                Console.WriteLine("Geometry2D1.GetRect: " + geometry.GetRect());
            }

            // Unlike Renderer2D1, this constructor takes the size before the window handle.
            using (var render = new Renderer3D9(new Size2(200, 200), form.Handle))
            using (var image = new Image3D9(render, bitmap, System.Drawing.Imaging.ImageFormat.Png))
            using (var font = new Font3D9(render, new System.Drawing.Font("MS Gothic", 12)))
            {
                render.Begin();
                render.DrawImage(image, new Vector2(10, 10), null, Matrix.Identity);
                render.DrawText(font, "MiniRender", new Point(10, 40), Color.White, Matrix.Identity);
                render.DrawLine(new Vector2(10, 80), new Vector2(190, 80), Color.Red, 2f, 1f);
                render.End();
                Console.WriteLine("Image3D9.Size: " + image.Size);
                // The text is measured through the renderer, so this must run while the renderer
                // is still undisposed.
                Console.WriteLine("Font3D9.GetSize: " + font.GetSize(render, "MiniRender"));
            }
            form.Close();
        }
    }
}

/*
 * Owns a hardware Direct3D9 device on a window, together with one Sprite and one Line built on it.
 * Each frame starts with Begin, which begins the scene, clears it and opens an alpha-blended
 * sprite batch. End closes the batch and the scene, then presents. Images and text go through the
 * shared sprite, and each draw replaces its Transform. Lines, triangles and rectangles go through
 * the Line object instead, with their coordinates multiplied by a scale factor.
 */
using System;

using SharpDX;
using SharpDX.Direct3D9;

namespace MiniRender.Direct3D9
{
    public sealed class Renderer3D9 : IDisposable
    {

        Direct3D direct;

        Line line;

        private Device _Device;
        internal Device Device { get => _Device;private set => _Device = value; }

        private Sprite _Sprite;
        internal Sprite Sprite { get => _Sprite;private set => _Sprite = value; }

        private Size2 _BufferSize;
        public Renderer3D9(PresentParameters pp)
        {
            Init(pp);
        }
        public Renderer3D9(Size2 bufferSize, IntPtr windowHandle)
        {
            // Builds a windowed back buffer of bufferSize with discard swapping and a 16-bit
            // automatic depth buffer.
            PresentParameters pp = new PresentParameters
            {
                BackBufferFormat = Format.X8R8G8B8,
                BackBufferCount = 0,
                MultiSampleType = MultisampleType.None,
                SwapEffect = SwapEffect.Discard,
                EnableAutoDepthStencil = true,
                AutoDepthStencilFormat = Format.D16,
                PresentationInterval = PresentInterval.Default,
                Windowed = true,
                BackBufferWidth = bufferSize.Width,
                BackBufferHeight = bufferSize.Height,
                DeviceWindowHandle = windowHandle
            };

            Init(pp);
        }

        private void Init(PresentParameters pp)
        {

            direct = new Direct3D();

            Device = new Device(direct,
                0,
                DeviceType.Hardware,
                pp.DeviceWindowHandle,
                CreateFlags.HardwareVertexProcessing,
                pp);


            Sprite = new Sprite(Device);

            line = new Line(Device);

            // Taken from pp, so it also reflects caller-supplied PresentParameters.
            BufferSize = new Size2(pp.BackBufferWidth, pp.BackBufferHeight);
        }


        public void Dispose()
        {
            this.direct.Dispose();


            Device.Dispose();
            Sprite.Dispose();
            line.Dispose();
        }


        public void Begin(Color? backColor = null)
        {
            backColor ??= Color.Black;

            Device.BeginScene();
            // ClearFlags.Target clears only the color buffer, so the depth and stencil arguments
            // have no effect.
            Device.Clear(ClearFlags.Target, backColor.Value, 0, 0);

            // Resets the sprite to identity, so the frame does not inherit the last draw's matrix.
            Sprite.Transform = Matrix.Scaling(1);
            // The batch stays open until End, and DrawImage and DrawText draw into it.
            Sprite.Begin(SpriteFlags.AlphaBlend);
        }

        public void End()
        {
            // The sprite batch must close before EndScene, and Present follows the finished scene.
            Sprite.End();
            Device.EndScene();
            Device.Present();
        }


        public void DrawImage(Image3D9 image, Vector2 point, Rectangle? renderArea, Matrix matrix, Color? color = null)
        {
            color ??= Color.White;

            // The matrix stays on the sprite until a later draw or Begin replaces it.
            Sprite.Transform = matrix;


            // A null renderArea draws the whole texture, and white leaves texture colors
            // unchanged.
            Sprite.Draw(image.Texture, color.Value, renderArea, null, new Vector3(point.X, point.Y, 0));
        }

        public void DrawText(Font3D9 font, string text, Point point, Color color, Matrix matrix)
        {
            if (text == null || text == "")
                return;

            Sprite.Transform = matrix;
            // Drawn through the shared sprite, so the text follows matrix and belongs to the open
            // batch.
            font.Font.DrawText(Sprite, text, point.X, point.Y, color);
        }

        public void DrawLine(Vector2 start, Vector2 end, Color color, float lineWidth, float scale)
        {
            DrawLine(new Vector2[] { start, end }, color, lineWidth, scale);
        }

        public void DrawLine(Vector2[] vector, Color color, float lineWidth, float scale)
        {
            // Width and points scale together: width 2 at scale 1.5 gives 3, and point (10,20)
            // becomes (15,30).
            this.line.Width = lineWidth * scale;

            // Scaled into a new array, so the caller's points are left unchanged.
            Vector2[] scaled = new Vector2[vector.Length];
            for (int i = 0; i < vector.Length; i++)
            {
                scaled[i] = vector[i] * scale;
            }
            line.Draw(scaled, color);
        }


        public void DrawTriangle(Vector2 point1, Vector2 point2, Vector2 point3, Color color, float lineWidth, float scale)
        {
            // Repeating point1 closes the outline: four points give three segments.
            DrawLine(new Vector2[] { point1, point2, point3, point1 }, color, lineWidth, scale);
        }

        public void DrawRectangle(Rectangle rect, Color color, float lineWidth, float scale)
        {
            // Traces the corners left-top, left-bottom, right-bottom, right-top and back to the
            // start; rect (10,10,20,5) gives (10,10),(10,15),(30,15),(30,10),(10,10).
            Vector2 point1 = new Vector2(rect.X, rect.Y);
            Vector2 point2 = new Vector2(rect.X, rect.Y + rect.Height);
            Vector2 point3 = new Vector2(rect.X + rect.Width, rect.Y + rect.Height);
            Vector2 point4 = new Vector2(rect.X + rect.Width, rect.Y);
            DrawLine(new Vector2[] { point1, point2, point3, point4, point1 }, color, lineWidth, scale);
        }

        public Size2 BufferSize { get => _BufferSize; private set => _BufferSize = value; }
    }

}

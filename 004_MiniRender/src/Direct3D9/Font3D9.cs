/*
 * Wraps a System.Drawing font as a Direct3D9 font created on a renderer's device and records the
 * source font's name and size. Text is measured through that renderer's sprite; the FFont alias
 * separates the GDI font type from the SharpDX one.
 */
using System;

using SharpDX;
using SharpDX.Direct3D9;

using FFont = System.Drawing.Font;


namespace MiniRender.Direct3D9
{
    public sealed class Font3D9 : IDisposable
    {

        private Font _Font;
        internal Font Font { get => _Font; private set => _Font = value; }

        private float _FontSize;
        public float FontSize { get => _FontSize; private set => _FontSize = value; }


        private string _FontName;
        public string FontName { get => _FontName; private set => _FontName = value; }


        public Font3D9(Renderer3D9 render, FFont font)
        {
            this.FontName = font.Name;
            this.FontSize = font.Size;

            // The device font belongs to this renderer's device and is released only by Dispose.
            Font = new SharpDX.Direct3D9.Font(render.Device, font);
        }


        public void Dispose()
        {
            Font.Dispose();
        }


        public Rectangle GetRectangle(Renderer3D9 render, string text)
        {
            // Measures with top-left alignment and no clipping, so the rectangle holds the full
            // text extent.
            return this.Font.MeasureText(render.Sprite, text, FontDrawFlags.Top | FontDrawFlags.Left | FontDrawFlags.NoClip);
        }

        public Size2 GetSize(Renderer3D9 render, string text)
        {
            Rectangle rect = GetRectangle(render, text);
            return new Size2(rect.Width, rect.Height);
        }
    }
}

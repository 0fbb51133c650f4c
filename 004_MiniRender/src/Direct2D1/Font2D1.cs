using System;

namespace MiniRender.Direct2D1
{
    /// <summary>
    /// 2D フォント
    /// </summary>
    public sealed class Font2D1
        : IDisposable
    {
        /// <summary>
        /// フォントを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="name">フォント名を指定してください。</param>
        /// <param name="size">フォントサイズを指定してください。</param>
        public Font2D1(Renderer2D1 render, string name, float size)
        {
            // The size is in device-independent units (1/96 inch), so text scales with the
            // renderer's DPI.
            TextFormat = new SharpDX.DirectWrite.TextFormat(render.DXWriteFactory, name, size);
            Name = name; Size = size;
        }

        // Dispose
        public void Dispose()
        {
            TextFormat.Dispose();
        }

        /// <summary>
        /// フォント定義
        /// </summary>
        SharpDX.DirectWrite.TextFormat textFormat;
        internal SharpDX.DirectWrite.TextFormat TextFormat { get => textFormat; private set => textFormat = value; }

        /// <summary>
        /// フォント名
        /// </summary>
        string fontName;
        public string Name { get => fontName; private set => fontName = value; }

        /// <summary>
        /// フォントサイズ 96DPI 基準
        /// </summary>
        float fontSize;
        public float Size { get => fontSize; private set => fontSize = value; }
    }
}

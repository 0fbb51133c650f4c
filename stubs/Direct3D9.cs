// Stand-in for SharpDX.Direct3D9, which needs Windows' d3d9.dll: only the members that
// MiniRender's Direct3D9 folder calls. Drawing does nothing; Font.MeasureText measures with
// System.Drawing.
using System;

namespace SharpDX.Direct3D9
{
    public enum Format { X8R8G8B8 = 22, D16 = 80, A16B16G16R16 = 36 }
    public enum MultisampleType { None }
    public enum SwapEffect { Discard = 1 }
    public enum PresentInterval { Default = 0 }
    public enum DeviceType { Hardware = 1 }
    [Flags] public enum CreateFlags { HardwareVertexProcessing = 0x40 }
    [Flags] public enum ClearFlags { Target = 1 }
    [Flags] public enum SpriteFlags { AlphaBlend = 16 }
    [Flags] public enum FontDrawFlags { Top = 0, Left = 0, NoClip = 0x100 }
    [Flags] public enum Usage { None = 0 }
    public enum Pool { Managed = 1 }
    [Flags] public enum Filter { Default = -1 }

    public class PresentParameters
    {
        public Format BackBufferFormat { get; set; }
        public int BackBufferCount { get; set; }
        public MultisampleType MultiSampleType { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public bool EnableAutoDepthStencil { get; set; }
        public Format AutoDepthStencilFormat { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public bool Windowed { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
    }

    public class Direct3D : IDisposable { public void Dispose() { } }

    public class Device : IDisposable
    {
        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, PresentParameters presentParameters) { }
        public void BeginScene() { }
        public void Clear(ClearFlags clearFlags, Color color, float zdepth, int stencil) { }
        public void EndScene() { }
        public void Present() { }
        public void Dispose() { }
    }

    public class Sprite : IDisposable
    {
        public Sprite(Device device) { }
        public Matrix Transform { get; set; } = Matrix.Identity;
        public void Begin(SpriteFlags flags) { }
        public void Draw(Texture texture, Color color, Rectangle? sourceRect, Vector3? center, Vector3? position) { }
        public void End() { }
        public void Dispose() { }
    }

    public class Line : IDisposable
    {
        public Line(Device device) { }
        public float Width { get; set; } = 1f;
        public void Draw(Vector2[] vertexList, Color color) { }
        public void Dispose() { }
    }

    public class Texture : IDisposable
    {
        /// <summary>
        /// Both loaders ignore the data, the sizes and the format and return a blank texture,
        /// whereas Direct3D9 decodes the image into the texture.
        /// </summary>
        public static Texture FromMemory(Device device, byte[] buffer, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) { return new Texture(); }
        public static Texture FromStream(Device device, System.IO.Stream stream, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) { return new Texture(); }
        public void Dispose() { }
    }

    public class Font : IDisposable
    {
        readonly System.Drawing.Font font;
        public Font(Device device, System.Drawing.Font font) { this.font = (System.Drawing.Font)font.Clone(); }

        public Rectangle MeasureText(Sprite sprite, string text, FontDrawFlags drawFlags)
        {
            var size = System.Windows.Forms.TextRenderer.MeasureText(text, font);
            return new Rectangle(0, 0, size.Width, size.Height);
        }

        public int DrawText(Sprite sprite, string text, int x, int y, Color color) { return MeasureText(sprite, text, FontDrawFlags.Left).Height; }
        public void Dispose() { font.Dispose(); }
    }
}

/*
 * Owns the Direct2D and DirectWrite factories and a render target bound to a window, and turns
 * each draw call on the wrapper classes into a call on that target. A frame runs Begin, then any
 * draw, fill or clip calls, then End. Every draw method except DrawBitmap first sets the target's
 * antialias mode and world transform, because the target keeps both from one call to the next;
 * DrawBitmap sets only the transform. Buffer size and DPI are stored alongside the target and
 * change through BufferResize and DPIResize.
 */
using System;
using SharpDX;

namespace MiniRender.Direct2D1
{
    /// <summary>
    /// 2D レンダラー
    /// </summary>
    public sealed class Renderer2D1
        : IDisposable
    {
        /// <summary>
        /// 2D レンダラークラス
        /// </summary>
        /// <param name="windowHandle">ウインドウのハンドル</param>
        /// <param name="bufferSize">バックスバッファーのサイズ</param>
        /// <param name="dpiX">X解像度情報</param>
        /// <param name="dpiY">Y解像度情報</param>
        public Renderer2D1(IntPtr windowHandle, Size2 bufferSize, float dpiX = defaultDPI, float dpiY = defaultDPI)
        {
            // DPI goes on the render target properties, and the window handle and pixel size go on
            // the window properties. At the default 96 DPI, one drawing unit equals one pixel.
            var rendprop = new SharpDX.Direct2D1.RenderTargetProperties();
            var winprop = new SharpDX.Direct2D1.HwndRenderTargetProperties();

            rendprop.DpiX = dpiX;
            rendprop.DpiY = dpiY;

            winprop.Hwnd = windowHandle;
            winprop.PixelSize = bufferSize;

            DX2D1Factory = new SharpDX.Direct2D1.Factory();
            DXWriteFactory = new SharpDX.DirectWrite.Factory();
            // Created after both factories because the target comes from the Direct2D factory; the
            // DirectWrite factory serves Font2D1.
            Render = new SharpDX.Direct2D1.WindowRenderTarget(DX2D1Factory, rendprop, winprop);
            BufferSize = bufferSize;
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public void Dispose()
        {
            DX2D1Factory.Dispose();
            Render.Dispose();
            DXWriteFactory.Dispose();
        }

        /// <summary>
        /// Direct2D1 Factory
        /// </summary>
        SharpDX.Direct2D1.Factory d2dFactory;
        internal SharpDX.Direct2D1.Factory DX2D1Factory { get => d2dFactory; private set => d2dFactory = value; }

        /// <summary>
        /// DirectWrite Factory
        /// </summary>
        SharpDX.DirectWrite.Factory writeFactory;
        internal SharpDX.DirectWrite.Factory DXWriteFactory { get => writeFactory; private set => writeFactory = value; }

        /// <summary>
        /// RenderTarget
        /// </summary>
        SharpDX.Direct2D1.WindowRenderTarget renderTarget;
        internal SharpDX.Direct2D1.WindowRenderTarget Render { get => renderTarget; private set => renderTarget = value; }

        /// <summary>
        /// 2D レンダリング開始
        /// </summary>
        /// <param name="color">バッファークリア時に使用する color 構造体</param>
        public void Begin(Color4? color = null)
        {
            // Clear runs after BeginDraw because drawing calls are valid only between BeginDraw
            // and EndDraw. A null color clears to transparent black.
            Render.BeginDraw();
            Render.Clear(color);
        }

        /// <summary>
        /// 2D レンダリング完了
        /// </summary>
        public void End()
        {
            Render.EndDraw();
        }

        public void DrawText(string text, Font2D1 font, SharpDX.RectangleF renderArea, Brush2D1 brush, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            // The transform is set on every call, so a matrix passed earlier never carries over;
            // Matrix3x2.Identity draws at the given coordinates.
            Render.Transform = matrix;
            Render.DrawText(text, font.TextFormat, renderArea, brush.Brush);
        }

        public void DrawRectangle(SharpDX.RectangleF rect, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.DrawRectangle(rect, brush.Brush, lineWidth);
        }

        public void FillRectangle(SharpDX.RectangleF rect, Brush2D1 brush, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.FillRectangle(rect, brush.Brush);
        }

        public void DrawEllipse(SharpDX.Direct2D1.Ellipse ellipse, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.DrawEllipse(ellipse, brush.Brush, lineWidth);
        }

        public void FillEllipse(SharpDX.Direct2D1.Ellipse ellipse, Brush2D1 brush, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.FillEllipse(ellipse, brush.Brush);
        }

        public void DrawRoundedRectangle(SharpDX.Direct2D1.RoundedRectangle rounded, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.DrawRoundedRectangle(rounded, brush.Brush, lineWidth);
        }

        /// <summary>
        /// This overload, the one without lineWidth, fills the rounded rectangle instead of
        /// outlining it.
        /// </summary>
        public void DrawRoundedRectangle(SharpDX.Direct2D1.RoundedRectangle rounded, Brush2D1 brush, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.FillRoundedRectangle(rounded, brush.Brush);
        }

        public void DrawTriangle(Triangle2D1 triangle, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            // Each triangle is outlined with three separate lines, so an edge shared by two
            // triangles is drawn twice.
            for (int i = 0; i < triangle.Array.Length; i++)
            {
                Render.DrawLine(triangle.Array[i].Point1, triangle.Array[i].Point2, brush.Brush, lineWidth);
                Render.DrawLine(triangle.Array[i].Point2, triangle.Array[i].Point3, brush.Brush, lineWidth);
                Render.DrawLine(triangle.Array[i].Point3, triangle.Array[i].Point1, brush.Brush, lineWidth);
            }
        }

        public void FillTriangle(Triangle2D1 triangle, Brush2D1 brush, SharpDX.Matrix3x2 matrix)
        {
            // Direct2D's FillMesh works only with aliased antialiasing, which is why this method
            // takes no antialias flag.
            SetAntialias(false);
            Render.Transform = matrix;
            Render.FillMesh(triangle.Mesh, brush.Brush);
        }

        public void DrawGeometry(Geometry2D1 geometry, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.DrawGeometry(geometry.Geometry, brush.Brush, lineWidth);
        }
        public void FillGeometry(Geometry2D1 geometry, Brush2D1 brush, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.FillGeometry(geometry.Geometry, brush.Brush);
        }

        public void DrawBitmap(Image2D1 image, SharpDX.Vector2 point, SharpDX.RectangleF? renderArea, SharpDX.Matrix3x2 matrix, float opacity = 1.0f, bool antialias = false)
        {
            // Leaves the target's antialias mode alone and chooses the bitmap interpolation mode
            // instead: NearestNeighbor unless antialias is true.
            SharpDX.Direct2D1.BitmapInterpolationMode aa = SharpDX.Direct2D1.BitmapInterpolationMode.NearestNeighbor;

            SharpDX.Size2F size = image.SizeF;
            // A missing source area means the whole image, measured in DIPs from SizeF.
            if (!renderArea.HasValue)
                renderArea = new RectangleF(0, 0, size.Width, size.Height);

            // The destination keeps the source area's size at the given point, so the bitmap is
            // drawn unscaled before the matrix applies. For example, point (10,20) with source
            // (32,0,16,16) gives destination (10,20,16,16), showing the 16×16 piece that starts at
            // x 32.
            RectangleF rect = new RectangleF();
            rect.X = point.X;
            rect.Y = point.Y;
            rect.Width = renderArea.Value.Width;
            rect.Height = renderArea.Value.Height;

            if (antialias)
                aa = SharpDX.Direct2D1.BitmapInterpolationMode.Linear;

            Render.Transform = matrix;
            Render.DrawBitmap(image.Image, rect, opacity, aa, renderArea.Value);
        }

        public void DrawLine(SharpDX.Vector2 start, SharpDX.Vector2 end, Brush2D1 brush, float lineWidth, SharpDX.Matrix3x2 matrix, bool antialias = false)
        {
            SetAntialias(antialias);
            Render.Transform = matrix;
            Render.DrawLine(start, end, brush.Brush, lineWidth);
        }

        /// <summary>
        /// レンダラー内部
        /// アンチエイリアスの切り替え
        /// </summary>
        private void SetAntialias(bool antialias)
        {
            // The per-primitive and default text modes smooth edges, while the aliased modes give
            // hard pixel edges for shapes and text alike.
            if (antialias)
            {
                Render.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
                Render.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Default;
            }
            else
            {
                Render.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.Aliased;
                Render.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Aliased;
            }
        }

        /// <summary>
        /// バッファのサイズを変更する場合に使用
        /// </summary>
        public void BufferResize(Size2 size)
        {
            // The stored size is updated together with the target so BufferSize reports the new
            // pixel size.
            BufferSize = size;
            Render.Resize(size);
        }

        /// <summary>
        /// リソースへの描画先になる領域のサイズ
        /// </summary>
        Size2 bufferSizeValue;
        public Size2 BufferSize { get => bufferSizeValue; private set => bufferSizeValue = value; }

        /// <summary>
        /// DPIを変更する場合に使用
        /// </summary>
        /// <param name="dpiX">解像度情報</param>
        /// <param name="dpiY">解像度情報</param>
        public void DPIResize(float dpiX, float dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
            // Everything drawn afterwards is scaled by the new DPI; at 192 DPI, a 100-unit-wide
            // rectangle covers 200 pixels.
            Render.DotsPerInch = new Size2F(dpiX, dpiY);
        }

        /// <summary>
        /// X解像度情報 DPI
        /// </summary>
        float dpiXValue;
        public float DpiX { get => dpiXValue; private set => dpiXValue = value; }

        /// <summary>
        /// Y解像度情報 DPI
        /// </summary>
        float dpiYValue;
        public float DpiY { get => dpiYValue; private set => dpiYValue = value; }

        /// <summary>
        /// At 96 DPI, one device-independent pixel equals one physical pixel, and GetDPI scales
        /// from this base.
        /// </summary>
        public const float defaultDPI = 96f;
        /// <summary>
        /// 2DレンダラーのDPIとして送るものを取得します。
        /// </summary>
        /// <returns>X,Y解像度情報</returns>
        public static Size2F GetDPI()
        {
            return GetDPI(1.0f, 1.0f);
        }

        /// <summary>
        /// 2DレンダラーのDPIとして送るものを取得します。
        /// </summary>
        /// <param name="scale">スケール 1.0f 基準</param>
        /// <returns>X,Y解像度情報</returns>
        public static Size2F GetDPI(float scale)
        {
            return GetDPI(scale, scale);
        }

        /// <summary>
        /// 2DレンダラーのDPIとして送るものを取得します。
        /// </summary>
        /// <param name="scaleX">X軸へのスケール 1.0f 基準</param>
        /// <param name="scaleY">Y軸へのスケール 1.0f 基準</param>
        /// <returns>X,Y解像度情報</returns>
        public static Size2F GetDPI(float scaleX, float scaleY)
        {
            // Multiplies the 96 DPI base by each scale. A scale of 1.5 gives 144 × 144, and scaleX
            // 2 with scaleY 1 gives 192 × 96.
            return new Size2F(defaultDPI * scaleX, defaultDPI * scaleY);
        }

        /* Clipping */
        public void ClipRect(SharpDX.RectangleF clipRect, bool isAntialias)
        {
            // Antialias
            SharpDX.Direct2D1.AntialiasMode mode = SharpDX.Direct2D1.AntialiasMode.Aliased;
            if (isAntialias)
                mode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
            // Each ClipRect must be matched by a ClipedRect before End, and nested clips are
            // popped in reverse order.
            Render.PushAxisAlignedClip(clipRect, mode);
        }

        public void ClipedRect()
        {
            Render.PopAxisAlignedClip();
        }
    }
}

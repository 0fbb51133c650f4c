// Stand-in for SharpDX.Direct2D1, SharpDX.DirectWrite and SharpDX.DXGI, which need Windows'
// d2d1.dll: only the members that MiniRender's Direct2D1 folder calls. WindowRenderTarget paints
// bitmaps with System.Drawing onto the window whose handle it is given; shape, text, mesh and
// geometry drawing do nothing, and what the code reads back is computed from what it was given.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace SharpDX.Direct2D1
{
    public enum AntialiasMode { PerPrimitive, Aliased }
    public enum TextAntialiasMode { Default, Aliased }
    public enum BitmapInterpolationMode { NearestNeighbor, Linear }
    public enum AlphaMode { Premultiplied }
    public enum ExtendMode { Clamp }
    public enum FigureBegin { Filled }
    public enum FigureEnd { Closed }

    public struct RenderTargetProperties { public float DpiX, DpiY; }
    public struct HwndRenderTargetProperties { public IntPtr Hwnd; public Size2 PixelSize; }
    public struct PixelFormat
    {
        public DXGI.Format Format; public AlphaMode AlphaMode;
        public PixelFormat(DXGI.Format format, AlphaMode alphaMode) { Format = format; AlphaMode = alphaMode; }
    }
    public struct BitmapProperties { public PixelFormat PixelFormat; }
    public struct Ellipse { }
    public struct RoundedRectangle { }
    public struct GradientStop { }
    public struct LinearGradientBrushProperties { public Vector2 StartPoint, EndPoint; }
    public struct RadialGradientBrushProperties { public Vector2 Center, GradientOriginOffset; public float RadiusX, RadiusY; }
    public struct Triangle { public Vector2 Point1, Point2, Point3; }
    public struct ArcSegment { public Vector2 Point; }
    public struct BezierSegment { public Vector2 Point1, Point2, Point3; }
    public struct QuadraticBezierSegment { public Vector2 Point1, Point2; }

    public class Factory : IDisposable { public void Dispose() { } }

    public class WindowRenderTarget : IDisposable
    {
        readonly IntPtr hwnd;
        readonly Stack<System.Drawing.RectangleF> clips = new Stack<System.Drawing.RectangleF>();
        System.Drawing.Bitmap backBuffer;
        System.Drawing.Graphics graphics;
        DateTime nextFrame = DateTime.Now;

        public WindowRenderTarget(Factory factory, RenderTargetProperties renderProperties, HwndRenderTargetProperties windowProperties)
        {
            hwnd = windowProperties.Hwnd;
            // A DPI of 0 means the default of 96, as in Direct2D.
            DotsPerInch = new Size2F(renderProperties.DpiX == 0 ? 96 : renderProperties.DpiX, renderProperties.DpiY == 0 ? 96 : renderProperties.DpiY);
            Resize(windowProperties.PixelSize);
        }

        public Size2F DotsPerInch { get; set; }
        public Matrix3x2 Transform { get; set; } = Matrix3x2.Identity;
        public AntialiasMode AntialiasMode { get; set; }
        public TextAntialiasMode TextAntialiasMode { get; set; }

        public void Resize(Size2 pixelSize)
        {
            backBuffer?.Dispose();
            backBuffer = new System.Drawing.Bitmap(pixelSize.Width, pixelSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        }

        public void BeginDraw()
        {
            graphics = System.Drawing.Graphics.FromImage(backBuffer);
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            clips.Clear();
        }

        public void EndDraw()
        {
            graphics.Dispose();
            var control = System.Windows.Forms.Control.FromHandle(hwnd);
            if (control != null && control.Visible)
            {
                using (var window = control.CreateGraphics())
                {
                    window.CompositingMode = CompositingMode.SourceCopy;
                    window.DrawImageUnscaled(backBuffer, 0, 0);
                }
            }
            // Holds the loop to about 60 frames a second, as a present that waits for vsync does.
            var now = DateTime.Now;
            if (nextFrame > now) System.Threading.Thread.Sleep(nextFrame - now); else nextFrame = now;
            nextFrame += TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        }

        public void Clear(Color4? color)
        {
            var c = color ?? new Color4(0, 0, 0, 0);
            // The clip stack is ignored for the clear, so the whole buffer is filled even while an
            // axis-aligned clip is pushed; Direct2D clears only inside the pushed clip.
            graphics.ResetClip();
            graphics.Clear(System.Drawing.Color.FromArgb(c.ToBgra()));
        }

        // Device pixels of a rectangle given in DIPs under the current transform, as an
        // axis-aligned box.
        System.Drawing.RectangleF ToPixels(RectangleF rect)
        {
            var corners = new[] { rect.TopLeft, rect.TopRight, rect.BottomLeft, rect.BottomRight }
                .Select(p => Matrix3x2.TransformPoint(Transform, p)).ToArray();
            float sx = DotsPerInch.Width / 96f, sy = DotsPerInch.Height / 96f;
            float left = corners.Min(p => p.X) * sx, top = corners.Min(p => p.Y) * sy;
            return new System.Drawing.RectangleF(left, top, corners.Max(p => p.X) * sx - left, corners.Max(p => p.Y) * sy - top);
        }

        public void PushAxisAlignedClip(RectangleF clipRect, AntialiasMode antialiasMode)
        {
            var rect = ToPixels(clipRect);
            if (clips.Count > 0) rect.Intersect(clips.Peek());
            clips.Push(rect);
        }

        public void PopAxisAlignedClip() { clips.Pop(); }

        public void DrawBitmap(Bitmap bitmap, RectangleF destinationRectangle, float opacity, BitmapInterpolationMode interpolationMode, RectangleF sourceRectangle)
        {
            graphics.ResetTransform();
            if (clips.Count > 0) graphics.SetClip(clips.Peek()); else graphics.ResetClip();
            var m = Transform;
            graphics.Transform = new System.Drawing.Drawing2D.Matrix(m.M11, m.M12, m.M21, m.M22, m.M31, m.M32);
            graphics.ScaleTransform(DotsPerInch.Width / 96f, DotsPerInch.Height / 96f, MatrixOrder.Append);
            graphics.InterpolationMode = interpolationMode == BitmapInterpolationMode.Linear ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(new ColorMatrix { Matrix33 = opacity });
            var d = destinationRectangle;
            // The destination is rounded to whole pixels before GDI+ draws, unlike Direct2D, which
            // keeps fractional destination rectangles.
            graphics.DrawImage(bitmap.GdiBitmap, System.Drawing.Rectangle.Round(new System.Drawing.RectangleF(d.X, d.Y, d.Width, d.Height)),
                sourceRectangle.X, sourceRectangle.Y, sourceRectangle.Width, sourceRectangle.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
            attributes.Dispose();
        }

        public void DrawText(string text, DirectWrite.TextFormat textFormat, RectangleF layoutRect, Brush brush) { }
        public void DrawRectangle(RectangleF rect, Brush brush, float strokeWidth) { }
        public void FillRectangle(RectangleF rect, Brush brush) { }
        public void DrawEllipse(Ellipse ellipse, Brush brush, float strokeWidth) { }
        public void FillEllipse(Ellipse ellipse, Brush brush) { }
        public void DrawRoundedRectangle(RoundedRectangle roundedRect, Brush brush, float strokeWidth) { }
        public void FillRoundedRectangle(RoundedRectangle roundedRect, Brush brush) { }
        public void DrawLine(Vector2 point0, Vector2 point1, Brush brush, float strokeWidth) { }
        public void FillMesh(Mesh mesh, Brush brush) { }
        public void DrawGeometry(PathGeometry geometry, Brush brush, float strokeWidth) { }
        public void FillGeometry(PathGeometry geometry, Brush brush) { }

        public void Dispose() { backBuffer?.Dispose(); }
    }

    public class Bitmap : IDisposable
    {
        readonly byte[] pixels;
        readonly int pitch;
        System.Drawing.Bitmap gdiBitmap;

        /// <summary>Keeps a copy of the premultiplied BGRA rows that the stream holds.</summary>
        public Bitmap(WindowRenderTarget renderTarget, Size2 size, DataStream dataStream, int pitch, BitmapProperties bitmapProperties)
        {
            PixelSize = size;
            this.pitch = pitch;
            pixels = new byte[pitch * size.Height];
            dataStream.Read(pixels, 0, pixels.Length);
        }

        public Size2 PixelSize { get; }
        /// <summary>Bitmaps are made at 96 DPI, so their size in DIPs equals their pixel size.</summary>
        public Size2F Size => new Size2F(PixelSize.Width, PixelSize.Height);

        internal System.Drawing.Bitmap GdiBitmap
        {
            get
            {
                if (gdiBitmap == null)
                {
                    gdiBitmap = new System.Drawing.Bitmap(PixelSize.Width, PixelSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    var data = gdiBitmap.LockBits(new System.Drawing.Rectangle(0, 0, PixelSize.Width, PixelSize.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    for (int y = 0; y < PixelSize.Height; y++)
                        System.Runtime.InteropServices.Marshal.Copy(pixels, y * pitch, data.Scan0 + y * data.Stride, PixelSize.Width * 4);
                    gdiBitmap.UnlockBits(data);
                }
                return gdiBitmap;
            }
        }

        public void Dispose() { gdiBitmap?.Dispose(); }
    }

    public abstract class Brush : IDisposable
    {
        public float Opacity { get; set; } = 1f;
        public Matrix3x2 Transform { get; set; } = Matrix3x2.Identity;
        public void Dispose() { }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(WindowRenderTarget renderTarget, Color4 color) { Color = color; }
        public Color4 Color { get; set; }
    }

    public class GradientStopCollection : IDisposable
    {
        public GradientStopCollection(WindowRenderTarget renderTarget, GradientStop[] gradientStops) { }
        public void Dispose() { }
    }

    public class LinearGradientBrush : Brush
    {
        public LinearGradientBrush(WindowRenderTarget renderTarget, LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            StartPoint = properties.StartPoint;
            EndPoint = properties.EndPoint;
        }
        public Vector2 StartPoint { get; set; }
        public Vector2 EndPoint { get; set; }
    }

    public class RadialGradientBrush : Brush
    {
        public RadialGradientBrush(WindowRenderTarget renderTarget, RadialGradientBrushProperties properties, GradientStopCollection stops)
        {
            Center = properties.Center;
            GradientOriginOffset = properties.GradientOriginOffset;
            RadiusX = properties.RadiusX;
            RadiusY = properties.RadiusY;
        }
        public Vector2 Center { get; set; }
        public Vector2 GradientOriginOffset { get; set; }
        public float RadiusX { get; set; }
        public float RadiusY { get; set; }
    }

    public class BitmapBrush : Brush
    {
        public BitmapBrush(WindowRenderTarget renderTarget, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; set; }
        public ExtendMode ExtendModeX { get; set; }
        public ExtendMode ExtendModeY { get; set; }
        public BitmapInterpolationMode InterpolationMode { get; set; } = BitmapInterpolationMode.Linear;
    }

    public class Mesh : IDisposable
    {
        public Mesh(WindowRenderTarget renderTarget, Triangle[] triangles) { }
        public void Dispose() { }
    }

    public class PathGeometry : IDisposable
    {
        internal readonly List<Vector2> Points = new List<Vector2>();
        public PathGeometry(Factory factory) { }
        public GeometrySink Open() { return new GeometrySink(this); }

        /// <summary>The box around every point given, control points included.</summary>
        public RectangleF GetBounds()
        {
            // An empty path gives a zero rectangle here; Direct2D reports empty bounds as a
            // rectangle whose left is greater than its right.
            if (Points.Count == 0) return RectangleF.Empty;
            float left = Points.Min(p => p.X), top = Points.Min(p => p.Y);
            return new RectangleF(left, top, Points.Max(p => p.X) - left, Points.Max(p => p.Y) - top);
        }
        public void Dispose() { }
    }

    public class GeometrySink : IDisposable
    {
        readonly PathGeometry geometry;
        internal GeometrySink(PathGeometry geometry) { this.geometry = geometry; }

        void Add(params Vector2[] points) { geometry.Points.AddRange(points); }
        public void BeginFigure(Vector2 startPoint, FigureBegin figureBegin) { Add(startPoint); }
        public void EndFigure(FigureEnd figureEnd) { }
        public void Close() { }
        /// <summary>
        /// Only the arc's end point enters the bounds, so an arc that bulges out can reach past
        /// what GetBounds returns, unlike Direct2D, whose bounds take in the whole arc.
        /// </summary>
        public void AddArc(ArcSegment arc) { Add(arc.Point); }
        public void AddBezier(BezierSegment bezier) { Add(bezier.Point1, bezier.Point2, bezier.Point3); }
        public void AddBeziers(BezierSegment[] beziers) { foreach (var b in beziers) AddBezier(b); }
        public void AddQuadraticBezier(QuadraticBezierSegment bezier) { Add(bezier.Point1, bezier.Point2); }
        public void AddQuadraticBeziers(QuadraticBezierSegment[] beziers) { foreach (var b in beziers) AddQuadraticBezier(b); }
        public void AddLine(Vector2 point) { Add(point); }
        public void AddLines(Vector2[] points) { Add(points); }
        public void Dispose() { }
    }
}

namespace SharpDX.DirectWrite
{
    public class Factory : IDisposable { public void Dispose() { } }

    public class TextFormat : IDisposable
    {
        public TextFormat(Factory factory, string fontFamilyName, float fontSize) { }
        public void Dispose() { }
    }
}

namespace SharpDX.DXGI
{
    public enum Format { B8G8R8A8_UNorm = 87 }
}

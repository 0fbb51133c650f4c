/*
 * Wraps Direct2D brushes, bitmaps and triangle meshes so that callers pass in a Renderer2D1 and
 * get objects that its draw methods accept. Each brush subclass creates its SharpDX brush on the
 * renderer's render target and keeps it in a typed field. It exposes that brush to the renderer
 * through the internal Brush property, and the base class forwards opacity and transform to it.
 * Image2D1 turns a GDI+ bitmap into a Direct2D bitmap that BitmapBrush2D1 and DrawBitmap use, and
 * Triangle2D1 keeps both a mesh for filling and the triangle list for outlining. Each wrapper's
 * Dispose releases only the native object that wrapper created.
 */
using SharpDX;
using SharpDX.Direct2D1;
using System;

namespace MiniRender.Direct2D1
{
    public abstract class Brush2D1
        : IDisposable
    {
        /// <summary>
        /// The internal constructor means code outside this assembly cannot derive new brush kinds.
        /// </summary>
        internal Brush2D1() { }

        abstract public void Dispose();

        /// <summary>
        /// Gives Renderer2D1 the underlying SharpDX brush. Each subclass backs it with a field of
        /// its own brush type, and the setter's 'as' cast leaves that field null if a brush of
        /// another type is assigned.
        /// </summary>
        abstract protected internal Brush Brush { get; protected set; }

        /// <summary>
        /// Opacity (Transparency, Alpha)
        /// </summary>
        public float Opacity { get { return Brush.Opacity; } set { Brush.Opacity = value; } }

        /// <summary>
        /// Matrix(Affine Transformation Matrix)
        /// </summary>
        public Matrix3x2 Matrix { get { return Brush.Transform; } set { Brush.Transform = value; } }
    }

    public sealed class RadialGradientBrush2D1
        : Brush2D1
    {
        /// <summary>
        /// 2D 放射グラデーションブラシを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="brushProperties">放射グラデーションブラシの中心点、およびグラデーションの中心点から原点の位置をピクセル単位で指定してください。</param>
        /// <param name="gs">グラデーションの色情報を指定してください。</param>
        public RadialGradientBrush2D1(Renderer2D1 render, RadialGradientBrushProperties brushProperties, GradientStop[] gs)
        {
            // The stop collection is created on the same render target as the brush. The using
            // block releases it once the brush exists, so the wrapper keeps no reference to it.
            using (GradientStopCollection gsc = new GradientStopCollection(render.Render, gs))
            {
                // Assigns the typed field directly rather than through Brush, so no cast is
                // involved.
                useBrush = new RadialGradientBrush(render.Render, brushProperties, gsc);
            }
        }

        // Dispose
        public override void Dispose()
        {
            useBrush.Dispose();
        }

        /// <summary>
        /// Typed backing store for Brush, which lets Center, Offset and the radii reach radial-only
        /// members without casts.
        /// </summary>
        private RadialGradientBrush useBrush;
        /// <summary>
        /// ブラシ 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        override protected internal Brush Brush { get { return useBrush; } protected set { useBrush = value as RadialGradientBrush; } }

        /// <summary>
        /// プロパティ 放射グラデーションブラシの中心点をピクセル単位で設定します。
        /// </summary>
        public Vector2 Center { get { return useBrush.Center; } set { useBrush.Center = value; } }

        /// <summary>
        /// プロパティ グラデーションの中心点から原点の位置をピクセル単位で設定します。
        /// </summary>
        public Vector2 Offset { get { return useBrush.GradientOriginOffset; } set { useBrush.GradientOriginOffset = value; } }

        /// <summary>
        /// プロパティ 放射グラデーションブリシの水平方向の半径をピクセル単位で設定します。
        /// </summary>
        public float RadiusX { get { return useBrush.RadiusX; } set { useBrush.RadiusX = value; } }

        /// <summary>
        /// プロパティ 放射グラデーションブリシの垂直方向の半径をピクセル単位で設定します。
        /// </summary>
        public float RadiusY { get { return useBrush.RadiusY; } set { useBrush.RadiusY = value; } }
    }

    public sealed class ColorBrush2D1
        : Brush2D1
    {
        /// <summary>
        /// 2D 単色ブラシを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="color">ブラシの色をARGB(0.0～1.0)で指定してください。</param>
        public ColorBrush2D1(Renderer2D1 render, Color4 color)
        {
            // Goes through the Brush setter, whose 'as' cast stores the new SolidColorBrush in
            // useBrush; ArgbColor and Dispose then read that field.
            Brush = new SolidColorBrush(render.Render, color);
        }

        // Dispose
        public override void Dispose()
        {
            useBrush.Dispose();
        }


        // プロパティ ブラシの ARGB カラー値を取得または設定します。
        public Color4 ArgbColor { get { return useBrush.Color; } set { useBrush.Color = value; } }

        private SolidColorBrush useBrush;
        /// <summary>
        /// ブラシ 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        override protected internal Brush Brush { get { return useBrush; } protected set { useBrush = value as SolidColorBrush; } }
    }

    public sealed class LinearGradientBrush2D1
        : Brush2D1
    {
        /// <summary>
        /// 2D 線形グラデーションブラシを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="brushProperties">グラデーションの開始点および終了点をピクセル単位で指定してください。</param>
        /// <param name="gs">グラデーションの色情報を指定してください。</param>
        public LinearGradientBrush2D1(Renderer2D1 render, LinearGradientBrushProperties brushProperties, GradientStop[] gs)
        {
            using (GradientStopCollection gsc = new GradientStopCollection(render.Render, gs))
            {
                useBrush = new LinearGradientBrush(render.Render, brushProperties, gsc);
            }
        }

        // Dispose
        public override void Dispose()
        {
            useBrush.Dispose();
        }

        /// <summary>
        /// プロパティ グラデーションラインの始点をピクセル単位で設定します。
        /// </summary>
        public Vector2 StartPoint { get { return useBrush.StartPoint; } set { useBrush.StartPoint = value; } }

        /// <summary>
        /// プロパティ グラデーションラインの終点をピクセル単位で設定します。
        /// </summary>
        public Vector2 EndPoint { get { return useBrush.EndPoint; } set { useBrush.EndPoint = value; } }

        private LinearGradientBrush useBrush;
        /// <summary>
        /// ブラシ 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        override protected internal Brush Brush { get { return useBrush; } protected set { useBrush = value as LinearGradientBrush; } }
    }

    /// <summary>
    /// The three constructors differ only in where the GDI+ bitmap comes from. The stream and file
    /// versions dispose the bitmap they load, while the Bitmap version leaves the caller's bitmap
    /// to the caller.
    /// </summary>
    public sealed class Image2D1
        : IDisposable
    {
        /// <summary>
        /// 2D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="bitmap">画像を指定してください。</param>
        public Image2D1(Renderer2D1 render, System.Drawing.Bitmap bitmap) { Init(render, bitmap); }

        /// <summary>
        /// 2D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="stream">画像データが存在するストリームを指定してください。</param>
        public Image2D1(Renderer2D1 render, System.IO.Stream stream)
        {
            // The loaded bitmap lives only until Init returns, and the stream stays open for the
            // caller to close.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream)) { Init(render, bitmap); }
        }

        /// <summary>
        /// 2D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="fileName">画像のファイル名(パス)を指定してください。</param>
        public Image2D1(Renderer2D1 render, string fileName)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(fileName)) { Init(render, bitmap); }
        }

        /// <summary>
        /// Redraws the source onto a new 32-bit premultiplied ARGB bitmap so that any source pixel
        /// format (indexed, 24-bit and so on) reaches Direct2D in one known layout.
        /// Format32bppPArgb is stored in memory as premultiplied B,G,R,A bytes, which is what
        /// B8G8R8A8 with AlphaMode.Premultiplied expects.
        /// </summary>
        private void Init(Renderer2D1 render, System.Drawing.Bitmap bitmap)
        {
            // Width and height are in pixels. A 100×50 source yields Size2(100, 50), which sizes
            // the copy, the drawn area and the Direct2D bitmap alike.
            Size2 size = new Size2(bitmap.Width, bitmap.Height);

            System.Drawing.Imaging.BitmapData bmpdat = null;
            BitmapProperties prop = new BitmapProperties();

            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                // Drawing with an explicit width and height keeps the copy at pixel size. Without
                // them, GDI+ scales by the source image's resolution, and the copy could end up
                // partly empty or cut off.
                g.DrawImage(bitmap, 0, 0, size.Width, size.Height);
                // PARGB
                bmpdat = bmp.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), bitmap.Size),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                prop.PixelFormat = new SharpDX.Direct2D1.PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Premultiplied);
                // The stream spans Stride × Height bytes of the locked pixels and is readable but
                // not writable. A 100×50 copy at four bytes per pixel gives 400 × 50 = 20000
                // bytes. The same stride is passed to Direct2D so each row is read from where GDI+
                // placed it.
                using (SharpDX.DataStream ds = new SharpDX.DataStream(bmpdat.Scan0, bmpdat.Stride * bmpdat.Height, true, false))
                {
                    // Created while the lock, the copy and the stream are all still open, because
                    // the data stream points straight into the locked GDI+ memory.
                    Image = new SharpDX.Direct2D1.Bitmap(render.Render, size, ds, bmpdat.Stride, prop);
                }
            }
        }

        // Dispose
        public void Dispose()
        {
            Image.Dispose();
        }

        SharpDX.Direct2D1.Bitmap d2dBitmap;
        /// <summary>
        /// Size reports pixels, while SizeF reports device-independent pixels scaled by the
        /// bitmap's DPI. At 192 DPI, a bitmap 200 pixels wide reports a width of 100 in SizeF.
        /// </summary>
        internal SharpDX.Direct2D1.Bitmap Image { get => d2dBitmap; private set => d2dBitmap = value; }

        /// <summary>
        /// Pixel size
        /// </summary>
        public Size2 Size { get { return Image.PixelSize; } }

        /// <summary>
        /// DPIを考慮したサイズ
        /// </summary>
        public Size2F SizeF { get { return Image.Size; } }
    }

    /// <summary>
    /// Dispose releases only the brush, not the Image2D1 it paints with, so whoever created the
    /// image disposes it.
    /// </summary>
    public sealed class BitmapBrush2D1
        : Brush2D1
    {
        /// <summary>
        /// 2D BitmapBrush(Image)
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="image">使用する2D 画像を指定してください。</param>
        public BitmapBrush2D1(Renderer2D1 render, Image2D1 image)
        {
            // The brush is created with the image's bitmap. The Image setter then records the
            // wrapper and assigns that same bitmap to the brush once more.
            Brush = new BitmapBrush(render.Render, image.Image);
            Image = image;
        }
        private Image2D1 image;
        /// <summary>
        /// 2D 画像
        /// このプロパティへの設定は、ブラシ内部の2D 画像の指定のみ切り替わります。
        /// </summary>
        public Image2D1 Image
        {
            get { return image; }
            // Swaps the bitmap inside the existing brush, so extend and interpolation settings
            // stay as they were. value must not be null, because its Image is read first.
            set { useBrush.Bitmap = value.Image; image = value; }
        }

        // Dispose
        public override void Dispose()
        {
            useBrush.Dispose();
        }

        /// <summary>
        /// ExtendMode for X
        /// </summary>
        public ExtendMode ExtendX { get { return useBrush.ExtendModeX; } set { useBrush.ExtendModeX = value; } }

        /// <summary>
        /// ExtendMode for Y
        /// </summary>
        public ExtendMode ExtendY { get { return useBrush.ExtendModeY; } set { useBrush.ExtendModeY = value; } }

        /// <summary>
        /// 画像の拡大・縮小・回転時にアンチエイリアス効果を施します。
        /// </summary>
        public bool IsAntialias
        {
            get
            {
                // Reads true only for Linear; any other mode set through Antialias reads false.
                return Antialias == BitmapInterpolationMode.Linear;
            }
            set
            {
                // true maps to Linear, and false maps to NearestNeighbor, which gives hard pixel
                // edges.
                if (value)
                    Antialias = BitmapInterpolationMode.Linear;
                else
                    Antialias = BitmapInterpolationMode.NearestNeighbor;
            }
        }

        /// <summary>
        /// 画像の拡大・縮小・回転時の補間処理の方法を設定します。
        /// </summary>
        public BitmapInterpolationMode Antialias { get { return useBrush.InterpolationMode; } set { useBrush.InterpolationMode = value; } }

        private BitmapBrush useBrush;
        /// <summary>
        /// ブラシ 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        override protected internal Brush Brush { get { return useBrush; } protected set { useBrush = value as BitmapBrush; } }
    }

    /// <summary>
    /// Keeps a mesh for FillTriangle and the triangle array for DrawTriangle, which outlines each
    /// triangle edge by edge.
    /// </summary>
    public sealed class Triangle2D1
        : IDisposable
    {
        /// <summary>
        /// 2D 三角ポリゴンを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="triangle">ポリゴンを構成する三角形の配列を指定してください。</param>
        public Triangle2D1(Renderer2D1 render, Triangle[] triangle) { Init(render, triangle); }

        /// <summary>
        /// 2D 三角ポリゴンを作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="triangle">ポリゴンを構成する三角形を指定してください。</param>
        public Triangle2D1(Renderer2D1 render, Triangle triangle) { Init(render, new Triangle[] { triangle }); }

        /// <summary>
        /// Both constructors end here, and a single triangle arrives as a one-element array. The
        /// array itself is stored, not a copy, so DrawTriangle reads whatever its elements hold at
        /// draw time.
        /// </summary>
        private void Init(Renderer2D1 render, Triangle[] triangle)
        {
            Mesh = new SharpDX.Direct2D1.Mesh(render.Render, triangle);
            Array = triangle;
        }

        // Dispose
        public void Dispose()
        {
            Mesh.Dispose();
        }

        SharpDX.Direct2D1.Mesh mesh;
        internal SharpDX.Direct2D1.Mesh Mesh { get => mesh; private set => mesh = value; }

        Triangle[] triangles;
        internal Triangle[] Array { get => triangles; private set => triangles = value; }
    }
}

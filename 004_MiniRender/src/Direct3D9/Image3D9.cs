using System;

namespace MiniRender.Direct3D9
{
    /// <summary>
    /// 3D 画像
    /// </summary>
    public sealed class Image3D9
        : IDisposable
    {
        /// <summary>
        /// 3D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="fileName">画像のファイル名(パス)を指定してください。</param>
        public Image3D9(Renderer3D9 render, string fileName)
        {
            // FileMode.Open throws if the file does not exist; the file is only read, and the
            // stream is closed after the texture has been built from it.
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                Init(render, fs);
            }
        }

        /// <summary>
        /// 3D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="stream">画像データが存在するストリームを指定してください。</param>
        public Image3D9(Renderer3D9 render, System.IO.Stream stream) { Init(render, stream); }

        /// <summary>
        /// 3D 画像を作成します。
        /// </summary>
        /// <param name="render">レンダラーを指定してください。</param>
        /// <param name="bitmap">画像を指定してください。</param>
        /// <param name="bitmapFormat">System.Drawing.Imaging.ImageFormat を指定してください。</param>
        public Image3D9(Renderer3D9 render, System.Drawing.Bitmap bitmap, System.Drawing.Imaging.ImageFormat bitmapFormat)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                int width = bitmap.Width;
                int height = bitmap.Height;
                bitmap.Save(ms, bitmapFormat);
                // GetBuffer returns the whole internal array, which can be longer than the saved
                // image; the decoder reads only the encoded data. A mip level count of 0 requests
                // a full mip chain.
                Texture = SharpDX.Direct3D9.Texture.FromMemory(render.Device, ms.GetBuffer(),
                    width, height, 0, SharpDX.Direct3D9.Usage.None, SharpDX.Direct3D9.Format.A16B16G16R16,
                    SharpDX.Direct3D9.Pool.Managed,
                    SharpDX.Direct3D9.Filter.Default, SharpDX.Direct3D9.Filter.Default, 0);
                Size = new SharpDX.Size2(width, height);
            }
        }

        /// <summary>
        /// The stream is read twice, once by GDI+ for the dimensions and once by Direct3D for the
        /// texture, so it must be seekable.
        /// </summary>
        private void Init(Renderer3D9 render, System.IO.Stream stream)
        {
            // 画像の横・縦を取得するため
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream))
            {
                int width = bitmap.Width;
                int height = bitmap.Height;
                // Rewinds to the start because constructing the Bitmap moved the stream's
                // position.
                stream.Position = 0;
                Texture = SharpDX.Direct3D9.Texture.FromStream(render.Device, stream,
                    width, height, 0, SharpDX.Direct3D9.Usage.None, SharpDX.Direct3D9.Format.A16B16G16R16,
                    SharpDX.Direct3D9.Pool.Managed,
                    SharpDX.Direct3D9.Filter.Default, SharpDX.Direct3D9.Filter.Default, 0);
                // Size records the source image's pixel size, which can differ from the texture's
                // actual size if the device adjusts it.
                Size = new SharpDX.Size2(width, height);
            }
        }

        // Dispose
        public void Dispose()
        {
            Texture.Dispose();
        }

        /// <summary>
        /// 内部利用でのみ、変更することによるインスタンスの変化を受けられるようにしています。
        /// </summary>
        SharpDX.Direct3D9.Texture texture;
        internal SharpDX.Direct3D9.Texture Texture { get => texture; private set => texture = value; }

        /// <summary>
        /// 画像の大きさ
        /// </summary>
        SharpDX.Size2 size;
        public SharpDX.Size2 Size { get => size; private set => size = value; }
    }
}

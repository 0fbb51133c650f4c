/*
 * Unit tests for the rendering wrappers: how DPI scales, how a brush's antialias flag maps to a
 * Direct2D interpolation mode, how image pixels are converted before they reach Direct2D, and how
 * a Direct3D9 image loads from disk. One test reads private fields by reflection, so it depends on
 * their names.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using MiniRender.Direct2D1;
using MiniRender.Direct3D9;
using Xunit;

namespace MiniRender.Tests
{
    public class MiniRenderTests
    {
        [Fact]
        public void DpiFollowsTheScale()
        {
            // The results are consistent with a 96 DPI base times the scale: 96 × 1.5 = 144 on
            // both axes, and 96 × 2 = 192 by 96 × 1 = 96 when the axes are given separately.
            Assert.Equal(new SharpDX.Size2F(144, 144), Renderer2D1.GetDPI(1.5f));
            Assert.Equal(new SharpDX.Size2F(192, 96), Renderer2D1.GetDPI(2f, 1f));
        }

        [Fact]
        public void BitmapBrushAntialiasIsLinearInterpolation()
        {
            var render = new Renderer2D1(IntPtr.Zero, new SharpDX.Size2(10, 10));
            var brush = new BitmapBrush2D1(render, new Image2D1(render, new Bitmap(2, 2)));
            brush.IsAntialias = true;
            Assert.Equal(SharpDX.Direct2D1.BitmapInterpolationMode.Linear, brush.Antialias);
            brush.IsAntialias = false;
            Assert.False(brush.IsAntialias);
            Assert.Equal(SharpDX.Direct2D1.BitmapInterpolationMode.NearestNeighbor, brush.Antialias);
        }

        [Fact]
        public void ImagesReachDirect2DPremultiplied()
        {
            var render = new Renderer2D1(IntPtr.Zero, new SharpDX.Size2(10, 10));
            var source = new Bitmap(1, 1);
            source.SetPixel(0, 0, Color.FromArgb(128, 255, 0, 0));
            // This reads the private fields d2dBitmap and then pixels, so renaming either field
            // breaks this test.
            var image = typeof(Image2D1).GetField("d2dBitmap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new Image2D1(render, source));
            var pixels = (byte[])image.GetType().GetField("pixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(image);
            // Half-alpha pure red premultiplies to 255 × 128 / 255 = 128 for red, and the bytes
            // are laid out blue, green, red, alpha.
            Assert.Equal(new byte[] { 0, 0, 128, 128 }, pixels);
        }

        [Fact]
        public void Image3D9LoadsAFileThatIsOpenForReading()
        {
            var path = Path.GetTempFileName();
            try
            {
                new Bitmap(3, 2).Save(path, System.Drawing.Imaging.ImageFormat.Png);
                // Another stream keeps the file open with FileShare.Read, so the loader must open
                // the file with read-only access that this sharing allows.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var render = new Renderer3D9(new SharpDX.Size2(10, 10), IntPtr.Zero))
                    Assert.Equal(new SharpDX.Size2(3, 2), new Image3D9(render, path).Size);
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(path);
            }
        }
    }
}

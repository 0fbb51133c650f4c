using System;
using System.Drawing;
using MiniRender.Direct2D1;
using Xunit;

namespace MiniRender.Tests
{
    public class MiniRenderTests
    {
        [Fact]
        public void DpiFollowsTheScale()
        {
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
    }
}

/*
 * Draws a bitmap resource, cropped to that resource's display width and height. Setting
 * BitmapResource stores it and asks for a redraw, so OnRender runs again. OnRender loads the image
 * from the resource's relative path on every render, pushes a clip rectangle and draws the image
 * from the top-left corner.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WitchTravel.Resource;

namespace WitchTravel.MapDesign {
  /// <summary>
  /// 画像を表示するコントロール。
  /// </summary>
  sealed class ImageViewer : FrameworkElement {
    /// <summary>
    /// 表示するビットマップ情報を取得、設定する。
    /// </summary>
    public BitmapResource BitmapResource {
      get {
        return bitmapResource;
      }
      set {
        bitmapResource = value;
        // Marks the visual as invalid so that OnRender draws the new resource.
        InvalidateVisual();
      }
    }
    BitmapResource bitmapResource;
    /// <summary>
    /// Reused on every render: only its Rect changes, to the current resource's display size.
    /// </summary>
    readonly RectangleGeometry geometry = new RectangleGeometry();

    public ImageViewer() {}

    /// <summary>
    /// 表示サイズで切り取った画像を描画する。
    /// </summary>
    /// <param name="drawingContext">描画コントロールを受け取るオブジェクト。</param>
    protected override void OnRender(DrawingContext drawingContext) {
      base.OnRender(drawingContext);
      var bitmapResource = this.BitmapResource;
      if (bitmapResource != null) {
        var image = new BitmapImage(new Uri(bitmapResource.GetPath(), UriKind.Relative));
        geometry.Rect = new Rect(0, 0, bitmapResource.ShowWidth, bitmapResource.ShowHeight);
        drawingContext.PushClip(geometry);
        // The image is drawn at its full pixel size and is not scaled, so the clip cuts off
        // anything beyond the display size.
        drawingContext.DrawImage(image, new Rect(0, 0, image.PixelWidth, image.PixelHeight));
      }
    }
  }
}

namespace WitchTravel.Resource {

	///説明
	/// <summary>
	/// 描画する文字列の形式を保存するクラス
	/// </summary>
	public sealed class TextWriter {

		// フォント設定
		private const string fontName = "みかちゃん.ttf";
		private const int fontSize = 12;

		// フォント読み込みプロパティ
		static System.Drawing.Text.PrivateFontCollection pfc;
		/// <summary>
		/// Falls back to a system font whenever the external font is missing or unreadable, so text
		/// drawing never fails for want of a font file.
		/// </summary>
		private static System.Drawing.Font Load() {
			try {
				// 外部リソースフォルダーにあるフォントを読み込む
				var path = ResourceLoader.GetOutSideResourcePath(fontName);
				var fullPath = System.IO.Path.GetFullPath(path);
				var fontCollection = new System.Drawing.Text.PrivateFontCollection();
				fontCollection.AddFontFile(fullPath);
				// Kept in a static field so the collection stays alive as long as fonts built from
				// its families are in use.
				pfc = fontCollection;
				return new System.Drawing.Font(fontCollection.Families[0], fontSize);
			} catch {
				// Any exception, not just a missing file, ends up here.
				return new System.Drawing.Font("MS Gothic", fontSize);
			}
		}

		// フォント
		private static System.Drawing.Font useFont = Load();

		// フィールド
		private MiniRender.Direct2D1.Renderer2D1 render;
		private MiniRender.Direct2D1.Image2D1 image;
		private string text;

		///説明
		/// <summary>
		/// 書く場所X
		/// </summary>
		public float X;
		///説明
		/// <summary>
		/// 書く場所Y
		/// </summary>
		public float Y;

		// 関数
		///説明
		/// <summary>
		/// テキストを取得する
		/// </summary>
		public string GetText() {
			return text;
		}

		///説明
		/// <summary>
		/// テキストを設定する
		/// </summary>
		public void SetText(string text, System.Drawing.Brush brush) {
			// 画像として取得
			if (!string.IsNullOrEmpty(text)) {
				// テキストのサイズを測る
				var size = System.Windows.Forms.TextRenderer.MeasureText(text, useFont);
				using (var bitmap = new System.Drawing.Bitmap(size.Width, size.Height)) {
					// 描画
					using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) {
						graphics.DrawString(text, useFont, brush, new System.Drawing.PointF());
						// Replaces the previous image without disposing it.
						image = new MiniRender.Direct2D1.Image2D1(render, bitmap);
					}
				}
			} else {
				// A null or empty text clears the image so DrawText draws nothing; an empty text
				// measures zero wide, and a zero-sized Bitmap throws ArgumentException.
				image = null;
			}
			this.text = text;
		}

		// テキストの画像を描画する
		internal void DrawText(float offsetX = 0, float offsetY = 0) {
			var drawPoint = new SharpDX.Vector2(X + offsetX, Y + offsetY);
			var scale = SharpDX.Matrix3x2.Scaling(1, 1);
		// Identity scale: the bitmap is drawn at its measured pixel size.
		if(image != null) render.DrawBitmap(image, drawPoint, null, scale);
		}

		// コンストラクタ
		///説明
		/// <summary>
		/// テキストを記述するクラスを作成する
		/// </summary>
		/// <param name="display">GUIのディスプレイ</param>
		public TextWriter(GUI.Display display) {
			if (display == null) throw new System.ArgumentNullException();
			render = display.Render;
		}

	}
}

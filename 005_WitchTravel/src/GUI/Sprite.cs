using SharpDX;
using WitchTravel.GUI;
using WitchTravel.Resource;
using MiniRender.Direct2D1;
using Resource = WitchTravel.Resource.BitmapResource;
using Render = MiniRender.Direct2D1.Renderer2D1;

namespace WitchTravel.GUI
{
	/// <summary>
	/// 描画・移動・当たり判定可能な画像を格納するクラス
	/// </summary>
	public sealed class Sprite
	{
		/// <summary>
		/// 描画する数値
		/// </summary>
		public int ShowNumber;
		/// <summary>
		/// X 座標
		/// </summary>
		public float X;
		/// <summary>
		/// Y 座標
		/// </summary>
		public float Y;

		/// <summary>
		/// 元の幅
		/// </summary>
		public readonly int Width;
		/// <summary>
		/// 元の高さ
		/// </summary>
		public readonly int Height;


		/// <summary>
		/// このスプライトが保持している矩形
		/// </summary>
		public RectangleF Rect => new RectangleF(this.X, this.Y, this.Width, this.Height);


		/// <summary>
		/// 横向き
		/// </summary>
		public SpriteDirection Direction { get; set; }


		/// <summary>
		/// 指定された <see cref="BitmapResource"/>を初期値として
		/// <see cref="Sprite"/> クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="resource">初期値として代入する <see cref="BitmapResource"/>クラス</param>
		public Sprite(BitmapResource resource)
		{
			Direction = SpriteDirection.Right;

			this.BitmapResource = resource;
			this.Width = resource.ShowWidth;
			this.Height = resource.ShowHeight;
		}


		internal BitmapResource BitmapResource { get; private set; }


		internal void Draw(Display display, float offsetX = 0, float offsetY = 0)
		{
			// A negative ShowNumber hides the sprite, in the same way that the empty tile is -1.
			if (this.ShowNumber < 0) return;

			Render render = display.Render;
			Image2D1 image = this.BitmapResource.GetImage(display);
			Vector2 vector = new Vector2(this.X + offsetX, this.Y + offsetY);
			// Frames are stacked vertically in the image, so frame n starts n*Height pixels down.
			RectangleF frame = new RectangleF(0, this.Height * this.ShowNumber, this.Width, this.Height);
			int flip = 0;

			// The position is truncated to whole pixels so that edges stay sharp and do not blur
			// when drawn.
			vector.X = (int)vector.X;
			vector.Y = (int)vector.Y;
			switch (Direction)
			{
				case SpriteDirection.Left:
					flip = -1;
					break;
				case SpriteDirection.Right:
					flip = 1;
					break;
			}
			// Mirroring about the sprite's center turns it in place; a scale of -1 on X makes it
			// face left. Height/2 uses integer division.
			Matrix3x2 matrix = Matrix3x2.Scaling(flip, 1, new Vector2(vector.X + (this.Width / 2), vector.Y + (this.Height / 2)));
			render.DrawBitmap(image, vector, frame, matrix, 1f, false);
		}

		
		/// <summary>
		/// 横向き
		/// </summary>
		public enum SpriteDirection
		{
			/// <summary>
			/// 左向き
			/// </summary>
			Left,
			/// <summary>
			/// 右向き
			/// </summary>
			Right
		}
	}
}

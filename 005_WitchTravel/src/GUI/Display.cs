/*
 * Draws the current Scene through a Direct2D renderer and turns DirectInput keyboard state into
 * Scene callbacks. Each MainLoop call draws, then polls keys, then updates the Scene. Setting
 * Scene links the scene back to this display and runs its Init. The Scene must be set before the
 * first MainLoop call, because Draw and KeyEvent use it. DrawingContext shifts text and sprites by
 * its OffsetPoint.
 */
namespace WitchTravel.GUI {

	///説明
	/// <summary>
	/// ゲーム画面を描画するクラスです。
	/// </summary>
	public sealed class Display {

		// D2D1ライブラリフィールド
		internal MiniRender.Direct2D1.Renderer2D1 Render;

		// 描画専用のフィールド
		private DrawingContext dc;

		// キーボード入力のフィールド
		private SharpDX.DirectInput.Keyboard keyboard;
		/// <summary>
		/// Number of KeyEvent calls left before move keys are read again; it is set to
		/// Scene.KeyDelay on a move press and counts down to 0.
		/// </summary>
		private int moveKeyDelay;
		/// <summary>
		/// Stays true while the key is held, so the callback fires once per press and not on every
		/// frame.
		/// </summary>
		private bool isOkayKeyPress;
		private bool isCancelKeyPress;

		// シーンフィールド
		private Scene scene;

		// コンストラクタ
		///説明
		/// <summary>
		/// ゲーム画面を描画するクラスを作成する
		/// </summary>
		/// <param name="windowHandle">描画用ウィンドウのハンドル</param>
		/// <param name="size">ウィンドウのサイズ</param>
		public Display(System.IntPtr windowHandle, SharpDX.Size2 size) {
			// DirectInputの初期化
			keyboard = new SharpDX.DirectInput.Keyboard(new SharpDX.DirectInput.DirectInput());
			keyboard.Acquire();

			// MiniRender
			var dpi = MiniRender.Direct2D1.Renderer2D1.GetDPI(Config.ConfigData.Instance.DisplayScale);
			this.Render = new MiniRender.Direct2D1.Renderer2D1(windowHandle, size, dpi.Width, dpi.Height);
			// 描画専用のコンテキストコンテキスト
			dc = new DrawingContext(this);
		}


		///説明
		/// <summary>
		/// 表示するシーン
		/// </summary>
		public Scene Scene {
			get { return scene; }
			set {
				// Null is rejected, but the getter still returns null until the first set.
				if (value == null) throw new System.ArgumentException();
				scene = value;
				scene.Display = this;
				scene.Init();
			}
		}

		// ここより下は利用者向けじゃない
		private void Draw() {
			Render.Begin();
			Scene.Draw(dc);
			Render.End();

		}

		private void KeyEvent() {
			var state = keyboard.GetCurrentState();
			var config = Config.ConfigData.Instance;
			// Vertical and horizontal keys are checked separately, so Up plus Left in one frame
			// calls MoveKeyPress twice and PressMoveKey ends as Left; Up wins over Down and Left
			// over Right.
			if (moveKeyDelay == 0) {
				if (state.IsPressed(config.UpKey)) {
					Scene.PressMoveKey = Scene.MoveKey.Up;
					Scene.MoveKeyPress(Scene.MoveKey.Up);
					moveKeyDelay = Scene.KeyDelay;
				} else if (state.IsPressed(config.DownKey)) {
					Scene.PressMoveKey = Scene.MoveKey.Down;
					Scene.MoveKeyPress(Scene.MoveKey.Down);
					moveKeyDelay = Scene.KeyDelay;
				}
				if (state.IsPressed(config.LeftKey)) {
					Scene.PressMoveKey = Scene.MoveKey.Left;
					Scene.MoveKeyPress(Scene.MoveKey.Left);
					moveKeyDelay = Scene.KeyDelay;
				} else if (state.IsPressed(config.RightKey)) {
					Scene.PressMoveKey = Scene.MoveKey.Right;
					Scene.MoveKeyPress(Scene.MoveKey.Right);
					moveKeyDelay = Scene.KeyDelay;
				}
			}
			// With KeyDelay 5, a press sets 5 and this call lowers it to 4; four more calls reach
			// 0, so a held key repeats every 5 calls.
			moveKeyDelay--;
			if (moveKeyDelay < 0) moveKeyDelay = 0;
			if (state.IsPressed(config.OkayKey) && !isOkayKeyPress) {
				isOkayKeyPress = true;
				Scene.OkayKeyPress();
			} else if (!state.IsPressed(config.OkayKey)) {
				isOkayKeyPress = false;
			}
			if (state.IsPressed(config.CancelKey) && !isCancelKeyPress) {
				isCancelKeyPress = true;
				Scene.CancelKeyPress();
			} else if (!state.IsPressed(config.CancelKey)) {
				isCancelKeyPress = false;
			}
		}

		///説明
		/// <summary>
		/// メインループ処理を行う。
		/// </summary>
		public void MainLoop() {
			// Draw runs before Update, so each frame shows the state from the previous Update.
			Draw();
			KeyEvent();
			Scene.Update();
		}

		///説明
		/// <summary>
		/// 描画専用コンテキストコンテキストです。
		/// </summary>
		public sealed class DrawingContext {

			private Display display;

			// プロパティ
			///説明
			/// <summary>
			/// 描画するオブジェクトのオフセット
			/// </summary>
			public SharpDX.Vector2 OffsetPoint;

			// コンストラクタ
			internal DrawingContext(Display display) {
				this.display = display;
			}

			///説明
			/// <summary>
			/// 指定した範囲をクリップする
			/// </summary>
			/// <param name="clipRect">クリップする範囲の四角形</param>
			public void PushClip(SharpDX.RectangleF clipRect) {
				display.Render.ClipRect(clipRect, false);
			}
			///説明
			/// <summary>
			/// 領域のクリップを終了する。
			/// </summary>
			public void PopClip() {
				display.Render.ClipedRect();
			}

			///説明
			/// <summary>
			/// テキストを描画する。
			/// </summary>
			/// <param name="text">描画するテキスト</param>
			public void DrawText(WitchTravel.Resource.TextWriter text) {
				text.DrawText(OffsetPoint.X, OffsetPoint.Y);
			}

			///説明
			/// <summary>
			/// スプライトを描画する。
			/// </summary>
			/// <param name="sprite">描画するスプライト</param>
			public void DrawSprite(Sprite sprite) {
				sprite.Draw(display, OffsetPoint.X, OffsetPoint.Y);
			}
		}
	}
}

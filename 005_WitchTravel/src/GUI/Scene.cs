namespace WitchTravel.GUI {

	///説明
	/// <summary>
	/// ゲーム画面を構成する基本シーンクラス
	/// </summary>
	public abstract class Scene {

		///説明
		/// <summary>
		/// 移動キーの入力状態
		/// </summary>
		public enum MoveKey {Up,Down,Left,Right }

		///説明
		/// <summary>
		/// シーンを表示するディスプレイです。
		/// </summary>
		public Display Display;
		///説明
		/// <summary>
		/// キー入力の時間感覚を保存するフィールド
		/// </summary>
		internal readonly int KeyDelay;

		/// <summary>
		/// keyDelay is the number of frames between repeated move-key events while a key is held.
		/// </summary>
		protected Scene(int keyDelay) {
			this.KeyDelay = keyDelay;
		}

		/// <summary>
		/// Defaults to Up before any move key has been pressed.
		/// </summary>
		private MoveKey pressMoveKey;

		/// <summary>
		/// 最後に押された移動キー
		/// </summary>
		public MoveKey PressMoveKey {
			get { return pressMoveKey; }
			internal set { pressMoveKey = value; }
		}

		///説明
		/// <summary>
		/// 仮想メソッド指定シーンが最初に読み込む時に呼び出される
		/// </summary>
		public virtual void Init() { }
		///説明
		/// <summary>
		/// 継承先で、シーンを描画する処理を書く
		/// </summary>
		/// <param name="dc">描画専用のコンテキスト</param>
		public virtual void Draw(Display.DrawingContext dc) { }
		///説明
		/// <summary>
		/// 継承先で、このシーンの状態を更新する処理を書く。
		/// </summary>
		public virtual void Update() { }

		///説明
		/// <summary>
		/// 移動キーが押された時に呼び出される
		/// </summary>
		public virtual void MoveKeyPress(MoveKey key) { }
		///説明
		/// <summary>
		/// 決定キーが押された時に呼び出される
		/// </summary>
		public virtual void OkayKeyPress() { }
		///説明
		/// <summary>
		/// キャンセルキーが押された時に呼び出される
		/// </summary>
		public virtual void CancelKeyPress() { }

	}
}

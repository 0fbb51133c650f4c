namespace WitchTravel.Resource {

	///説明
	/// <summary>
	/// 炎の明りとか罠のギミック記述したクラス
	/// </summary>
	public sealed class TrapData {

		// 定数
		///説明
		/// <summary>
		/// ブレイキングブロック
		/// </summary>
		public const int BreakingBlock = 0; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 右へ移動する足場
		/// </summary>
		public const int MoveLift = 1; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 沈む足場
		/// </summary>
		public const int DownLift = 2; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 移動する星のクッション
		/// </summary>
		public const int MoveStar = 3; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 沈む星のクッション
		/// </summary>
		public const int DownStar = 4; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 照明スイッチ
		/// </summary>
		public const int LightSwitch = 5; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// とげ　痛そう
		/// </summary>
		public const int Needle = 6; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// バーナー　熱そう
		/// </summary>
		public const int Burner = 7; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// ドロップハンマー　痛そう
		/// </summary>
		public const int DropHammer = 8; // 配列と対応している必要がある

		/// <summary>
		/// Row i of the CSV fills slot i, so each constant above must equal the zero-based row of
		/// its trap after the header line, or lookups by constant return the wrong trap.
		/// </summary>
		private const string folder = "データ";
		private const string fileName = "仕掛け一覧.csv";
		/// <summary>
		/// Exactly this many rows are read; fewer rows make ReadLine return null and Split throw,
		/// extra rows are ignored.
		/// </summary>
		private const int length = 9; // 仕掛けの数
		/// <summary>
		/// Zero-based CSV column indexes; a row with fewer than four fields throws
		/// IndexOutOfRangeException in the constructor.
		/// </summary>
		private const int nameNumber = 1;
		private const int effectNumber = 3;

		// 配列
		private static System.Collections.ObjectModel.ReadOnlyCollection<TrapData> array;

		// プロパティ
		///説明
		/// <summary>
		/// 仕掛けの配列を取得できる
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<TrapData> Array {
			get {
				// Loaded once on first access and cached; the check is not locked, so concurrent
				// first reads may each parse the file.
				if (array == null) {
					var temp = new TrapData[length];
					using (var stream = ResourceLoader.CreateEmbedResourceLoader(folder, fileName)) {
						using (var reader = ResourceLoader.CreateDataReader(stream)) {
							for (int i = 0; i < temp.Length; i++) {
								var str = reader.ReadLine().Split(ResourceLoader.Comma);
								temp[i] = new TrapData(str);
							}
						}
					}
					// Published only after every row parsed, so a failed load leaves array null
					// and the next access retries.
					array = new System.Collections.ObjectModel.ReadOnlyCollection<TrapData>(temp);
				}
				return array;
			}
		}

		// フィールド
		///説明
		/// <summary>
		/// 仕掛けの名前
		/// </summary>
		public readonly string Name;
		///説明
		/// <summary>
		/// 仕掛けの効果
		/// </summary>
		public readonly string Effect;

		// コンストラクタ
		///説明
		/// <summary>
		/// 仕掛けデータを生成する
		/// </summary>
		/// <param name="data">読み込んだデータ</param>
		private TrapData(string[] data) {
			Name = data[nameNumber];
			Effect = data[effectNumber];
		}

	}
}

namespace WitchTravel.Resource {

	///説明
	/// <summary>
	/// 魔法使いが出すアイテムを記述したクラス
	/// </summary>
	public sealed class ItemData {

		//定数
		///説明
		/// <summary>
		/// ハートアイテムの定数値
		/// </summary>
		public const int Heal = 0; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：通常
		/// </summary>
		public const int WeaponNormal = 1; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：ブーメラン
		/// </summary>
		public const int WeaponBoomerang = 2; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：交差
		/// </summary>
		public const int WeaponCross = 3; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：ダブル
		/// </summary>
		public const int WeaponDouble = 4; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：トリプル
		/// </summary>
		public const int WeaponTriple = 5; // 配列と対応している必要がある
		///説明
		/// <summary>
		/// 武器アイテム：レーザー
		/// </summary>
		public const int WeaponLaser = 6; // 配列と対応している必要がある

		private const string folder = "データ";
		private const string fileName = "アイテム一覧.csv";
		/// <summary>
		/// Rows are read in order into slots 0..6, so the constants above must match row order
		/// after the header.
		/// </summary>
		private const int length = 7; // アイテムの数
		/// <summary>
		/// Zero-based CSV columns; rows need at least three fields.
		/// </summary>
		private const int nameNumber = 1;
		private const int effectNumber = 2;

		// 配列
		private static System.Collections.ObjectModel.ReadOnlyCollection<ItemData> array;

		// プロパティ

		///説明
		/// <summary>
		/// アイテムの情報配列
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<ItemData> Array {
			get {
				// Cached after the first successful parse; a failed parse leaves it null for a
				// retry.
				if (array == null) {
					var tempArray = new ItemData[length];
					using (var stream = ResourceLoader.CreateEmbedResourceLoader(folder, fileName)) {
						using (var reader = ResourceLoader.CreateDataReader(stream)) {
							for (int i = 0; i < tempArray.Length; i++) {
								var str = reader.ReadLine().Split(ResourceLoader.Comma);
								tempArray[i] = new ItemData(str);
							}
						}
					}
					array = new System.Collections.ObjectModel.ReadOnlyCollection<ItemData>(tempArray);
				}
				return array;
			}
		}

		// フィールド
		///説明
		/// <summary>
		/// アイテムの名前
		/// </summary>
		public readonly string Name;
		///説明
		/// <summary>
		/// アイテムの効果
		/// </summary>
		public readonly string Effect;

		// コンストラクタ
		private ItemData(string[] data) {
			Name = data[nameNumber];
			Effect = data[effectNumber];
		}

	}
}

namespace WitchTravel.Resource {

	///説明
	/// <summary>
	/// 敵の情報を記述したクラス
	/// </summary>
	public sealed class EnemyData {

		// 敵の定数
		///説明
		/// <summary>
		/// ジャンパー
		/// </summary>
		public const int Jumper = 0; 
		///説明
		/// <summary>
		/// 魔女ネズミ
		/// </summary>
		public const int Rat = 1;
		///説明
		/// <summary>
		/// 化け猫
		/// </summary>
		public const int FatCat = 2;
		///説明
		/// <summary>
		/// 三つ目フクロウ
		/// </summary>
		public const int Bird = 3;
		///説明
		/// <summary>
		/// 針ネズミ
		/// </summary>
		public const int NeedleRat = 4;
		///説明
		/// <summary>
		/// ミニスピア
		/// </summary>
		public const int SpearMan = 5;
		///説明
		/// <summary>
		/// スライム
		/// </summary>
		public const int Slime = 6;
		///説明
		/// <summary>
		/// 魔女バタフライ
		/// </summary>
		public const int WormMan = 7;
		///説明
		/// <summary>
		/// 桃太郎ドラゴン
		/// </summary>
		public const int Dragon = 8;
		///説明
		/// <summary>
		/// 大江山ドラゴン
		/// </summary>
		public const int BlueDragon = 9;
		///説明
		/// <summary>
		/// 赤舌
		/// </summary>
		public const int LadySwordMan = 10;
		///説明
		/// <summary>
		/// ほねっこうさぎ
		/// </summary>
		public const int LadyKnight = 11;
		///説明
		/// <summary>
		/// ウィッリィ
		/// </summary>
		public const int MiniGirl = 12;
		///説明
		/// <summary>
		/// タイニィタイニィ
		/// </summary>
		public const int DashGirl = 13;
		///説明
		/// <summary>
		/// ルイン＆ウィッリィ
		/// </summary>
		public const int RuinGirls = 14;
		///説明
		/// <summary>
		/// ルイン＆ヤミー
		/// </summary>
		public const int Banshee = 15;
		///説明
		/// <summary>
		/// くろずきん
		/// </summary>
		public const int Zombie = 16;
		///説明
		/// <summary>
		/// ファイアスライム
		/// </summary>
		public const int FireSoul = 17;
		///説明
		/// <summary>
		/// 腐ってそう
		/// </summary>
		public const int Vomiter = 18;
		///説明
		/// <summary>
		/// ウィッリィ＆ヤミー
		/// </summary>
		public const int BomberMan = 19;
		///説明
		/// <summary>
		/// オトナ＆ヤミー
		/// </summary>
		public const int Golem = 20;
		///説明
		/// <summary>
		/// 魔女バタ(改)
		/// </summary>
		public const int BossSlime = 21;
		///説明
		/// <summary>
		/// リリカ
		/// </summary>
		public const int BossZombie = 22;
		///説明
		/// <summary>
		/// エルフ娘
		/// </summary>
		public const int BossDragon = 23;
		///説明
		/// <summary>
		/// ヤミー・ショック
		/// </summary>
		public const int BossBanshee = 24;
		///説明
		/// <summary>
		/// オトナ・ブラスター
		/// </summary>
		public const int BossDemon = 25;

		/// <summary>
		/// Rows map to constants by order, so the constants must stay 0..25 in CSV row order.
		/// </summary>
		private const string folder = "データ";
		private const string fileName = "敵一覧.csv";
		/// <summary>
		/// Must equal the highest constant plus one; BossDemon is 25, so 26.
		/// </summary>
		private const int length = 26; // 敵の数
		/// <summary>
		/// Zero-based columns; a row needs at least six fields, since Message reads column 5.
		/// </summary>
		private const int nameNumber = 1;
		private const int lifeNumber = 2;
		private const int powerNumber = 3;
		private const int messageNumber = 5;

		

		///説明
		/// <summary>
		/// 敵の情報の配列
		/// </summary>
		private static System.Collections.ObjectModel.ReadOnlyCollection<EnemyData> array;

		// プロパティ
		///説明
		/// <summary>
		/// 敵の情報の配列を取得する
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<EnemyData> Array {
			get {
				// Parsed once and cached; any bad row leaves array null, so the next access
				// rereads the whole file.
				if (array == null) {
					var tempArray = new EnemyData[length];
					using (var stream = ResourceLoader.CreateEmbedResourceLoader(folder, fileName)) {
						using (var reader = ResourceLoader.CreateDataReader(stream)) {
							for (int i = 0; i < length; i++) {
								var str = reader.ReadLine().Split(ResourceLoader.Comma);
								tempArray[i] = new EnemyData(str);
							}
						}
					}
					array = new System.Collections.ObjectModel.ReadOnlyCollection<EnemyData>(tempArray);
				}
				return array;
			}
		}

		// フィールド
		///説明
		/// <summary>
		/// 敵の名前
		/// </summary>
		public readonly string Name;
		///説明
		/// <summary>
		/// 敵のライフ
		/// </summary>
		public readonly int Life;
		///説明
		/// <summary>
		/// 敵の攻撃力
		/// </summary>
		public readonly int Power;
		///説明
		/// <summary>
		/// 敵死んだとき、メッセージウィンドウに出す文字列
		/// </summary>
		public readonly string Message;

		// コンストラクタ
		private EnemyData(string[] data) {
			Name = data[nameNumber];
			// int.Parse throws FormatException on an empty or non-numeric cell, failing the whole
			// load.
			Life = int.Parse(data[lifeNumber]);
			Power = int.Parse(data[powerNumber]);
			Message = data[messageNumber];
		}
	}
}

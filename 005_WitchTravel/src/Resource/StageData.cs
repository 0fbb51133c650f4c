namespace WitchTravel.Resource {

	///説明
	/// <summary>
	/// ステージの情報を記述したクラス
	/// </summary>
	public sealed class StageData {

		///説明
		/// <summary>
		/// 頭に入るフォルダー
		/// </summary>
		private const string folder = "データ";
		///説明
		/// <summary>
		/// ファイル名
		/// </summary>
		private const string fileName = "ステージ一覧.csv";
		///説明
		/// <summary>
		/// 自作ステージファイル名
		/// </summary>
		private const string customFileName = "自作ステージ一覧.csv";
		///説明
		/// <summary>
		/// 配列の長さ
		/// </summary>
		private const int length = 36; // ステージの数
		///説明
		/// <summary>
		/// 自作ステージ配列の長さ
		/// </summary>
		private const int customLength = 10;
		///説明
		/// <summary>
		/// 名前番号
		/// </summary>
		private const int nameNumber = 3;
		///説明
		/// <summary>
		/// 読み込むファイル名の番号
		/// </summary>
		private const int fileNameNumber = 4;

		///説明
		/// <summary>
		/// ステージの名前
		/// </summary>
		public readonly string Name;
		///説明
		/// <summary>
		/// 読み込むエリアファイルの名前
		/// </summary>
		public readonly string ImportAreaFileName;

		// 配列
		private static System.Collections.ObjectModel.ReadOnlyCollection<StageData> array;
		/// <summary>
		/// Loaded independently of array; each is cached on first access.
		/// </summary>
		private static System.Collections.ObjectModel.ReadOnlyCollection<StageData> customArray;

		// プロパティ
		///説明
		/// <summary>
		/// ステージ情報の配列
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<StageData> Array {
			get {
				if (array == null) {
					using (var stream = ResourceLoader.CreateEmbedResourceLoader(folder, fileName)) {
						array = LoadArray(length, stream);
					}
				}
				return array;
			}
		}

		///説明
		/// <summary>
		/// 自作ステージ情報の配列
		/// </summary>
		public static System.Collections.ObjectModel.ReadOnlyCollection<StageData> CustomArray {
			get {
				if (customArray == null) {
					using (var stream = ResourceLoader.CreateEmbedResourceLoader(folder, customFileName)) {
						customArray = LoadArray(customLength, stream);
					}
				}
				return customArray;
			}
		}

		/// <summary>
		/// Reads exactly length rows after the header; a short file throws when ReadLine returns
		/// null.
		/// </summary>
		private static System.Collections.ObjectModel.ReadOnlyCollection<StageData> LoadArray(int length,System.IO.Stream stream) {
			var tempArray = new StageData[length];
			// Disposing the reader also disposes the stream, so the caller's using only disposes
			// it again.
			using (var reader = ResourceLoader.CreateDataReader(stream)) {
				for (int i = 0; i < tempArray.Length; i++) {
					var str = reader.ReadLine().Split(ResourceLoader.Comma);
					tempArray[i] = new StageData(str);
				}
			}
			return new System.Collections.ObjectModel.ReadOnlyCollection<StageData>(tempArray);
		}

		// コンストラクタ
		private StageData(string[] data) {
			// Columns 3 and 4 are zero-based; rows need at least five fields.
			Name = data[nameNumber];
			ImportAreaFileName = data[fileNameNumber];
		}
	}
}

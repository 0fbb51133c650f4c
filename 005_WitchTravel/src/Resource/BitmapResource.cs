/*
 * Reads the image list CSV once, on first access to Array, into 66 entries whose positions are the
 * fixed numbers named by the constants and Range fields, and loads each entry's PNG on its first
 * GetImage call. Ranges have an exclusive Max, so Enemy covers 3 to 28 and Item 31 to 37, and
 * together with the single constants the ranges cover every index from 0 to 65.
 */
using System.Collections.ObjectModel;
using System.IO;
using MiniRender.Direct2D1;
using WitchTravel.GUI;
using Image = MiniRender.Direct2D1.Image2D1;
using Render = MiniRender.Direct2D1.Renderer2D1;


namespace WitchTravel.Resource
{
	/// <summary>
	/// 画像リソース一覧のCSVファイルを読み込んで格納するクラス
	/// </summary>
	public sealed class BitmapResource
	{
		/// <summary>
		/// プレイヤーの Title番号
		/// </summary>
		public const int Title = 0;
		/// <summary>
		/// プレイヤーのライフ番号
		/// </summary>
		public const int Life = 1;


		/// <summary>
		/// 描画したプレイヤーの番号
		/// </summary>
		public const int Player = 2;


		/// <summary>
		/// 描画した扉の番号
		/// </summary>
		public const int Door = 29;
		/// <summary>
		/// 描画したゴールの番号
		/// </summary>
		public const int Goal = 30;


		/// <summary>
		/// ボムの番号
		/// </summary>
		public const int Bomb = 53;
		/// <summary>
		/// 爆発の番号
		/// </summary>
		public const int Explosion = 54;


		/// <summary>
		/// 敵キャラクター
		/// </summary>
		public static readonly Range Enemy = new Range(3, 29);


		/// <summary>
		/// アイテム
		/// </summary>
		public static readonly Range Item = new Range(31, 38);


		/// <summary>
		/// トラップ
		/// </summary>
		public static readonly Range Trap = new Range(38, 47);


		/// <summary>
		/// マップチップ
		/// </summary>
		public static readonly Range MapChip = new Range(47, 53);


		/// <summary>
		/// 敵キャラクターの弾
		/// </summary>
		public static readonly Range EnemyShot = new Range(55, 60);


		/// <summary>
		/// プレイヤーキャラクターの弾
		/// </summary>
		public static readonly Range PlayerShot = new Range(60, 66);

		const string folder = "データ";


		const string fileName = "画像リソース一覧.csv";
		/// <summary>
		/// Exactly this many lines are read; a shorter file makes ReadLine return null, and the
		/// Split call then throws.
		/// </summary>
		const int length = 66;

		
		/// <summary>
		/// Column positions in each CSV line; column 0 is not read.
		/// </summary>
		const int nameNumber = 1;
		const int widthNumber = 2;
		const int heightNumber = 3;


		static ReadOnlyCollection<BitmapResource> array;


		/// <summary>
		/// 画像リソース一覧から読み込んだ結果
		/// </summary>
		/// <value>読み込んだ結果</value>
		public static ReadOnlyCollection<BitmapResource> Array
		{
			get
			{
				// Loaded only once; later calls return the same collection.
				if (array == null)
				{
					BitmapResource[] resources = new BitmapResource[length];

					using (Stream fs = ResourceLoader.CreateEmbedResourceLoader(folder,fileName))
					using (StreamReader sr = ResourceLoader.CreateDataReader(fs))
					for (int readCount = 0; readCount < resources.Length; readCount++)
					{
						string[] result = sr.ReadLine().Split(',');

						resources[readCount] = new BitmapResource(result);
					}

					array = new ReadOnlyCollection<BitmapResource>(resources);
				}
				return array;
			}
		}


		/// <summary>
		/// ゲーム内で使用できるファイルの名前
		/// </summary>
		public readonly string Name;


		/// <summary>
		/// 描画する際の横幅
		/// </summary>
		public readonly int ShowWidth;


		/// <summary>
		/// 描画する際の縦幅
		/// </summary>
		public readonly int ShowHeight;


		Image image;


		BitmapResource(string[] data)
		{
			this.Name = data[nameNumber];
			this.ShowWidth = int.Parse(data[widthNumber]);
			this.ShowHeight = int.Parse(data[heightNumber]);
		}


		public Image GetImage(Display display)
		{
			// The image is created with the first caller's renderer and reused on every later
			// call.
			if (image == null)
			{
				image = LoadImage(display.Render);
			}

			return image;
		}


		Image LoadImage(Render render)
		{
			string path = GetPath();

			return new Image(render, path);
		}


		public string GetPath()
		{
			// Images are read from outside the embedded resources, as Name plus .png in the image
			// folder.
			return ResourceLoader.GetOutSideResourcePath("画像",this.Name + ".png");
		}
	}
}

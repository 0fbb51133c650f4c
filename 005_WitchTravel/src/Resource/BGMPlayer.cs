namespace WitchTravel.Resource {
	public sealed class BGMPlayer {

		///説明
		/// <summary>
		/// BGMを再生できる範囲の最大値
		/// </summary>
		private const int max = 10;

		///説明
		/// <summary>
		/// BGMの種類をあらわす定数
		/// </summary>
		public const int Title = 0;
		public const int GameOver = 1;
		public const int StageClear = 2;
		public const int BossBattle = 3;
		/// <summary>
		/// Stage tracks sit at the top of the range: with max 10 they are 4 to 9, right after the
		/// four fixed tracks 0 to 3.
		/// </summary>
		public const int Plain = max - 6;
		public const int Cave = max - 5;
		public const int Forest = max - 4;
		public const int Factory = max - 3;
		public const int NightRoad = max - 2;
		public const int OtherWorld = max - 1;

		///説明
		/// <summary>
		/// 何も再生していない場合をあらわす定数
		/// </summary>
		public const int StopNumber = -1;

		/// <summary>
		/// Max is exclusive: valid numbers are 0 to 9, as ErrorCheck rejects num &gt;= Max.
		/// </summary>
		public static readonly Range BGMRange = new Range(0, max); 
		///説明
		/// <summary>
		/// シングルトンインスタンス
		/// </summary>
		public static readonly BGMPlayer Instance = new BGMPlayer();

		///説明
		/// <summary>
		/// 音を再生するプロセス
		/// </summary>
		private readonly System.Diagnostics.Process exe;
		/// <summary>
		/// StopNumber means no process is running, so Stop and Start know not to Kill.
		/// </summary>
		private int bgmNumber = StopNumber;

		private BGMPlayer() {
			// 外部リソースのパスを取得する
			var bgmExePath = ResourceLoader.GetOutSideResourcePath("timidity.exe");
			var fullPath = System.IO.Path.GetFullPath(bgmExePath);
			// Without the player executable exe stays null and every Start and Stop does nothing.
			if (System.IO.File.Exists(fullPath)) {
				exe = new System.Diagnostics.Process();
				// Restarts the same file when the player exits, looping the track while
				// EnableRaisingEvents is true.
				exe.Exited += delegate {
					exe.Start();
				};
				exe.StartInfo.FileName = fullPath;
			}
		}

		/// <summary>
		/// Runs only at finalization, so music keeps playing until the instance is collected.
		/// </summary>
		~BGMPlayer() {
			Stop();
		}

		private void ErrorCheck(int num) {
			if (BGMRange.Min > num) throw new System.ArgumentException("BGMの番号が" + BGMRange.Min + "未満です");
			if (BGMRange.Max <= num) throw new System.ArgumentException("BGMの番号が" + BGMRange.Max + "以上です");
		}

		///説明
		/// <summary>
		/// BGMを再生する
		/// </summary>
		/// <param name="num">再生する音楽の番号</param>
		/// <exception cref="System.ArgumentException">numがBGMの番号ではないときの例外</exception>
		public void Start(int num) {
			ErrorCheck(num);
			// Asking for the track already playing does not restart it.
			if (this.bgmNumber != num) {
				if (exe != null) {
					var bgmPath = ResourceLoader.GetOutSideResourcePath("BGM", "bgm" + num + ".mid");
					// Stop ends the old track first, with its Exited restart turned off.
					if (bgmNumber != StopNumber) {
						Stop();
					}
					if (System.IO.File.Exists(bgmPath)) {
						exe.StartInfo.Arguments = bgmPath;
						exe.Start();
						// Turned on once the new track runs, so only its own exit restarts it.
						exe.EnableRaisingEvents = true;
						this.bgmNumber = num;
					} else Stop();
				}
			}
		}
		///説明
		/// <summary>
		/// BGMを停止する
		/// </summary>
		public void Stop() {
			if (bgmNumber != StopNumber && exe != null) {
				bgmNumber = StopNumber;
				// Turned off before Kill so the Exited handler does not restart the track.
				exe.EnableRaisingEvents = false;
				exe.Kill();
			}
		}
	}
}

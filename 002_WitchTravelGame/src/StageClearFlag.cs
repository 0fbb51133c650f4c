/*
 * Keeps one clear flag per built-in stage in a single shared instance. The array is sized from
 * StageData.Array.Count when Instance is created, so the stage list must already be filled by
 * then. Static ranges group stage indices into normal and secret levels; callers treat Max as an
 * exclusive end, so Level1 (0, 4) covers indices 0 to 3. Flags are read and set by index, cleared
 * by Reset, written by Save and read back by Load as one True or False line per stage in index
 * order. NowStageNumber and NowAreaNumber hold what is being played.
 */
namespace WitchTravel.Game
{
    using System;
    using System.IO;
    using WitchTravel.Resource;

    /// <summary>
    /// ステージのクリア状況を表します。
    /// </summary>
    internal sealed class StageClearFlag
    {
        // データのパスを表します。
        private const string dataName = "data.txt";

        // 自作ステージの場合、参照するステージ番号は-1になります。
        internal const int CustomStageNumber = -1;

        // true:クリア
        // false:未クリア
        private readonly bool[] array = new bool[StageData.Array.Count];

        /// <summary>
        /// プレイしているステージ番号です。
        /// </summary>
        internal static int NowStageNumber = 0;

        /// <summary>
        /// プレイしているマップ番号です。
        /// </summary>
        internal static int NowAreaNumber = 0;

        /// <summary>
        /// 1面～4面の範囲です。
        /// </summary>
        internal static readonly Range Level1 = new Range(0, 4);

        /// <summary>
        /// 5面~8面の範囲です。
        /// </summary>
        internal static readonly Range Level2 = new Range(4, 8);

        /// <summary>
        /// 9面~13面の範囲です。
        /// </summary>
        internal static readonly Range Level3 = new Range(8, 13);

        /// <summary>
        /// 14面~18面の範囲です。
        /// </summary>
        internal static readonly Range Level4 = new Range(13, 18);

        /// <summary>
        /// 19面の範囲です。
        /// </summary>
        internal static readonly Range Level5 = new Range(18, 19);

        /// <summary>
        /// 裏レベル5開放のための面数の範囲です。
        /// </summary>
        internal static readonly Range SecretLevelBefore = new Range(19, 33);

        /// <summary>
        /// 裏面1~3面の範囲です。
        /// </summary>
        internal static readonly Range SecretLevel1 = new Range(19, 22);

        /// <summary>
        /// 裏面4~6面の範囲です。
        /// </summary>
        internal static readonly Range SecretLevel2 = new Range(22, 25);

        /// <summary>
        /// 裏面7~10面の範囲です。
        /// </summary>
        internal static readonly Range SecretLevel3 = new Range(25, 29);

        /// <summary>
        /// 裏面11~14面の範囲です。
        /// </summary>
        internal static readonly Range SecretLevel4 = new Range(29, 33);

        /// <summary>
        /// 裏面15~17面の範囲です。
        /// </summary>
        internal static readonly Range SecretLevel5 = new Range(33, 36);

        /// <summary>
        /// ステージクリアフラグのインスタンスです。
        /// </summary>
        internal static readonly StageClearFlag Instance = new StageClearFlag();

        /// <summary>
        /// StageClearFlagクラスのインスタンスを初期化します。
        /// </summary>
        private StageClearFlag()
        {
        }

        /// <summary>
        /// Reads or writes a flag by stage index. An index outside 0 to StageData.Array.Count - 1
        /// throws IndexOutOfRangeException, so the custom stage number -1 cannot be looked up here.
        /// </summary>
        internal bool this[int index]
        {
            get
            {
                return this.array[index];
            }

            set
            {
                this.array[index] = value;
            }
        }

        /// <summary>
        /// ステージクリア情報を初期化します。
        /// </summary>
        internal void Reset()
        {
            // Clears the flags in memory only; the data file keeps its contents until Save runs.
            for (int i = 0; i < this.array.Length; i++)
            {
                this.array[i] = false;
            }
        }

        /// <summary>
        /// 現時点でのステージクリア情報を保存します。
        /// </summary>
        internal void Save()
        {
            // FileMode.Create truncates an existing file, so each save replaces the whole record.
            // The path is relative, so it resolves against the process's current directory.
            using (FileStream stream = new FileStream(
                StageClearFlag.dataName,
                FileMode.Create))
            using (StreamWriter sw = new StreamWriter(stream))
            {
                foreach (bool data in this.array)
                {
                    // bool.ToString writes True or False, which bool.Parse in Load reads back.
                    sw.WriteLine(data);
                }
            }
        }

        /// <summary>
        /// 現時点でのステージクリア情報を取得します。
        /// </summary>
        /// <returns>
        /// はじめてステージをプレイする場合に
        /// falseを返します。
        /// </returns>
        internal bool Load()
        {
            // No file means nothing has been saved yet. The flags are left as they are and false
            // is returned.
            if (File.Exists(StageClearFlag.dataName))
            {
                string[] text = File.ReadAllLines(StageClearFlag.dataName);
                for (int i = 0; i < text.Length; i++)
                {
                    // Line i becomes flag i. A shorter file leaves the remaining flags unchanged,
                    // and a longer one throws IndexOutOfRangeException. A line that is not True or
                    // False (any case, surrounding spaces allowed) throws FormatException.
                    this.array[i] = bool.Parse(text[i]);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

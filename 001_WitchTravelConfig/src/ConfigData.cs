/*
 * Holds one shared set of game settings, a display scale and six key bindings, and keeps them in a
 * text file in the working directory. The first read of Instance builds the object, which fills in
 * the defaults through Reset, and then Load replaces them from the file if that file exists. Load
 * and Save use the same seven-line layout: the scale, then the up, down, left, right, okay and
 * cancel key names. The setters are internal, so outside the assembly the values can only be read.
 */
using System;
using SharpDX.DirectInput;
using System.IO;

namespace WitchTravel.Config
{
    /// <summary>
    /// ゲームの環境設定を管理するクラスです。
    /// </summary>
    public sealed class ConfigData
    {
        #region 定数
        /// <summary>
        /// 保存に使用するファイルの名前を表します。
        /// </summary>
        const string fileName = "condig.txt";

        /// <summary>
        /// The scale choices offered by the settings tool; Reset uses DisplaySmall as the default.
        /// </summary>
        internal const float DisplaySmall = 1f;
        internal const float DisplayMedium = 1.5f;
        internal const float DisplayBig = 2f;
        /// <summary>
        /// The defaults applied by Reset, which stay in use whenever no settings file exists.
        /// </summary>
        public const Key UpKeyDefault = Key.UpArrow;
        public const Key DownKeyDefault = Key.DownArrow;
        public const Key LeftKeyDefault = Key.LeftArrow;
        public const Key RightKeyDefault = Key.RightArrow;
        public const Key OkayKeyDefault = Key.Z;
        public const Key CancelKeyDefault = Key.X;
        #endregion

        #region static
        /// <summary>
        /// Created on the first read of Instance and then kept in this static field.
        /// </summary>
        private static ConfigData instance;
        #endregion

        #region フィールド
        private float displayScale;
        private Key upKey;
        private Key downKey;
        private Key leftKey;
        private Key rightKey;
        private Key okayKey;
        private Key cancelKey;
        #endregion

        #region プロパティ
        /// <summary>
        /// 画面サイズの倍率を取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public float DisplayScale { get { return displayScale; } internal set { displayScale = value; } }

        /// <summary>
        /// 上キーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key UpKey { get { return upKey; } internal set { upKey = value; } }

        /// <summary>
        /// 下キーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key DownKey { get { return downKey; } internal set { downKey = value; } }

        /// <summary>
        /// 左キーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key LeftKey { get { return leftKey; } internal set { leftKey = value; } }

        /// <summary>
        /// 右キーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key RightKey { get { return rightKey; } internal set { rightKey = value; } }

        /// <summary>
        /// 決定キーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key OkayKey { get { return okayKey; } internal set { okayKey = value; } }

        /// <summary>
        /// キャンセルキーにあたるキーを取得する
        /// ゲーム中は外部からの設定不可
        /// </summary>
        public Key CancelKey { get { return cancelKey; } internal set { cancelKey = value; } }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Private, so Instance is the only way to get an object; Reset runs first so that every
        /// field has its default even when Load finds no file.
        /// </summary>
        private ConfigData()
        {
            Reset();
        }

        public static ConfigData Instance
        {
            get
            {
                // Load runs only here, once per process; values changed later are not read back
                // from the file.
                if (instance == null)
                {
                    instance = new ConfigData();
                    instance.Load();
                }
                return instance;
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 値を初期化します
        /// </summary>
        internal void Reset()
        {
            DisplayScale = DisplaySmall;

            UpKey = UpKeyDefault;
            DownKey = DownKeyDefault;
            RightKey = RightKeyDefault;
            LeftKey = LeftKeyDefault;
            OkayKey = OkayKeyDefault;
            CancelKey = CancelKeyDefault;
        }

        /// <summary>
        /// ファイルから設定を取得します
        /// </summary>
        private void Load()
        {
            // With no file, the defaults set by the constructor remain.
            if (File.Exists(fileName))
            {
                // The file must hold at least seven lines, or a missing index throws; because
                // instance is assigned before Load runs, later reads of Instance return the object
                // holding whatever values were set before the exception.
                string[] text = File.ReadAllLines(fileName);

                // Parsed with the current culture, as Save writes it; for example, 1.5 is written
                // and read as "1.5" where the culture uses a period for decimals.
                DisplayScale = float.Parse(text[0]);

                // Enum.Parse accepts the key names that Save writes, such as "UpArrow" or "Z"; a
                // name that is not in Key throws ArgumentException.
                UpKey = (Key)Enum.Parse(typeof(Key), text[1]);
                DownKey = (Key)Enum.Parse(typeof(Key), text[2]);
                LeftKey = (Key)Enum.Parse(typeof(Key), text[3]);
                RightKey = (Key)Enum.Parse(typeof(Key), text[4]);
                OkayKey = (Key)Enum.Parse(typeof(Key), text[5]);
                CancelKey = (Key)Enum.Parse(typeof(Key), text[6]);
            }
        }

        /// <summary>
        /// ファイルに設定値を保存します
        /// </summary>
        internal void Save()
        {
            // FileMode.Create truncates an existing file, so each save replaces all seven lines.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            {
                // The line order must match the indices Load reads: text[0] is the scale, and
                // text[1] to text[6] are up, down, left, right, okay and cancel.
                streamWriter.WriteLine(DisplayScale);
                // A Key is written as its enum name, which Enum.Parse in Load turns back into the
                // value.
                streamWriter.WriteLine(UpKey);
                streamWriter.WriteLine(DownKey);
                streamWriter.WriteLine(LeftKey);
                streamWriter.WriteLine(RightKey);
                streamWriter.WriteLine(OkayKey);
                streamWriter.WriteLine(CancelKey);
            }
        }
        #endregion
    }
}

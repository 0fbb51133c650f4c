/*
 * A console tool that edits the shared ConfigData and saves it. Main acquires the keyboard, then
 * Start shows a menu read with Console.ReadKey; each choice leads, sometimes through a sub-menu,
 * to End, which saves the configuration and waits for one last key. Menu choices come from console
 * keys, while new key bindings are read as DirectInput Key values so that they match the type
 * ConfigData stores.
 */
using System;
using System.Threading;
using SharpDX.DirectInput;

namespace WitchTravel.Config
{
    static class Program
    {
        /// <summary>
        /// Shared by every GetKey call; Main must acquire it before GetCurrentState is used.
        /// </summary>
        static readonly Keyboard keyboard = new Keyboard(new DirectInput());

        [STAThread]
        static void Main()
        {
            keyboard.Acquire(); //キーボードの入力を受信できるように開始
            Start();
        }

        private static void Start()
        {
            Console.WriteLine("設定する項目をキーで指定してください");
            Console.WriteLine(ConsoleKey.Z + " 画面サイズの設定");
            Console.WriteLine(ConsoleKey.X + " キー設定");
            Console.WriteLine(ConsoleKey.C + " 設定をデフォルトに戻す");
            Console.WriteLine(ConsoleKey.V + " 終了");
            // Passing true stops the pressed key from being echoed to the console.
            ConsoleKey key = Console.ReadKey(true).Key;

            switch (key)
            {
                case ConsoleKey.Z:
                    DisplayScale();
                    break;
                case ConsoleKey.X:
                    KeySetting();
                    break;
                case ConsoleKey.C:
                    Reset();
                    break;
                case ConsoleKey.V:
                    End();
                    break;
                // Any other key redraws the menu through a recursive call, so each unlisted press
                // adds a stack frame.
                default:
                    Console.WriteLine();
                    Start();
                    break;
            }
        }

        /// <summary>
        /// A chosen scale is saved at once, because SetDisplayScale calls End.
        /// </summary>
        private static void DisplayScale()
        {
            ConfigData config = ConfigData.Instance;
            Console.WriteLine();
            Console.WriteLine("設定する画面サイズをキーで指定してください");
            Console.WriteLine(ConsoleKey.Z + " 画面サイズ　小");
            Console.WriteLine(ConsoleKey.X + " 画面サイズ　中");
            Console.WriteLine(ConsoleKey.C + " 画面サイズ　大");

            ConsoleKey key = Console.ReadKey(true).Key;
            switch (key)
            {
                case ConsoleKey.Z:  //小サイズ
                    SetDisplayScale("小", ConfigData.DisplaySmall);
                    break;
                case ConsoleKey.X:  //中サイズ
                    SetDisplayScale("中", ConfigData.DisplayMedium);
                    break;
                case ConsoleKey.C:  //大サイズ
                    SetDisplayScale("大", ConfigData.DisplayBig);
                    break;
                default:    //どのキーも押されないなら、最初に戻る
                    DisplayScale();
                    break;
            }
        }

        /// <summary>
        /// size is only the label printed in the message; scale is the value stored, one of the
        /// three ConfigData constants.
        /// </summary>
        private static void SetDisplayScale(string size, float scale)
        {
            ConfigData.Instance.DisplayScale = scale;
            Console.WriteLine();
            Console.WriteLine("画面サイズを" + size + "にしました");
            End();
        }

        /// <summary>
        /// The six bindings are asked for in a fixed order and assigned one at a time, then End
        /// saves them all together.
        /// </summary>
        private static void KeySetting()
        {
            Console.WriteLine();
            Console.WriteLine("キー設定です");
            ConfigData.Instance.UpKey = GetKey("上");
            ConfigData.Instance.DownKey = GetKey("下");
            ConfigData.Instance.LeftKey = GetKey("左");
            ConfigData.Instance.RightKey = GetKey("右");
            ConfigData.Instance.OkayKey = GetKey("決定");
            ConfigData.Instance.CancelKey = GetKey("キャンセル");
            End();
        }

        /// <summary>
        /// Polls the DirectInput keyboard every 10 ms and returns the first key pressed after every
        /// key has been released.
        /// </summary>
        private static Key GetKey(string name)
        {
            Console.Write(name + "キー　");
            KeyboardState state = keyboard.GetCurrentState();
            // Waiting for release first means a key still held from the menu choice, for example
            // X, or from the previous prompt is not taken as this binding.
            while (state.PressedKeys.Count > 0)
            {
                Thread.Sleep(10);
                state = keyboard.GetCurrentState();
            }
            while (state.PressedKeys.Count == 0)
            {
                Thread.Sleep(10);
                state = keyboard.GetCurrentState();
            }
            // If several keys go down within the same poll, only the first one in PressedKeys is
            // used.
            Key key = state.PressedKeys[0];
            Console.WriteLine(key);

            return key;
        }

        private static void Reset()
        {
            ConfigData.Instance.Reset();
            Console.WriteLine();
            Console.WriteLine("設定を初期化しました");
            End();
        }

        /// <summary>
        /// Every menu path ends here, so choosing to quit still rewrites the file with the current
        /// values, which are the defaults if no file existed.
        /// </summary>
        private static void End()
        {
            ConfigData.Instance.Save();
            Console.WriteLine();
            Console.WriteLine("設定を終了します");
            // Drops the keys already waiting, such as the bindings that DirectInput read, then
            // waits for one key so the message stays visible before the console closes.
            while (Console.KeyAvailable) Console.ReadKey(true);
            Console.ReadKey(true);
        }
    }
}

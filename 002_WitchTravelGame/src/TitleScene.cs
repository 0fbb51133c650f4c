namespace WitchTravel.Game
{
    using System;
    using System.Drawing;
    using SharpDX;
    using WitchTravel.GUI;
    using static WitchTravel.GUI.Display;
    using WitchTravel.Resource;

    /// <summary>
    /// タイトル画面のシーンです。
    /// </summary>
    internal sealed class TitleScene : Scene
    {
        // メニュー項目数を表します。
        private const int menuLength = 2;

        // メニュー項目番号を表します。
        private const int newGame = 0;
        /// <summary>
        /// The item constants are also menu indices and switch labels in OkayKeyPress, so they must
        /// stay within 0 to menuLength - 1.
        /// </summary>
        private const int loadGame = 1;

        private Sprite title;
        private TextWriter copyright;

        /// <summary>
        /// Starts at 0, so each new title screen highlights the first item.
        /// </summary>
        private int menuSelect;
        private TextWriter[] menu;

        /// <summary>
        /// TitleSceneクラスのインスタンスを初期化します。
        /// </summary>
        internal TitleScene()
            : base(5)
        {
        }

        /// <summary>
        /// シーンを初期化する際に呼び出されます。
        /// </summary>
        public override void Init()
        {
            base.Init();

            BGMPlayer.Instance.Start(BGMPlayer.Title);

            this.title = new Sprite(BitmapResource.Array[BitmapResource.Title]);
            this.title.X = 50;
            this.title.Y = 10;

            this.copyright = new TextWriter(Display);
            this.copyright.SetText(Program.Copyright, Brushes.White);
            this.copyright.X = 20;
            this.copyright.Y = 410;

            this.menu = new TextWriter[menuLength];
            // Each item's text is chosen by its index; an index matching neither constant would
            // keep a null text.
            for (int i = 0; i < this.menu.Length; i++)
            {
                string item = null;
                if (i == newGame)
                {
                    item = "はじめから";
                }
                else if (i == loadGame)
                {
                    item = "つづきから";
                }
                
                this.menu[i] = new TextWriter(Display);
                this.menu[i].SetText(item, Brushes.White);
                this.menu[i].X = 190;
                // Items are 60 pixels apart from y = 270, giving 270 and 330.
                this.menu[i].Y = (i * 60) + 270;
            }
        }

        /// <summary>
        /// シーンを描画する方法を制御するときに呼び出されます。
        /// </summary>
        /// <param name="dc">
        /// シーンの描画に使用する描画コンテキストです。
        /// </param>
        public override void Draw(DrawingContext dc)
        {
            base.Draw(dc);

            dc.DrawSprite(this.title);
            dc.DrawText(this.copyright);

            for (int i = 0; i < this.menu.Length; i++)
            {
                Brush color = Brushes.White;
                if (i == this.menuSelect)
                {
                    color = Brushes.Lime;
                }

                // Recolors by setting the item's own text again with the chosen brush each frame.
                this.menu[i].SetText(this.menu[i].GetText(), color);
                dc.DrawText(this.menu[i]);
            }
        }

        /// <summary>
        /// 移動ボタンを押したときに呼び出されます。
        /// </summary>
        /// <param name="key">
        /// 方向を表すMoveKeyです。
        /// </param>
        public override void MoveKeyPress(MoveKey key)
        {
            base.MoveKeyPress(key);

            switch (key)
            {
                case MoveKey.Up:
                    this.menuSelect--;
                    if (this.menuSelect < 0)
                    {
                        // Up from the first item wraps to the last, and Down past the last wraps
                        // to 0; with two items, either key just toggles.
                        this.menuSelect = this.menu.Length - 1;
                    }

                    break;
                case MoveKey.Down:
                    this.menuSelect++;
                    if (this.menuSelect >= this.menu.Length)
                    {
                        this.menuSelect = 0;
                    }

                    break;
            }
        }

        /// <summary>
        /// 決定ボタンを押したときに呼び出されます。
        /// </summary>
        public override void OkayKeyPress()
        {
            base.OkayKeyPress();
            
            switch (this.menuSelect)
            {
                case newGame:
                    // Reset clears the flags in memory only; the save file keeps its contents
                    // until StageClearFlag.Save is called.
                    StageClearFlag.Instance.Reset();
                    Display.Scene = new StageSelectScene();
                    break;
                case loadGame:
                    // Load returns false when no save file exists, and the title screen then stays
                    // as it is.
                    if (StageClearFlag.Instance.Load())
                    {
                        Display.Scene = new StageSelectScene();
                    }

                    break;
            }
        }
    }
}

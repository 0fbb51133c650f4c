/*
 * Builds the stage selection screen: a left column of eleven level entries and, on the right, the
 * stage list of whichever level is highlighted, with names and lock state taken from
 * StageClearFlag. Init builds every list once from the flags as they stand, and Draw only recolors
 * and redraws them. The cursor state is static, so it survives when a new StageSelectScene is
 * created later. Move keys move the cursor in the active column, Left or Right switch columns,
 * Okay loads the chosen stage into AreaInfo and switches to a StageScene, and Cancel steps back.
 */
namespace WitchTravel.Game
{
    using System;
    using System.Drawing;
    using WitchTravel.GUI;
    using static WitchTravel.GUI.Display;
    using WitchTravel.Resource;

    /// <summary>
    /// ステージ選択画面のシーンです。
    /// </summary>
    internal sealed class StageSelectScene : Scene
    {
        // 現時点でプレイできない場合の文字列です。
        private const string unknown = "???";

        // レベルの配列の長さです。
        private const int levelLength = 11;

        // レベルを表します。
        private const int normalLevel1 = 0;
        private const int normalLevel2 = 1;
        private const int normalLevel3 = 2;
        private const int normalLevel4 = 3;
        private const int normalLevel5 = 4;
        private const int secretLevel1 = 5;
        private const int secretLevel2 = 6;
        private const int secretLevel3 = 7;
        private const int secretLevel4 = 8;
        private const int secretLevel5 = 9;
        /// <summary>
        /// These values double as indices into mapLevelSelectMenu and selectStageMenu, so they must
        /// run from 0 to levelLength - 1 without gaps.
        /// </summary>
        private const int customLevel = 10;

        private TextWriter title;
        /// <summary>
        /// True while the cursor is in the stage list on the right, false while it is in the level
        /// list. It is static like the two indices below, so all three keep their values across
        /// scene instances.
        /// </summary>
        private static bool isRightMenu;
        /// <summary>
        /// Index into the level list, 0 to levelLength - 1; it also picks which stage list Draw
        /// shows and which range OkayKeyPress uses.
        /// </summary>
        private static int levelSelect;
        /// <summary>
        /// Position inside the current level's stage list. It is reset to 0 whenever the level
        /// changes, so it stays within that list's length.
        /// </summary>
        private static int stageSelect;

        private TextWriter[] mapLevelSelectMenu;
        /// <summary>
        /// Indexed by the level constants; the key handlers use it to bound stageSelect and to read
        /// the chosen entry's text.
        /// </summary>
        private TextWriter[][] selectStageMenu;

        /// <summary>
        /// These are the same arrays stored in selectStageMenu. Draw reaches them by name, and the
        /// key handlers reach them through the jagged array.
        /// </summary>
        private TextWriter[] level1Menu;
        private TextWriter[] level2Menu;
        private TextWriter[] level3Menu;
        private TextWriter[] level4Menu;
        private TextWriter[] level5Menu;
        private TextWriter[] secretLevel1Menu;
        private TextWriter[] secretLevel2Menu;
        private TextWriter[] secretLevel3Menu;
        private TextWriter[] secretLevel4Menu;
        private TextWriter[] secretLevel5Menu;
        private TextWriter[] customLevelMenu;

        /// <summary>
        /// StageSelectSceneクラスのインスタンスを初期化します。
        /// </summary>
        internal StageSelectScene()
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

            this.title = new TextWriter(Display);
            this.title.SetText("ステージを選択してください", Brushes.White);
            this.title.X = 120;
            this.title.Y = 12;

            // The level list and all stage lists read the clear flags only here, so stages cleared
            // while this scene exists appear only after a new scene runs Init.
            this.InitMapLevelSelectMenu();

            // Normal stages are locked on the stage before them, secret stages use their own rule,
            // and custom stages are never locked.
            this.level1Menu =
                this.CreateNormalStageSelectMenu(StageClearFlag.Level1);
            this.level2Menu =
                this.CreateNormalStageSelectMenu(StageClearFlag.Level2);
            this.level3Menu =
                this.CreateNormalStageSelectMenu(StageClearFlag.Level3);
            this.level4Menu =
                this.CreateNormalStageSelectMenu(StageClearFlag.Level4);
            this.level5Menu =
                this.CreateNormalStageSelectMenu(StageClearFlag.Level5);
            this.secretLevel1Menu =
                this.CreateSecretStageSelectMenu(StageClearFlag.SecretLevel1);
            this.secretLevel2Menu =
                this.CreateSecretStageSelectMenu(StageClearFlag.SecretLevel2);
            this.secretLevel3Menu =
                this.CreateSecretStageSelectMenu(StageClearFlag.SecretLevel3);
            this.secretLevel4Menu =
                this.CreateSecretStageSelectMenu(StageClearFlag.SecretLevel4);
            this.secretLevel5Menu =
                this.CreateSecretStageSelectMenu(StageClearFlag.SecretLevel5);
            this.customLevelMenu = this.CreateCustomStageSelectMenu();

            this.selectStageMenu = new TextWriter[levelLength][];
            this.selectStageMenu[normalLevel1] = this.level1Menu;
            this.selectStageMenu[normalLevel2] = this.level2Menu;
            this.selectStageMenu[normalLevel3] = this.level3Menu;
            this.selectStageMenu[normalLevel4] = this.level4Menu;
            this.selectStageMenu[normalLevel5] = this.level5Menu;
            this.selectStageMenu[secretLevel1] = this.secretLevel1Menu;
            this.selectStageMenu[secretLevel2] = this.secretLevel2Menu;
            this.selectStageMenu[secretLevel3] = this.secretLevel3Menu;
            this.selectStageMenu[secretLevel4] = this.secretLevel4Menu;
            this.selectStageMenu[secretLevel5] = this.secretLevel5Menu;
            this.selectStageMenu[customLevel] = this.customLevelMenu;
        }

        /// <summary>
        /// Builds the left column. Each normal level after the first is shown only when index Max -
        /// 1 of the previous range is cleared; level 2 needs flag 3 because Level1 is (0, 4).
        /// Secret levels 1 to 4 all open on index Level5.Max - 1, which is 18. A locked entry shows
        /// ???.
        /// </summary>
        private void InitMapLevelSelectMenu()
        {
            this.mapLevelSelectMenu = new TextWriter[levelLength];
            for (int i = 0; i < this.mapLevelSelectMenu.Length; i++)
            {
                // Stays null when the case's unlock test fails, and is then replaced by ??? below.
                string level = null;

                switch (i)
                {
                    case normalLevel1:
                        level = "レベル1";
                        break;
                    case normalLevel2:
                        if (StageClearFlag.Instance[StageClearFlag.Level1.Max - 1])
                            level = "レベル2";
                        break;
                    case normalLevel3:
                        if (StageClearFlag.Instance[StageClearFlag.Level2.Max - 1])
                            level = "レベル3";
                        break;
                    case normalLevel4:
                        if (StageClearFlag.Instance[StageClearFlag.Level3.Max - 1])
                            level = "レベル4";
                        break;
                    case normalLevel5:
                        if (StageClearFlag.Instance[StageClearFlag.Level4.Max - 1])
                            level = "レベル5";
                        break;
                    case secretLevel1:
                        if (StageClearFlag.Instance[StageClearFlag.Level5.Max - 1])
                            level = "裏レベル1";
                        break;
                    case secretLevel2:
                        if (StageClearFlag.Instance[StageClearFlag.Level5.Max - 1])
                            level = "裏レベル2";
                        break;
                    case secretLevel3:
                        if (StageClearFlag.Instance[StageClearFlag.Level5.Max - 1])
                            level = "裏レベル3";
                        break;
                    case secretLevel4:
                        if (StageClearFlag.Instance[StageClearFlag.Level5.Max - 1])
                            level = "裏レベル4";
                        break;
                    case secretLevel5:
                        // Secret level 5 needs every flag in SecretLevelBefore, indices 19 to 32,
                        // which covers secret levels 1 to 4; the loop stops at the first uncleared
                        // one.
                        bool flag = true;
                        for (int j = StageClearFlag.SecretLevelBefore.Min;
                            j < StageClearFlag.SecretLevelBefore.Max;
                            j++)
                        {
                            if (!StageClearFlag.Instance[j])
                            {
                                flag = false;
                                break;
                            }
                        }

                        if (flag)
                            level = "裏レベル5";

                        break;
                    case customLevel:
                        // The custom entry is always shown.
                        level = "自作レベル";
                        break;
                }

                if (level == null) level = unknown;

                this.mapLevelSelectMenu[i] = new TextWriter(Display);
                this.mapLevelSelectMenu[i].SetText(level, Brushes.White);
                this.mapLevelSelectMenu[i].X = 20;
                // Entries are 32 pixels apart starting at y = 70, so the eleventh is at 70 + 10 *
                // 32 = 390.
                this.mapLevelSelectMenu[i].Y = 70 + (i * 32);
            }
        }

        /// <summary>
        /// Builds a normal level's stage list. Each entry is ○ for a cleared stage or × for an
        /// uncleared one, followed by the stage name, or just ??? when locked.
        /// </summary>
        private TextWriter[] CreateNormalStageSelectMenu(Range range)
        {
            TextWriter[] result = new TextWriter[range.Count];
            for (int i = 0; i < range.Count; i++)
            {
                string name = null;
                // range.GetNumber(i) supplies the stage index used for both the clear flag and
                // StageData.Array.
                if (StageClearFlag.Instance[range.GetNumber(i)])
                {
                    name = "○　";
                }
                else
                {
                    name = "×　";
                }

                name += StageData.Array[range.GetNumber(i)].Name;

                // Stage index 0 is never hidden. Any other stage becomes ??? unless the flag at
                // range.GetNumber(i - 1) is set.
                if (range.GetNumber(i) > 0)
                {
                    if (!StageClearFlag.Instance[range.GetNumber(i - 1)])
                    {
                        // The whole text, mark included, is replaced, and OkayKeyPress compares
                        // this text with ??? to decide whether the stage may start.
                        name = unknown;
                    }
                }

                result[i] = new TextWriter(Display);
                result[i].SetText(name, Brushes.White);
                result[i].X = 200;
                // Stage entries are 36 pixels apart from y = 70, so a four-stage level's last
                // entry is at 70 + 3 * 36 = 178.
                result[i].Y = 70 + (i * 36);
            }

            return result;
        }

        /// <summary>
        /// Builds a secret level's stage list with the same ○ or × mark and name as the normal
        /// lists, but with a different lock rule.
        /// </summary>
        private TextWriter[] CreateSecretStageSelectMenu(Range range)
        {
            TextWriter[] result = new TextWriter[range.Count];
            for (int i = 0; i < range.Count; i++)
            {
                string name = null;
                if (StageClearFlag.Instance[range.GetNumber(i)])
                {
                    name = "○　";
                }
                else
                {
                    name = "×　";
                }

                name += StageData.Array[range.GetNumber(i)].Name;

                // In secret levels 1 to 4, every stage is hidden until the flag at
                // Level5.GetNumber(0) is set, and their stages do not depend on each other.
                if (range != StageClearFlag.SecretLevel5)
                {
                    if (!StageClearFlag.Instance[
                        StageClearFlag.Level5.GetNumber(0)])
                    {
                        name = unknown;
                    }
                }
                else
                {
                    // In secret level 5 each stage is hidden unless the flag at range.GetNumber(i
                    // - 1) is set.
                    if (!StageClearFlag.Instance[
                        range.GetNumber(i - 1)])
                    {
                        name = unknown;
                    }
                }

                result[i] = new TextWriter(Display);
                result[i].SetText(name, Brushes.White);
                result[i].X = 200;
                result[i].Y = 70 + (i * 36);
            }

            return result;
        }

        /// <summary>
        /// Custom stages get no clear mark and are never hidden; OkayKeyPress starts them without
        /// checking the text.
        /// </summary>
        private TextWriter[] CreateCustomStageSelectMenu()
        {
            TextWriter[] result = new TextWriter[StageData.CustomArray.Count];
            for (int i = 0; i < result.Length; i++)
            {
                string name = StageData.CustomArray[i].Name;

                result[i] = new TextWriter(Display);
                result[i].SetText(name, Brushes.White);
                result[i].X = 200;
                result[i].Y = 70 + (i * 36);
            }

            return result;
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

            dc.DrawText(this.title);

            // Colors are reapplied every frame by setting each entry's own text again with a new
            // brush. The left column highlights levelSelect in lime only while it holds the
            // cursor.
            for (int i = 0; i < this.mapLevelSelectMenu.Length; i++)
            {
                Brush color = Brushes.White;
                if (!isRightMenu)
                {
                    if (levelSelect == i)
                        color = Brushes.Lime;
                }

                this.mapLevelSelectMenu[i].SetText(
                    this.mapLevelSelectMenu[i].GetText(), color);

                dc.DrawText(this.mapLevelSelectMenu[i]);
            }

            // The right column always shows the highlighted level's stages, even for a level whose
            // entry reads ???; each stage's own text decides whether it can start.
            switch (levelSelect)
            {
                case normalLevel1:
                    this.DrawLevelMenu(dc, this.level1Menu);
                    break;
                case normalLevel2:
                    this.DrawLevelMenu(dc, this.level2Menu);
                    break;
                case normalLevel3:
                    this.DrawLevelMenu(dc, this.level3Menu);
                    break;
                case normalLevel4:
                    this.DrawLevelMenu(dc, this.level4Menu);
                    break;
                case normalLevel5:
                    this.DrawLevelMenu(dc, this.level5Menu);
                    break;
                case secretLevel1:
                    this.DrawLevelMenu(dc, this.secretLevel1Menu);
                    break;
                case secretLevel2:
                    this.DrawLevelMenu(dc, this.secretLevel2Menu);
                    break;
                case secretLevel3:
                    this.DrawLevelMenu(dc, this.secretLevel3Menu);
                    break;
                case secretLevel4:
                    this.DrawLevelMenu(dc, this.secretLevel4Menu);
                    break;
                case secretLevel5:
                    this.DrawLevelMenu(dc, this.secretLevel5Menu);
                    break;
                case customLevel:
                    this.DrawLevelMenu(dc, this.customLevelMenu);
                    break;
            }
        }

        /// <summary>
        /// Highlights stageSelect only while the right column holds the cursor, so the stage list
        /// is drawn all white while a level is being chosen.
        /// </summary>
        private void DrawLevelMenu(
            DrawingContext dc, TextWriter[] menu)
        {
            for (int i = 0; i < menu.Length; i++)
            {
                Brush color = Brushes.White;
                if (isRightMenu)
                {
                    if (stageSelect == i)
                        color = Brushes.Lime;
                }

                menu[i].SetText(
                    menu[i].GetText(), color);

                dc.DrawText(menu[i]);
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
                    if (!isRightMenu)
                    {
                        // Changing level resets the stage cursor, since the new level's list may
                        // be shorter than the old one.
                        stageSelect = 0;

                        levelSelect--;
                        if (levelSelect < 0)
                        {
                            // Up from the first level wraps to the last entry, the custom level;
                            // Down past it wraps back to 0.
                            levelSelect = this.mapLevelSelectMenu.Length - 1;
                        }
                    }
                    else
                    {
                        stageSelect--;
                        if (stageSelect < 0)
                        {
                            // Wraps to the last stage of the current list; with four stages, Up at
                            // 0 gives 3.
                            stageSelect =
                                this.selectStageMenu[levelSelect].Length - 1;
                        }
                    }

                    break;
                case MoveKey.Down:
                    if (!isRightMenu)
                    {
                        stageSelect = 0;

                        levelSelect++;
                        if (levelSelect > this.mapLevelSelectMenu.Length - 1)
                        {
                            levelSelect = 0;
                        }
                    }
                    else
                    {
                        stageSelect++;
                        if (stageSelect >
                            this.selectStageMenu[levelSelect].Length - 1)
                        {
                            stageSelect = 0;
                        }
                    }

                    break;
                case MoveKey.Left:
                case MoveKey.Right:
                    // Left and Right both just toggle the column, so either key switches sides
                    // from either column.
                    isRightMenu = !isRightMenu;

                    break;
            }
        }

        /// <summary>
        /// 決定ボタンを押したときに呼び出されます。
        /// </summary>
        public override void OkayKeyPress()
        {
            base.OkayKeyPress();

            // The first Okay only moves the cursor into the stage list; a second Okay starts the
            // stage.
            if (!isRightMenu)
            {
                isRightMenu = true;
            }
            else
            {
                // A custom stage is loaded by its position in StageData.CustomArray and recorded
                // as stage number -1, with no lock check.
                if (levelSelect == customLevel)
                {
                    // 自作ステージを使用する場合の処理です。
                    AreaInfo.LoadCustomInstance(stageSelect);

                    StageClearFlag.NowStageNumber =
                        StageClearFlag.CustomStageNumber;
                    StageClearFlag.NowAreaNumber = 0;

                    CharacterState.Player.Reset(true);
                    Display.Scene = new StageScene();
                }
                else
                {
                    // Maps the level constant to its range. levelSelect is never customLevel here,
                    // and each of the other ten values has a case.
                    Range range = null;

                    switch (levelSelect)
                    {
                        case normalLevel1:
                            range = StageClearFlag.Level1;
                            break;
                        case normalLevel2:
                            range = StageClearFlag.Level2;
                            break;
                        case normalLevel3:
                            range = StageClearFlag.Level3;
                            break;
                        case normalLevel4:
                            range = StageClearFlag.Level4;
                            break;
                        case normalLevel5:
                            range = StageClearFlag.Level5;
                            break;
                        case secretLevel1:
                            range = StageClearFlag.SecretLevel1;
                            break;
                        case secretLevel2:
                            range = StageClearFlag.SecretLevel2;
                            break;
                        case secretLevel3:
                            range = StageClearFlag.SecretLevel3;
                            break;
                        case secretLevel4:
                            range = StageClearFlag.SecretLevel4;
                            break;
                        case secretLevel5:
                            range = StageClearFlag.SecretLevel5;
                            break;
                    }

                    // A ??? entry does nothing. Otherwise the stage index comes from the same
                    // range position that built the entry.
                    if (this.selectStageMenu[levelSelect][stageSelect].GetText() != unknown)
                    {
                        // 選択したステージがプレイ可能な場合の処理です。
                        AreaInfo.LoadInstance(range.GetNumber(stageSelect));

                        // NowStageNumber holds the built-in stage index, and NowAreaNumber starts
                        // at area 0.
                        StageClearFlag.NowStageNumber = range.GetNumber(stageSelect);
                        StageClearFlag.NowAreaNumber = 0;

                        // The player is reset before the scene switch, so the new StageScene
                        // starts from reset player state.
                        CharacterState.Player.Reset(true);
                        Display.Scene = new StageScene();
                    }
                }
            }
        }

        /// <summary>
        /// キャンセルボタンを押したときに呼び出されます。
        /// </summary>
        public override void CancelKeyPress()
        {
            base.CancelKeyPress();

            // Cancel in the stage list returns to the level list; in the level list it goes back
            // to the title screen.
            if (isRightMenu)
            {
                isRightMenu = false;
            }
            else
            {
                // A new TitleScene is created, so its menu cursor starts again at the first item.
                Display.Scene = new TitleScene();
            }
        }
    }
}

/*
 * Drives the game without a render loop. Tests call the scenes' key handlers and Update directly,
 * then inspect state through the base class's reflection helpers. They cover the title menu, how
 * clear flags unlock the select menu and are saved, and player movement, items, enemies, holes,
 * doors, goals, bosses and dark areas inside a stage. They also check which music track runs. Each
 * test starts from Start or Play. It relies on the base Dispose to stop music, clear flags, delete
 * data.txt and reset the select cursor. The display scale is not reset there, so a test that
 * changes it restores it itself.
 */
using System.IO;
using System.Linq;
using System.Threading;
using SharpDX;
using WitchTravel.Config;
using WitchTravel.GUI;
using WitchTravel.Resource;
using TextWriter = WitchTravel.Resource.TextWriter;
using Xunit;

namespace WitchTravel.Game.Tests
{
    public class GameTests : GameTest
    {
        /// <summary>
        /// Reads the select scene's private jagged array of text writers, indexed first by level
        /// and then by stage within that level.
        /// </summary>
        static string Label(Scene select, int level, int stage) => Field<TextWriter[][]>(select, "selectStageMenu")[level][stage].GetText();
        static string LevelLabel(Scene select, int level) => Field<TextWriter[]>(select, "mapLevelSelectMenu")[level].GetText();

        [Fact]
        public void StartShowsTheTitleAtTheConfiguredScale()
        {
            // ConfigData is shared and the base Dispose does not reset it, so the finally block
            // puts the scale back for later tests.
            ConfigData.Instance.DisplayScale = ConfigData.DisplayMedium;
            try
            {
                var display = Start();
                Assert.IsType<TitleScene>(display.Scene);
                Assert.Equal(new Size2(675, 675), display.Render.BufferSize);
                // 144 is the default 96 DPI times 1.5.
                Assert.Equal(144f, display.Render.DpiX);
                // A single pass of the main loop at this scale must run without throwing.
                display.MainLoop();
            }
            finally
            {
                ConfigData.Instance.DisplayScale = ConfigData.DisplaySmall;
            }
        }

        [Fact]
        public void EmptyTextIsKeptWithoutAnImage()
        {
            // Text is first set to "a" and then cleared; the image field must end up null while
            // the empty text is still kept.
            var writer = new TextWriter(Start());
            writer.SetText("a", System.Drawing.Brushes.White);
            writer.SetText("", System.Drawing.Brushes.White);
            Assert.Equal("", writer.GetText());
            Assert.Null(Field<MiniRender.Direct2D1.Image2D1>(writer, "image"));
        }

        [Fact]
        public void TitleMenuWrapsAndStartsOrContinues()
        {
            var display = Start();
            var title = display.Scene;
            // Up from the first entry wraps to the last, the continue entry. With no data.txt, OK
            // there leaves the title in place.
            title.MoveKeyPress(Scene.MoveKey.Up);
            title.OkayKeyPress();
            Assert.Same(title, display.Scene);

            // One line "True" marks stage 0 as cleared, so continuing loads it and opens stage
            // select.
            File.WriteAllLines("data.txt", new[] { "True" });
            title.OkayKeyPress();
            Assert.IsType<StageSelectScene>(display.Scene);
            Assert.True(StageClearFlag.Instance[0]);

            display.Scene = title;
            // The cursor is still on continue, so Down wraps back to the first entry. That entry
            // starts a new game, so stage 0's flag comes back false.
            title.MoveKeyPress(Scene.MoveKey.Down);
            title.OkayKeyPress();
            Assert.IsType<StageSelectScene>(display.Scene);
            Assert.False(StageClearFlag.Instance[0]);
        }

        [Fact]
        public void StageSelectMovesBetweenColumnsAndStartsStages()
        {
            var display = Start();
            display.Scene.OkayKeyPress();
            var select = display.Scene;
            // Only the first stage is listed at the start; the next one shows as "???". The × mark
            // is for an uncleared stage, and the clear-flag test shows ○ for a cleared one.
            Assert.Equal("×　ステージ1-1", Label(select, 0, 0));
            Assert.Equal("???", Label(select, 0, 1));
            select.CancelKeyPress();
            Assert.IsType<TitleScene>(display.Scene);

            display.Scene = select;
            // OK enters the stage column. Down reaches the hidden second stage, where OK does
            // nothing; Up returns to the first stage, and OK starts stage 0, whose area data has
            // two areas.
            select.OkayKeyPress();
            select.MoveKeyPress(Scene.MoveKey.Down);
            select.OkayKeyPress();
            Assert.Same(select, display.Scene);
            select.MoveKeyPress(Scene.MoveKey.Up);
            select.OkayKeyPress();
            Assert.IsType<StageScene>(display.Scene);
            Assert.Equal(0, StageClearFlag.NowStageNumber);
            Assert.Equal(2, AreaInfo.Instance.Array.Count);

            display.Scene = select;
            // Cancel leaves the stage column. Up and then Right reach the entry that starts the
            // custom stage number.
            select.CancelKeyPress();
            select.MoveKeyPress(Scene.MoveKey.Up);
            select.MoveKeyPress(Scene.MoveKey.Right);
            select.OkayKeyPress();
            Assert.IsType<StageScene>(display.Scene);
            Assert.Equal(StageClearFlag.CustomStageNumber, StageClearFlag.NowStageNumber);
        }

        [Fact]
        public void ClearFlagsUnlockLevelsAndStages()
        {
            var display = Start();
            var flags = StageClearFlag.Instance;
            // Clearing flags 0 to 3, the four stages of level 1, shows stage 1-4 as cleared. It
            // opens level 2 with only its first stage, while level index 5 stays hidden.
            for (int i = 0; i < 4; i++) flags[i] = true;
            display.Scene = new StageSelectScene();
            Assert.Equal("○　ステージ1-4", Label(display.Scene, 0, 3));
            Assert.Equal("レベル2", LevelLabel(display.Scene, 1));
            Assert.Equal("×　ステージ2-1", Label(display.Scene, 1, 0));
            Assert.Equal("???", Label(display.Scene, 1, 1));
            Assert.Equal("???", LevelLabel(display.Scene, 5));
            Assert.Equal("???", Label(display.Scene, 5, 0));

            // Flag 18 on its own opens level index 8 with its fourth stage listed; index 9 stays
            // hidden.
            flags[18] = true;
            display.Scene = new StageSelectScene();
            Assert.Equal("裏レベル4", LevelLabel(display.Scene, 8));
            Assert.Equal("×　ステージ裏4-4", Label(display.Scene, 8, 3));
            Assert.Equal("???", LevelLabel(display.Scene, 9));

            // Flags 19 to 32 then open level index 9, but only its first stage.
            for (int i = 19; i < 33; i++) flags[i] = true;
            display.Scene = new StageSelectScene();
            Assert.Equal("裏レベル5", LevelLabel(display.Scene, 9));
            Assert.Equal("×　ステージ裏5-1", Label(display.Scene, 9, 0));
            Assert.Equal("???", Label(display.Scene, 9, 1));
        }

        [Fact]
        public void ClearFlagsAreSavedAndLoaded()
        {
            var flags = StageClearFlag.Instance;
            // No data.txt exists at this point, so Load reports false.
            Assert.False(flags.Load());
            flags[0] = true;
            flags[35] = true;
            flags.Save();
            flags.Reset();
            Assert.True(flags.Load());
            Assert.True(flags[0] && flags[35]);
            Assert.False(flags[1]);
            // The save has 36 lines, and flag 35 reads back true, while flag 1, never set, stays
            // false.
            Assert.Equal(36, File.ReadAllLines("data.txt").Length);
        }

        [Fact]
        public void PlayerMovesJumpsShootsAndTheViewScrolls()
        {
            var stage = Play(Start(), 0);
            var player = CharacterState.Player;
            stage.MoveKeyPress(Scene.MoveKey.Right);
            // One Right press moves the player along x to 23.
            Assert.Equal(23f, player.X);
            stage.OkayKeyPress();
            stage.Update();
            // Y grows downward, so a Y below 340 after OK and an Update means the player has
            // risen.
            Assert.True(player.Y < 340);
            stage.CancelKeyPress();
            // Cancel fires one shot whose Id is the number of the first player-shot image.
            Assert.Equal(BitmapResource.PlayerShot.GetNumber(0), Area(stage).PlayerShot.Single().Id);

            player.Point = new Vector2(300, 340);
            stage.Update();
            // With the player at x 300, one Update scrolls the view so that ViewPointX becomes
            // -100.
            Assert.Equal(-100f, Area(stage).ViewPointX);
        }

        [Fact]
        public void ItemsHealAndChangeTheWeapon()
        {
            var stage = Play(Start(), 0);
            var area = Area(stage);
            var player = CharacterState.Player;
            player.NowHp = 5;
            // The player is placed on the item's own position, so one Update picks it up.
            player.Point = new Vector2(area.Items[0].Item2.X, area.Items[0].Item2.Y);
            stage.Update();
            Assert.Equal(6, player.NowHp);
            // The picked item's slot becomes null rather than being removed, so Items[2] below
            // still names the same item.
            Assert.Null(area.Items[0]);

            stage.CancelKeyPress();
            player.Point = new Vector2(area.Items[2].Item2.X, area.Items[2].Item2.Y);
            stage.Update();
            // A weapon item sets NowWeaponNum to its item number minus one; the same offset is
            // used when weapons are set directly below.
            Assert.Equal(ItemData.WeaponBoomerang - 1, player.NowWeaponNum);
            Assert.Empty(area.PlayerShot);

            player.NowWeaponNum = ItemData.WeaponDouble - 1;
            // ShotDelay is zeroed so that the next Cancel fires at once.
            player.ShotDelay = 0;
            stage.CancelKeyPress();
            // The double weapon fires shots in two distinct directions; the triple one adds three
            // shots to the cleared list.
            Assert.Equal(2, area.PlayerShot.Select(shot => shot.Direction).Distinct().Count());
            area.PlayerShot.Clear();
            player.NowWeaponNum = ItemData.WeaponTriple - 1;
            player.ShotDelay = 0;
            stage.CancelKeyPress();
            Assert.Equal(3, area.PlayerShot.Count);
        }

        [Fact]
        public void EnemiesHurtAndNoHpLeftIsGameOver()
        {
            var display = Start();
            var stage = Play(display, 0);
            var player = CharacterState.Player;
            player.NowHp = 2;
            player.Point = Area(stage).Enemies[0].Point;
            stage.Update();
            // The first touch costs one HP, and standing on the enemy for another Update costs
            // nothing more.
            Assert.Equal(1, player.NowHp);
            stage.Update();
            Assert.Equal(1, player.NowHp);

            // With no HP left, one Update turns the title into the game-over text, and OK then
            // goes back to stage select.
            player.NowHp = 0;
            stage.Update();
            Assert.Equal("ゲームオーバー", Title(stage));
            stage.OkayKeyPress();
            Assert.IsType<StageSelectScene>(display.Scene);
        }

        [Fact]
        public void HoleCostsOneHpAndRestartsTheArea()
        {
            var display = Start();
            var stage = Play(display, 0);
            var player = CharacterState.Player;
            // Dropping the player to y 401 over the hole costs one HP and builds a new scene with
            // the player back at (20, 340).
            player.Point = new Vector2(290, 401);
            stage.Update();
            Assert.Equal(player.MaxHp - 1, player.NowHp);
            Assert.NotSame(stage, display.Scene);
            Assert.Equal(new Vector2(20, 340), player.Point);
        }

        [Fact]
        public void DoorLeadsToItsArea()
        {
            var display = Start();
            var stage = Play(display, 0);
            var door = AreaInfo.Instance.Array[0].Door[0];
            CharacterState.Player.Point = new Vector2(door.X, door.Y);
            // Up while standing on the door moves to its area. The new scene must have area 1's
            // goals, so this door is expected to lead to area 1.
            stage.MoveKeyPress(Scene.MoveKey.Up);
            Assert.Equal(door.NextArea, StageClearFlag.NowAreaNumber);
            Assert.NotSame(stage, display.Scene);
            Assert.Equal(AreaInfo.Instance.Array[1].Goal.Count, Area((StageScene)display.Scene).Goals.Length);
        }

        [Fact]
        public void GoalClearsSavesAndOpensTheNextStage()
        {
            var display = Start();
            // Starts in area 1, where the goal used below is placed.
            var stage = Play(display, 0, 1);
            var goal = AreaInfo.Instance.Array[1].Goal[0];
            CharacterState.Player.Point = new Vector2(goal.X, goal.Y);
            stage.MoveKeyPress(Scene.MoveKey.Up);
            Assert.Equal("ステージクリア", Title(stage));
            // The clear is written to data.txt at once, with stage 0's flag on its first line.
            Assert.Equal("True", File.ReadAllLines("data.txt")[0]);
            stage.CancelKeyPress();
            // Cancel from the clear screen returns to stage select, where stage 1-2 is now listed.
            Assert.Equal("×　ステージ1-2", Label(display.Scene, 0, 1));
        }

        [Fact]
        public void BossAreaClearsWhenItsLastEnemyIsDown()
        {
            // In stage 3, an Update with its enemies alive does not clear it. Once every enemy's
            // HP is 0, the next Update shows the clear text and sets flag 3.
            var stage = Play(Start(), 3);
            stage.Update();
            Assert.False(StageClearFlag.Instance[3]);
            foreach (var enemy in Area(stage).Enemies) enemy.NowHp = 0;
            stage.Update();
            Assert.Equal("ステージクリア", Title(stage));
            Assert.True(StageClearFlag.Instance[3]);
        }

        [Fact]
        public void DarkAreaDimsAndItsLampLightsIt()
        {
            var stage = Play(Start(), 1);
            var area = Area(stage);
            stage.Update();
            // LightTime counts down: the first Update leaves 99. Touching the light switch at 0
            // sets it back to 100.
            Assert.Equal(99, area.LightTime);
            area.LightTime = 0;
            var lamp = area.Traps.First(trap => trap.Id == TrapData.LightSwitch);
            CharacterState.Player.Point = new Vector2(lamp.X, lamp.Y);
            stage.Update();
            Assert.Equal(100, area.LightTime);
        }

        [Fact]
        public void EachSceneStartsItsTrackAndStopsTheOneBefore()
        {
            var display = Start();
            Assert.Equal(new[] { "bgm0.mid" }, WaitPlaying("bgm0.mid"));
            // Music is stopped explicitly before Play, so only the stage's track should be found
            // running.
            BGMPlayer.Instance.Stop();
            var stage = Play(display, 0);
            Assert.Equal(new[] { "bgm4.mid" }, WaitPlaying("bgm4.mid"));
            CharacterState.Player.NowHp = 0;
            // No HP left turns the stage into game over, which must switch to the bgm1 track.
            stage.Update();
            Assert.Equal(new[] { "bgm1.mid" }, WaitPlaying("bgm1.mid"));
        }

        static string[] WaitPlaying(string track)
        {
            // Polls up to 40 times 50 ms, about two seconds, until exactly one player with this
            // track runs. It then waits 300 ms and reads again, so a late or lingering second
            // player still shows in the result.
            for (int i = 0; i < 40 && !(Playing().Length == 1 && Playing()[0] == track); i++) Thread.Sleep(50);
            Thread.Sleep(300);
            return Playing();
        }
    }
}

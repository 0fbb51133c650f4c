/*
 * Shared base for the game tests. It builds the game the way startup does: a window and a Display
 * sized by the configured scale, opened on the title scene. It can also enter a stage directly.
 * Private fields are read through reflection. Running music is observed from the process table
 * under /proc, so that check works only where /proc exists. Tests share static singletons, a save
 * file and static menu fields, so parallel runs are turned off. Dispose restores that shared state
 * after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpDX;
using WitchTravel.Config;
using WitchTravel.GUI;
using WitchTravel.Resource;
using TextWriter = WitchTravel.Resource.TextWriter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WitchTravel.Game.Tests
{
    /// <summary>
    /// Joins the parts as Program.Main does, and puts the shared state back after each test.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>Program.Main without its render loop: a window, its Display and the title.</summary>
        internal static Display Start()
        {
            float scale = ConfigData.Instance.DisplayScale;
            var window = new Form();
            // Each side is the base window size times the scale, truncated to an int by the cast.
            var display = new Display(window.Handle, new Size2((int)(Program.WindowWidth * scale), (int)(Program.WindowHeight * scale)));
            display.Scene = new TitleScene();
            return display;
        }

        /// <summary>What stage select does on OK for a playable stage.</summary>
        internal static StageScene Play(Display display, int stage, int area = 0)
        {
            // The area data, the current stage and area numbers and the player's state are all set
            // before the StageScene is constructed.
            AreaInfo.LoadInstance(stage);
            StageClearFlag.NowStageNumber = stage;
            StageClearFlag.NowAreaNumber = area;
            CharacterState.Player.Reset(true);
            display.Scene = new StageScene();
            return (StageScene)display.Scene;
        }

        internal static T Field<T>(object owner, string name)
        {
            // The owner may be a Type, to read a static field; GetValue then gets null as its
            // instance. A name that matches no field makes GetField return null, and the next line
            // then throws NullReferenceException.
            var type = owner as Type ?? owner.GetType();
            var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return (T)field.GetValue(owner is Type ? null : owner);
        }

        internal static AreaDisplay Area(StageScene scene) => Field<AreaDisplay>(scene, "areaDisplay");

        internal static string Title(StageScene scene) => Field<TextWriter>(scene, "title").GetText();

        /// <summary>The BGM files of the stand-in players that are running now.</summary>
        internal static string[] Playing()
        {
            // Each /proc entry's cmdline holds the NUL-separated arguments of a process. Entries
            // that can't be read, such as non-process folders or processes that have already
            // exited, become empty strings and are filtered out.
            return Directory.GetDirectories("/proc").Select(dir =>
            {
                try { return File.ReadAllText(Path.Combine(dir, "cmdline")); } catch { return ""; }
            }).Where(cmd => cmd.Contains("timidity.exe") && cmd.Contains(".mid"))
              .Select(cmd => Path.GetFileName(cmd.TrimEnd('\0').Split('\0').Last())).ToArray();
        }

        public void Dispose()
        {
            BGMPlayer.Instance.Stop();
            StageClearFlag.Instance.Reset();
            File.Delete("data.txt");
            // These static fields hold the stage-select cursor between scenes; isRightMenu is a
            // bool and the other two are ints, hence the false or 0.
            foreach (var field in new[] { "isRightMenu", "levelSelect", "stageSelect" })
                typeof(StageSelectScene).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, field == "isRightMenu" ? (object)false : 0);
        }
    }
}

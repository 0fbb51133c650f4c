/*
 * Checks that ConfigData survives a round trip through condig.txt. Each test changes the shared
 * Instance and saves it. A second instance is then built by reflection and its non-public Load is
 * run, which reads the file as a fresh start would. Dispose runs after each test, resetting the
 * Instance and deleting the file, so every test begins from the defaults with no file on disk.
 */
using System;
using System.IO;
using System.Reflection;
using SharpDX.DirectInput;
using Xunit;

namespace WitchTravel.Config.Tests
{
    /// <summary>ConfigData as the config tool sets and saves it, then read as the game does.</summary>
    public class ConfigTests : IDisposable
    {
        static ConfigData Config => ConfigData.Instance;

        /// <summary>A new ConfigData that loads condig.txt, as the game's start does.</summary>
        static ConfigData FreshLoad()
        {
            // Passing true lets Activator use a non-public constructor, so the test gets a
            // separate object rather than the shared Instance.
            var config = (ConfigData)Activator.CreateInstance(typeof(ConfigData), true);
            typeof(ConfigData).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(config, null);
            return config;
        }

        public void Dispose()
        {
            Config.Reset();
            // File.Delete does not throw when the file is absent, so tests that never saved still
            // clean up.
            File.Delete("condig.txt");
        }

        [Fact]
        public void DisplayScaleIsSaved()
        {
            Config.DisplayScale = ConfigData.DisplayBig;
            Config.Save();
            Assert.Equal(2f, FreshLoad().DisplayScale);
        }

        [Fact]
        public void KeysAreSavedEvenWithoutAName()
        {
            // Key has no member for 87, so this checks that a key is written and read back by its
            // number.
            Config.UpKey = (Key)87;
            Config.OkayKey = Key.X;
            Config.CancelKey = Key.Z;
            Config.Save();
            var loaded = FreshLoad();
            Assert.Equal((Key)87, loaded.UpKey);
            Assert.Equal(Key.X, loaded.OkayKey);
            Assert.Equal(Key.Z, loaded.CancelKey);
            // DownKey was never set, so it must come back as its default.
            Assert.Equal(Key.DownArrow, loaded.DownKey);
        }

        [Fact]
        public void ResetSavesTheDefaults()
        {
            Config.DisplayScale = ConfigData.DisplayMedium;
            Config.LeftKey = Key.Z;
            Config.Save();
            // Reset alone changes only memory; the second Save is what puts the defaults into the
            // file that FreshLoad reads.
            Config.Reset();
            Config.Save();
            var loaded = FreshLoad();
            Assert.Equal(1f, loaded.DisplayScale);
            Assert.Equal(ConfigData.LeftKeyDefault, loaded.LeftKey);
        }

        [Fact]
        public void MissingFileGivesTheDefaults()
        {
            // No Save happens first: the file is absent because each test's Dispose deletes it.
            var loaded = FreshLoad();
            Assert.Equal(ConfigData.DisplaySmall, loaded.DisplayScale);
            Assert.Equal(new[] { Key.UpArrow, Key.DownArrow, Key.LeftArrow, Key.RightArrow, Key.Z, Key.X },
                new[] { loaded.UpKey, loaded.DownKey, loaded.LeftKey, loaded.RightKey, loaded.OkayKey, loaded.CancelKey });
        }
    }
}

using System;
using System.IO;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using DeRailInput;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    /// <summary>
    /// One running game for all tests that need the game loop (MonoGame allows one window per
    /// process), started in the output folder with a new, empty save folder.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly global::JumpnBounce.JumpnBounce Game;
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "jnb-tests-" + Guid.NewGuid().ToString("N"));

        // Work that loader threads hand to the main thread runs in MonoGame's platform loop, which
        // RunOneFrame skips, so Frame runs it after each frame.
        static readonly System.Reflection.MethodInfo RunMainThreadWork =
            typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);

        public GameFixture()
        {
            Environment.CurrentDirectory = AppContext.BaseDirectory;
            Environment.SetEnvironmentVariable("JUMPNBOUNCE_SAVE_DIR", SaveDir);
            Game = new global::JumpnBounce.JumpnBounce();
        }

        /// <summary>Runs frames until the condition holds; false after maxFrames.</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>Holds the keys for one frame and releases them for one frame.</summary>
        public void Press(params Keys[] keys)
        {
            InputHelper.TestKeyboard = new KeyboardState(keys);
            Frame();
            InputHelper.TestKeyboard = new KeyboardState();
            Frame();
        }

        public void Frame()
        {
            Game.RunOneFrame();
            RunMainThreadWork.Invoke(null, null);
        }

        /// <summary>Gets past the title screen if needed and opens the main menu as its state does.</summary>
        public void ToMainMenu()
        {
            Assert.True(RunUntil(() => global::JumpnBounce.GameStates.MainMenu.SelectedController || (GUI.Current != null && GUI.Current.Name == "Start")));
            if (!global::JumpnBounce.GameStates.MainMenu.SelectedController)
                Press(Keys.Enter);
            // As leaving a paused level through its menu does.
            Game.Paused = false;
            GameState.Activate("MainMenu");
            Assert.True(RunUntil(() => InState("MainMenu")), Describe());
            if (GUI.Current == null || GUI.Current.Name != "MainMenu")
                GUI.ActivateGUI("MainMenu");
        }

        /// <summary>Starts a normal level from the level select and runs until its countdown is over.</summary>
        public global::JumpnBounce.GameStates.PuzzleState StartLevel(int level)
        {
            ToMainMenu();
            global::JumpnBounce.Statics.GlobalSettings.Instance.IsDirectorsCut = false;
            global::JumpnBounce.Statics.GlobalSettings.Instance.CurrentLevel = level;
            if (!global::JumpnBounce.SaveGame.SaveGame.Current.LevelsUnlocked.ContainsKey(level))
                global::JumpnBounce.SaveGame.SaveGame.Current.LevelsUnlocked.Add(level, new global::JumpnBounce.SaveGame.SaveGame.LevelUnlocks(level, false));
            PressControl("btnContinue");
            Assert.True(RunUntil(() => InState("LevelSelect")));
            Press(Keys.Space);
            string name = global::JumpnBounce.Statics.GlobalSettings.Instance.Levels[level];
            Assert.True(RunUntil(() => InState(name) && global::JumpnBounce.GameStates.PuzzleState.Current.CountdownTime <= 0, 1000), Describe());
            return global::JumpnBounce.GameStates.PuzzleState.Current;
        }

        /// <summary>Focuses a control of the current screen and presses A (Space) on it.</summary>
        public void PressControl(string name)
        {
            GUI.Current.SetFocus(name);
            Press(Keys.Space);
        }

        public string Describe()
        {
            GameState s = GameState.Current;
            return (s == null ? "no state" : s.Name + " loaded " + s.DoneLoading + " alpha " + s.LoadingScreenAlpha) + ", GUI " + (GUI.Current == null ? "none" : GUI.Current.Name);
        }

        public bool InState(string name)
        {
            return GameState.Current != null && GameState.Current.Name == name && GameState.Current.DoneLoading && GameState.Current.LoadingScreenAlpha <= 0;
        }

        public void Dispose()
        {
            InputHelper.TestKeyboard = null;
            try { Game.Dispose(); } catch (Exception) { }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}

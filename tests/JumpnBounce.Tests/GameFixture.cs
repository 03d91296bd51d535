using System;
using System.IO;
using DeRail_2D.Components.GameStates;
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

/*
 * Drives the finish screens of a level with a fresh save and checks which levels each run unlocks,
 * how the ghost recording is replaced, how the next level is reached and how a new high score is
 * named and placed. Each test sets static game settings, a save and a finished run, then opens a
 * screen or calls NextLevel and feeds keys to the keyboard overlay through Type. All tests share
 * one running game, so every test starts from the main menu and puts the static trial flag back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeRail_2D.Components.GUI;
using JumpnBounce.GameStates;
using JumpnBounce.SaveGame;
using PanicAttack.Utils;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    /// <summary>
    /// Runs in the "Game" collection, so it shares the single GameFixture game with the other test
    /// classes and never runs beside them.
    /// </summary>
    [Collection("Game")]
    public class FinishTests
    {
        readonly GameFixture game;

        public FinishTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>
        /// Shows the unlock screen for a run of the given time on a normal level (medal times 10,
        /// 20, 30 s) with a new save, and returns the normal and Director's Cut levels it unlocked.
        /// </summary>
        (int[] levels, int[] dcLevels) Finish(int level, double seconds, bool trial)
        {
            game.ToMainMenu();
            GlobalSettings.Instance.IsDirectorsCut = false;
            GlobalSettings.Instance.CurrentLevel = level;
            LevelSettings.GoldTime = 10;
            LevelSettings.SilverTime = 20;
            LevelSettings.BronzeTime = 30;
            // A new save, which GoldUnlocksTheSameDirectorsCutLevel later reads back as
            // SaveGame.Current.
            SaveGame.SaveGame save = new SaveGame.SaveGame();
            save.LevelsUnlocked[level] = new SaveGame.SaveGame.LevelUnlocks(level, false);
            // Keys before the screen runs, so the returned list holds only the levels added by the
            // finish and never the finished level itself.
            int[] before = save.LevelsUnlocked.Keys.ToArray();
            // Only the run time is set: 5 s beats gold (10), 15 s falls between gold and silver
            // (20), 25 s between silver and bronze (30), and 35 s is past bronze.
            new PuzzleRun(true).CurrentTime = TimeSpan.FromSeconds(seconds);
            // IsTrialMode is static and read by every later test, so the finally block puts back
            // its default of true even if the screen throws.
            Guide.IsTrialMode = trial;
            try
            {
                GUI.ActivateGUI("LevelUnlocked");
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
            // Enter closes a name prompt if the screen opened one; with no prompt shown,
            // OnTextInput ignores it.
            Type("\r");
            return (save.LevelsUnlocked.Keys.Except(before).OrderBy(k => k).ToArray(), save.DCLevelsUnlocked.Keys.ToArray());
        }

        /// <summary>
        /// Feeds characters to the overlay as window text input: '\r' is sent as Enter and
        /// completes the prompt, and any other printable ASCII character is appended to the text.
        /// </summary>
        static void Type(string text)
        {
            foreach (char c in text)
                Guide.OnTextInput(null, new TextInputEventArgs(c, c == '\r' ? Keys.Enter : Keys.None));
        }

        /// <summary>
        /// Cases for levels 1 to 3 in and out of the trial: the 15 s run unlocks {3} in the trial
        /// and {3, 4} in the bought game, and the 25 s run on level 3 unlocks {4} only in the
        /// bought game.
        /// </summary>
        [Theory]
        [InlineData(2, 35, false, new int[0])]
        [InlineData(1, 15, true, new[] { 3 })]
        [InlineData(2, 15, true, new[] { 3 })]
        [InlineData(2, 15, false, new[] { 3, 4 })]
        [InlineData(3, 25, true, new int[0])]
        [InlineData(3, 25, false, new[] { 4 })]
        public void UnlocksFollowTheMedalTimesAndTheTrialLimits(int level, double seconds, bool trial, int[] expected)
        {
            (int[] levels, int[] dcLevels) = Finish(level, seconds, trial);
            Assert.Equal(expected, levels);
            Assert.Empty(dcLevels);
            // With nothing unlocked the screen moves straight on to LevelComplete; otherwise
            // LevelUnlocked stays open, because Finish pressed only Enter and never btnContinue.
            Assert.Equal(expected.Length == 0 ? "LevelComplete" : "LevelUnlocked", GUI.Current.Name);
        }

        [Fact]
        public void GoldUnlocksTheSameDirectorsCutLevel()
        {
            (int[] levels, int[] dcLevels) = Finish(0, 5, true);
            // A 5 s run on level 0 beats the 10 s gold time and is expected to unlock Director's
            // Cut level 0.
            Assert.Equal(new[] { 0 }, dcLevels);
            Assert.True(SaveGame.SaveGame.Current.DirectorsCutUnlocked);
        }

        [Fact]
        public void AFasterRunReplacesTheGhostAndASlowerOneDoesNot()
        {
            PuzzleState level = game.StartLevel(0);
            // Thirty frames of play so the player recorder has positions to store as a ghost.
            game.Frames(30);
            Assert.True(level.PlayerRecorder.Positions.Count > 0);
            ObjectRecorder slower = new ObjectRecorder(), faster = new ObjectRecorder();
            // Each stored ghost has one entry whose float is 100 or 0.01; the recording of the
            // current run is expected to beat 100 and lose to 0.01.
            slower.Positions.Add(new ObjectRecorder.PositionEntry(100f, Vector2.Zero));
            faster.Positions.Add(new ObjectRecorder.PositionEntry(0.01f, Vector2.Zero));

            HighScoreSave.Current.Ghost[0] = slower;
            level.NextLevel();
            Assert.Same(level.PlayerRecorder, HighScoreSave.Current.Ghost[0]);

            HighScoreSave.Current.Ghost[0] = faster;
            level.NextLevel();
            Assert.Same(faster, HighScoreSave.Current.Ghost[0]);
        }

        [Fact]
        public void NextLevelStartsTheFollowingLevelWithANewRunAndItsCountdown()
        {
            PuzzleState level = game.StartLevel(0);
            PuzzleRun finished = PuzzleRun.Current;
            level.NextLevel();
            // Either LevelUnlocked or LevelComplete may come first, so the wait matches any name
            // starting with "Level", for at most 300 frames.
            Assert.True(game.RunUntil(() => GUI.Current != null && GUI.Current.Name.StartsWith("Level"), 300));
            if (GUI.Current.Name == "LevelUnlocked")
                game.PressControl("btnContinue");
            // Enters a name in case the finish asks for a high score; without a prompt the typing
            // has no effect.
            Type("Ann\r");
            game.Frames(1);
            Assert.Equal("LevelComplete", GUI.Current.Name);

            game.PressControl("btnNextLevel");
            Assert.True(game.RunUntil(() => GUI.Current != null && GUI.Current.Name == "Countdown", 1000), game.Describe());
            Assert.Equal("Level2", GlobalSettings.Instance.CurrentLevelName);
            Assert.NotSame(finished, PuzzleRun.Current);
            // The following level is index 1, named "Level2", played in a run other than the
            // finished one.
            Assert.Equal(1, PuzzleRun.Current.CurrentLevel);
        }

        [Fact]
        public void ATopFiveRunIsNamedAndSortedIn()
        {
            // Five runs on level 1 at 20, 40, 60, 80 and 100 s; a 50 s run belongs between R2 and
            // R3.
            List<PuzzleRun> runs = Enumerable.Range(1, 5).Select(i => new PuzzleRun { Gamertag = "R" + i, CurrentTime = TimeSpan.FromSeconds(i * 20), CurrentLevel = 1 }).ToList();
            game.ToMainMenu();
            // The table holds this same list, so the assertion below sees the insertion through
            // runs.
            HighScoreSave.Current.HighScores[1] = runs;
            GlobalSettings.Instance.CurrentLevel = 1;
            new SaveGame.SaveGame();
            new PuzzleRun(true).CurrentTime = TimeSpan.FromSeconds(50);

            GUI.ActivateGUI("LevelComplete");
            Assert.True(Guide.IsVisible);
            Type("Zoe-Longname\r");

            Assert.False(Guide.IsVisible);
            // The new run is named from the first six characters of the typed text, and R5 drops
            // out to keep five entries.
            Assert.Equal(new[] { "R1", "R2", "Zoe-Lo", "R3", "R4" }, runs.Select(r => r.Gamertag));
        }
    }
}

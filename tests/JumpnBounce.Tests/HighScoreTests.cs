/*
 * Checks the high-score screen: that it lists the current level's runs by time and switches lists,
 * and that finishing the last level in the bought game leads through the ending credits to the
 * table and back to the main menu. Both tests run in the shared game from the main menu, and the
 * second puts the static trial flag back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;
using JumpnBounce.GameStates;
using JumpnBounce.Objects;
using JumpnBounce.SaveGame;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class HighScoreTests
    {
        readonly GameFixture game;

        public HighScoreTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>
        /// A finished run on level 1 with the given name and time, for filling the tables.
        /// </summary>
        static PuzzleRun Run(string name, double seconds)
        {
            return new PuzzleRun { Gamertag = name, CurrentLevel = 1, CurrentTime = TimeSpan.FromSeconds(seconds) };
        }

        static string Caption(string control)
        {
            // Reads a label's text from the screen shown now; it throws if the control is not a
            // GUILabel.
            return ((GUILabel)GUI.Current.GetControl(control)).Caption;
        }

        [Fact]
        public void TheTableListsALevelsRunsByTimeAndSwitchesLists()
        {
            game.ToMainMenu();
            // Level 1 is current, so only the second table should appear, while level 0's runs
            // stay hidden.
            GlobalSettings.Instance.CurrentLevel = 1;
            HighScoreSave.Current.HighScores[0] = new List<PuzzleRun> { Run("Zed", 50), Run("Amy", 40) };
            HighScoreSave.Current.HighScores[1] = new List<PuzzleRun> { Run("Cat", 30), Run("Bob", 10), Run("Dan", 20) };
            game.PressControl("btnScoreTable");
            Assert.True(game.RunUntil(() => game.InState("HighScores")));
            game.Frames(1);

            Assert.Equal("Highscores", GUI.Current.Name);
            // Cat 30, Bob 10 and Dan 20 are expected in time order, Bob, Dan, Cat, with the fourth
            // row empty.
            Assert.Equal(new[] { "Bob", "Dan", "Cat", "" }, new[] { Caption("lblGamerTag1"), Caption("lblGamerTag2"), Caption("lblGamerTag3"), Caption("lblGamerTag4") });
            // Ten seconds are expected as three minute digits, then seconds and hundredths.
            Assert.Equal("000:10.00", Caption("lblTime1"));
            Assert.Equal("Bob", Caption("lblBestGamerTag"));

            game.Press(Keys.Right);
            Assert.Equal("DirectorsCutHighscores", GUI.Current.Name);
            game.Press(Keys.Escape);
            Assert.True(game.RunUntil(() => game.InState("MainMenu")));
        }

        [Fact]
        public void FinishingTheLastLevelPlaysTheEndingThenTheTable()
        {
            game.ToMainMenu();
            // Only the bought game unlocks its way to the last level.
            Guide.IsTrialMode = false;
            try
            {
                new SaveGame.SaveGame();
                // Starts the last entry in the level list, with a new save.
                PuzzleState level = game.StartLevel(GlobalSettings.Instance.Levels.Count - 1);
                game.Frames(20);
                LevelEnd end = level.ObjectManager.Objects.OfType<LevelEnd>().Single();
                // Moves the player onto the centre of the level's single LevelEnd to finish the
                // level without playing it.
                PlayerObject.Current.Position = new Vector2(end.TransformedBoundingRectangle.Center.X, end.TransformedBoundingRectangle.Center.Y);

                Assert.True(game.RunUntil(() => GUI.Current != null && GUI.Current.Name == "Credits"));
                Assert.Equal("MainGame_End", GameState.Current.Name);
                Assert.True(SaveGame.SaveGame.Current.DirectorsCutUnlocked);
                Assert.True(game.RunUntil(() => game.InState("HighScores")));
                // The table opened after the ending is expected to mark itself as in game, and
                // Space is expected to leave it for the main menu.
                Assert.True(HighScoreTable.InGame);
                game.Press(Keys.Space);
                Assert.True(game.RunUntil(() => game.InState("MainMenu")));
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}

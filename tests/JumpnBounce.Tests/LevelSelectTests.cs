/*
 * Checks stepping through the normal level select with levels 3 and 4 locked, and that a locked
 * level cannot be started. Open builds that setup from the main menu in the shared game and
 * returns the select state.
 */
using DeRail_2D.Components.GameStates;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework.Input;
using PanicAttack.GameStates;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class LevelSelectTests
    {
        readonly GameFixture game;

        public LevelSelectTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>Opens the level select on the first normal level with levels 3 and 4 locked.</summary>
        LevelSelect Open()
        {
            game.ToMainMenu();
            GlobalSettings.Instance.IsDirectorsCut = false;
            GlobalSettings.Instance.CurrentLevel = 0;
            // Locks 3 and 4 in the current save; later tests that need them must unlock them
            // again.
            SaveGame.SaveGame.Current.LevelsUnlocked.Remove(3);
            SaveGame.SaveGame.Current.LevelsUnlocked.Remove(4);
            game.PressControl("btnContinue");
            Assert.True(game.RunUntil(() => game.InState("LevelSelect")));
            return (LevelSelect)GameState.Current;
        }

        [Fact]
        public void SteppingSkipsLockedLevelsAndWraps()
        {
            LevelSelect select = Open();
            Assert.Equal(0, select.CurrentLevel);
            // Up from level 0 is expected to land on 2, past the locked 3 and 4; Down then returns
            // to 0 and moves on to 1.
            game.Press(Keys.Up);
            Assert.Equal(2, select.CurrentLevel);
            game.Press(Keys.Down);
            Assert.Equal(0, select.CurrentLevel);
            game.Press(Keys.Down);
            Assert.Equal(1, select.CurrentLevel);
        }

        [Fact]
        public void ALockedLevelDoesNotStart()
        {
            LevelSelect select = Open();
            // Sets a locked level directly, because stepping would never stop on it.
            select.CurrentLevel = 3;
            game.Press(Keys.Space);
            Assert.Same(select, GameState.Current);
            // No game state was created for the locked level's name, so it was never loaded.
            Assert.False(GameState.GameStateExists(GlobalSettings.Instance.Levels[3]));
        }
    }
}

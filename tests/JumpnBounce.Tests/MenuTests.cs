/*
 * Checks main-menu buttons: New Game, the credits screen with its back key, and the trial's buy
 * label and exit confirmation. Each test reaches the main menu in the shared game and drives it
 * with key presses.
 */
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture fixture)
        {
            game = fixture;
        }

        [Fact]
        public void NewGameLeavesDirectorsCutForTheFirstLevel()
        {
            game.ToMainMenu();
            GlobalSettings.Instance.IsDirectorsCut = true;
            GlobalSettings.Instance.CurrentLevel = 1;
            // Director's Cut and level 1 are set first so the press is seen resetting both before
            // the level select loads.
            game.PressControl("btnNewGame");
            Assert.False(GlobalSettings.Instance.IsDirectorsCut);
            Assert.Equal(0, GlobalSettings.Instance.CurrentLevel);
            Assert.True(game.RunUntil(() => game.InState("LevelSelect")));
        }

        [Fact]
        public void CreditsGoBackOnB()
        {
            game.ToMainMenu();
            game.PressControl("btnCredits");
            Assert.Equal("Credits", GUI.Current.Name);
            // Escape is the key used as B here.
            game.Press(Keys.Escape);
            Assert.Equal("MainMenu", GUI.Current.Name);
        }

        [Fact]
        public void TheTrialShowsHowToBuyAndExitAsksFirst()
        {
            game.ToMainMenu();
            // One frame so the menu has updated the buy label for the trial.
            game.Frames(1);
            Assert.True(GUI.Current.GetControl("lblBuyGame").Visible);
            game.PressControl("btnExit");
            Assert.Equal("ConfirmExit", GUI.Current.Name);
            Assert.True(Guide.IsTrialMode);
            game.Frames(2);
            // In the trial the confirm screen is expected to keep its Buy button hidden after two
            // frames.
            Assert.False(GUI.Current.GetControl("btnBuy").Visible);
            // Focus starts on No, so A goes back to the main menu.
            game.Press(Keys.Space);
            Assert.Equal("MainMenu", GUI.Current.Name);
            Assert.Equal("MainMenu", GameState.Current.Name);
        }
    }
}

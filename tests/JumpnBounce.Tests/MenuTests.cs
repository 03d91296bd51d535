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

        [Theory]
        [InlineData("btnContinue", "LevelSelect")]
        [InlineData("btnNewGame", "LevelSelect")]
        [InlineData("btnScoreTable", "HighScores")]
        public void MenuButtonsOpenTheirStates(string button, string state)
        {
            game.ToMainMenu();
            game.PressControl(button);
            Assert.True(game.RunUntil(() => game.InState(state)));
        }

        [Fact]
        public void NewGameLeavesDirectorsCutForTheFirstLevel()
        {
            game.ToMainMenu();
            GlobalSettings.Instance.IsDirectorsCut = true;
            GlobalSettings.Instance.CurrentLevel = 1;
            game.PressControl("btnNewGame");
            Assert.False(GlobalSettings.Instance.IsDirectorsCut);
            Assert.Equal(0, GlobalSettings.Instance.CurrentLevel);
        }

        [Fact]
        public void CreditsGoBackOnB()
        {
            game.ToMainMenu();
            game.PressControl("btnCredits");
            Assert.Equal("Credits", GUI.Current.Name);
            game.Press(Keys.Escape);
            Assert.Equal("MainMenu", GUI.Current.Name);
        }

        [Fact]
        public void ExitAsksFirstAndTheTrialHidesTheBuyButton()
        {
            game.ToMainMenu();
            game.PressControl("btnExit");
            Assert.Equal("ConfirmExit", GUI.Current.Name);
            Assert.True(Guide.IsTrialMode);
            game.Frames(2);
            Assert.False(GUI.Current.GetControl("btnBuy").Visible);
            // Focus starts on No, so A goes back to the main menu.
            game.Press(Keys.Space);
            Assert.Equal("MainMenu", GUI.Current.Name);
            Assert.Equal("MainMenu", GameState.Current.Name);
        }
    }
}

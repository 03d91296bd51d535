using System.Collections.Generic;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture fixture)
        {
            game = fixture;
        }

        [Fact]
        public void LoaderLeadsThroughTheTitleScreenToTheMainMenu()
        {
            Assert.True(game.RunUntil(() => GUI.Current != null && GUI.Current.Name == "Start"));
            SaveGame.SaveGame.Current.DeathCount = 42;
            game.Press(Keys.Enter);
            Assert.Equal("MainMenu", GUI.Current.Name);
            Assert.Equal("00042", ((DeRail_2D.Components.GUI.Controls.GUILabel)GUI.Current.GetControl("lblDeathCount")).Caption);

            // An intro with nothing to show goes on to the main menu.
            game.ToMainMenu();
            List<int> sprites = GlobalSettings.Instance.IntroSprites;
            GlobalSettings.Instance.IntroSprites = new List<int>();
            try
            {
                GameState.Activate("Intro");
                Assert.True(game.RunUntil(() => game.InState("MainMenu"), 300), game.Describe());
            }
            finally
            {
                GlobalSettings.Instance.IntroSprites = sprites;
            }
        }
    }
}

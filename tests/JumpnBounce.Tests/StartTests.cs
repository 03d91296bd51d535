using DeRail_2D.Components.GUI;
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
        }
    }
}

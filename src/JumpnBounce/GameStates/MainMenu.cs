/*
 * Menu game state that picks which GUI screen to show when activated, holds its loading step until
 * the save system has opened a storage container, and draws a loading percentage with a font
 * loaded before the main load.
 */
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D;
using DeRail_2D.Components.GUI;
using Microsoft.Xna.Framework;
using PanicAttack.GameStates;
using JumpnBounce.SaveGame;
using System.Threading;

namespace JumpnBounce.GameStates
{
    public class MainMenu : GameState
    {
        private static bool HasLoaded;
        private static SpriteFont font;
        /// <summary>
        /// Static, so the choice outlives this state: while false, activation shows the "Start"
        /// screen; once true, it goes straight to "MainMenu".
        /// </summary>
        public static bool SelectedController = false;

        public MainMenu(DeRailGame game)
            : base(game, "MainMenu", false)
        {
        }

        protected override void PreLoad()
        {
            font = Game.Content.Load<SpriteFont>(@"Fonts\Pixels_34");
            base.PreLoad();
        }  

        protected override void DoActivate()
        {
            if (!SelectedController)
                GUI.ActivateGUI("Start");
            else
                GUI.ActivateGUI("MainMenu");
            base.DoActivate();
        }

        protected override void DoLoad()
        {
            // Polls every millisecond; the wait ends only once SaveManager.Instance holds a
            // container, which its Update opens after a storage device is chosen.
            while (SaveManager.Instance.StorageContainer == null)
                Thread.Sleep(1);
            base.DoLoad();
        }

        protected override void LoadingDraw(GameTime gameTime)
        {
            base.LoadingDraw(gameTime);

            // The font is set in PreLoad; before that only the base loading screen is drawn.
            if (font != null)
            {
                // Example: 3 of 6 units loaded gives 3 / 6 * 100 = 50, shown as "Loading: 50%".
                int percentage = (int)((float)LoadProgress / (float)TotalLoadAmount * 100);
                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
                SpriteBatch.DrawString(font, "Loading: " + percentage.ToString() + "%", new Vector2(200, 50), Color.White);
                SpriteBatch.End();
            }
        }
    }
}

/*
 * Menu screen that waits for a controller to press Start or A, then marks on the main menu state
 * that a controller was chosen and switches to the GUI named "MainMenu"; while the platform Guide
 * overlay is visible it does nothing that frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.GUI;
using DeRailInput;
using Microsoft.Xna.Framework.Input;

namespace JumpnBounce.GUI_Stuff
{
    public class ControllerSelectGUI : GUI
    {
        List<Buttons> buttons;
        List<Keys> keys;

        public ControllerSelectGUI()
            : base()
        {
            buttons = new List<Buttons> { Buttons.Start, Buttons.A };

            keys = new List<Keys> { Keys.Enter };
        }

        public override void Update(GameTime gameTime)
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                return;

            // Initialize runs lazily, on the first update that gets past the Guide check.
            if (!Initialized)
                Initialize();

            if (InputHelper.Instance.SelectPlayerIndex(buttons))
            {
                global::JumpnBounce.GameStates.MainMenu.SelectedController = true;
                ActivateGUI("MainMenu");
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}

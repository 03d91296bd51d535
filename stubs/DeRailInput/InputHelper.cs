// Stand-in for the studio's unpublished DeRailInput library: game pads 1-4 plus the keyboard as pad one (written from the game's callers).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DeRailInput
{
    /// <summary>
    /// Polls the pads and the keyboard once per frame and answers held ("down") and
    /// edge ("pressed": down now, up in the previous state) queries.
    /// </summary>
    public class InputHelper : GameComponent
    {
        public static InputHelper Instance { get; private set; }

        /// <summary>The pad chosen on the start screen (SelectPlayerIndex).</summary>
        public PlayerIndex PlayerIndex { get; private set; }

        GamePadState[] pads = new GamePadState[4], previousPads = new GamePadState[4];
        KeyboardState keyboard, previousKeyboard;
        bool guideWasVisible;

        /// <summary>Test seam: when set, Update reads this keyboard instead of the real one.</summary>
        internal static KeyboardState? TestKeyboard;

        public InputHelper(Game game)
            : base(game)
        {
            Instance = this;
            PlayerIndex = PlayerIndex.One;
        }

        public override void Update(GameTime gameTime)
        {
            GamePadState[] polled = new GamePadState[4];
            for (int i = 0; i < 4; i++)
                polled[i] = GamePad.GetState((PlayerIndex)i);
            Feed(TestKeyboard ?? Keyboard.GetState(), polled);
            base.Update(gameTime);
        }

        /// <summary>
        /// One input frame with the given states (Update passes the polled ones).
        /// While the Guide overlay is shown it has the input, so nothing is seen; the frame it closes gives no presses.
        /// </summary>
        internal void Feed(KeyboardState keyboardState, GamePadState[] padStates)
        {
            Refresh();
            bool guide = Guide.IsVisible;
            keyboard = guide ? new KeyboardState() : keyboardState;
            for (int i = 0; i < 4; i++)
                pads[i] = guide || padStates == null || i >= padStates.Length ? new GamePadState() : padStates[i];
            if (guideWasVisible && !guide)
                Refresh();
            guideWasVisible = guide;
        }

        /// <summary>Makes the current state the previous one, so nothing held now counts as pressed.</summary>
        public void Refresh()
        {
            previousKeyboard = keyboard;
            for (int i = 0; i < 4; i++)
                previousPads[i] = pads[i];
        }

        /// <summary>True when one of the buttons is pressed on any pad; that pad becomes PlayerIndex.</summary>
        public bool SelectPlayerIndex(List<Buttons> buttons)
        {
            for (int i = 0; i < 4; i++)
                foreach (Buttons b in buttons)
                    if (IsButtonPressed(b, (PlayerIndex)i))
                    {
                        PlayerIndex = (PlayerIndex)i;
                        return true;
                    }
            return false;
        }

        public bool IsButtonPressed(Buttons button)
        {
            return IsButtonPressed(button, PlayerIndex);
        }

        public bool IsButtonPressed(Buttons button, PlayerIndex player)
        {
            return Down(button, player, false) && !Down(button, player, true);
        }

        public bool IsButtonDown(Buttons button)
        {
            return Down(button, PlayerIndex, false);
        }

        public bool IsLeft() { return Held(Buttons.DPadLeft, Buttons.LeftThumbstickLeft, false); }
        public bool IsRight() { return Held(Buttons.DPadRight, Buttons.LeftThumbstickRight, false); }
        public bool IsUp() { return Held(Buttons.DPadUp, Buttons.LeftThumbstickUp, false); }
        public bool IsDown() { return Held(Buttons.DPadDown, Buttons.LeftThumbstickDown, false); }

        public bool IsLeftPressed() { return IsLeft() && !Held(Buttons.DPadLeft, Buttons.LeftThumbstickLeft, true); }
        public bool IsRightPressed() { return IsRight() && !Held(Buttons.DPadRight, Buttons.LeftThumbstickRight, true); }
        public bool IsUpPressed() { return IsUp() && !Held(Buttons.DPadUp, Buttons.LeftThumbstickUp, true); }
        public bool IsDownPressed() { return IsDown() && !Held(Buttons.DPadDown, Buttons.LeftThumbstickDown, true); }

        /// <summary>D-pad or stick direction held by the selected player.</summary>
        bool Held(Buttons dpad, Buttons stick, bool previous)
        {
            return Down(dpad, PlayerIndex, previous) || Down(stick, PlayerIndex, previous);
        }

        /// <summary>Whether the button is down on the pad (pad one includes the keyboard), now or in the previous state.</summary>
        bool Down(Buttons button, PlayerIndex player, bool previous)
        {
            int i = (int)player;
            GamePadState pad = (previous ? previousPads : pads)[i];
            if (pad.IsButtonDown(button)
                || button == Buttons.LeftTrigger && pad.Triggers.Left > 0.5f
                || button == Buttons.RightTrigger && pad.Triggers.Right > 0.5f)
                return true;
            Keys key = KeyFor(button);
            return i == 0 && key != Keys.None && (previous ? previousKeyboard : keyboard).IsKeyDown(key);
        }

        /// <summary>Keyboard mapping of pad one.</summary>
        static Keys KeyFor(Buttons button)
        {
            switch (button)
            {
                case Buttons.DPadLeft: case Buttons.LeftThumbstickLeft: return Keys.Left;
                case Buttons.DPadRight: case Buttons.LeftThumbstickRight: return Keys.Right;
                case Buttons.DPadUp: case Buttons.LeftThumbstickUp: return Keys.Up;
                case Buttons.DPadDown: case Buttons.LeftThumbstickDown: return Keys.Down;
                case Buttons.A: return Keys.Space;
                case Buttons.B: return Keys.Escape;
                case Buttons.X: return Keys.X;
                case Buttons.Y: return Keys.Y;
                case Buttons.Start: return Keys.Enter;
                case Buttons.Back: return Keys.Back;
                case Buttons.LeftTrigger: return Keys.LeftShift;
                case Buttons.RightTrigger: return Keys.RightShift;
                case Buttons.LeftShoulder: return Keys.Q;
                case Buttons.RightShoulder: return Keys.E;
                default: return Keys.None;
            }
        }
    }
}

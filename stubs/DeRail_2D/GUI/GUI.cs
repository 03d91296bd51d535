// Stand-in for the studio's unpublished DeRail_2D engine: GUI screens (written from the game's callers).
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DeRail_2D.Components.GUI.Controls;
using DeRailInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DeRail_2D.Components.GUI
{
    /// <summary>
    /// One screen of the GUI library. At most one is current; it is updated every frame (focus,
    /// presses, per-frame callbacks) and drawn over the game state.
    /// </summary>
    public class GUI
    {
        /// <summary>Every screen of the loaded library by name (filled by Serializer.LoadGUILibrary).</summary>
        internal static Dictionary<string, GUI> Library = new Dictionary<string, GUI>();

        public static GUI Current { get; private set; }

        [XmlAttribute] public string Name = "";
        /// <summary>Activate callback name registered with GUIDelegateManager.GUIAdd.</summary>
        [XmlAttribute] public string OnActivate;
        /// <summary>Top-level controls (element names per type are set up by the Serializer).</summary>
        public List<GUIControl> Controls = new List<GUIControl>();

        [XmlIgnore] public bool CanChangeFocus { get; set; } = true;
        [XmlIgnore] public bool Initialized { get; private set; }

        List<GUIControl> all;
        GUIControl focus;

        public GUI()
        {
        }

        /// <summary>
        /// Makes the named screen current, consumes this frame's button presses (so the press that
        /// opened it does not act on it), then runs its activate callback with it.
        /// </summary>
        public static void ActivateGUI(string name)
        {
            GUI gui;
            if (!Library.TryGetValue(name, out gui))
                throw new ArgumentException("The GUI library has no screen named \"" + name + "\".");
            Current = gui;
            gui.ChangeFocus(null);
            if (InputHelper.Instance != null)
                InputHelper.Instance.Refresh();
            GUIDelegateManager.Invoke(gui.OnActivate, gui);
        }

        public static void DeactivateCurrent()
        {
            Current = null;
        }

        public static bool GUIExists(string name)
        {
            return Library.ContainsKey(name);
        }

        /// <summary>The control with this name anywhere in the screen (also inside containers), or null.</summary>
        public GUIControl GetControl(string name)
        {
            return Find(Controls, name);
        }

        public void SetFocus(string controlName)
        {
            GUIControl control = GetControl(controlName);
            if (control != null)
                ChangeFocus(control);
        }

        /// <summary>Resolves sprites and content of every control.</summary>
        public void Initialize()
        {
            Initialized = true;
            all = new List<GUIControl>();
            Collect(Controls);
            foreach (GUIControl control in Controls)
            {
                control.Parent = null;
                control.Initialize();
            }
        }

        /// <summary>
        /// Keeps the focus on a visible focusable control, moves it with up/down (unless
        /// CanChangeFocus is false), presses the focused control on A, then runs every control's
        /// update callback. Stops as soon as a callback switches the current screen.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            if (!Initialized)
                Initialize();
            GUI before = Current;
            if (focus == null || !CanFocus(focus))
                MoveFocus(1);
            InputHelper input = InputHelper.Instance;
            if (input != null)
            {
                if (CanChangeFocus && input.IsUpPressed())
                    MoveFocus(-1);
                else if (CanChangeFocus && input.IsDownPressed())
                    MoveFocus(1);
                if (focus != null && input.IsButtonPressed(Buttons.A))
                {
                    GUIDelegateManager.Invoke(focus.OnPress, focus);
                    if (Current != before)
                        return;
                }
            }
            for (int i = 0; i < all.Count; i++)
            {
                GUIDelegateManager.Invoke(all[i].OnUpdate, all[i]);
                if (Current != before)
                    return;
            }
        }

        /// <summary>Draws every control in a SpriteBatch pass of its own.</summary>
        public virtual void Draw(GameTime gameTime)
        {
            if (!Initialized)
                Initialize();
            SpriteBatch batch = DeRailGame.Instance.SpriteBatch;
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (GUIControl control in Controls)
                control.Draw();
            batch.End();
        }

        static bool CanFocus(GUIControl control)
        {
            for (GUIControl c = control; c != null; c = c.Parent)
                if (!c.Visible)
                    return false;
            return control.CanHaveFocus;
        }

        /// <summary>Focuses the next focusable control in document order, wrapping around.</summary>
        void MoveFocus(int direction)
        {
            int n = all.Count;
            int start = focus == null ? (direction > 0 ? -1 : n) : all.IndexOf(focus);
            for (int i = 1; i <= n; i++)
            {
                GUIControl c = all[((start + direction * i) % n + n) % n];
                if (CanFocus(c))
                {
                    ChangeFocus(c);
                    return;
                }
            }
            ChangeFocus(null);
        }

        void ChangeFocus(GUIControl control)
        {
            if (control == focus)
                return;
            if (focus != null)
                focus.Focused = false;
            focus = control;
            if (focus != null)
            {
                focus.Focused = true;
                GUIDelegateManager.Invoke(focus.OnFocus, focus);
            }
        }

        void Collect(List<GUIControl> controls)
        {
            foreach (GUIControl control in controls)
            {
                all.Add(control);
                GUIContainer container = control as GUIContainer;
                if (container != null)
                    Collect(container.Controls);
            }
        }

        static GUIControl Find(List<GUIControl> controls, string name)
        {
            foreach (GUIControl control in controls)
            {
                if (control.Name == name)
                    return control;
                GUIContainer container = control as GUIContainer;
                GUIControl found = container == null ? null : Find(container.Controls, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

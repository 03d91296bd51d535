/*
 * Game entry class that wires up input and sound, loads tunable settings from file, creates the
 * game states and starts in the state named "Loader". Each frame Update polls the save manager and
 * counts down a pause timer before handing over to the base update. UpdateLogic advances sprites
 * and the current state only while play is not held, but always updates the current GUI. On exit
 * it saves and then waits for the high score write to finish.
 */
using System;
using DeRail_2D;
using DeRail_2D.Maps;
using DeRail_2D.Components.Timing;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Sharing;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using JumpnBounce.SaveGame;
using DeRailInput;
using JumpnBounce.Statics;
using JumpnBounce.Objects;
using JumpnBounce.GameStates;
using PanicAttack.GameStates;

namespace JumpnBounce
{
    #region Delegates & Event handlers
    public class JumpnBounce : DeRailGame
    {
        /// <summary>
        /// Constructing it sets SaveManager.Instance, so the static instance exists as soon as the
        /// game object does.
        /// </summary>
        private SaveManager SaveManager = new SaveManager();
        #endregion

        #region Variables
        public static bool DownScale;
        private bool WantOverlay;
        private Sprites.Sprite overlay;

        /// <summary>
        /// Seconds left of an extra freeze on world and state updates; counted down in Update.
        /// </summary>
        public float PauseTime = 0f;
        #endregion

        #region Constructors
        public JumpnBounce() : base(true, false)
        {
            Components.Add(new InputHelper(this));
            new SoundManager(this, @"XBox\JBSound", @"XBox\Sound Bank", @"XBox\Wave Bank");
        }

        protected override void Initialize()
        {
            Graphics.SynchronizeWithVerticalRetrace = false;
            ParticleFactory.Initialize(GraphicsDevice);
            base.Initialize();            
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            GlobalSettings.LoadSettings();
            ViewPort.Position = Vector2.Zero;
            // Copied after LoadSettings so that a gravity value from the settings file reaches
            // physics.
            Physics.gravity = GlobalSettings.Instance.Gravity;

            new Loader(this);        
            new MainMenu(this);
            new Intro(this);
            new LevelSelect(this);            
            
            // Play starts in the state named "Loader"; the other states already exist at this
            // point.
            GameState.Activate("Loader");
        }
        #endregion

        #region Methods
        protected override void UnloadContent()
        {
            if (GlobalSettings.Instance != null)
            {
                GlobalSettings.Instance.SaveSettings();
            }
        }
        protected override void UpdateLogic(GameTime gameTime)
        {
            // World and state updates stop while the platform guide is open, while Paused is set,
            // or until PauseTime has run out.
            if (!Guide.IsVisible && !Paused && PauseTime<=0f)
            {
                SpriteManager.Update(gameTime);
                if (GameState.Current != null)
                    GameState.Current.Update(gameTime);
            }
             
            // Runs outside the pause check, so the GUI keeps updating while play is held.
            if (GUI.Current != null)
                GUI.Current.Update(gameTime);
        }

        protected override void Update(GameTime gameTime)
        {
            // Polled every frame, even while paused, so storage device selection can move forward.
            SaveManager.Update(gameTime);

            // Example: PauseTime 0.5 at 1/60 s per frame reaches zero after about 30 frames; it
            // may end slightly below zero, which the <= 0 check in UpdateLogic accepts.
            if (PauseTime > 0f)
                PauseTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime);
        }

	    protected override void Draw(GameTime gameTime)
	    {
		    base.Draw(gameTime);
	    }

        #endregion

        #region Events
        protected override void OnExiting(Object sender, EventArgs args)
        {
            // Exit is held until HighScoreSave reports that it is no longer saving, checking every
            // 100 ms.
            SaveManager.Save();
            while (HighScoreSave.Current.Saving)
                Thread.Sleep(100);
            base.OnExiting(sender, args);
        }
        #endregion
    }
}

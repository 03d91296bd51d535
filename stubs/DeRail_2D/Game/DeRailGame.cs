// Stand-in for the studio's unpublished DeRail_2D engine: the game loop (written from the game's callers).
using System;
using System.Collections.Generic;
using DeRail_2D.Components;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Sprites;

namespace DeRail_2D
{
    /// <summary>
    /// An action the game loop runs later on the main thread (queued on DeRailGame.GuideActions).
    /// </summary>
    public delegate void GuideDelegate();

    /// <summary>
    /// Base game: a 1280x720 back buffer, the shared SpriteBatch, camera and sprite manager.
    /// Update pumps the components, runs the queued Guide actions, then UpdateLogic; Draw draws
    /// the current game state, the current GUI and the Guide overlay.
    /// </summary>
    public class DeRailGame : Game
    {
        public static DeRailGame Instance { get; private set; }

        public GraphicsDeviceManager Graphics { get; private set; }
        public DeRailViewPort ViewPort { get; private set; }
        public SpriteManager SpriteManager { get; private set; }
        public SpriteBatch SpriteBatch { get; private set; }
        public bool Paused { get; set; }
        public Queue<GuideDelegate> GuideActions { get; } = new Queue<GuideDelegate>();

        /// <summary>
        /// Title-safe area of the 1280x720 screen (the inner 90%).
        /// </summary>
        public Rectangle SafeArea1280p
        {
            get { return new Rectangle(64, 36, 1152, 648); }
        }

        /// <summary>
        /// The two flags of the original engine have no known meaning and are ignored.
        /// </summary>
        public DeRailGame(bool flag1, bool flag2)
        {
            Instance = this;
            GameState.ResetRegistry();

            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Content = new DeRail_2D.Content.DeRailContentManager(Services, "Content");
            ViewPort = new DeRailViewPort();
            SpriteManager = new SpriteManager();

            Guide.Attach(this);
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            while (GuideActions.Count > 0)
                GuideActions.Dequeue()();

            GameState.RunPending();

            UpdateLogic(gameTime);
        }

        /// <summary>
        /// Per-frame game logic; called once per Update.
        /// </summary>
        protected virtual void UpdateLogic(GameTime gameTime)
        {
            if (!Guide.IsVisible && !Paused)
            {
                SpriteManager.Update(gameTime);
                GameState.Current?.Update(gameTime);
            }
            DeRail_2D.Components.GUI.GUI.Current?.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            GameState state = GameState.Current;
            if (state != null)
                state.Draw(gameTime);

            DeRail_2D.Components.GUI.GUI gui = DeRail_2D.Components.GUI.GUI.Current;
            if (gui != null)
                gui.Draw(gameTime);

            Guide.DrawOverlay(SpriteBatch);

            base.Draw(gameTime);
        }

        /// <summary>
        /// The XNA 3.1 form the game overrides; called from MonoGame's OnExiting.
        /// </summary>
        protected virtual void OnExiting(object sender, EventArgs args)
        {
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            OnExiting(sender, (EventArgs)args);
            base.OnExiting(sender, args);
        }
    }
}

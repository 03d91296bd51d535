// Stand-in for the studio's unpublished DeRail_2D engine: game states (written from the game's callers).
using System;
using System.Collections.Generic;
using System.Threading;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Update;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Sprites;

namespace DeRail_2D.Components.GameStates
{
    /// <summary>
    /// A screen of the game. States register by name on construction; activating one deactivates
    /// the current state, runs PreLoad, DoLoad on a worker thread (until DoneLoading), then
    /// DoActivate. While loading, or while the loading screen fades, Update/Draw go to
    /// LoadingLogic/LoadingDraw; afterwards to the managers and the Pre/Post logic hooks.
    /// </summary>
    public class GameState
    {
        /// <summary>
        /// Seconds the loading screen takes to fade once loading is done.
        /// </summary>
        const float LoadingFadeTime = 0.5f;

        static readonly Dictionary<string, GameState> states = new Dictionary<string, GameState>();
        static readonly Queue<GameState> pendingActivations = new Queue<GameState>();
        static volatile GameState current;
        static Exception loadFailure;

        /// <summary>
        /// True on a DoLoad worker thread; activations asked for there run on the game loop.
        /// </summary>
        [ThreadStatic]
        static bool onLoadThread;

        DrawManager[] drawManagers = new DrawManager[0];
        UpdateManager[] updateManagers = new UpdateManager[0];
        volatile bool doneLoading;
        volatile bool loading;
        bool loadingDrawnWhenDone;
        Texture2D standardLoadingScreen;

        /// <summary>
        /// Load progress shown by the loading screens; fields because loaders pass them by ref.
        /// </summary>
        public int TotalLoadAmount;
        public int LoadProgress;

        public GameState(DeRailGame game, string name, bool activate)
        {
            Game = game;
            Name = name;
            LoadingScreenAlpha = 1f;
            ObjectManager = new ObjectManager(game);

            lock (states)
            {
                if (states.ContainsKey(name))
                    throw new InvalidOperationException("A game state named '" + name + "' already exists.");
                states.Add(name, this);
            }

            if (activate)
                Activate();
        }

        #region Static registry
        public static GameState Current
        {
            get { return current; }
            set { current = value; }
        }

        public static bool AnyoneActive
        {
            get { return current != null; }
        }

        /// <summary>
        /// Activates the state registered under name. Called from a loading thread, the activation
        /// runs on the game loop at the start of its next update.
        /// </summary>
        public static void Activate(string name)
        {
            GameState state;
            lock (states)
            {
                if (!states.TryGetValue(name, out state))
                    throw new InvalidOperationException("No game state named '" + name + "'.");
            }
            if (onLoadThread)
                Defer(state);
            else
                state.Activate();
        }

        public static bool GameStateExists(string name)
        {
            lock (states)
                return states.ContainsKey(name);
        }

        /// <summary>
        /// Removes the state from the registry; Current is left alone, so a following Activate
        /// still deactivates it.
        /// </summary>
        public static void DeleteState(string name)
        {
            lock (states)
                states.Remove(name);
        }

        static void Defer(GameState state)
        {
            lock (pendingActivations)
                pendingActivations.Enqueue(state);
        }

        /// <summary>
        /// Game loop hook: rethrows a loading thread's failure, then runs deferred activations.
        /// </summary>
        internal static void RunPending()
        {
            Exception failure = Interlocked.Exchange(ref loadFailure, null);
            if (failure != null)
                throw failure;

            while (true)
            {
                GameState state;
                lock (pendingActivations)
                {
                    if (pendingActivations.Count == 0)
                        return;
                    state = pendingActivations.Dequeue();
                }
                state.Activate();
            }
        }

        /// <summary>
        /// Forgets every state (a new game starts with an empty registry).
        /// </summary>
        internal static void ResetRegistry()
        {
            lock (states)
                states.Clear();
            lock (pendingActivations)
                pendingActivations.Clear();
            current = null;
            loadFailure = null;
        }
        #endregion

        #region Properties
        public string Name { get; private set; }
        public DeRailGame Game { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        /// <summary>
        /// The game's shared batch; states begin and end it themselves.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return Game.SpriteBatch; }
        }

        public ObjectManager ObjectManager { get; set; }

        public bool Active
        {
            get { return current == this; }
        }

        /// <summary>
        /// Set by base.DoLoad; once true, later activations skip DoLoad.
        /// </summary>
        public bool DoneLoading
        {
            get { return doneLoading; }
            set { doneLoading = value; }
        }

        /// <summary>
        /// 1 on activation; fades to 0 after loading is done.
        /// </summary>
        public float LoadingScreenAlpha { get; set; }

        public bool Updating { get; set; }

        public Sprite StandardAnimatedLoadingScreen { get; set; }

        /// <summary>
        /// Backdrop of the loading screen; its size centres the animated loading sprite.
        /// </summary>
        public Texture2D StandardLoadingScreen
        {
            get
            {
                if (standardLoadingScreen == null)
                    standardLoadingScreen = Game.Content.Load<Texture2D>("GUI/LoadingScreen");
                return standardLoadingScreen;
            }
        }

        public int DrawManagerCount
        {
            get { return drawManagers.Length; }
        }

        public int UpdateManagerCount
        {
            get { return updateManagers.Length; }
        }
        #endregion

        #region Managers
        /// <summary>
        /// Keeps the draw managers in ascending Order (equal orders in the order added).
        /// </summary>
        public void AddDrawManager(DrawManager manager)
        {
            List<DrawManager> list = new List<DrawManager>(drawManagers);
            int index = list.Count;
            while (index > 0 && list[index - 1].Order > manager.Order)
                index--;
            list.Insert(index, manager);
            drawManagers = list.ToArray();
        }

        public void RemoveDrawManager(DrawManager manager)
        {
            List<DrawManager> list = new List<DrawManager>(drawManagers);
            if (list.Remove(manager))
                drawManagers = list.ToArray();
        }

        public DrawManager GetDrawManager(string name)
        {
            foreach (DrawManager manager in drawManagers)
                if (manager.Name == name)
                    return manager;
            return null;
        }

        public void AddUpdateManager(UpdateManager manager)
        {
            List<UpdateManager> list = new List<UpdateManager>(updateManagers);
            list.Add(manager);
            updateManagers = list.ToArray();
        }

        public void RemoveUpdateManager(UpdateManager manager)
        {
            List<UpdateManager> list = new List<UpdateManager>(updateManagers);
            if (list.Remove(manager))
                updateManagers = list.ToArray();
        }

        public UpdateManager GetUpdateManager(string name)
        {
            foreach (UpdateManager manager in updateManagers)
                if (manager.Name == name)
                    return manager;
            return null;
        }
        #endregion

        #region Activation
        /// <summary>
        /// Deactivates the current state, makes this one current, runs PreLoad, starts DoLoad on a
        /// worker thread unless loading is done, then runs DoActivate.
        /// </summary>
        public virtual void Activate()
        {
            if (onLoadThread)
            {
                Defer(this);
                return;
            }
            if (Active)
                return;

            GameState previous = current;
            if (previous != null)
                previous.Deactivate();

            current = this;
            LoadingScreenAlpha = 1f;
            loadingDrawnWhenDone = false;
            // A new state starts unpaused and does not see the press that switched to it.
            Game.Paused = false;
            if (DeRailInput.InputHelper.Instance != null)
                DeRailInput.InputHelper.Instance.Refresh();

            PreLoad();

            if (!DoneLoading && !loading)
            {
                loading = true;
                Thread thread = new Thread(RunLoad);
                thread.IsBackground = true;
                thread.Name = "Loading " + Name;
                thread.Start();
            }

            DoActivate();
        }

        public void Deactivate()
        {
            DoDeactivate();
            if (current == this)
                current = null;
        }

        void RunLoad()
        {
            onLoadThread = true;
            try
            {
                DoLoad();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Loading game state '" + Name + "' failed: " + e);
                Interlocked.Exchange(ref loadFailure, new InvalidOperationException("Loading game state '" + Name + "' failed: " + e.Message, e));
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Runs on the activating thread before loading starts.
        /// </summary>
        protected virtual void PreLoad()
        {
        }

        /// <summary>
        /// Runs on a worker thread; overrides call it last, which marks loading as done.
        /// </summary>
        protected virtual void DoLoad()
        {
            DoneLoading = true;
        }

        protected virtual void DoActivate()
        {
        }

        protected virtual void DoDeactivate()
        {
        }
        #endregion

        #region Update and draw
        public virtual void Update(GameTime gameTime)
        {
            if (!DoneLoading || LoadingScreenAlpha > 0)
            {
                LoadingLogic(gameTime);
                return;
            }

            Updating = true;
            foreach (UpdateManager manager in updateManagers)
                manager.UpdateLogic(gameTime);
            PostUpdateLogic(gameTime);
            Updating = false;
        }

        public virtual void Draw(GameTime gameTime)
        {
            if (!DoneLoading || LoadingScreenAlpha > 0)
            {
                bool done = DoneLoading;
                LoadingDraw(gameTime);
                if (done)
                    loadingDrawnWhenDone = true;
                return;
            }

            PreDrawLogic(gameTime);
            foreach (DrawManager manager in drawManagers)
                manager.DrawLogic(gameTime);
            DrawLogic(gameTime);
            PostDrawLogic(gameTime);
        }

        /// <summary>
        /// Fades the loading screen out once loading is done and the loading screen has been drawn
        /// at least once since; ends at exactly 0.
        /// </summary>
        protected virtual void LoadingLogic(GameTime gameTime)
        {
            if (DoneLoading && loadingDrawnWhenDone && LoadingScreenAlpha > 0)
            {
                LoadingScreenAlpha -= (float)gameTime.ElapsedGameTime.TotalSeconds / LoadingFadeTime;
                if (LoadingScreenAlpha < 0)
                    LoadingScreenAlpha = 0;
            }
        }

        protected virtual void LoadingDraw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
        }

        protected virtual void PostUpdateLogic(GameTime gameTime)
        {
        }

        protected virtual void PreDrawLogic(GameTime gameTime)
        {
        }

        protected virtual void DrawLogic(GameTime gameTime)
        {
        }

        protected virtual void PostDrawLogic(GameTime gameTime)
        {
        }
        #endregion
    }
}

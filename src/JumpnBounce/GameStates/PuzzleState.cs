/*
 * Loads one level, runs it and resets it. DoLoad builds the map, object tiles, particle systems,
 * player, camera rules and ghost, and reports progress through LoadingStatus under StatusMutex;
 * LoadingDraw reads that status under the same mutex. Once loading is done, LoadingDraw
 * pre-renders the tile map into 640x360 textures and drops the map. Each frame, PreDrawLogic draws
 * the tiled background and map parts into RenderTarget, and PostDrawLogic lays the previous frame
 * over it as motion blur before putting it on screen. Update runs the freeze timer and the start
 * countdown, and PostUpdateLogic moves the camera, times the run, records player and ghost, and
 * handles restarts and the end of the game.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Update;
using DeRail_2D.Components.Input;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Particle_Systems;
using DeRail_2D.Components.GUI;
using DeRail_2D;
using DeRail_2D.Components.Objects.CollisionObjects;
using DeRail_2D.Components.Objects;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Media;

using Tilesets;
using Sprites;

using PanicAttack.Objects;
using JumpnBounce.Objects;
using PanicAttack.Objects.CameraBounds;
using JumpnBounce.Camera;
using JumpnBounce.ParticleSystems;
using JumpnBounce.Statics;
using PanicAttack.Utils;
using PanicAttack.Objects.Special;
using JumpnBounce.GUI_Stuff;
using JumpnBounce.SaveGame;


namespace JumpnBounce.GameStates
{
    public class PuzzleState : GameState
    {
        /// <summary>
        /// Set in PreLoad; the static DoFreeze and DoFade do nothing while it is null.
        /// </summary>
        public static PuzzleState Current = null;

        /// <summary>
        /// Created once at 1280x720 in PreLoad, then swapped with BlurTarget at the end of every
        /// drawn frame.
        /// </summary>
        public static RenderTarget2D RenderTarget = null;
        /// <summary>
        /// Scratch target the size of one map part, used only while LoadingDraw pre-renders the
        /// map.
        /// </summary>
        static RenderTarget2D PartRenderTarget = null;
        /// <summary>
        /// Holds the target of the frame before; stays null until the first frame has been put on
        /// screen.
        /// </summary>
        static RenderTarget2D BlurTarget = null;
        // Alpha blending that keeps the target's alpha at one while the blur is composited.
        static readonly BlendState BlurBlend = new BlendState { ColorSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.InverseSourceAlpha,
            AlphaBlendFunction = BlendFunction.Add, AlphaDestinationBlend = Blend.One, AlphaSourceBlend = Blend.One };

        /// <summary>
        /// The previous frame's image, drawn translucent over the current frame to give the blur.
        /// </summary>
        static Texture2D Texture = null;

        static int numupdates = 0;

        /// <summary>
        /// Static, so tilesets load once and are shared by every activation and level.
        /// </summary>
        static List<Tileset> Tilesets = null;
        /// <summary>
        /// Object tilesets read from the XML files in DoLoad; loaded once and shared like Tilesets.
        /// </summary>
        static List<WOTileset> WOTs = null;

        static XmlSerializer WOTSerializer = new XmlSerializer(typeof(WOTileset));

        /// <summary>
        /// Grey layer drawn over the whole frame while the game is paused.
        /// </summary>
        static Texture2D FreezeBackground = null;

        /// <summary>
        /// Pre-rendered pieces of the tile map, built in LoadingDraw and disposed in DoDeactivate.
        /// </summary>
        List<MapPart> MapParts;
        Tilemap Map;
        // The map's edges, kept for the octree of a later activation after the map is dropped.
        Vector4 MapEdges;
        /// <summary>
        /// Returned by ObjectExtractor.ExtractObjects in DoLoad, and passed to SpawnObjects when
        /// PreLoad runs again on a later activation.
        /// </summary>
        List<WOTileLayer> WOTLs;
        List<DeRailObject> OriginalObjects;



        Texture2D background;

        /// <summary>
        /// Starting length of the current freeze or fade; it divides FreezeTime to give the fade
        /// alpha.
        /// </summary>
        float InitialFreezeTime;
        public float FreezeTime;
        /// <summary>
        /// Opacity of the whole frame, from 0 to 1, applied when the render target is drawn to the
        /// screen; it also gates the blur layer.
        /// </summary>
        float alpha;

        static SpriteFont font;

        public bool FadeOut;
        public bool Freeze;

        Sprite SplatSprite;

        bool DrawSplat;

        /// <summary>
        /// Reset and Restart are handled in PostUpdateLogic once no countdown is running; Restart
        /// also starts a new run, recorder and countdown.
        /// </summary>
        public bool Reset;
        public bool Restart;

        public float CountdownTime;
        /// <summary>
        /// Starts at -StartDelay in PreLoad and counts up; the fade-in lasts while it is below
        /// zero.
        /// </summary>
        float Time = 1;

        public Ghost Ghost;
        public ObjectRecorder GhostPlayback;
        public ObjectRecorder PlayerRecorder;

        global::JumpnBounce.Objects.PlayerObject player;
        /// <summary>
        /// Strength of the blur layer, kept between 0 and 0.9 by PostDrawLogic before the trigger
        /// adjustment.
        /// </summary>
        float blurAmount;
        public CameraRule ActiveStart;

        /// <summary>
        /// Each pre-rendered map part covers 640x360 world pixels.
        /// </summary>
        int MapPartHeight = 360;
        int MapPartWidth = 640;

        public static void Splat(Vector2 pos)
        {
            ParticleSystems.SplatPS.GetSystem().Splat(pos);
        }

        /// <summary>
        /// Sized to the background texture in DoLoad.
        /// </summary>
        Rectangle bgSourceRect = new Rectangle();
        Rectangle bgDestinationRect = new Rectangle();


        /// <summary>
        /// Sorted in DoLoad; every frame each rule is enforced in this order.
        /// </summary>
        public List<global::JumpnBounce.Camera.CameraRule> Rules = new List<global::JumpnBounce.Camera.CameraRule>();
        /// <summary>
        /// GUI that PreDrawLogic activates once a fade-out has finished.
        /// </summary>
        string AfterFadeGUI = "";

        Vector2 SplatPos = Vector2.Zero;
        float SplatAlpha = 1;
        float SplatFadeTime = 1;

        /// <summary>
        /// Written by DoLoad and read by LoadingDraw, both only while holding StatusMutex.
        /// </summary>
        string LoadingStatus = "Tilesets...";
	Mutex StatusMutex = new Mutex();

        /// <summary>
        /// If Countdown is false, CountdownTime stays 0, so LoadingLogic goes straight to the HUD
        /// and Update skips the countdown branch.
        /// </summary>
        public PuzzleState(DeRailGame game, string name, bool activate, bool Countdown)
            : base(game, name, activate)
        {
            if (Countdown)
                CountdownTime = GlobalSettings.Instance.CountdownLevelStart;
        }

        /// <summary>
        /// Update skips all game updates while FreezeTime is above zero. Freeze is cleared the next
        /// time Update reaches the base update.
        /// </summary>
        public static void DoFreeze(float time, string triggerGUI)
        {
            if (Current == null)
                return;

            Current.AfterFadeGUI = triggerGUI;
            Current.FreezeTime = time;
            Current.InitialFreezeTime = time;
            Current.Freeze = true;
        }
        /// <summary>
        /// PreDrawLogic sets alpha to FreezeTime / InitialFreezeTime while Update drains
        /// FreezeTime. For time 2, after 0.5 s alpha is 1.5 / 2 = 0.75. At zero the game pauses and
        /// triggerGUI is shown.
        /// </summary>
        public static void DoFade(float time, string triggerGUI)
        {
            if (Current == null)
                return;

            Current.AfterFadeGUI = triggerGUI;
            Current.FadeOut = true;
            Current.FreezeTime = time;
            Current.InitialFreezeTime = time;
        }



        /// <summary>
        /// The excess speed that gives full blur; set to BlurSize in DoLoad, raised by faster runs
        /// and decayed back in PostDrawLogic.
        /// </summary>
        float maxspeed = 500;

        /// <summary>
        /// Set by NextLevel and acted on in the next PostUpdateLogic.
        /// </summary>
        bool EndGame;

        /// <summary>
        /// Stops the player's sounds, clamps the run time, stores the best ghost for the level,
        /// plays a result cue and fades out to the LevelUnlocked GUI.
        /// </summary>
        public void NextLevel()
        {
            SoundManager.StopMine(player, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);

            // Clamps the time to 99 minutes, 59 seconds plus 9999999 ticks (just under one
            // second), so any run of 100 minutes or more is stored as 99:59.9999999.
            if (PuzzleRun.Current.CurrentTime.TotalMinutes >= 100)
                PuzzleRun.Current.CurrentTime = new TimeSpan((99 * 60 + 59) * TimeSpan.TicksPerSecond + 9999999);

            bool DC = GlobalSettings.Instance.IsDirectorsCut;
            // Finishing the last level of the list ends the game in PostUpdateLogic.
            EndGame = !GlobalSettings.Instance.LevelExist();

            // Directors cut runs and normal runs keep separate ghost lists, indexed by level.
            var highscore = (DC ? HighScoreSave.Current.DCGhost : HighScoreSave.Current.Ghost)[GlobalSettings.Instance.CurrentLevel];


            // The stored ghost is replaced when it has no positions yet or when its playback is
            // longer than this run. For example, a stored 42.0 s is replaced by a run of 40.5 s.
            if (highscore.Positions.Count == 0 || highscore.PlaybackTime > PlayerRecorder.PlaybackTime)
                highscore = PlayerRecorder;

            (DC ? HighScoreSave.Current.DCGhost : HighScoreSave.Current.Ghost)[GlobalSettings.Instance.CurrentLevel] = highscore;

            float time = (float)PuzzleRun.Current.CurrentTime.TotalSeconds;
            var save = SaveGame.SaveGame.Current;
            var levelunlock = (DC ? save.DCLevelsUnlocked : save.LevelsUnlocked)[GlobalSettings.Instance.CurrentLevel];

            // The gold cue plays only when the gold time is met and gold is not yet unlocked for
            // this level; otherwise the cue depends on whether the run is a high score.
            if (time <= LevelSettings.GoldTime && !levelunlock.GoldUnlocked)
                SoundManager.PlayCue("DefenderoftheCrown", this);
            else if (PuzzleRun.Current.IsHighScore)
                SoundManager.PlayCue("GoodScore", this);
            else
                SoundManager.PlayCue("NoScore", this);

            DoFade(GlobalSettings.Instance.FadeOutTime, "LevelUnlocked");
        }
        /// <summary>
        /// Called from PostUpdateLogic for Reset or Restart once no countdown is running. It puts
        /// every object and camera rule back and lets the camera settle before play resumes.
        /// </summary>
        public void ResetLevel()
        {
            // Restart also starts a new PuzzleRun.
            if (Restart)
                new PuzzleRun(true);

            foreach (DeRailObject obj in ObjectManager.Objects)
            {
                obj.Reset();
            }

            // Every rule type below TrackX is switched off except ActiveStart; rules of type
            // TrackX and above stay active. This relies on the order of the RuleType values.
            foreach (var r in Rules)
            {
                if (r != ActiveStart && r.RuleType < RuleType.TrackX)
                    r.Active = false;
                else
                    r.Active = true;
            }

            // With a checkpoint, the start rule is switched off. The rule of the first
            // RuleActivator found in the octree nodes around the checkpoint is switched on; the
            // quit flag breaks out of both loops.
            if (PuzzleRun.Current.HasCheckpoint)
            {
                if (ActiveStart != null)
                    ActiveStart.Active = false;

                var nodes = ObjectManager.ObjectTree.GetSurronding(PuzzleRun.Current.Checkpoint);

                foreach (var c in nodes)
                {
                    bool quit = false;
                    foreach (var o in c.Objects)
                    {
                        if (o is RuleActivator)
                        {
                            ((RuleActivator)o).Rule.Active = true;
                            quit = true;
                            break;
                        }
                    }
                    if (quit)
                        break;
                }
            }


            // Runs 500 steps of 0.01 s (five simulated seconds) of camera rules, so the view has
            // settled at the spawn point before the first frame.
            for (float t = 0; t < 5; t += .01f)
            {
                CameraRule.SetStart(Game.ViewPort.Position);
                foreach (var r in Rules)
                {
                    r.Enforce(Game.ViewPort, .01f);
                }
            }

            GUIFactory.HUD_Boost = -1;

            // On a full restart, ghost playback restarts from the stored best run, a fresh
            // recorder follows the player, and the countdown GUI and music start again.
            if (Restart)
            {
                if (SaveGame.SaveGame.Current.GhostEnabled)
                {
                    GhostPlayback = (GlobalSettings.Instance.IsDirectorsCut ? HighScoreSave.Current.DCGhost : HighScoreSave.Current.Ghost)[GlobalSettings.Instance.CurrentLevel];
                    GhostPlayback.StartPlayback(Ghost);
                    GhostPlayback.SmoothPlaybackMovement = true;
                }

                PlayerRecorder = new ObjectRecorder();
                PlayerRecorder.MaxTime = 600;
                PlayerRecorder.StartRecording(player);

                CountdownTime = GlobalSettings.Instance.CountdownLevelStart;
                GUI.ActivateGUI("Countdown");

                if (!String.IsNullOrEmpty(LevelSettings.MusicCue))
                    SoundManager.PlayIfNotPlaying(LevelSettings.MusicCue, this, true, true, true);
            }

            GC.Collect();
        }

        /// <summary>
        /// Runs on every activation. On a repeat activation (DoneLoading already true), Map has
        /// been dropped, so the octree is rebuilt from MapEdges, the player is re-registered with
        /// current settings, and objects are respawned from WOTLs.
        /// </summary>
        protected override void PreLoad()
        {
            GUI.DeactivateCurrent();

            Current = this;
            // Created only once, at 1280x720 with PreserveContents, and shared through the static
            // field.
            if (RenderTarget == null)
                RenderTarget = new RenderTarget2D(Game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            // Each activation gets a fresh object manager; DoDeactivate flushes the old one.
            ObjectManager = new ObjectManager(Game);

            #region Initialize Draw and Update Managers
            // On a repeat activation, removes the default draw and update managers before they are
            // added again below.
            if (DrawManagerCount > 0)
            {
                RemoveDrawManager(GetDrawManager("BasicDrawManager"));
                RemoveDrawManager(GetDrawManager("SpriteDrawManager"));
            }
            if (UpdateManagerCount > 0)
            {
                RemoveUpdateManager(GetUpdateManager("BasicUpdateManager"));
            }

            #endregion

            font = Game.Content.Load<SpriteFont>("Fonts\\Impact_24");

            AddDrawManager(new BasicDrawManager(Game));
            AddUpdateManager(new BasicUpdateManager(Game));

            AddDrawManager(new BasicDrawManager(Game, "BehindPlayerLayer", 2));
            AddDrawManager(new BasicDrawManager(Game, "PlayerLayer", 4));
            AddDrawManager(new BasicDrawManager(Game, "FrontLayer", 5));

            AddDrawManager(new ParticleDrawManager(Game, "ParticleDrawManager", 6));
            AddDrawManager(new ParticleDrawManager(Game, "BGParticleDrawManager", 3));

            AddDrawManager(new BasicDrawManager(Game, "BehindLayer", 0));

            AddDrawManager(new DrawManagers.SpriteDrawManager(Game));

            LevelSettings.Load(GlobalSettings.Instance.CurrentLevelName);
            LevelSettings.Save(GlobalSettings.Instance.CurrentLevelName);

            // Starts the clock below zero. With StartDelay 2, after 0.5 s Time is -1.5 and
            // PostUpdateLogic sets alpha to 1 - 1.5 / 2 = 0.25.
            Time = -LevelSettings.StartDelay;

            if (DoneLoading)
            {
                // Map is null after pre-rendering, so the edges saved in DoLoad size the new
                // octree.
                ObjectManager.ObjectTree = new OctTree(MapEdges);
                player.JumpAbility = GlobalSettings.Instance.JumpAbility;
                player.DoubleJumpAbility = GlobalSettings.Instance.DoubleJumpAbility;
                player.SmashForce = GlobalSettings.Instance.SmashForce;
                player.Speed = GlobalSettings.Instance.Speed;
                player.Position = LevelSettings.StartPosition;
                player.DisableInput = false;
                player.HasHitEnd = false;
                ObjectManager.RegisterObject(player);
                GetDrawManager("PlayerLayer").Subscribe(player);
                GetUpdateManager("BasicUpdateManager").Subscribe(player);

                ObjectExtractor.SpawnObjects(ref WOTs, ref WOTLs, ref TotalLoadAmount, ref LoadProgress, ref LoadingStatus, ref StatusMutex);
            }

            if (!String.IsNullOrEmpty(LevelSettings.MusicCue))
                SoundManager.PlayCue(LevelSettings.MusicCue, this, true);

            // Any exception while fetching or starting the loading animation is ignored;
            // LoadingDraw draws the animation only when the field is non-null.
            if (StandardAnimatedLoadingScreen == null)
            {
                try
                {
                    StandardAnimatedLoadingScreen = Game.SpriteManager.GetSprite(40);
                    StandardAnimatedLoadingScreen.GetAnimation("3").Start();
                }
                catch (Exception e)
                {
                }
            }

            base.PreLoad();
        }
        /// <summary>
        /// Makes sure a run exists before the base activation, since loading reads
        /// PuzzleRun.Current.
        /// </summary>
        protected override void DoActivate()
        {
            if (PuzzleRun.Current == null)
                new PuzzleRun(true);

            base.DoActivate();
        }
        /// <summary>
        /// Disposes the pre-rendered map textures, flushes the objects and stops this state's
        /// sounds.
        /// </summary>
        protected override void DoDeactivate()
        {
            if (MapParts != null)
            {
                foreach (MapPart part in MapParts)
                {
                    if (!part.Texture.IsDisposed)
                        part.Texture.Dispose();
                }
                MapParts.Clear();
            }

            ObjectManager.Flush();
            SoundManager.StopMine(this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            base.DoDeactivate();
        }
        /// <summary>
        /// The loading work is split into 13 counted steps; ExtractObjects gets TotalLoadAmount and
        /// LoadProgress by reference and can change both.
        /// </summary>
        protected override void DoLoad()
        {
            TotalLoadAmount = 13;

            #region Load Tilesets
            if (Tilesets == null)
            {
                Tilesets = Tileset.LoadTilesets(Game.Content);
            }
            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Compensating for tileenlargement...";
            StatusMutex.ReleaseMutex();

            foreach (Tileset ts in Tilesets)
            {
                // Forces every tileset to 32x32 tiles before the map is read and drawn.
                ts.TileSize = Vector2.One * 32;
            }
            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing Freezer...";
            StatusMutex.ReleaseMutex();

            if (FreezeBackground == null)
                FreezeBackground = Game.Content.Load<Texture2D>("GUI\\grey");
            #endregion

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Loading Map...";
            StatusMutex.ReleaseMutex();

            // A compressed map file is used when one exists for the level; otherwise the plain map
            // is loaded.
            if (File.Exists("Content/Maps/" + GlobalSettings.Instance.CurrentLevelName + ".compmap"))
                Map = Tilemap.LoadCompressedMap(GlobalSettings.Instance.CurrentLevelName);
            else
                Map = Tilemap.LoadMap(GlobalSettings.Instance.CurrentLevelName);

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Loading Backdrop...";
            StatusMutex.ReleaseMutex();
            // Loads a background only when the level names one; bgSourceRect then takes its size.
            if(LevelSettings.BackgroundImage != "")
                background = Game.Content.Load<Texture2D>("Maps\\Backgrounds\\" + LevelSettings.BackgroundImage);
            if (background != null)
            {
                bgSourceRect.Width = background.Width;
                bgSourceRect.Height = background.Height;
            }

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Building Octree...";
            StatusMutex.ReleaseMutex();


            // Saved so PreLoad can rebuild the octree on a later activation, after Map has been
            // set to null.
            MapEdges = Map.GetEdges();
            ObjectManager.ObjectTree = new OctTree(MapEdges);

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing WOTs...";
            StatusMutex.ReleaseMutex();


            #region Initialize Object-Tiles
            // Loaded once. The three files are read in a fixed order, and any missing file is
            // skipped.
            if (WOTs == null)
            {
                WOTs = new List<WOTileset>();

                if (File.Exists("Content/Tilesets/ObjectTileSet.xml"))
                {
                    Stream wotstream = File.OpenRead("Content/Tilesets/ObjectTileSet.xml");
                    WOTs.Add((WOTileset)WOTSerializer.Deserialize(wotstream));
                    wotstream.Close();
                }
                if (File.Exists("Content/Tilesets/Camera_Objects.xml"))
                {
                    Stream wotstream = File.OpenRead("Content/Tilesets/Camera_Objects.xml");
                    WOTs.Add((WOTileset)WOTSerializer.Deserialize(wotstream));
                    wotstream.Close();
                }
                if (File.Exists("Content/Tilesets/Panic_Objects.xml"))
                {
                    Stream wotstream = File.OpenRead("Content/Tilesets/Panic_Objects.xml");
                    WOTs.Add((WOTileset)WOTSerializer.Deserialize(wotstream));
                    wotstream.Close();
                }


            }

            #endregion

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Extracting Objects...";
            StatusMutex.ReleaseMutex();

            // Turns object tiles in the map into layers of objects for SpawnObjects.
            WOTLs = ObjectExtractor.ExtractObjects(ref Map, ref Tilesets, ref WOTs, ref TotalLoadAmount, ref LoadProgress, ref LoadingStatus, ref StatusMutex);

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing Particlesystems...";
            StatusMutex.ReleaseMutex();

            SetupPS();

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing Player...";
            StatusMutex.ReleaseMutex();

            // The player spawns at the checkpoint of the current run if there is one, otherwise at
            // the level's start position.
            player = new global::JumpnBounce.Objects.PlayerObject(LevelSettings.StartPosition, Game.SpriteManager.GetSprite(PuzzleRun.Current.DirectorsCut ? 1 : 1), "Right");

            player.JumpAbility = GlobalSettings.Instance.JumpAbility;
            player.DoubleJumpAbility = GlobalSettings.Instance.DoubleJumpAbility;
            player.SmashForce = GlobalSettings.Instance.SmashForce;
            player.Speed = GlobalSettings.Instance.Speed;
            player.DisableInput = false;
            player.HasHitEnd = false;
            if (PuzzleRun.Current.HasCheckpoint)
                player.TelePort(PuzzleRun.Current.Checkpoint);
            else
                player.TelePort(LevelSettings.StartPosition);


            // The boost glow is drawn on the layer behind the player.
            player.BoostGlow = new AnimatedObject(player.Position, Game.SpriteManager.GetSprite(542), "");

            ObjectManager.RegisterObject(player);
            GetDrawManager("PlayerLayer").Subscribe(player);
            GetUpdateManager("BasicUpdateManager").Subscribe(player);

            ObjectManager.RegisterObject(player.BoostGlow);
            GetDrawManager("BehindPlayerLayer").Subscribe(player.BoostGlow);

            SplatSprite = Game.SpriteManager.GetSprite(101);

            player.SetUpSpawnLookDirection();

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing CameraRules...";
            StatusMutex.ReleaseMutex();

            // Adds a rule that tracks the player, then sorts all rules, then settles the camera
            // with the same 500-step loop as ResetLevel.
            Rules.Add(new CameraRule(player, GlobalSettings.Instance.TrackSensitivity, RuleType.Track));

            Rules.Sort();

            for (float t = 0; t < 5; t += .01f)
            {
                CameraRule.SetStart(Game.ViewPort.Position);
                foreach (var r in Rules)
                {
                    r.Enforce(Game.ViewPort, .01f);
                }
            }

            LoadProgress++;

            // With ghosts enabled, a ghost sprite replays the stored best run for this level from
            // the player's position.
            if (SaveGame.SaveGame.Current.GhostEnabled)
            {
                StatusMutex.WaitOne();
                LoadingStatus = "Initializing Ghost...";
                StatusMutex.ReleaseMutex();

                Ghost = new PanicAttack.Objects.Special.Ghost(Game.SpriteManager.GetSprite(543));
                Ghost.Position = player.Position;

                ObjectManager.RegisterObject(Ghost);
                GetDrawManager("BehindPlayerLayer").Subscribe(Ghost);

                GhostPlayback = (GlobalSettings.Instance.IsDirectorsCut ? HighScoreSave.Current.DCGhost : HighScoreSave.Current.Ghost)[GlobalSettings.Instance.CurrentLevel];
                GhostPlayback.SmoothPlaybackMovement = true;

                GhostPlayback.StartPlayback(Ghost);
            }
            else
                GhostPlayback = new ObjectRecorder();

            // The recorder that NextLevel compares against the stored ghost.
            PlayerRecorder = new ObjectRecorder();
            PlayerRecorder.MaxTime = 600;
            PlayerRecorder.StartRecording(player);

            maxspeed = GlobalSettings.Instance.BlurSize;

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Taking out the trash...";
            StatusMutex.ReleaseMutex();

            GC.Collect();

            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Prerendering...";
            StatusMutex.ReleaseMutex();


            base.DoLoad();



        }
        #region Drawing And Updates

        /// <summary>
        /// Finishes a fade-out when its timer has run out. It then sends the frame to RenderTarget:
        /// a black clear, the tiled background, then the pre-rendered map parts.
        /// </summary>
        protected override void PreDrawLogic(GameTime gameTime)
        {

            if (FadeOut)
            {
                if (FreezeTime <= 0)
                {
                    Freeze = false;
                    FadeOut = false;
                    Game.Paused = true;
                    GUI.ActivateGUI(AfterFadeGUI);
                    SoundManager.StopCue(LevelSettings.MusicCue, this);
                }
                else
                    alpha = FreezeTime / InitialFreezeTime;
            }

            if (RenderTarget != null)
                GraphicsDevice.SetRenderTarget(0, RenderTarget);

            if (MapParts != null)
            {
                GraphicsDevice.Clear(Color.Black);

                Vector2 bgpos;
                float bgx;

                if (background != null)
                {
                    // The background scrolls with the viewport relative to ViewportStart. The
                    // loops wrap the offset into the range from minus one texture size up to zero.
                    // With height 512, Y of -1200 becomes -688 and then -176.
                    bgpos = -(Game.ViewPort.Position - LevelSettings.ViewportStart);

                    while (bgpos.Y < -background.Height)
                        bgpos.Y += background.Height;
                    while (bgpos.Y > 0)
                        bgpos.Y -= background.Height;
                    while (bgpos.X < -background.Width)
                        bgpos.X += background.Width;
                    while (bgpos.X > 0)
                        bgpos.X -= background.Width;

                    bgx = bgpos.X;
                    SpriteBatch.Begin();
                    // Draws the texture in a grid until the view is covered. With height 512 and a
                    // view 720 high, rows start at -176 and 336, and the row at 848 is not drawn.
                    while (bgpos.Y < Game.ViewPort.View.Height)
                    {
                        bgpos.X = bgx;
                        while (bgpos.X < Game.ViewPort.View.Width)
                        {
                            SpriteBatch.Draw(background, bgpos, Color.White);
                            bgpos.X += background.Width;
                        }
                        bgpos.Y += background.Height;
                    }
                    SpriteBatch.End();
                }
                

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // The viewport in world coordinates, handed to each map part to place and draw it.
                Rectangle parView = new Rectangle((int)Game.ViewPort.Position.X, (int)Game.ViewPort.Position.Y, Game.ViewPort.View.Width, Game.ViewPort.View.Height);
                for (int I = 0; I < MapParts.Count; I++)
                {
                    MapParts[I].Draw(SpriteBatch, ref parView);
                }
                SpriteBatch.End();
            }


        }

        /// <summary>
        /// Works out the blur strength from the player's horizontal speed, draws the previous frame
        /// over this one and the pause overlay, then puts the target on screen and swaps targets.
        /// </summary>
        protected override void PostDrawLogic(GameTime gameTime)
        {
            float deltatime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            SpriteBatch.Begin(SpriteSortMode.Deferred, BlurBlend);

            float plyspeed = player.Velocity.X;

            // Only speed above BlurThreshold counts. For example, threshold 300 and speed 500 give
            // an excess of 200; with maxspeed 400 the wanted blur is 0.5. Blur rises at once to
            // the wanted value but falls only by BlurDecay per second.
            if (plyspeed > GlobalSettings.Instance.BlurThreshold)
            {
                plyspeed -= GlobalSettings.Instance.BlurThreshold;
                // maxspeed grows to the largest excess seen. It shrinks back toward BlurSize only
                // once the excess is more than 50 below it, so the same speed gives less blur
                // after a faster burst.
                if (plyspeed > maxspeed)
                    maxspeed = plyspeed;
                else if(maxspeed > GlobalSettings.Instance.BlurSize && plyspeed < maxspeed - 50)
                    maxspeed -= GlobalSettings.Instance.BlurSizeDecay * deltatime;

                float blurtmp = plyspeed / maxspeed;
                if (blurAmount < blurtmp)
                    blurAmount = blurtmp;
                else
                {
                    if (blurAmount > 0)
                        blurAmount -= GlobalSettings.Instance.BlurDecay * deltatime;
                    if (blurAmount < 0)
                        blurAmount = 0;
                }
            }
            else
            {
                if (maxspeed > GlobalSettings.Instance.BlurSize)
                    maxspeed -= GlobalSettings.Instance.BlurSizeDecay * deltatime;
                if (blurAmount > 0)
                    blurAmount -= GlobalSettings.Instance.BlurDecay * deltatime;
                if (blurAmount < 0)
                    blurAmount = 0;
            }

            // The cap is applied before the trigger adjustment, so triggers move the value by 0.1
            // per press from the capped amount.
            if (blurAmount > .9f)
                blurAmount = .9f;

            if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.RightTrigger))
                blurAmount += .1f;
            else if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.LeftTrigger))
                blurAmount -= .1f;

            // The blur layer appears only once the level is fully faded in.
            if (alpha >= 1f && blurAmount > 0)
                SpriteBatch.Draw(Texture, Vector2.Zero, new Color(1f, 1f, 1f, blurAmount));

            if (Game.Paused || ((JumpnBounce)Game).PauseTime > 0)
                SpriteBatch.Draw(FreezeBackground, Vector2.Zero, Color.White);

            SpriteBatch.End();


            if (RenderTarget != null)
            {
                GraphicsDevice.SetRenderTarget(0, null);
                // The texture is kept in a static field, so the next frame can draw it again as
                // the blur layer; that frame draws into the other target, since a render target
                // cannot be read while it is drawn into.
                Texture = RenderTarget.GetTexture();
                // The second target is created on the first frame; after that the two targets
                // alternate every frame.
                RenderTarget2D next = BlurTarget ?? new RenderTarget2D(GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
                BlurTarget = RenderTarget;
                RenderTarget = next;

                // The screen is cleared to the level's background colour; the frame is then drawn
                // over it with the fade alpha.
                GraphicsDevice.Clear(new Color(LevelSettings.BackgroundColor.X, LevelSettings.BackgroundColor.Y, LevelSettings.BackgroundColor.Z, 1));

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // Drawn into the 1280p safe area when DownScale is set, otherwise over the
                // viewport.
                SpriteBatch.Draw(Texture, JumpnBounce.DownScale? Game.SafeArea1280p : Game.ViewPort.View, new Color(1f, 1f, 1f, alpha));

                SpriteBatch.End();
            }

            base.PostDrawLogic(gameTime);
        }

        /// <summary>
        /// After loading ends and the loading screen has faded out, shows the countdown if one is
        /// pending, otherwise the HUD.
        /// </summary>
        protected override void LoadingLogic(GameTime gameTime)
        {
            base.LoadingLogic(gameTime);

            if (DoneLoading && LoadingScreenAlpha <= 0)
            {
                if (CountdownTime > 0)
                    GUI.ActivateGUI("Countdown");
                else
                    GUI.ActivateGUI("HUD");
            }
        }
        /// <summary>
        /// On the first loading frame after DoLoad has finished, walks the map in 640x360 steps and
        /// renders each cell into PartRenderTarget. It keeps a texture only for cells where
        /// Map.Draw reports more than zero drawn.
        /// </summary>
        protected override void LoadingDraw(GameTime gameTime)
        {

            if (DoneLoading && MapParts == null)
            {

                if (PartRenderTarget == null)
                    PartRenderTarget = new RenderTarget2D(GraphicsDevice, MapPartWidth, MapPartHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

                MapParts = new List<MapPart>();

                Vector4 mapedges = Map.GetEdges();
                Vector2 topleft = new Vector2(mapedges.W, mapedges.X);
                // topleft takes W and X of the edges, and bottomright takes Y and Z plus 16, so
                // the tiles on the last edge fall inside the walk.
                Vector2 bottomright = new Vector2(mapedges.Y + 16, mapedges.Z + 16);

                Vector2 oldpos = Game.ViewPort.Position;

                Game.ViewPort.Position = topleft;

                Color[] texdata = new Color[MapPartWidth * MapPartHeight];


                Map.View = new Rectangle(0, 0, MapPartWidth, MapPartHeight);

                // For a map spanning 0..1316 by 0..716, columns start at 0, 640 and 1280 and rows
                // at 0 and 360, giving up to six parts.
                while (Game.ViewPort.Position.Y < bottomright.Y)
                {
                    Game.ViewPort.Position.X = topleft.X;
                    while (Game.ViewPort.Position.X < bottomright.X)
                    {
                        GraphicsDevice.SetRenderTarget(0, PartRenderTarget);
                        GraphicsDevice.Clear(Color.Transparent);
                        Map.Position = -Game.ViewPort.Position;

                        if (Map.Draw(Tilesets, Game.SpriteBatch) > 0)
                        {
                            GraphicsDevice.SetRenderTarget(0, null);

                            Texture2D tmp = new Texture2D(GraphicsDevice, MapPartWidth, MapPartHeight, false, SurfaceFormat.Color);

                            // Copied into a separate texture because PartRenderTarget is reused
                            // for the next cell.
                            PartRenderTarget.GetTexture().GetData<Color>(texdata);
                            tmp.SetData<Color>(texdata);

                            MapParts.Add(new MapPart(Game.ViewPort.Position, tmp));
                        }
                        else
                            GraphicsDevice.SetRenderTarget(0, null);

                        Game.ViewPort.Position.X += MapPartWidth;
                    }
                    GC.Collect();
                    Game.ViewPort.Position.Y += MapPartHeight;
                }
                // The tile map is no longer needed once its parts exist; the viewport goes back to
                // where it was.
                Map = null;
                Game.ViewPort.Position = oldpos;
            }

            GraphicsDevice.Clear(Color.Black);
	    // Held while drawing, so the status text cannot change partway through a DoLoad update.
	    StatusMutex.WaitOne();
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            if (StandardAnimatedLoadingScreen != null)
                StandardAnimatedLoadingScreen.Draw(new Vector2(Game.GraphicsDevice.Viewport.Width / 2 - StandardLoadingScreen.Width / 2, Game.GraphicsDevice.Viewport.Height / 2 - StandardLoadingScreen.Height / 2) + StandardAnimatedLoadingScreen.Offset, "3", false, 0, Game.ViewPort.View, SpriteBatch);

            if (font != null)
            {
                // Integer percent of the counted steps; for example 7 of 13 gives 53.
                int percent = (int)((float)LoadProgress / (float)TotalLoadAmount * 100);
                SpriteBatch.DrawString(font, "Loading: " + percent + "%\n" + LoadingStatus, new Vector2(300, 150), Color.White);
            }
            SpriteBatch.End();

	    StatusMutex.ReleaseMutex();
        }

        /// <summary>
        /// While frozen, only the timer runs. During the start countdown, alpha fades in first and
        /// then the countdown ticks, with Start and Back handled here. Otherwise the base update
        /// runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (FreezeTime > 0)
            {
                FreezeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                return;
            }

            // The countdown waits until loading is done and the loading screen has faded out.
            if (CountdownTime > 0 && DoneLoading && LoadingScreenAlpha <= 0)
            {

                float deltatime = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (alpha < 1)
                {
                    // Fades in over StartDelay seconds before the countdown itself begins.
                    alpha += deltatime / LevelSettings.StartDelay;
                }
                else if (CountdownTime > 0)
                {
                    CountdownTime -= deltatime;
                    if (CountdownTime <= 0)
                    {
                        GUI.DeactivateCurrent();
                        GUI.ActivateGUI("HUD");
                        Time = 0;

                        if(!Restart && !Reset)
                            SoundManager.PlayIfNotPlaying("Spawn", player, false);
                        
                        // Pushed well below zero, so later checks of CountdownTime > 0 and <= 0
                        // treat the countdown as finished.
                        CountdownTime = -3;
                    }
                    if (CountdownTime > 2)
                    {
                        GC.Collect();
                    }
                }

                if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.Start))
                {
                    GC.Collect();
                    Game.Paused = true;
                    SoundManager.PauseCue(LevelSettings.MusicCue, this, this, true);
                    GUI.ActivateGUI("PauseMenu");
                }
                if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.Back))
                {
                    // Back during the countdown restarts the countdown, unless a reset is pending;
                    // otherwise it asks for a restart.
                    if (CountdownTime > 0 && !Reset)
                    {
                        CountdownTime = GlobalSettings.Instance.CountdownLevelStart;
                        if (GUI.Current.Name != "Countdown")
                            GUI.ActivateGUI("Countdown");
                    }
                    else
                        Restart = true;

                }
            }
            else
            {
                Freeze = false;
                base.Update(gameTime);
            }

        }
        /// <summary>
        /// Enforces the camera rules, moves the fade-in forward, adds to the run time, and handles
        /// pause, end of game, reset and restart, and both recorders.
        /// </summary>
        protected override void PostUpdateLogic(GameTime gameTime)
        {
            float deltatime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Rules are given the viewport position before any of them moves it this frame.
            CameraRule.SetStart(Game.ViewPort.Position);

            foreach (var r in Rules)
            {
                r.Enforce(Game.ViewPort, deltatime);
            }

            Time += deltatime;
            if (Time < 0)
            {
                float timeLeft = -Time;
                alpha = 1 - timeLeft / LevelSettings.StartDelay;
            }

            // Input is turned back on once the start delay has passed.
            if (Time >= 0 && player.DisableInput)
            {
                player.DisableInput = false;
                alpha = 1;
            }
			
	    // The run time grows on every post-update, including while Time is still below zero.
	    PuzzleRun.Current.CurrentTime += gameTime.ElapsedGameTime.Duration();

            if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.Start))
            {
                GC.Collect();
                Game.Paused = true;
                SoundManager.PauseCue(LevelSettings.MusicCue, this, this, true);
                GUI.ActivateGUI("PauseMenu");
            }

            if (EndGame)
            {
                GUI.DeactivateCurrent();
                if(PuzzleRun.Current.DirectorsCut || !SaveGame.SaveGame.Current.DirectorsCutUnlocked)
                {
                    SaveGame.SaveGame.Current.Code = 1088848108;
                    string mapname = PuzzleRun.Current.DirectorsCut ? "DirectorsCut_End" : "MainGame_End";
                    // Any existing state with the ending's name is deleted, so a new Cinematic can
                    // be created under that name and activated.
                    if (GameState.GameStateExists(mapname))
                        GameState.DeleteState(mapname);

                    new Cinematic(mapname);

                    GameState.Activate(mapname);
                }
                else
                    GUIFactory.StartHighscoreTable(this);
            }

            if (Reset || Restart)
            {
                // A reset waits until the countdown is over.
                if (CountdownTime <= 0)
                {
                    ResetLevel();

                    Reset = false;
                    Restart = false;
                }
            }

            if (DeRailInput.InputHelper.Instance.IsButtonPressed(Buttons.Back))
            {
                Restart = true;
            }

            // Both recorders advance by the frame time; GhostPlayback is never null after DoLoad.
            GhostPlayback.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            PlayerRecorder.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            base.PostUpdateLogic(gameTime);
        }
        #endregion Drawing And Updates


        #region Particlesystem
        /// <summary>
        /// Particle systems are static and keyed by id, so each is created only once. They are
        /// registered with the current object manager and flushed on every load.
        /// </summary>
        protected void SetupPS()
        {

            if (BreakablePS.GetSystem(20) == null)
            {
                Effect particleShader = Game.Content.Load<Effect>("Shaders\\Particles");


                BreakablePS ps_blocknormal = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin"), 20);

                BreakablePS ps_blockshiny = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin2"), 21);

                BreakablePS ps_lifeup = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin3"), 22);

                BreakablePS ps_Wood = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin4"), 23);

                BreakablePS ps_Ice = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin5"), 24);

                BreakablePS ps_Foil = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin6"), 25);

                BreakablePS ps_Glass = new BreakablePS(GraphicsDevice,
                    particleShader.Clone(GraphicsDevice),
                    Game.Content.Load<Texture2D>("Particles\\Spin7"), 26);
            }

            if (PlayerPS.GetSystem() == null)
            {
                Effect particleShader = Game.Content.Load<Effect>("Shaders\\Particles");

                new PlayerPS(GraphicsDevice,
                   particleShader.Clone(GraphicsDevice),
                   Game.Content.Load<Texture2D>("Particles\\playerparticle"));
            }

            // The trail of horizontal enemies, and the pickup effects keyed by 1 (extra ball) and by
            // the five extra-points values.
            if (EnemyPS.GetSystem() == null)
            {
                Effect particleShader = Game.Content.Load<Effect>("Shaders\\Particles");

                new EnemyPS(GraphicsDevice, particleShader.Clone(GraphicsDevice), Game.Content.Load<Texture2D>("Particles\\enemyparticle"));
            }
            List<int> pickupIds = new List<int> { 1, GlobalSettings.Instance.ExtraPointsValue_1, GlobalSettings.Instance.ExtraPointsValue_2,
                GlobalSettings.Instance.ExtraPointsValue_3, GlobalSettings.Instance.ExtraPointsValue_4, GlobalSettings.Instance.ExtraPointsValue_5 };
            foreach (int id in pickupIds)
            {
                // Creates a pickup system for each id that lacks one, then registers it with this
                // activation's object manager.
                if (PickupPS.GetSystem(id) == null)
                    new PickupPS(GraphicsDevice, Game.Content.Load<Effect>("Shaders\\Particles").Clone(GraphicsDevice), Game.Content.Load<Texture2D>("Particles\\pickup"), id);
                ObjectManager.RegisterObject(PickupPS.GetSystem(id));
            }
            ObjectManager.RegisterObject(EnemyPS.GetSystem());

            ObjectManager.RegisterObject(ParticleSystems.PlayerPS.GetSystem());

            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(20));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(21));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(22));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(23));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(24));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(25));
            ObjectManager.RegisterObject(ParticleSystems.BreakablePS.GetSystem(26));


            // Clears particles left over from a previous level or activation.
            BreakablePS.FlushAll();
            PlayerPS.GetSystem().Flush();
            PickupPS.FlushAll();
            EnemyPS.GetSystem().Flush();
        }
        #endregion Particlesystem
    }
}

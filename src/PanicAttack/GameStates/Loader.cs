/*
 * Runs the startup load as a game state. It loads save data, level settings, level preview images,
 * sprites and the GUI in that order while counting progress, then activates the Intro state. A
 * status string names the current step and is shared with the loading screen under a mutex. The
 * loading screen draws that string with the percentage of LoadProgress over TotalLoadAmount.
 */
using System.Threading;
using DeRail_2D;
using DeRail_2D.Components.GameStates;
using JumpnBounce;
using JumpnBounce.GUI_Stuff;
using JumpnBounce.SaveGame;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PanicAttack.GameStates
{
    class Loader : GameState
    {

        public Loader(DeRailGame game) : base(game, "Loader", false)
        {
        }
        public SpriteFont font;
        /// <summary>
        /// The font is loaded here, before DoLoad; until it exists, LoadingDraw draws nothing but a
        /// black screen.
        /// </summary>
        protected override void PreLoad()
        {
            font = Game.Content.Load<SpriteFont>(@"Fonts\Impact_30");
            base.PreLoad();
        }

        protected override void DoActivate()
        {
            SaveManager.AllowDeviceSelection = true;
            base.DoActivate();
        }

        private string LoadingStatus = "...";
        /// <summary>
        /// DoLoad and LoadingDraw take this mutex around every read or write of LoadingStatus, and
        /// SaveManager.Load receives it, with the status, by ref.
        /// </summary>
        private Mutex StatusMutex = new Mutex()
            ;
    
        protected override void DoLoad()
        {
            
            // Each level list is counted twice, once for its settings and once for its previews;
            // e.g. 10 levels and 4 DC levels give 5 + 2*14 = 33.
            TotalLoadAmount = 5 + GlobalSettings.Instance.DirectorsCut.Count + GlobalSettings.Instance.Levels.Count;
            TotalLoadAmount += GlobalSettings.Instance.DirectorsCut.Count;
            TotalLoadAmount += GlobalSettings.Instance.Levels.Count;

            StatusMutex.WaitOne();
            LoadingStatus = "Initializing SaveLoader...";
            StatusMutex.ReleaseMutex();
            // Load is called repeatedly, 10 ms apart, until the save manager reports Loaded. Both
            // counters go in by ref, so it may change them and shift the final percentage.
            while (!SaveManager.Instance.Loaded)
            {
                SaveManager.Instance.Load(ref TotalLoadAmount, ref LoadProgress, ref LoadingStatus, ref StatusMutex);
                Thread.Sleep(10);
            }
            
            LoadProgress++;
            
            StatusMutex.WaitOne();
            LoadingStatus = "Loading LevelSettings...";
            StatusMutex.ReleaseMutex();

            foreach (var lev in GlobalSettings.Instance.DirectorsCut)
            {
                // Levels whose settings are already loaded are skipped but still counted, which
                // keeps progress in step with the total.
                if(!LevelSettings.LoadedSettings.ContainsKey(lev))
                    LevelSettings.Load(lev);
                LoadProgress++;
            }
            foreach (var lev in GlobalSettings.Instance.Levels)
            {
                if (!LevelSettings.LoadedSettings.ContainsKey(lev))
                    LevelSettings.Load(lev);
                LoadProgress++;
            }
            // Keyed by level name, so a name listed twice loads its preview once; 28 is only the
            // starting capacity.
            var lp = new System.Collections.Generic.Dictionary<string, Texture2D>(28);
            var dcp = new System.Collections.Generic.Dictionary<string, Texture2D>(28);

            StatusMutex.WaitOne();
            LoadingStatus = "Loading Previews...";
            StatusMutex.ReleaseMutex();


            for (int i = 0; i < GlobalSettings.Instance.Levels.Count; i++)
            {
                if (!lp.ContainsKey(GlobalSettings.Instance.Levels[i]))
                {
                    lp.Add(GlobalSettings.Instance.Levels[i], Game.Content.Load<Texture2D>(@"Maps\Preview\" + GlobalSettings.Instance.Levels[i]));
                }
                LoadProgress++;
            }
            LoadProgress++;
            for (int i = 0; i < GlobalSettings.Instance.DirectorsCut.Count; i++)
            {
                if (!dcp.ContainsKey(GlobalSettings.Instance.DirectorsCut[i]))
                {
                    dcp.Add(GlobalSettings.Instance.DirectorsCut[i],Game.Content.Load<Texture2D>(@"Maps\Preview\" + GlobalSettings.Instance.DirectorsCut[i]));
                }
                LoadProgress++;
            }
            LoadProgress++;
            // The preview maps are handed to LevelSelect only after both lists finish loading.
            LevelSelect.LevelPreview = lp;
            LevelSelect.DCLevelPreview = dcp;

            StatusMutex.WaitOne();
            LoadingStatus = "Loading Sprites...";
            StatusMutex.ReleaseMutex();

            Sprites.Sprite.LoadAllInFolder(@"Content\Sprites\Import", Game.SpriteManager, Game.Content);
            LoadProgress++;
            StatusMutex.WaitOne();
            LoadingStatus = "Initializing Graphic User Interface...";
            StatusMutex.ReleaseMutex();
            GUIFactory.SetupGUIs();
            LoadProgress++;
            base.DoLoad();

            Activate("Intro");
        }

    
        protected override void LoadingDraw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);
            if (font == null) return;
            // Integer percentage, truncated: e.g. 11 of 33 gives 33.33 and shows 33.
            int Percent = (int)((float)LoadProgress / (float)TotalLoadAmount * 100);
            // The mutex is held through the whole draw, so the status cannot change while it is
            // being read and drawn.
            StatusMutex.WaitOne();
            SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState); SpriteBatch.DrawString(font, "Loading: " + Percent + "%\n" + LoadingStatus, new Vector2(300, 150), Color.White); SpriteBatch.End();

            StatusMutex.ReleaseMutex();
        }
    }
}

/*
 * Splash sequence shown while the game loads: each stage draws one configured sprite animation
 * centered in the view into a 1280x720 render target, which is then drawn to the screen tinted by
 * Alpha for fading. PreLoad copies the stage lists from GlobalSettings, LoadingLogic starts the
 * intro cue and first animation, and PostUpdateLogic advances stages by elapsed time. Any A or
 * Start press on the four pads, or the cue ending, sets Skip, and the next PostUpdateLogic
 * activates MainMenu and stops this state's sounds. With no sprites or animations configured, Skip
 * is set at once and only a loading percentage is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeRailInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.States;
using Sprites;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework.Content;
using JumpnBounce.Statics;
using System.Threading;
using System.Xml.Serialization;
using DeRail_2D.Components.Objects.StaticObjects;
using JumpnBounce.SaveGame;
using JumpnBounce.GUI_Stuff;

namespace JumpnBounce.GameStates
{
    /// <summary>
    /// Splash screens shown before the main menu
    /// </summary>
    public class Intro : GameState
    {
        /// <summary>
        /// Static and never set back to false here, so once one Intro skips, later ones go straight
        /// to the main menu.
        /// </summary>
        private static bool Skip;

        private static RenderTarget2D RenderTarget;
        private static Texture2D Texture;

        /// <summary>
        /// Static, so DoLoad's progress setup runs once per process even if a new Intro is built.
        /// </summary>
        private static bool HasLoaded;
        private static SpriteFont font;

        /// <summary>
        /// Parallel lists indexed by CurrentStage; ChangeTriggers are times from the start of the
        /// intro, since Time is never reset, e.g. [3, 6] shows stage 0 until 3 s and stage 1 until
        /// 6 s.
        /// </summary>
        List<Sprite> Sprites;
        List<float> ChangeTriggers;
        List<String> Animations;
        List<bool> Fade;

        /// <summary>
        /// Alpha of the final screen draw: 1 fully shown, 0 black.
        /// </summary>
        float Alpha = 1f;
        float FadeTime = 1f;

        int CurrentStage;

        float Time;
        bool PreLoaded;

        string LoadingStatus = "...";

        /// <summary>
        /// Held by LoadingDraw while it reads LoadingStatus.
        /// </summary>
        Mutex StatusMutex = new Mutex();

        public Intro(DeRail_2D.DeRailGame game)
            : base(game, "Intro", false)
        {
        }

        protected override void PreLoad()
        {
            font = Game.Content.Load<SpriteFont>("Fonts\\Impact_30");

            RenderTarget = new RenderTarget2D(Game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            // 3 is only the starting capacity; one sprite is added per configured id.
            Sprites = new List<Sprite>(3);

            for (int i = 0; i < GlobalSettings.Instance.IntroSprites.Count; i++)
                Sprites.Add(Game.SpriteManager.GetSprite(GlobalSettings.Instance.IntroSprites[i]));

            ChangeTriggers = GlobalSettings.Instance.IntroChangeTriggers;
            Animations = GlobalSettings.Instance.IntroAnimations;
            Fade = GlobalSettings.Instance.IntroFades;
            FadeTime = GlobalSettings.Instance.FadeOutTime;

            if (Sprites.Count == 0 || Animations.Count == 0)
                Skip = true;

            PreLoaded = true;

            base.PreLoad();
        }

        protected override void DoLoad()
        {

            if (HasLoaded) {
                base.DoLoad();
                return;
            }

            // With two units in total and one done here, the skip screen reads 50%: 1 / 2 * 100 =
            // 50.
            TotalLoadAmount = 2;

            ++LoadProgress;

            HasLoaded = true;

            base.DoLoad();
        }

        protected override void DoActivate()
        {
            // LoadingLogic waits for a storage container before starting the cue, so device
            // selection is enabled here.
            SaveManager.AllowDeviceSelection = true;
            base.DoActivate();
        }

        protected override void LoadingLogic(GameTime gameTime)
        {
            base.LoadingLogic(gameTime);

            if (!PreLoaded)
                return;

            // The cue and the first animation only start once a storage container exists, and
            // not when the intro is skipped. The intro timing and the "finished" check below then
            // begin from that point.
            if (!Skip && !SoundManager.IsPlaying("Intro_1", this) && SaveManager.Instance.StorageContainer != null)
            {
                SoundManager.PlayCue("Intro_1", this);
                Sprites[0].GetAnimation(Animations[0]).Start();
            }

        }

        protected override void LoadingDraw(GameTime gameTime)
        {
            if (!PreLoaded)
                return;

            if (Skip)
            {
                GraphicsDevice.Clear(Color.Black);

                if (font != null)
                {
                    int progress = (int)(((float)LoadProgress / (float)TotalLoadAmount) * 100);

                    StatusMutex.WaitOne();
                    SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,SpriteSortMode.Deferred,SaveStateMode.SaveState);

                    SpriteBatch.DrawString(font, "Loading: " + progress + "%\n" + LoadingStatus, new Vector2(200, 50), Color.White);

                    SpriteBatch.End();
                    StatusMutex.ReleaseMutex();
                }

                return;
            }

            // Non-skip path: draw the current stage into the target, unbind it, then draw its
            // texture to the screen.
            if (RenderTarget != null)
            {
                GraphicsDevice.SetRenderTarget(0, RenderTarget);
                GraphicsDevice.Clear(Color.Black);

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,SpriteSortMode.Deferred,SaveStateMode.SaveState);

                if ((CurrentStage < Sprites.Count) && (CurrentStage < Animations.Count))
                {
                    // Centered: the view's X plus half its width, Y plus half its height.
                    Sprites[CurrentStage].Draw(new Vector2(Game.ViewPort.View.X + (Game.ViewPort.View.Width / 2), Game.ViewPort.View.Y + (Game.ViewPort.View.Height / 2)), Animations[CurrentStage], false, 0, Game.ViewPort.View, SpriteBatch);
                }

                SpriteBatch.End();

                GraphicsDevice.SetRenderTarget(0, null);

                Texture = RenderTarget.GetTexture();
            }

            if (Texture != null)
            {
                GraphicsDevice.Clear(Color.Black);

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                // Only the alpha of the tint changes, which is what fades the stage.
                SpriteBatch.Draw (Texture, Vector2.Zero, new Color(1f,1f,1f, Alpha));

                SpriteBatch.End();
            }
        }

        protected override void PostUpdateLogic(GameTime gameTime)
        {
            if (Skip)
            {
                // Switch to the main menu and cut this state's cues immediately.
                GameState.Activate("MainMenu");
                SoundManager.StopMine(this, AudioStopOptions.Immediate);
                return;
            }

            // Setting Skip here does not leave this frame; the switch to the main menu happens on
            // the next PostUpdateLogic.
            if (InputHelper.Instance.IsButtonPressed(Buttons.A,PlayerIndex.One) ||
                InputHelper.Instance.IsButtonPressed(Buttons.Start,PlayerIndex.One) ||
                InputHelper.Instance.IsButtonPressed(Buttons.A,PlayerIndex.Two) ||
                InputHelper.Instance.IsButtonPressed(Buttons.Start,PlayerIndex.Two) ||
                InputHelper.Instance.IsButtonPressed(Buttons.A,PlayerIndex.Three) ||
                InputHelper.Instance.IsButtonPressed(Buttons.Start,PlayerIndex.Three) ||
                InputHelper.Instance.IsButtonPressed(Buttons.A,PlayerIndex.Four) ||
                InputHelper.Instance.IsButtonPressed(Buttons.Start,PlayerIndex.Four)
                || !SoundManager.IsPlaying("Intro_1", this,true) //intro finished
                )
                Skip = true;
            
            Time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // ChangeTriggers and Fade must have an entry for CurrentStage, since they are read
            // before any range check.
            if (Time >= ChangeTriggers[CurrentStage])
            {
                CurrentStage++;

                // Past the last stage: step back so the final stage stays on screen and set Skip;
                // with three stages the index goes 2, 3, then back to 2.
                if ((CurrentStage >= Sprites.Count) || (CurrentStage >= ChangeTriggers.Count) || CurrentStage >= Animations.Count || CurrentStage >= Fade.Count)
                {
                    CurrentStage -= 1;
                    Skip = true;
                }

                Sprites[CurrentStage].GetAnimation(Animations[CurrentStage]).Start();

            }
            else
                if (Fade[CurrentStage] && (Time >= (ChangeTriggers[CurrentStage] - FadeTime)))
                {
                    // Linear fade over the last FadeTime seconds before the trigger; with FadeTime
                    // 1 at 60 fps Alpha drops about 0.017 per frame. It can end below 0, which the
                    // fade-in branch clamps before raising it again at the same rate.
                    Alpha -= (float)gameTime.ElapsedGameTime.TotalSeconds / FadeTime;
                }
                else if (Alpha < 1f)
                {
                    if (Alpha < 0)
                        Alpha = 0;

                    Alpha += (float)gameTime.ElapsedGameTime.TotalSeconds / FadeTime;
                }

            base.PostUpdateLogic(gameTime);
        }

        /// <summary>
        /// Same two passes as LoadingDraw's non-skip path, followed by the base class drawing.
        /// </summary>
        protected override void PostDrawLogic(GameTime gameTime)
        {
            if (RenderTarget != null)
            {
                GraphicsDevice.SetRenderTarget(0, RenderTarget);
                GraphicsDevice.Clear(Color.Black);

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                if ((CurrentStage < Sprites.Count) && (CurrentStage < Animations.Count))
                {
                    Sprites[CurrentStage].Draw(new Vector2(Game.ViewPort.View.X + (Game.ViewPort.View.Width / 2), Game.ViewPort.View.Y + (Game.ViewPort.View.Height / 2)), Animations[CurrentStage], false, 0, Game.ViewPort.View, SpriteBatch);
                }

                SpriteBatch.End();

                GraphicsDevice.SetRenderTarget(0, null);

                Texture = RenderTarget.GetTexture();
            }

            if (Texture != null)
            {
                GraphicsDevice.Clear(Color.Black);

                SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

                SpriteBatch.Draw(Texture, Vector2.Zero, new Color(1f, 1f, 1f, Alpha));

                SpriteBatch.End();
            }

            base.PostDrawLogic(gameTime);
        }
    }
}

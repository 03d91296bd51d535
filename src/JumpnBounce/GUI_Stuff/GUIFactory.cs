/*
 * Drives the game's menus and HUD through static callbacks. SetupGUIs loads the fonts into
 * FontProvider and registers each handler under a string key with GUIDelegateManager. It also
 * fills a two-digit number cache and then loads the GUI library through Serializer. Activate
 * handlers receive a whole GUI; the others receive one control and do one of three things: react
 * to a press, poll the gamepad each update, or refresh HUD labels and needles from
 * PuzzleRun.Current, PlayerObject.Current and GlobalSettings. After a level,
 * LevelUnlocked_Activate grants unlocks and stores in NextLevelUnlocked whether the next level
 * opened, and LevelComplete_Activate later reads that flag to choose focus.
 */
using DeRail_2D;
using DeRail_2D.Components.Content;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;
using DeRailInput;
using DeRail_2D.Components.Managers;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Sound;
using JumpnBounce.GameStates;
using JumpnBounce.SaveGame;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PanicAttack.GUI_Stuff;
using System;
using System.Collections.Generic;
using DeRail_2D.Components.Content.Tiles;
using JumpnBounce.Objects;
namespace JumpnBounce.GUI_Stuff
{
    public class GUIFactory
    {
		/// <summary>
		/// Cache of the strings "00" to "99" keyed by their value, so the per-frame time label can
		/// be built without formatting numbers each frame; for example, key 7 maps to "07".
		/// </summary>
		public static Dictionary<int, string> NumberStrings = new Dictionary<int, string>(100);
		/// <summary>
		/// Last values shown by the HUD handlers. Each handler compares the live value against its
		/// cache and rebuilds the caption or rotation only when they differ. The -1 starting values
		/// differ from the first real level, score and speed, so those are drawn on the first
		/// update.
		/// </summary>
		private static int HUD_Level=-1;
		private static int HUD_Lives=-1;
		private static float HUD_Time=0;
		private static int HUD_Score = -1;
		private static int HUD_HighScore = -1;
		public static float HUD_Boost = -1;
		private static float HUD_Speed=-1;
		private static float HUD_BoostLast = -1;
		/// <summary>
		/// Written by LevelUnlocked_Activate and read by LevelComplete_Activate, so it only holds a
		/// meaningful value when the unlock screen ran first for the current run.
		/// </summary>
		private static bool NextLevelUnlocked = false;
		static GuideDelegate p;
		static GuideDelegate q;

        public static void SetupGUIs()
        {
            FontProvider.Add("Arial", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//LevelCaption"));
            FontProvider.Add("Pixels_14", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_14"));
            FontProvider.Add("Pixels_18", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_18"));
            FontProvider.Add("Pixels_20", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_20"));
            FontProvider.Add("Pixels_22", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_22"));
            FontProvider.Add("Pixels_25", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_25"));
            FontProvider.Add("Pixels_26", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_26"));
            FontProvider.Add("Pixels_28", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_28"));
            FontProvider.Add("Pixels_30", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_30"));
            FontProvider.Add("Pixels_34", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Pixels_34"));
            FontProvider.Add("Impact_14", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Impact_14"));
            FontProvider.Add("Impact_16", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Impact_16"));
            FontProvider.Add("Impact_21", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Impact_21"));
            FontProvider.Add("Impact_24", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Impact_24"));
            FontProvider.Add("Impact_30", DeRailGame.Instance.Content.Load<SpriteFont>("Fonts//Impact_30"));
            // Add registers callbacks that take a single GUIControl; GUIAdd registers callbacks
            // that take the whole GUI and are named as activation handlers.
            GUIDelegateManager.Add("Main_ContinueGame", Main_ContinueGame);
            GUIDelegateManager.Add("Main_NewGame", Main_NewGame);
            GUIDelegateManager.Add("Main_DirectorsCut", Main_DirectorsCut);
            GUIDelegateManager.Add("Main_ScoreTable", Main_ScoreTable);
            GUIDelegateManager.Add("Main_Exit", Main_Exit);
            GUIDelegateManager.Add("Main_Credits", Main_Credits);
            GUIDelegateManager.GUIAdd("Main_Activate", Main_Activate);

			GUIDelegateManager.Add("Help_BackUpdate", Help_BackUpdate);
			GUIDelegateManager.Add("Pause_Continue", Pause_Continue);
			GUIDelegateManager.Add("Pause_ContinueUpdate", Pause_ContinueUpdate);
			GUIDelegateManager.Add("Pause_Exit", Pause_Exit);
			GUIDelegateManager.GUIAdd("Pause_Activate", Pause_Activate);
			GUIDelegateManager.Add("Pause_ConfirmExit_Yes", Pause_ConfirmExit_Yes);
			GUIDelegateManager.Add("Pause_ConfirmExit_No", Pause_ConfirmExit_No);
			GUIDelegateManager.Add("Pause_Restart", Pause_Restart);
            GUIDelegateManager.Add("Pause_LevelSelect", Pause_LevelSelect);
			GUIDelegateManager.Add("Pause_ConfirmExitUpdate", Pause_ConfirmExitUpdate);
			GUIDelegateManager.Add("Pause_Help", Pause_Help);
			GUIDelegateManager.Add("ConfirmExit_Yes", ConfirmExit_Yes);
			GUIDelegateManager.Add("ConfirmExit_No", ConfirmExit_No);
			GUIDelegateManager.Add("ConfirmExit_BuyGame", ConfirmExit_BuyGame);
			GUIDelegateManager.Add("ConfirmExit_Update", ConfirmExit_Update);
			GUIDelegateManager.GUIAdd("ConfirmExit_Activate", ConfirmExit_Activate);

			GUIDelegateManager.Add("Continue_Yes", Continue_Yes);
			GUIDelegateManager.Add("Continue_No", Continue_No);
			GUIDelegateManager.GUIAdd("Continue_Activate", Continue_Activate);
			GUIDelegateManager.Add("BuyGameButtonLogic", BuyGameButtonLogic);
			GUIDelegateManager.Add("BuyGameButtonLogic_Focus", BuyGameButtonLogic_Focus);

			GUIDelegateManager.Add("HUD_LevelLabel", HUD_LevelLabel);
			GUIDelegateManager.Add("HUD_LivesLabel", HUD_LivesLabel);
			GUIDelegateManager.Add("HUD_TimeLabel", HUD_TimeLabel);
			GUIDelegateManager.Add("HUD_ScoreLabel", HUD_ScoreLabel);
            GUIDelegateManager.Add("HUD_HighscoreLabel", HUD_HighscoreLabel);
			GUIDelegateManager.Add("HUD_BoostNeedle", HUD_BoostNeedle);
			GUIDelegateManager.Add("HUD_SpeedNeedle", HUD_SpeedNeedle);
			GUIDelegateManager.Add("HUD_Background", HUD_Background);
			GUIDelegateManager.Add("HUD_BoostReady", HUD_BoostReady);

			GUIDelegateManager.Add("LevelComplete_NextLevel", LevelComplete_NextLevel);
			GUIDelegateManager.Add("LevelComplete_LevelSelect", LevelComplete_LevelSelect);
			GUIDelegateManager.Add("LevelComplete_Retry", LevelComplete_Retry);
            GUIDelegateManager.GUIAdd("LevelComplete_Activate", LevelComplete_Activate);
			GUIDelegateManager.Add("LevelComplete_ExitMainMenu", LevelComplete_ExitMainMenu);
            GUIDelegateManager.Add("LevelComplete_Saving_Update", LevelComplete_Saving_Update);
			GUIDelegateManager.GUIAdd("LevelRestart_Activate", LevelRestart_Activate);
			GUIDelegateManager.Add("Countdown_Label", Countdown_Label);

			GUIDelegateManager.GUIAdd("LevelUnlocked_Activate", LevelUnlocked_Activate);
			GUIDelegateManager.Add("LevelUnlocked_Continue", LevelUnlocked_Continue);

			GUIDelegateManager.Add("BuyGame_Update", BuyGame_Update);
            GUIDelegateManager.Add("Credits_Update", Credits_Update);

			// Guarded by the count so a second call to SetupGUIs does not add duplicate keys,
			// which Dictionary.Add would reject with an exception.
			if (NumberStrings.Count == 0)
			{
				for (int i = 0; i < 100; i++)
				{
					NumberStrings.Add(i, i.ToString("00"));
				}
			}

            // The default types and the two custom control classes are registered with the
            // Serializer before the GUI library itself is loaded.
            Serializer.SetupDefaultTypes();
			Serializer.AddSupportedTypes(typeof(ControllerSelectGUI));
			Serializer.AddSupportedTypes(typeof(GUIRotatingTexture));
            Serializer.LoadGUILibrary();
        }


        /// <summary>
        /// Runs when the main menu opens. It clears any run in progress and shows the death count
        /// clamped to five digits and zero-padded, so 42 shows as "00042" and 123456 shows as
        /// "99999".
        /// </summary>
        protected static void Main_Activate(GUI gui)
        {
			PuzzleRun.Current = null;
			((GUILabel)gui.GetControl("lblDeathCount")).Caption = Math.Min(SaveGame.SaveGame.Current.DeathCount, 99999).ToString("00000");
			// The director's cut button can only receive focus once the save has unlocked it.
			if(SaveGame.SaveGame.Current.DirectorsCutUnlocked){
				gui.GetControl("btnDirector").CanHaveFocus=true;
			}else{
				gui.GetControl("btnDirector").CanHaveFocus=false;
			}
			SoundManager.PlayIfNotPlaying("Silo 64TitleScreen", DeRailGame.Instance, false, true);
        }

        protected static void Main_ContinueGame(GUIControl control)
        {
            SoundManager.StopCue("MainMenu_1");
            SoundManager.PlayCue("NewGame_1", control);
            GUI.DeactivateCurrent();
            GameState.Activate("LevelSelect");
        }

        /// <summary>
        /// Starting the normal game from director's cut mode switches the mode off and rewinds to
        /// level 0. If the mode was already normal, CurrentLevel is left as it was.
        /// </summary>
        protected static void Main_NewGame(GUIControl control)
        {
            SoundManager.StopCue("MainMenu_1");
            SoundManager.PlayCue("MenuConfirm_1", control);
            GUI.DeactivateCurrent();
			PuzzleRun.Current = null;
			if(GlobalSettings.Instance.IsDirectorsCut)
			{
				GlobalSettings.Instance.IsDirectorsCut = false;
				GlobalSettings.Instance.CurrentLevel = 0;
			}
			GameState.Activate("LevelSelect");
        }

        /// <summary>
        /// Mirror of Main_NewGame: it rewinds to level 0 only when switching into director's cut
        /// mode, and otherwise keeps the current level.
        /// </summary>
        protected static void Main_DirectorsCut(GUIControl control)
        {
            SoundManager.StopCue("MainMenu_1");
            SoundManager.PlayCue("MenuConfirm_1", control);
            GUI.DeactivateCurrent();
			PuzzleRun.Current = null;
			if(!GlobalSettings.Instance.IsDirectorsCut)
			{
				GlobalSettings.Instance.IsDirectorsCut = true;
				GlobalSettings.Instance.CurrentLevel = 0;
			}
			GameState.Activate("LevelSelect");
        }

        protected static void Main_ScoreTable(GUIControl control)
        {
            SoundManager.PlayCue("MenuConfirm_1", control);
            // The HighScores state is created on first use only. This entry always shows the
            // normal-mode table outside a game.
            if (!GameState.GameStateExists("HighScores"))
                new HighScoreTable(DeRailGame.Instance);
			HighScoreTable.IsDirectorsCut = false;
            HighScoreTable.InGame = false;
            GameState.Activate("HighScores");
            GUI.DeactivateCurrent();
        }


        protected static void Main_Exit(GUIControl control)
        {
            SoundManager.PlayCue("MenuConfirm_1", control);
            GUI.DeactivateCurrent();
            // Falls back to quitting at once when no ConfirmExit GUI has been loaded.
            if (GUI.GUIExists("ConfirmExit"))
                GUI.ActivateGUI("ConfirmExit");
            else
                DeRailGame.Instance.Exit();
        }

        protected static void Main_Credits(GUIControl control)
        {
            SoundManager.PlayCue("MenuConfirm_1", control);
            GUI.ActivateGUI("Credits");
        }


		/// <summary>
		/// Polled every update while help is shown. B returns to the pause menu.
		/// </summary>
		protected static void Help_BackUpdate(GUIControl control)
		{
			if (InputHelper.Instance.IsButtonPressed(Buttons.B))
			{
				GUI.ActivateGUI("PauseMenu");
			}
		}

		/// <summary>
		/// Fills the pause screen. BronzeTime is split into minutes and seconds; for example, 95.5
		/// gives "01:35.50".
		/// </summary>
		protected static void Pause_Activate(GUI gui)
		{
			gui.SetFocus("btnContinue");
            ((GUILabel)gui.GetControl("lblQTime")).Caption = "Qualifying Time: " + ((int)(LevelSettings.BronzeTime / 60f)).ToString("00") + ":" + (LevelSettings.BronzeTime % 60f).ToString("00.00");
			((GUILabel)gui.GetControl("lblLevelName")).Caption = GlobalSettings.Instance.CurrentLevelName;
			// Builds mm:ss.ff from the run's elapsed time, subtracting whole minutes from the
			// total seconds. The comma is replaced because a culture with a comma decimal
			// separator would print "05,37".
			string s=((int)PuzzleRun.Current.CurrentTime.TotalMinutes).ToString("00") + ":" + ((PuzzleRun.Current.CurrentTime.TotalSeconds)-(int)(PuzzleRun.Current.CurrentTime.TotalMinutes)*60).ToString("00.00");
			((GUILabel)gui.GetControl("lblTime")).Caption = s.Replace(",", ".");
		}

		/// <summary>
		/// Start acts as a shortcut for the Continue button.
		/// </summary>
		protected static void Pause_ContinueUpdate(GUIControl control)
		{
			if (InputHelper.Instance.IsButtonPressed(Buttons.Start))
			{
				Pause_Continue(control);
			}
		}

		/// <summary>
		/// Unpauses and resumes the level music if the level has any. If the start countdown has
		/// not finished, it returns to the Countdown GUI instead of the HUD.
		/// </summary>
		protected static void Pause_Continue(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			DeRailGame.Instance.Paused = false;
			if (!string.IsNullOrEmpty(LevelSettings.MusicCue))
				SoundManager.ResumeCue(LevelSettings.MusicCue, GameState.Current, GameState.Current, true);
            if (((PuzzleState)GameState.Current).CountdownTime > 0)
                GUI.ActivateGUI("Countdown");
            else
    			GUI.ActivateGUI("HUD");
		}

		/// <summary>
		/// While the start countdown is still running and no reset is pending, restarting only
		/// rewinds the countdown to CountdownLevelStart. Otherwise it sets the state's Restart flag
		/// and closes the current GUI. In both cases the level music is resumed.
		/// </summary>
		protected static void Pause_Restart(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			DeRailGame.Instance.Paused = false;
            if (PuzzleState.Current.CountdownTime > 0 && !PuzzleState.Current.Reset)
            {
                PuzzleState.Current.CountdownTime = GlobalSettings.Instance.CountdownLevelStart;
                GUI.ActivateGUI("Countdown");
            }
            else
            {
                PuzzleState.Current.Restart = true;
                GUI.DeactivateCurrent();
            }
			if (!string.IsNullOrEmpty(LevelSettings.MusicCue))
				SoundManager.ResumeCue(LevelSettings.MusicCue, GameState.Current, GameState.Current, true);
		}

		protected static void Pause_Exit(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			GUI.ActivateGUI("Pause_ConfirmExit");
		}

		protected static void Pause_Help(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			GUI.ActivateGUI("Help");
		}

   
		/// <summary>
		/// Default focus is No, so a stray confirm press does not quit.
		/// </summary>
		protected static void ConfirmExit_Activate(GUI gui)
		{
			gui.SetFocus("btnNo");
		}

		protected static void ConfirmExit_Update(GUIControl control)
		{
			if (InputHelper.Instance.IsButtonPressed(Microsoft.Xna.Framework.Input.Buttons.B))
			{
				SoundManager.PlayCue("MenuCancel_1", control);
				GUI.ActivateGUI("MainMenu");
			}
		}

        /// <summary>
        /// Deletes the running level's game state before switching, so the level is rebuilt the
        /// next time it is entered.
        /// </summary>
        protected static void Pause_LevelSelect(GUIControl control)
        {
            SoundManager.PlayCue("MenuConfirm_1", control);
            if(GameState.Current!=null)
				GameState.DeleteState(GameState.Current.Name);
			GameState.Activate("LevelSelect");
        }

		protected static void ConfirmExit_Yes(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			SoundManager.PlayCue("QuitGame_1", control);
            DeRailGame.Instance.Exit();
		}

		protected static void ConfirmExit_No(GUIControl control)
		{
			SoundManager.PlayCue("MenuCancel_1", control);
			GUI.ActivateGUI("MainMenu");
		}

		/// <summary>
		/// Returns without effect unless a gamer is signed in at the active player index, the game
		/// is in trial mode and that gamer may purchase content. The marketplace call is queued on
		/// GuideActions instead of being shown from inside the button callback.
		/// </summary>
		protected static void ConfirmExit_BuyGame(GUIControl control)
        {
			if (!(Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex] != null))
				return;
			if (!Guide.IsTrialMode || !Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex].Privileges.AllowPurchaseContent)
				return;
            DeRailGame.Instance.GuideActions.Enqueue(delegate() {
                Guide.ShowMarketplace(InputHelper.Instance.PlayerIndex);
            });
        }

		/// <summary>
		/// Stops the level's music cue, then deletes the current game state and goes back to the
		/// main menu.
		/// </summary>
		protected static void Pause_ConfirmExit_Yes(GUIControl control)
		{
			SoundManager.StopCue(LevelSettings.MusicCue, control);
			SoundManager.PlayCue("QuitGame_1", control);
			SoundManager.PlayCue("MenuConfirm_1", control);
            if (GameState.Current != null)
				GameState.DeleteState(GameState.Current.Name);
			GameState.Activate("MainMenu");
		}

		protected static void Pause_ConfirmExit_No(GUIControl control)
		{
			SoundManager.PlayCue("MenuCancel_1", control);
			GUI.ActivateGUI("PauseMenu");
		}

		protected static void Pause_ConfirmExitUpdate(GUIControl control)
		{
			if (InputHelper.Instance.IsButtonPressed(Buttons.B))
			{
				SoundManager.PlayCue("MenuCancel_1", control);
				GUI.ActivateGUI("PauseMenu");
			}
		}

		/// <summary>
		/// When the finished run made the high-score list, this GUI is closed and the in-game
		/// high-score table is opened instead.
		/// </summary>
		protected static void Continue_Activate(GUI gui)
		{
			if (PuzzleRun.Current.IsHighScore)
			{
				GUI.DeactivateCurrent();
				StartHighscoreTable(gui);
			}
			gui.SetFocus("btnYes");
		}

        /// <summary>
        /// Starts a fresh PuzzleRun, then goes to level select through the same path as the
        /// Continue menu entry.
        /// </summary>
        protected static void Continue_Yes(GUIControl control)
        {
            new PuzzleRun(true);
			Main_ContinueGame(control);
        }

        protected static void Continue_No(GUIControl control)
        {
            GameState.Activate("LevelSelect");
        }

		/// <summary>
		/// Shows the buy button only in trial mode, with a gamer signed in at the active player
		/// index who may purchase content; in every other case it is hidden.
		/// </summary>
		protected static void BuyGameButtonLogic(GUIControl control)
        {
			if (Guide.IsTrialMode && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex] != null)
			{
				if (Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex].Privileges.AllowPurchaseContent)
					control.Visible = true;
				else
					control.Visible = false;
			}
			else
			{
				control.Visible = false;
			}
        }

		protected static void BuyGameButtonLogic_Focus(GUIControl control)
        {
			if (Guide.IsTrialMode && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex] != null)
			{
				if (Gamer.SignedInGamers[InputHelper.Instance.PlayerIndex].Privileges.AllowPurchaseContent)
					control.Visible = true;
				else
					control.Visible = false;
			}
			else
			{
				control.Visible = false;
			}
        }

		/// <summary>
		/// CurrentLevel is zero-based, so level index 0 is shown as "1". The caption is rebuilt
		/// only when the level changes.
		/// </summary>
		protected static void HUD_LevelLabel(GUIControl control)
		{
			if (GlobalSettings.Instance.CurrentLevel != HUD_Level && control is GUILabel)
			{
				GUILabel label = (GUILabel)control;
				HUD_Level = GlobalSettings.Instance.CurrentLevel;
				label.Caption = (GlobalSettings.Instance.CurrentLevel+1).ToString();
			}
		}
		
		protected static void HUD_LivesLabel(GUIControl control)
		{
			int lives=0;
			if (lives != HUD_Lives && control is GUILabel)
			{
				GUILabel label = (GUILabel)control;
				HUD_Lives = lives;
				label.Caption = lives>=0? lives.ToString(): "X";
			}
		}

		/// <summary>
		/// Shows the run time as mm:ss.ff through NumberStrings. For example, 125.37 seconds gives
		/// 125/60=2, 125%60=5 and (int)12537%100=37, which prints "02:05.37".
		/// </summary>
		protected static void HUD_TimeLabel(GUIControl control)
		{
			if (PuzzleRun.Current.CurrentTime.TotalSeconds != HUD_Time && control is GUILabel)
			{
				GUILabel label = (GUILabel)control;
				// At 100 minutes or more the value is pinned to 5999.999 seconds, which prints
				// "99:59.99" and keeps every index inside the cache's 0 to 99 keys.
				if(PuzzleRun.Current.CurrentTime.TotalMinutes>=100)
					HUD_Time = 5999.999f;
				else
					HUD_Time = (float)PuzzleRun.Current.CurrentTime.TotalSeconds;
				label.Caption = NumberStrings[((int)HUD_Time / 60)] + ":" + NumberStrings[((int)HUD_Time % 60)] + "." + NumberStrings[(int)(HUD_Time * 100f) % 100];
			}
		}

		protected static void HUD_ScoreLabel(GUIControl control)
		{
			int score = 0;
			if (score != HUD_Score && control is GUILabel)
			{
				GUILabel label = (GUILabel)control;
				HUD_Score = score;
				label.Caption = score.ToString("0000000");
			}
		}

        protected static void HUD_HighscoreLabel(GUIControl control)
        {

        }

		/// <summary>
		/// Maps the boost amount to a needle angle, with BoostLevel4 as the full scale; a boost of
		/// half of BoostLevel4 puts the needle halfway between MinRotation and MaxRotation.
		/// </summary>
		protected static void HUD_BoostNeedle(GUIControl control)
		{
			if (HUD_Boost != PlayerObject.Current.BoostTime)
			{
				HUD_Boost = PlayerObject.Current.BoostTime;
				GUIRotatingTexture needle = (GUIRotatingTexture)control;
				needle.Rotation = MathHelper.Lerp(needle.MinRotation, needle.MaxRotation, HUD_Boost / GlobalSettings.Instance.BoostLevel4);
			}
		}

		/// <summary>
		/// Checked in priority order: a running boost shows "Active", a boost at or above
		/// BoostLevel4 shows "Full", one at or above BoostLevel1 shows "Ready", and anything lower
		/// clears the animation.
		/// </summary>
		protected static void HUD_BoostReady(GUIControl control)
		{
			if (PlayerObject.Current.BoostActive)
				control.Animation = "Active";
			else if (PlayerObject.Current.BoostTime >= GlobalSettings.Instance.BoostLevel4)
				control.Animation = "Full";
			else if (PlayerObject.Current.BoostTime >= GlobalSettings.Instance.BoostLevel1)
				control.Animation = "Ready";
			else
				control.Animation = "";
		}

		/// <summary>
		/// Smooths the shown speed toward the player's horizontal velocity. It closes 5% of the gap
		/// per update while the magnitude is falling and 10% while it is rising; for example, a
		/// shown 10 with a velocity of 0 becomes 9.5 on the next update.
		/// </summary>
		protected static void HUD_SpeedNeedle(GUIControl control)
		{
			if (HUD_Speed != PlayerObject.Current.Velocity.X)
			{
				if(Math.Abs(HUD_Speed) > Math.Abs(PlayerObject.Current.Velocity.X))
					HUD_Speed = MathHelper.Lerp(HUD_Speed, PlayerObject.Current.Velocity.X, 0.05f);
				else
					HUD_Speed = MathHelper.Lerp(HUD_Speed, PlayerObject.Current.Velocity.X, 0.1f);
				GUIRotatingTexture needle = (GUIRotatingTexture)control;
				// The fraction is clamped to 1.5 rather than 1, so the needle can sweep up to half
				// a range beyond MaxRotation when the speed exceeds SpeedLimit.
				needle.Rotation = MathHelper.Lerp(needle.MinRotation, needle.MaxRotation, MathHelper.Clamp(Math.Abs(HUD_Speed) / GlobalSettings.Instance.SpeedLimit, 0, 1.5f));
			}
		}

		/// <summary>
		/// Picks the HUD background frame from the boost amount. This runs only when BoostTime
		/// changes, so a change in BoostActive alone does not update the frame.
		/// </summary>
		protected static void HUD_Background(GUIControl control)
		{
			if (HUD_BoostLast != PlayerObject.Current.BoostTime)
			{
				HUD_BoostLast = PlayerObject.Current.BoostTime;
				string s = "Inactive";
				// While idle the frame shows the highest level reached ("1" to "4"), or "Inactive"
				// below BoostLevel1. While boosting it shows one step higher with a "b" suffix;
				// for example, a BoostTime between BoostLevel2 and BoostLevel3 gives "3b".
				if (!PlayerObject.Current.BoostActive)
				{
					if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel4)
						s = "4";
					else if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel3)
						s = "3";
					else if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel2)
						s = "2";
					else if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel1)
						s = "1";
				}
				else
				{
					if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel3)
						s = "4b";
					else if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel2)
						s = "3b";
					else if (HUD_BoostLast >= GlobalSettings.Instance.BoostLevel1)
						s = "2b";
					else
						s = "1b";
				}
				control.Animation = s;
			}
		}

		/// <summary>
		/// Sets up the level-complete screen. The next-level button can take focus only if the save
		/// has that level unlocked.
		/// </summary>
		protected static void LevelComplete_Activate(GUI gui)
		{
			if (SaveManager.CurrentSave.NextLevelUnlocked())
				gui.GetControl("btnNextLevel").CanHaveFocus = true;
			else
				gui.GetControl("btnNextLevel").CanHaveFocus = false;
			// Runs one update pass with an empty GameTime before focus is chosen. Focus goes to
			// Next Level when the unlock screen just opened it, and to Retry otherwise.
			gui.Update(new GameTime());
			if(NextLevelUnlocked)
				gui.SetFocus("btnNextLevel");
			else
				gui.SetFocus("btnRetry");
			// A run that made the list opens the on-screen keyboard for a name;
			// EnterHighScores_Finish then stores the entry.
			if (PuzzleRun.Current.IsHighScore){
				HighScoreStartAsk();
			}
			FillLevelSummary(gui);
		}

		/// <summary>
		/// Ignored while a high-score save is in progress, when no next level exists, or when the
		/// next level is locked. Otherwise it deletes the current state and advances GlobalSettings
		/// to the next level. Any stale state with the new level's name is removed before a fresh
		/// run and state are created.
		/// </summary>
		public static void LevelComplete_NextLevel(GUIControl control)
		{
			if (!HighScoreSave.Current.Saving && GlobalSettings.Instance.LevelExist() && SaveGame.SaveGame.Current.NextLevelUnlocked())
			{
                if (GameState.Current != null)
                    GameState.DeleteState(GameState.Current.Name);
				GlobalSettings.Instance.NextLevel();
                if (GameState.GameStateExists(GlobalSettings.Instance.LevelName))
                    GameState.DeleteState(GlobalSettings.Instance.LevelName);
				new PuzzleRun(true);
                new PuzzleState(DeRailGame.Instance, GlobalSettings.Instance.LevelName, true, true);
				SoundManager.PlayCue("NewGame_1", PuzzleState.Current);
			}
		}

		/// <summary>
		/// Fills the level summary and awards medals in the save for the current mode. Each medal
		/// tier is checked on its own, so a time below GoldTime can award gold, silver and bronze
		/// in the same call.
		/// </summary>
		public static void FillLevelSummary(GUI gui)
		{
			bool dc=GlobalSettings.Instance.IsDirectorsCut;
			SaveGame.SaveGame sav = SaveGame.SaveGame.Current;
			int lvl = PuzzleRun.Current.CurrentLevel;
			// A run of 100 minutes or more is capped at 59999999999 ticks, which is 5999.9999999
			// seconds and prints "99:59.99", keeping the NumberStrings lookups inside 0 to 99.
			if(PuzzleRun.Current.CurrentTime.TotalMinutes>=100)
				PuzzleRun.Current.CurrentTime=new TimeSpan(59999999999L);
			double sec = PuzzleRun.Current.CurrentTime.TotalSeconds;
			((GUILabel)gui.GetControl("lblLvlName")).Caption = GlobalSettings.Instance.CurrentLevelName;
			((GUILabel)gui.GetControl("lblTime")).Caption = NumberStrings[((int)sec / 60)] + ":" + NumberStrings[((int)sec % 60)] + "." + NumberStrings[(int)(sec * 100) % 100];
            ((GUILabel)gui.GetControl("lblQTime")).Caption = "Qualifying Time: " + ((int)(LevelSettings.BronzeTime / 60f)).ToString("00") + ":" + (LevelSettings.BronzeTime % 60f).ToString("00.00");
			// A time strictly below the limit shows the medal only the first time it is earned and
			// marks it unlocked. A repeat or a slower time shows "None".
			if(sec<LevelSettings.GoldTime){
				if(!((dc)?sav.DCLevelsUnlocked[lvl]:sav.LevelsUnlocked[lvl]).GoldUnlocked){
					((GUITexture)gui.GetControl("txGoldMedal")).Animation="Gold";
					if(dc)
						sav.DCLevelsUnlocked[lvl].GoldUnlocked=true;
					else
						sav.LevelsUnlocked[lvl].GoldUnlocked=true;
				}else{
					((GUITexture)gui.GetControl("txGoldMedal")).Animation="None";
				}
			}else{
				((GUITexture)gui.GetControl("txGoldMedal")).Animation="None";
			}
			if(sec<LevelSettings.SilverTime){
				if(!((dc)?sav.DCLevelsUnlocked[lvl]:sav.LevelsUnlocked[lvl]).SilverUnlocked){
					((GUITexture)gui.GetControl("txSilverMedal")).Animation="Silver";
					if(dc)
						sav.DCLevelsUnlocked[lvl].SilverUnlocked=true;
					else
						sav.LevelsUnlocked[lvl].SilverUnlocked=true;
				}else{
					((GUITexture)gui.GetControl("txSilverMedal")).Animation="None";
				}
			}else{
				((GUITexture)gui.GetControl("txSilverMedal")).Animation="None";
			}
			if(sec<LevelSettings.BronzeTime){
				if(!((dc)?sav.DCLevelsUnlocked[lvl]:sav.LevelsUnlocked[lvl]).BronzeUnlocked){
					((GUITexture)gui.GetControl("txBronzeMedal")).Animation="Bronze";
					if(dc)
						sav.DCLevelsUnlocked[lvl].BronzeUnlocked=true;
					else
						sav.LevelsUnlocked[lvl].BronzeUnlocked=true;
				}else{
					((GUITexture)gui.GetControl("txBronzeMedal")).Animation="None";
				}
			}else{
				((GUITexture)gui.GetControl("txBronzeMedal")).Animation="None";
			}
			// Takes the high-score list for the current mode and level; entry 0 is taken as the
			// best because EnterHighScores_Finish keeps the list sorted.
			List<PuzzleRun> pslist = ((GlobalSettings.Instance.IsDirectorsCut)?HighScoreSave.Current.DCHighScores:HighScoreSave.Current.HighScores)[GlobalSettings.Instance.CurrentLevel];
            // If a stored time beats this run, the stored time is shown in white. Otherwise this
            // run is the best and is shown in red.
            sec = ((pslist.Count>0 && pslist[0].CurrentTime < PuzzleRun.Current.CurrentTime)?pslist[0].CurrentTime:PuzzleRun.Current.CurrentTime).TotalSeconds;
            if(pslist.Count>0 && pslist[0].CurrentTime < PuzzleRun.Current.CurrentTime)
                ((GUILabel)gui.GetControl("lblBestTime")).Color = Color.White;
            else
                ((GUILabel)gui.GetControl("lblBestTime")).Color = Color.Red;
            ((GUILabel)gui.GetControl("lblBestTime")).Caption = "Best Time :" + ((int)(sec / 60)).ToString("00") + ":" + (sec % 60).ToString("00.00");

		}

		/// <summary>
		/// Every level-complete action is ignored while a high-score save is running. Retry stops
		/// this state's sounds at once, then reuses the pause menu's restart path.
		/// </summary>
		protected static void LevelComplete_Retry(GUIControl control)
		{
			if (!HighScoreSave.Current.Saving)
			{
				SoundManager.StopMine(PuzzleState.Current, AudioStopOptions.Immediate);
				SoundManager.PlayCue("MenuConfirm_1", control);
				Pause_Restart(control);
			}
		}

		protected static void LevelComplete_LevelSelect(GUIControl control)
		{
			if (!HighScoreSave.Current.Saving)
			{
				SoundManager.StopMine(PuzzleState.Current, AudioStopOptions.AsAuthored);
				SoundManager.PlayCue("MenuConfirm_1", control);
                if (GameState.Current != null)
                    GameState.DeleteState(GameState.Current.Name);
				GameState.Activate("LevelSelect");
			}
		}

		protected static void LevelComplete_ExitMainMenu(GUIControl control)
		{
			if (!HighScoreSave.Current.Saving)
			{
				SoundManager.StopMine(PuzzleState.Current, AudioStopOptions.AsAuthored);
				SoundManager.PlayCue("MenuConfirm_1", control);
                if (GameState.Current != null)
                    GameState.DeleteState(GameState.Current.Name);
				GameState.Activate("MainMenu");
			}
		}

        /// <summary>
        /// Polled each update to show this control while a save is running. During that time it
        /// also freezes focus changes on the LevelComplete GUI, which matches the Saving checks in
        /// the level-complete actions.
        /// </summary>
        protected static void LevelComplete_Saving_Update(GUIControl control)
        {
            if(HighScoreSave.Current.Saving)
            {
				if(GUI.Current.Name=="LevelComplete")
					GUI.Current.CanChangeFocus=false;
                control.Visible = true;
            }
            else
            {
				if(GUI.Current.Name=="LevelComplete")
					GUI.Current.CanChangeFocus=true;
                control.Visible = false;
            }
        }

        /// <summary>
        /// Opens the table of the run's list in game mode, where the last run shows in red and A
        /// returns to the main menu.
        /// </summary>
        public static void StartHighscoreTable(object o)
        {
            if (!GameState.GameStateExists("HighScores"))
                new HighScoreTable(DeRailGame.Instance);
            // Unlike Main_ScoreTable, this follows the current director's cut setting.
            HighScoreTable.IsDirectorsCut = GlobalSettings.Instance.IsDirectorsCut;
            HighScoreTable.InGame = true;
            GameState.Activate("HighScores");
        }

        /// <summary>
        /// Asynchronous: the callback runs later, after the player closes the keyboard.
        /// </summary>
        protected static void HighScoreStartAsk()
        {
			Guide.BeginShowKeyboardInput(InputHelper.Instance.PlayerIndex, "Enter Name", "Congratulations, you made it to the highscore table!", "", new AsyncCallback(EnterHighScores_Finish), null);
        }

		/// <summary>
		/// Returns true when the font has a glyph for every character. An empty string returns
		/// true.
		/// </summary>
		public static bool StringIsValid(string s, SpriteFont font)
		{
			foreach (char c in s)
			{
				if (!font.Characters.Contains(c))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps only the characters the font can draw. A null input gives an empty string, and so
		/// does an input made entirely of unsupported characters.
		/// </summary>
		public static string RemoveInvalid(string s, SpriteFont font)
		{
            if (s == null)
                return "";
			string res = "";
			for (int i = 0; i < s.Length; i++)
			{
				if (font.Characters.Contains(s[i]))
					res += s[i];
			}
			return res;
		}

        /// <summary>
        /// Cleans the entered name to glyphs in Impact_21 and cuts it to six characters; for
        /// example, "PlayerOne" becomes "Player", as long as every letter has a glyph.
        /// </summary>
        protected static void EnterHighScores_Finish(IAsyncResult result)
        {
            PuzzleRun.Current.Gamertag = RemoveInvalid(Guide.EndShowKeyboardInput(result), FontProvider.Get("Impact_21"));
            if (PuzzleRun.Current.Gamertag.Length > 6)
                PuzzleRun.Current.Gamertag = PuzzleRun.Current.Gamertag.Substring(0, 6);
			List<PuzzleRun> pslist = ((GlobalSettings.Instance.IsDirectorsCut)?HighScoreSave.Current.DCHighScores:HighScoreSave.Current.HighScores)[GlobalSettings.Instance.CurrentLevel];
            // The list holds at most five runs. When it is full, the fifth entry is overwritten
            // before sorting, so a new run replaces the current last place.
            if (pslist.Count < 5)
                pslist.Add(PuzzleRun.Current);
            else
                pslist[4] = PuzzleRun.Current;
			// The sort runs before the save is written, so the best entry is stored at index 0.
			pslist.Sort();
            SaveManager.Instance.Save();
        }

        /// <summary>
        /// Rebuilds the level from scratch by deleting its game state and constructing a new
        /// PuzzleState under the same name before activating it.
        /// </summary>
        protected static void LevelRestart_Activate(GUI gui)
		{
            GameState.DeleteState(GlobalSettings.Instance.CurrentLevelName);
            new PuzzleState(DeRailGame.Instance, GlobalSettings.Instance.CurrentLevelName, false, false);
            GameState.Activate(GlobalSettings.Instance.CurrentLevelName);
		}

        /// <summary>
        /// Also forces the game out of pause on every update. The caption rounds the remaining time
        /// up, so 2.4 seconds shows "3" and 0.3 shows "1".
        /// </summary>
        protected static void Countdown_Label(GUIControl control)
        {
            DeRailGame.Instance.Paused = false;
            if (control is GUILabel)
            {
                ((GUILabel)control).Caption = ((int)PuzzleState.Current.CountdownTime + 1).ToString();
            }
        }

		/// <summary>
		/// Grants unlocks for a run that finishes within BronzeTime. It runs before LevelComplete's
		/// FillLevelSummary, so the SilverUnlocked read below still reflects the state before this
		/// run.
		/// </summary>
		protected static void LevelUnlocked_Activate(GUI gui)
		{
			NextLevelUnlocked=false;
			float sec=(float)PuzzleRun.Current.CurrentTime.TotalSeconds;
			int lvl=GlobalSettings.Instance.CurrentLevel;
			bool dc=GlobalSettings.Instance.IsDirectorsCut;
			string unlockedNames="";
			if(sec <= LevelSettings.BronzeTime)
			{
				// In normal mode, a gold-level time unlocks this level's director's cut version,
				// provided it exists and is still locked.
				if(!dc && sec <= LevelSettings.GoldTime && !SaveGame.SaveGame.Current.LevelUnlocked(lvl, true) && GlobalSettings.Instance.LevelExist(lvl, true))
				{
					SaveGame.SaveGame.Current.DCLevelsUnlocked.Add(lvl, new SaveGame.SaveGame.LevelUnlocks(lvl, true));
					unlockedNames+=GlobalSettings.Instance.DirectorsCut[lvl]+"\n";
					SaveGame.SaveGame.Current.Code=1088848108;
				}
				else if(sec <= LevelSettings.SilverTime && GlobalSettings.Instance.LevelExist(lvl+2, dc))
				{
					if(!((dc)?SaveGame.SaveGame.Current.DCLevelsUnlocked:SaveGame.SaveGame.Current.LevelsUnlocked)[lvl].SilverUnlocked
					   && !SaveGame.SaveGame.Current.LevelUnlocked(lvl+2, dc))
					{
						if(!Guide.IsTrialMode || lvl<2)
						{
							((dc)?SaveGame.SaveGame.Current.DCLevelsUnlocked:SaveGame.SaveGame.Current.LevelsUnlocked).Add(lvl+2, new SaveGame.SaveGame.LevelUnlocks(lvl+2, dc));
							unlockedNames+=((dc)?GlobalSettings.Instance.DirectorsCut:GlobalSettings.Instance.Levels)[lvl+2]+"\n";
						}
					}
				}
				// Any qualifying time opens the next level if it exists and is still locked. In
				// trial mode this only happens up to lvl 2, so level 3 is the last one a trial can
				// open this way.
				if(GlobalSettings.Instance.LevelExist() && !SaveGame.SaveGame.Current.NextLevelUnlocked())
				{
					if(!Guide.IsTrialMode || lvl<3)
					{
						((dc)?SaveGame.SaveGame.Current.DCLevelsUnlocked:SaveGame.SaveGame.Current.LevelsUnlocked).Add(lvl+1, new SaveGame.SaveGame.LevelUnlocks(lvl+1, dc));
						NextLevelUnlocked=true;
						unlockedNames+=((dc)?GlobalSettings.Instance.DirectorsCut:GlobalSettings.Instance.Levels)[lvl+1]+"\n";
					}
				}
				// Finishing level index 24 in normal mode unlocks the first director's cut level.
				if(!dc && lvl==24 && !SaveGame.SaveGame.Current.LevelUnlocked(0, true))
				{
					SaveGame.SaveGame.Current.DCLevelsUnlocked.Add(0, new SaveGame.SaveGame.LevelUnlocks(0, true));
					unlockedNames+=GlobalSettings.Instance.DirectorsCut[0]+"\n";
					SaveGame.SaveGame.Current.Code=1088848108;
				}
			}
			// When nothing new was unlocked, this screen is skipped and LevelComplete opens
			// directly.
			if(unlockedNames=="") GUI.ActivateGUI("LevelComplete");
			((GUILabel)gui.GetControl("lblLvlsUnlocked")).Caption = unlockedNames;
		}

		protected static void LevelUnlocked_Continue(GUIControl control)
		{
			SoundManager.PlayCue("MenuConfirm_1", control);
			GUI.ActivateGUI("LevelComplete");
		}

		/// <summary>
		/// Polled each update. It shows the control only in trial mode, where X queues the
		/// marketplace on GuideActions; any exception the marketplace call throws is caught and
		/// discarded.
		/// </summary>
		protected static void BuyGame_Update(GUIControl control)
		{
			if (Guide.IsTrialMode)
			{
				control.Visible = true;
				if (InputHelper.Instance.IsButtonPressed(Buttons.X))
				{
                    DeRailGame.Instance.GuideActions.Enqueue(delegate() {
                        try {
                            Guide.ShowMarketplace(InputHelper.Instance.PlayerIndex);
                        } catch (Exception) { }

                    });
				}
			}
			else
				control.Visible = false;
		}

        /// <summary>
        /// Either A or B leaves the credits and returns to the main menu.
        /// </summary>
        protected static void Credits_Update(GUIControl control)
        {
			if (InputHelper.Instance.IsButtonPressed(Buttons.B) || InputHelper.Instance.IsButtonPressed(Buttons.A))
			{
				SoundManager.PlayCue("MenuCancel_1", control);
				GUI.ActivateGUI("MainMenu");
			}
        }
    }
}

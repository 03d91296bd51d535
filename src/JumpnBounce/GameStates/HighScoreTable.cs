/*
 * The high score screen, run as a game state. PreLoad loads the font, activates the GUI layout
 * that matches the static IsDirectorsCut flag and fills its labels through UpdateList, while
 * DoLoad loads four textures and counts load progress. UpdateList sorts the saved run lists,
 * writes up to ten runs of the current level into numbered labels and puts the fastest run into
 * the best labels. Each frame, PostUpdateLogic restores the layout if another one became current.
 * Outside a game it lets input switch between the normal and director's cut tables or go back to
 * the main menu; in a game only A goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DeRail_2D;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Objects.Controllable;
using DeRail_2D.Components.Render;
using DeRail_2D.Components.Level;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Calculations;
using DeRail_2D.Components;
using JumpnBounce.Statics;
using JumpnBounce.SaveGame;
using DeRailInput;
using DeRail_2D.Components.Input;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;

namespace JumpnBounce.GameStates
{
	public class HighScoreTable : GameState
	{
		/// <summary>
		/// Static flags read by PreLoad, UpdateList and PostUpdateLogic: IsDirectorsCut picks the
		/// score list and layout, and InGame turns on red highlighting of the last run and limits
		/// input to A.
		/// </summary>
		public static bool IsDirectorsCut = false;
		public static bool InGame = false;

		private static SpriteFont font;

		public Texture2D Highscores_Menu;
		public Texture2D Highscores_InGame;
		public Texture2D Highscores_DirectorsCut_Menu;
		public Texture2D Highscores_DirectorsCut_InGame;

		/// <summary>
		/// Fastest run of the current level's list by CurrentTime; it stays null when that list is
		/// empty.
		/// </summary>
		PuzzleRun BestTime;

		public HighScoreTable(DeRailGame game)
			: base(game, "HighScores", false)
		{

		}

		#region Pre Load
		protected override void PreLoad()
		{
			HighScoreTable.font = Game.Content.Load<SpriteFont>(@"Fonts\LevelCaption");

			// The layout must be active before UpdateList, because UpdateList looks up and casts
			// its labels from GUI.Current.
			GUI.ActivateGUI(IsDirectorsCut ? "DirectorsCutHighscores" : "Highscores");

			UpdateList();

			base.PreLoad();
		}
		#endregion

		#region Do Load
		protected override void DoLoad()
		{
			// Set how much content we need to load
			this.TotalLoadAmount = 4;

			Highscores_Menu = Game.Content.Load<Texture2D>(@"GUI\high_score_menu");
			LoadProgress++;

			Highscores_InGame = Game.Content.Load<Texture2D>(@"GUI\high_score_ingame");
			LoadProgress++;

			Highscores_DirectorsCut_Menu = Game.Content.Load<Texture2D>(@"GUI\high_score_directors_cut_menu");
			LoadProgress++;

			Highscores_DirectorsCut_InGame = Game.Content.Load<Texture2D>(@"GUI\high_score_directors_cut_ingame");
			LoadProgress++;
			base.DoLoad();
		}
		#endregion

		protected void UpdateList()
		{
			BestTime = null;
			// Both lists are sorted with PuzzleRun's own comparison, so the row order on screen
			// depends on that comparison and not on the time scan below.
			HighScoreSave.Current.DCHighScores.ForEach(runs => runs.Sort());
			HighScoreSave.Current.HighScores.ForEach(runs => runs.Sort());
			// A linear scan keeps the run with the smallest CurrentTime, and the strict less-than
			// keeps the first of equal times. The list is indexed by CurrentLevel, so an entry
			// must exist for that level.
			foreach (PuzzleRun pr in IsDirectorsCut ? HighScoreSave.Current.DCHighScores[GlobalSettings.Instance.CurrentLevel] : HighScoreSave.Current.HighScores[GlobalSettings.Instance.CurrentLevel])
			{
				if (BestTime == null)
					BestTime = pr;
				else if (pr.CurrentTime < BestTime.CurrentTime)
					BestTime = pr;
			}


			List<PuzzleRun> currentPuzzlerunlist = IsDirectorsCut ? HighScoreSave.Current.DCHighScores[GlobalSettings.Instance.CurrentLevel] : HighScoreSave.Current.HighScores[GlobalSettings.Instance.CurrentLevel];
			// Always fills ten rows, so labels lblGamerTag1 to lblGamerTag10 and the matching
			// lblLevel, lblTime and lblScore labels must exist in both layouts. Rows past the
			// list's Count get empty captions in white.
			for (int i = 0; i < 10; i++)
			{
				if (i < currentPuzzlerunlist.Count)
				{
					// The run equal to SaveGame's LastRun is drawn red, but only while InGame.
					// Level is shown one-based with two digits. Time is whole minutes as three
					// digits, then the leftover seconds: 125.5 seconds gives TotalMinutes 2.09, so
					// "002", and 125.5 minus 120 gives 5.5, so "002:05.50". Score is always "0".
					if (currentPuzzlerunlist[i] == SaveGame.SaveGame.Current.LastRun && InGame)
					{
						((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Caption = currentPuzzlerunlist[i].Gamertag;
						((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Color = Color.Red;
						((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Caption = (currentPuzzlerunlist[i].CurrentLevel + 1).ToString("00");
						((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Color = Color.Red;
						((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Caption = ((int)currentPuzzlerunlist[i].CurrentTime.TotalMinutes).ToString("000") + ":" + (currentPuzzlerunlist[i].CurrentTime.TotalSeconds - ((int)currentPuzzlerunlist[i].CurrentTime.TotalMinutes * 60)).ToString("00.00");
						((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Color = Color.Red;
						((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Caption = "0";
						((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Color = Color.Red;
					}
					else
					{
						((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Caption = currentPuzzlerunlist[i].Gamertag;
						((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Color = Color.White;
						((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Caption = (currentPuzzlerunlist[i].CurrentLevel + 1).ToString("00");
						((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Color = Color.White;
						((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Caption = ((int)currentPuzzlerunlist[i].CurrentTime.TotalMinutes).ToString("000") + ":" + (currentPuzzlerunlist[i].CurrentTime.TotalSeconds - ((int)currentPuzzlerunlist[i].CurrentTime.TotalMinutes * 60)).ToString("00.00");
						((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Color = Color.White;
						((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Caption = "0";
						((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Color = Color.White;
					}
				}
				else
				{
					((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Caption = "";
					((GUILabel)GUI.Current.GetControl("lblGamerTag" + (i + 1).ToString())).Color = Color.White;
					((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Caption = "";
					((GUILabel)GUI.Current.GetControl("lblLevel" + (i + 1).ToString())).Color = Color.White;
					((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Caption = "";
					((GUILabel)GUI.Current.GetControl("lblTime" + (i + 1).ToString())).Color = Color.White;
					((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Caption = "";
					((GUILabel)GUI.Current.GetControl("lblScore" + (i + 1).ToString())).Color = Color.White;
				}
			}
			// With no runs, only the captions are blanked and the label colors stay as they were.
			if (BestTime != null)
			{
				if (BestTime == SaveGame.SaveGame.Current.LastRun && InGame)
				{
					((GUILabel)GUI.Current.GetControl("lblBestGamerTag")).Caption = BestTime.Gamertag;
					((GUILabel)GUI.Current.GetControl("lblBestGamerTag")).Color = Color.Red;
					((GUILabel)GUI.Current.GetControl("lblBestTime")).Caption = ((int)BestTime.CurrentTime.TotalMinutes).ToString("000") + ":" + (BestTime.CurrentTime.TotalSeconds - ((int)BestTime.CurrentTime.TotalMinutes * 60)).ToString("00.00");
					((GUILabel)GUI.Current.GetControl("lblBestTime")).Color = Color.Red;
				}
				else
				{
					((GUILabel)GUI.Current.GetControl("lblBestGamerTag")).Caption = BestTime.Gamertag;
					((GUILabel)GUI.Current.GetControl("lblBestGamerTag")).Color = Color.White;
					((GUILabel)GUI.Current.GetControl("lblBestTime")).Caption = ((int)BestTime.CurrentTime.TotalMinutes).ToString("000") + ":" + (BestTime.CurrentTime.TotalSeconds - ((int)BestTime.CurrentTime.TotalMinutes * 60)).ToString("00.00");
					((GUILabel)GUI.Current.GetControl("lblBestTime")).Color = Color.White;
				}
			}
			else
			{
				((GUILabel)GUI.Current.GetControl("lblBestGamerTag")).Caption = "";
				((GUILabel)GUI.Current.GetControl("lblBestTime")).Caption = "";
			}
		}

		#region Post UpdateLogic
		protected override void PostUpdateLogic(GameTime gameTime)
		{
			// Restores the layout that matches IsDirectorsCut whenever another GUI is current or
			// none is, since UpdateList needs these labels.
			if (GUI.Current == null || GUI.Current.Name != (IsDirectorsCut ? "DirectorsCutHighscores" : "Highscores"))
				GUI.ActivateGUI(IsDirectorsCut ? "DirectorsCutHighscores" : "Highscores");

			// Only the normal list is sorted here each frame; the director's cut list is sorted
			// only in UpdateList.
			HighScoreSave.Current.HighScores.ForEach(runs => runs.Sort());

			if (!InGame)
			{
				// Either shoulder, A, left or right flips between the normal and director's cut
				// tables, then switches the layout, plays a sound and refills the labels for the
				// new list.
				if (InputHelper.Instance.IsButtonPressed(Buttons.LeftShoulder) || InputHelper.Instance.IsButtonPressed(Buttons.RightShoulder)
					|| InputHelper.Instance.IsButtonPressed(Buttons.A)
					|| InputHelper.Instance.IsLeftPressed() || InputHelper.Instance.IsRightPressed())
				{
					IsDirectorsCut = !IsDirectorsCut;
					GUI.ActivateGUI(IsDirectorsCut ? "DirectorsCutHighscores" : "Highscores");
					SoundManager.PlayCue("MenuMove_1", this);
					UpdateList();
				}
				// B or Back stops the completion cue and activates the main menu state.
				if (InputHelper.Instance.IsButtonPressed(Buttons.B) || InputHelper.Instance.IsButtonPressed(Buttons.Back))
				{
					SoundManager.PlayCue("MenuCancel_1", this);
					SoundManager.StopCue("Complete_1", this);
					InputHelper.Instance.Refresh();
					GameState.Activate("MainMenu");
				}
			}
			else if (InputHelper.Instance.IsButtonPressed(Buttons.A))
			{
				// In a game, A is the only way out and takes the same exit steps as B or Back do
				// outside a game.
				SoundManager.PlayCue("MenuCancel_1", this);
				SoundManager.StopCue("Complete_1", this);
				InputHelper.Instance.Refresh();
				GameState.Activate("MainMenu");
			}
			

			base.PostUpdateLogic(gameTime);
		}
		#endregion

		#region Draw
		protected override void DrawLogic(GameTime gameTime)
		{
			// Only clears the screen to black; none of the four loaded textures is drawn in this
			// method.
			GraphicsDevice.Clear(Color.Black);
		}
		#endregion
	}
}

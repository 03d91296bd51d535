/*
 * Drives a level-select menu: on activation it restores the last chosen level, switches to the
 * LevelSelect GUI and fills it with the level's name, neighbours, preview, medal times, unlocked
 * medals and a five-row high-score ladder. Each update reads input to step through levels,
 * skipping any index missing from the active mode's unlock dictionary, with a held direction
 * repeating after a delay. A starts an unlocked level by creating a fresh PuzzleRun and
 * PuzzleState, B or Back returns to the main menu, and left or right toggles the ghost setting.
 * The changingGamestate flag blocks a second transition once one has begun.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DeRail_2D;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;

using DeRailInput;

using JumpnBounce.SaveGame;
using JumpnBounce.Statics;
using JumpnBounce.GameStates;

using SaveGame = JumpnBounce.SaveGame;

using System;
using System.Collections.Generic;

namespace PanicAttack.GameStates
{
  public class LevelSelect : GameState
  {
    #region Static
    /// <summary>
    /// Preview textures keyed by level name; UpdateLayout indexes these directly, so a level name
    /// without an entry throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, Texture2D> LevelPreview =
      new Dictionary<string, Texture2D>( 28 );
    public static Dictionary<string, Texture2D> DCLevelPreview =
      new Dictionary<string, Texture2D>( 28 );
    #endregion

    #region Properties
    /// <summary>
    /// Index into the active mode's level list; GoToNextLevel only ever sets it to an index present
    /// in the unlock dictionary.
    /// </summary>
    public int CurrentLevel     = 0;
    public string CurrentLevelName = "";

    public bool DirectorsCut    = false;

    /// <summary>
    /// False while Activate swaps GUIs, true once the LevelSelect GUI is active and laid out.
    /// </summary>
    public bool switchedgui     = false;

    #endregion

    #region Member
    /// <summary>
    /// Countdown in seconds until a held up or down repeats the level change; decremented every
    /// update and negative once it has expired.
    /// </summary>
    protected float LevelChangeRepeatTime;
    /// <summary>
    /// True while up or down stays held after a change, which makes the shorter repeat interval
    /// apply.
    /// </summary>
    protected bool Repeating;
    /// <summary>
    /// Set once a level start or a return to the menu has begun, so later A, B or Back presses do
    /// nothing.
    /// </summary>
    protected bool changingGamestate;
    #endregion

    public LevelSelect( DeRailGame game )
      : base( game, "LevelSelect", false )
    {
      DoneLoading = true;
    }

    public override void Activate()
    {
      // Activating an already active state does nothing, so the selection and GUI are not reset.
      if ( !Active )
      {
        if ( GameState.AnyoneActive )
          GameState.Current.Deactivate();
        GameState.Current = this;

        switchedgui = false;

        // Load info from global settings
        CurrentLevel = GlobalSettings.Instance.CurrentLevel - 1;
        DirectorsCut = GlobalSettings.Instance.IsDirectorsCut;

        // CurrentLevel was set one below the stored level, so stepping forward lands on the stored
        // level if it is unlocked, or else the next unlocked one; e.g. stored 3 gives 2, then 3. A
        // stored 0 gives -1, which WrapAround turns into 0.
        GoToNextLevel( 1 );

        Game.Paused = false;

        InputHelper.Instance.Refresh();

        DoneLoading = true;
        LoadingScreenAlpha = 0f;

        changingGamestate = false;

        // The LevelSelect GUI must be current before UpdateLayout runs, since that method looks up
        // this GUI's controls by name.
        GUI.DeactivateCurrent();
        GUI.ActivateGUI( "LevelSelect" );

        UpdateLayout();

        switchedgui = true;

        ( GUI.Current.GetControl("lblCurLvlName") as GUILabel ).Animation = "Focus";
        ( GUI.Current.GetControl("cntGhost") as GUIContainer ).Animation = SaveGame.SaveGame.Current.GhostEnabled ? "On" : "Off";
        ( GUI.Current.GetControl("lblGameMode") as GUILabel ).Caption = DirectorsCut ? "Directors Cut" : "Normal";
        SoundManager.PlayIfNotPlaying( "Silo 64TitleScreen", DeRailGame.Instance, false, true, false );
      }
    }

    protected void StartLevel()
    {
      if ( !changingGamestate )
      {
        SoundManager.StopCue( "Silo 64TitleScreen", DeRailGame.Instance, AudioStopOptions.AsAuthored, false );

        GlobalSettings.Instance.CurrentLevel = CurrentLevel;
        GlobalSettings.Instance.LevelName = GlobalSettings.Instance.CurrentLevelName;

        // Overwrite past levels
        if ( GameStateExists( GlobalSettings.Instance.LevelName ) )
        {
          // Any existing state under the level name is deleted so the level starts from a new
          // PuzzleState instead of resuming an old one.
          DeleteState( GlobalSettings.Instance.LevelName );
        }

        new PuzzleRun( true );

        new PuzzleState( DeRailGame.Instance, GlobalSettings.Instance.LevelName, true, true );

        changingGamestate = true;
      }
    }

    protected void UpdateLayout()
    {
      CurrentLevelName = DirectorsCut ? GlobalSettings.Instance.DirectorsCut[ CurrentLevel ] : GlobalSettings.Instance.Levels[ CurrentLevel ];

      LevelSettings.Load( CurrentLevelName );

      // Fill Ranking Ladder
      List<PuzzleRun> runs = DirectorsCut ? HighScoreSave.Current.DCHighScores[CurrentLevel] : HighScoreSave.Current.HighScores[CurrentLevel];

      // Five ladder rows: rows beyond the recorded runs are blanked, the row holding
      // PuzzleRun.Current is drawn in red and others in white. Times show whole minutes and
      // seconds with hundredths, e.g. 125.5 s becomes 02:05.50.
      for ( int i = 0; i < 5; ++i )
      {
        if ( i >= runs.Count )
        {
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Caption = "";
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Color = Color.White;
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Caption = "";
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Color = Color.White;
        }
        else if ( runs[i] == PuzzleRun.Current )
        {
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Caption = runs[i].Gamertag;
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Color = Color.Red;
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Caption =
            ( (int)( runs[i].CurrentTime.TotalSeconds / 60.0 ) ).ToString( "00" ) + ":" +
            ( runs[i].CurrentTime.TotalSeconds % 60.0 ).ToString( "00.00" );
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Color = Color.Red;
        }
        else
        {
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Caption = runs[i].Gamertag;
          ( GUI.Current.GetControl( "lblGamerTag" + ( i + 1 ) ) as GUILabel ).Color = Color.White;
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Caption =
            ( (int)( runs[i].CurrentTime.TotalSeconds / 60.0 ) ).ToString( "00" ) + ":" +
            ( runs[i].CurrentTime.TotalSeconds % 60.0 ).ToString( "00.00" );
          ( GUI.Current.GetControl( "lblTime" + ( i + 1 ) ) as GUILabel ).Color = Color.White;
        }
      }

      // The medal time captions after this call format seconds with no decimals, e.g. a gold time
      // of 95 shows as 01:35.
      UpdateLevelLabels();

      ( GUI.Current.GetControl( "lblGoldTime" ) as GUILabel ).Caption = ( (int)( LevelSettings.GoldTime / 60f ) ).ToString( "00" ) + ":" + ( LevelSettings.GoldTime % 60f ).ToString( "00" );
      ( GUI.Current.GetControl( "lblSilverTime" ) as GUILabel ).Caption = ( (int)( LevelSettings.SilverTime / 60f ) ).ToString( "00" ) + ":" + ( LevelSettings.SilverTime % 60f ).ToString( "00" );
      ( GUI.Current.GetControl( "lblBronzeTime" ) as GUILabel ).Caption = ( (int)( LevelSettings.BronzeTime / 60f ) ).ToString( "00" ) + ":" + ( LevelSettings.BronzeTime % 60f ).ToString( "00" );

      // This indexer needs CurrentLevel to have an unlock entry, which GoToNextLevel ensures; each
      // medal icon shows only when its flag in that entry is set.
      SaveGame.SaveGame.LevelUnlocks levelunlock = DirectorsCut ? SaveGame.SaveGame.Current.DCLevelsUnlocked[CurrentLevel] : SaveGame.SaveGame.Current.LevelsUnlocked[CurrentLevel];

      ( GUI.Current.GetControl( "txGoldUnlock" ) as GUITexture ).Animation = ( levelunlock.GoldUnlocked )? "Gold":"";
      ( GUI.Current.GetControl( "txSilverUnlock" ) as GUITexture ).Animation = ( levelunlock.SilverUnlocked )? "Silver":"";
      ( GUI.Current.GetControl( "txBronzeUnlock" ) as GUITexture ).Animation = ( levelunlock.BronzeUnlocked )? "Bronze":"";

      ( GUI.Current.GetControl( "lblLvlName" ) as GUILabel ).Caption = CurrentLevelName;

      ( GUI.Current.GetControl( "txLvlPic" ) as GUITexture ).Texture = ( DirectorsCut ? DCLevelPreview : LevelPreview )[CurrentLevelName];
    }

    protected void UpdateLevelLabels()
    {
      // Neighbour labels wrap around the list ends; with 10 levels and CurrentLevel 0, the two
      // previous labels show indices 8 and 9.
      List<string> list = DirectorsCut ? GlobalSettings.Instance.DirectorsCut : GlobalSettings.Instance.Levels;

      int count = list.Count;

      ( GUI.Current.GetControl("lblLvlPrevious2") as GUILabel ).Caption = list[WrapAround( CurrentLevel - 2, 0, count - 1 )];
      ( GUI.Current.GetControl("lblLvlPrevious1") as GUILabel ).Caption = list[WrapAround( CurrentLevel - 1, 0, count - 1 )];
      ( GUI.Current.GetControl("lblCurLvlName") as GUILabel ).Caption = list[CurrentLevel];
      ( GUI.Current.GetControl("lblLvlNext1") as GUILabel ).Caption = list[WrapAround( CurrentLevel + 1, 0, count - 1 )];
      ( GUI.Current.GetControl("lblLvlNext2") as GUILabel ).Caption = list[WrapAround( CurrentLevel + 2, 0, count - 1 )];
      
      // Each neighbour is shown as Disabled and black when its index has no unlock entry,
      // otherwise as Inactive and white.
      Dictionary<int, SaveGame.SaveGame.LevelUnlocks> unlockedlevels = DirectorsCut ? SaveGame.SaveGame.Current.DCLevelsUnlocked : SaveGame.SaveGame.Current.LevelsUnlocked;

      if ( !unlockedlevels.ContainsKey( WrapAround( CurrentLevel - 2, 0, count - 1 ) ) )
      {
        ( GUI.Current.GetControl("lblLvlPrevious2") as GUIControl ).Animation = "Disabled";
        ( GUI.Current.GetControl("lblLvlPrevious2") as GUILabel ).Color = Color.Black;
      }
      else
      {
        ( GUI.Current.GetControl("lblLvlPrevious2") as GUIControl ).Animation = "Inactive";
        ( GUI.Current.GetControl("lblLvlPrevious2") as GUILabel ).Color = Color.White;
      }

      if ( !unlockedlevels.ContainsKey( WrapAround( CurrentLevel - 1, 0, count - 1 ) ) )
      {
        ( GUI.Current.GetControl("lblLvlPrevious1") as GUIControl ).Animation = "Disabled";
        ( GUI.Current.GetControl("lblLvlPrevious1") as GUILabel ).Color = Color.Black;
      }
      else
      {
        ( GUI.Current.GetControl("lblLvlPrevious1") as GUIControl ).Animation = "Inactive";
        ( GUI.Current.GetControl("lblLvlPrevious1") as GUILabel ).Color = Color.White;
      }

      if ( !unlockedlevels.ContainsKey( WrapAround( CurrentLevel + 1, 0, count - 1 ) ) )
      {
        ( GUI.Current.GetControl("lblLvlNext1") as GUIControl ).Animation = "Disabled";
        ( GUI.Current.GetControl("lblLvlNext1") as GUILabel ).Color = Color.Black;
      }
      else
      {
        ( GUI.Current.GetControl("lblLvlNext1") as GUIControl ).Animation = "Inactive";
        ( GUI.Current.GetControl("lblLvlNext1") as GUILabel ).Color = Color.White;
      }

      if ( !unlockedlevels.ContainsKey( WrapAround( CurrentLevel + 2, 0, count - 1 ) ) )
      {
        ( GUI.Current.GetControl("lblLvlNext2") as GUIControl ).Animation = "Disabled";
        ( GUI.Current.GetControl("lblLvlNext2") as GUILabel ).Color = Color.Black;
      }
      else
      {
        ( GUI.Current.GetControl("lblLvlNext2") as GUIControl ).Animation = "Inactive";
        ( GUI.Current.GetControl("lblLvlNext2") as GUILabel ).Color = Color.White;
      }
    }

    #region Update Methods
    /// <summary>
    /// Brings current into [min, max] by adding or subtracting the range size repeatedly; e.g. -2
    /// in 0..9 becomes 8 and 11 becomes 1. Bounds given in reverse order are swapped first.
    /// </summary>
    protected int WrapAround( int current, int min, int max )
    {
      int temp;
      if ( min > max )
      {
        temp = min;
        min = max;
        max = temp;
      }

      // After the swap max is at least min, so the range is at least one; a range of one value
      // maps every input to that value.
      int range = max - min + 1;

      while ( current > max ) { current -= range; }
      while ( current < min ) { current += range; }

      return current;
    }

    public override void Update( GameTime gameTime )
    {
      // Updating is raised only for the duration of PostUpdateLogic.
      Updating = true;
      
      PostUpdateLogic( gameTime );

      Updating = false;
    }
    #endregion

    #region Draw Methods
    /// <summary>
    /// Nothing is drawn here; the screen clear happens in DrawLogic.
    /// </summary>
    public override void Draw( GameTime gameTime )
    {
    }
    #endregion

    protected override void PostUpdateLogic( GameTime gameTime )
    {
      // A fresh press changes level at once; a held direction changes it again only after the
      // countdown drops below zero.
      LevelChangeRepeatTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
      if ( InputHelper.Instance.IsDownPressed() ||
        ( InputHelper.Instance.IsDown() && LevelChangeRepeatTime < 0f ) )
      {
        if ( GoToNextLevel( 1 ) )
          UpdateLayout();

        // The move sound plays even when no other level is unlocked and the selection stays put.
        SoundManager.PlayCue( "MenuMove_1", this, false, false );
        // The first change of a hold waits LevelChangeStartRepeat, later ones
        // LevelChangeRepeatTime.
        LevelChangeRepeatTime = Repeating ? GlobalSettings.Instance.LevelChangeRepeatTime : GlobalSettings.Instance.LevelChangeStartRepeat;
        Repeating = true;
      }

      if ( InputHelper.Instance.IsUpPressed() ||
        ( InputHelper.Instance.IsUp() && LevelChangeRepeatTime < 0f ) )
      {
        if ( GoToNextLevel( -1 ) )
          UpdateLayout();
        SoundManager.PlayCue( "MenuMove_1", this, false, false );
        LevelChangeRepeatTime = Repeating ? GlobalSettings.Instance.LevelChangeRepeatTime : GlobalSettings.Instance.LevelChangeStartRepeat;
        Repeating = true;
      }

      // Releasing both directions makes the next hold start with the longer initial delay again.
      if ( Repeating && !InputHelper.Instance.IsDown() && !InputHelper.Instance.IsUp() )
      {
        Repeating = false;
      }


      if ( InputHelper.Instance.IsButtonPressed( Buttons.A ) )
      {
        // Only a level with an unlock entry in the active mode can be started.
        if ( ( DirectorsCut ? SaveGame.SaveGame.Current.DCLevelsUnlocked : SaveGame.SaveGame.Current.LevelsUnlocked ).ContainsKey( CurrentLevel ) )
        {
          SoundManager.PlayCue( "NewGame_1", this );
          StartLevel();
        }
      }

      if ( InputHelper.Instance.IsButtonPressed( Buttons.B ) || InputHelper.Instance.IsButtonPressed( Buttons.Back ) )
      {
        if ( !changingGamestate )
        {
          // Stores the index so the next Activate restores this selection.
          GlobalSettings.Instance.CurrentLevel = CurrentLevel;
          SoundManager.PlayCue( "MenuCancel_1", this );
          SoundManager.StopCue( "Complete_1", this, AudioStopOptions.AsAuthored, false );

          InputHelper.Instance.Refresh();

          Activate( "MainMenu" );

          changingGamestate = true;
        }
      }

      // Left or right toggles the saved ghost setting; the on-screen indicator is refreshed only
      // while the LevelSelect GUI is current.
      if ( InputHelper.Instance.IsRightPressed() || InputHelper.Instance.IsLeftPressed() )
      {
        SaveGame.SaveGame.Current.GhostEnabled = !SaveGame.SaveGame.Current.GhostEnabled;

        if ( GUI.Current != null )
        {
          if ( GUI.Current.Name == "LevelSelect" )
          {
            ( GUI.Current.GetControl( "cntGhost" ) as GUIContainer ).Animation = SaveGame.SaveGame.Current.GhostEnabled ? "On" : "Off";
          }
        }
      }

    }

    protected override void DrawLogic( GameTime gameTime )
    {
      GraphicsDevice.Clear( Color.Black );
    }

    protected bool GoToNextLevel( int direction )
    {
      // A zero step would never move, so it is reported as no change.
      if ( direction == 0 ) return false;

      int current = CurrentLevel;

      int lastIndex = ( DirectorsCut ? GlobalSettings.Instance.DirectorsCut : GlobalSettings.Instance.Levels ).Count - 1;
      Dictionary<int, SaveGame.SaveGame.LevelUnlocks> dict = DirectorsCut ? SaveGame.SaveGame.Current.DCLevelsUnlocked : SaveGame.SaveGame.Current.LevelsUnlocked;

      // Steps in the given direction, wrapping at the list ends, until an index with an unlock
      // entry is reached; e.g. with five levels, unlocked {0, 2} and current 0, a forward step
      // passes 1 and stops at 2, returning true. If only the current level is unlocked it wraps
      // back to itself and returns false.
      do
      {
        current = WrapAround( current + direction, 0, lastIndex );
      }
      while ( !dict.ContainsKey( current ) );

      bool changed = !( CurrentLevel == current );

      CurrentLevel = current;

      return changed;
    }
  }
}

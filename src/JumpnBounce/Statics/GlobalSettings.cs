/*
 * Tuning values and level lists for the game, with defaults in the field initialisers that
 * LoadSettings can override from an XML file. Gameplay code reads them through the static
 * Instance. The level members pick either the normal or the directors cut list by IsDirectorsCut
 * and use CurrentLevel as an index into it, falling back to LevelName when the index is outside
 * that list. GetFromSave restores the level and the list choice from the save game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JumpnBounce.SaveGame;
using DeRail_2D.Maps;
using Microsoft.Xna.Framework;
using DeRail_2D.Utilities;
using JumpnBounce.Objects;
using Microsoft.Xna.Framework.Graphics;
using JumpnBounce.ParticleSystems;
using System.IO;
using PanicAttack.GameStates;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;

namespace JumpnBounce.Statics
{
    public class GlobalSettings
    {
        //Display
        public float BlurThreshold = 1000f;
        public float BlurSize = 500f;
        public float BlurDecay = .2f;
        public float BlurSizeDecay = 10f;
        /// <summary>
        /// Fallback name returned whenever CurrentLevel, or the index before it, does not fall
        /// inside the active level list.
        /// </summary>
        public string LevelName = "Level2";
        public float JumpAbility = 12.5f;
        public float DoubleJumpAbility = 12.5f;
        public float TrampolineForce = 15f;
        public float SmashForce = 14f;
        public float Speed = 4f;

        public float SpeedStopDecay = 5f; // Time to Decay released acceleration
        public float TurboIncrease = 5f;
        public float SpeedLimit = 2000f;
        public float TurboDecay = 5f;

        public float TrackSensitivity = 5f;
        public float CameraBoundsSensitivity = 5f; // Speed of Camera Bounds activation

        public float BoostDecay = 900f; // Time to fully decay boost from max charge
        public float BoostUsage = 3f;   //Scaling of boost usage (for when not auto decaying)
        public float BoostActiveUsage = 6f;  //Scaling of boost usage when active
        public float BoostLevel1 = 10f;
        public float BoostLevel2 = 12f;
        public float BoostLevel3 = 17f;
        public float BoostLevel4 = 20f;
        public float BoostSpeed1 = 2000f;
        public float BoostComboBonus = 25f;
        public float BoostContMoveBonus = .1f;


        public float SpeedPickupIncrease = 400f;
        public float SpeedPickupTime = 10f; // powerup time
        public float SpeedPickupDecay = 2000f;

        public float JawsCloseSpeed = 200f;
                
        public float PlayerColorChangeTime = 5f; // Time from first notice of change to activation
        public float PlayerColorFlashTime = 2f; // How quickly does the flash happen?
        public Color PlayerNormalColor = Color.Yellow;
        public Color PlayerSpeedColor = Color.Blue;
        public Color PlayerSpeedChangeColor = Color.Green;
        public Color PlayerFlashColor = Color.Red;

        public float DeathDelay = 1.5f; // Time between dying and doing something about it

        /// <summary>
        /// Copied into physics once, at game LoadContent, after the settings file has been read.
        /// </summary>
        public float Gravity = 25f;        

        public float Enemy1Speed = 1f;
        public float Enemy2Speed = 1f;
        public float EnemyRollingSpeed = 2f;

        public int ExtraPointsValue_1 = 100;
        public int ExtraPointsValue_2 = 300;
        public int ExtraPointsValue_3 = 500;
        public int ExtraPointsValue_4 = 800;
        public int ExtraPointsValue_5 = 1000;
        public int BreakBlock_Points = 50;
        public int ExtraBall_Points = 50;
        public int Checkpoint_Points = 0;

        public float FadeOutTime = 1f;
        public float SplatFadeTime = 1f;

        /// <summary>
        /// These start empty; the 3 passed to each list is only an initial capacity, not a count.
        /// </summary>
        public List<int> IntroSprites = new List<int>(3);
        public List<string> IntroAnimations = new List<string>(3);
        public List<float> IntroChangeTriggers = new List<float>(3);
        public List<bool> IntroFades = new List<bool>(3);

        /// <summary>
        /// XmlIgnore keeps Instance, CurrentLevel and IsDirectorsCut out of the settings file; the
        /// last two are filled from the save game by GetFromSave.
        /// </summary>
        [XmlIgnore]
        public static GlobalSettings Instance = new GlobalSettings();
        [XmlIgnore]
        public int CurrentLevel = 0;
        [XmlIgnore]
        public bool IsDirectorsCut;

        public Vector2 ButtonSize = new Vector2(202, 34);

        public float DFABlockDelay = 1f;
        public float DFABlockSpeed = 200;

        public float FallingBlockSpeed = 100;
        public float FallingBlockDelay = 1f;

        public float SpeedTubeDisableInputTime = 5f;
        public float SpeedTubeDisablePhysicsTime = 0.5f;
        public Vector2 SpeedTubeSpeed = new Vector2(50, 50);
        public float SpeedTubeTime = 5f;
        public float SpeedTubeDecay = 5f;

        public float WaypointEnemySpeed = 20f;
        public float WaypointEnemyTriggerDistance = 5f;

        public float FlamethrowerInactiveTime = 5f;
        public float FlamethrowerActiveTime = 5f;
        public float FlamethrowerDamageWidth = 5f;

        public float FrontBulletSpeed = 20f;
        public float VerticalBulletSpeed = 50f;
        public float BackBulletSpeed = 100f;
        public float BulletDeathSpeed = 20;
        public float BulletBounce = 500;
        public float MinBetweenBulletsTime = 30f;

        public Vector2 SlopeRightSpeed = new Vector2(100, 100);
        public Vector2 SlopeLeftSpeed = new Vector2(-100, 100);
        public float SlopeIncrease = 5f;
        public float SlopeDisableInputTime = 0.5f;
        public float DirectionChangeSpeed = 1f;
        public float StopSpeed = 1f;
        public float MaxBreak = 500f;

        public string CurrentLevelName
        {
            get
            {
                // Example: with 2 normal levels, CurrentLevel 1 gives Levels[1], while
                // CurrentLevel 5 or -1 gives LevelName.
                if (CurrentLevel >= 0 && CurrentLevel < (IsDirectorsCut ? DirectorsCut.Count : Levels.Count))
                    return IsDirectorsCut ? DirectorsCut[CurrentLevel] : Levels[CurrentLevel];
                else
                    return LevelName;
            }
        }

        public string PreviousLevelName
        {
            get
            {
                // Same rule one index back, so at level 0 this returns LevelName.
                if (CurrentLevel - 1 >= 0 && CurrentLevel - 1 < (IsDirectorsCut ? DirectorsCut.Count : Levels.Count))
                    return IsDirectorsCut ? DirectorsCut[CurrentLevel - 1] : Levels[CurrentLevel - 1];
                else
                    return LevelName;
            }
        }

        public float CountdownLevelStart = 3f;
        
        public List<string> Levels = new List<string>();
        public List<string> DirectorsCut = new List<string>();

        public float LevelChangeRepeatTime = .2f;
        public float LevelChangeStartRepeat = .2f;
        
        /// <summary>
        /// Each of these rectangles keeps int.MinValue in every component unless the settings file
        /// supplies other values.
        /// </summary>
        public Rectangle PlayerBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
        public Rectangle HorizontalBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
        public Rectangle VerticalBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
        public Rectangle PlatformBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
        public Rectangle InvisibleBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
        public Rectangle GoalBounds = new Rectangle(int.MinValue, int.MinValue, int.MinValue, int.MinValue);

        #region Methods
        #region Level Methods
        public bool NextLevel()
        {
            // Advances only when the next index exists; with 3 levels and CurrentLevel 2 it
            // returns false and leaves CurrentLevel at 2.
            if (CurrentLevel + 1 < (IsDirectorsCut ? DirectorsCut.Count : Levels.Count))
            {
                CurrentLevel++;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool LevelExist()
        {
            // Asks whether a level after the current one exists in the active list.
            return LevelExist(CurrentLevel + 1);
        }

        public bool LevelExist(int levelNumber)
        {
            return LevelExist(levelNumber, IsDirectorsCut);
        }

        public bool LevelExist(int levelNumber, bool dc)
        {
            // Compares against the list count only, e.g. with 4 entries, level 3 exists and level
            // 4 does not.
            return (levelNumber < (dc ? DirectorsCut : Levels).Count);
        }

        #endregion
        public void GetFromSave()
        {
            // Reads SaveGame.Current, so the save game must be loaded first; a save with no last
            // run leaves the current level and the list choice as they are.
            if (!(SaveGame.SaveGame.Current.LastRun==null))
            {
                CurrentLevel = SaveGame.SaveGame.Current.LastRun.CurrentLevel;
                IsDirectorsCut = SaveGame.SaveGame.Current.LastRun.DirectorsCut;
            }
        }

        public static void LoadSettings()
        {
            // The path is relative, so the file is looked up in the current working directory;
            // without it, the built-in defaults stay.
            if (File.Exists("GlobalSettings.txt"))
            {
                using (FileStream fs = File.OpenRead("GlobalSettings.txt"))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(GlobalSettings));
                    // Replaces Instance with a new object. XmlSerializer first builds it with the
                    // field defaults, so any setting missing from the file keeps its default. Code
                    // still holding the old Instance keeps the old values.
                    Instance = (GlobalSettings)xs.Deserialize(fs);
                }
            }
        }

        public void SaveSettings()
        {
        }
        #endregion
    }
}

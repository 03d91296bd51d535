/*
 * Gives the game its access to save data. Update, gated by AllowDeviceSelection, asks for a
 * storage device through the guide and opens a container on it. Once a container exists, Load
 * reads high scores, the save game and the saved level settings in that order, reporting progress
 * through the caller's counters. Save writes the save game and compressed high scores back. Other
 * code reaches it through the static Instance set by the constructor.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using Microsoft.Xna.Framework;
using System.Threading;

namespace JumpnBounce.SaveGame
{
    public class SaveManager
    {
        #region Singleton
        /// <summary>
        /// Set by each new SaveManager, so the last one constructed is the one reached here.
        /// </summary>
        public static SaveManager Instance;
        public static SaveGame CurrentSave;
        public static HighScoreSave CurrentHighScores;

        /// <summary>
        /// True only after Load has finished all of its steps.
        /// </summary>
        public bool Loaded { get; protected set; }
        #endregion

        #region Variables
        public StorageContainer StorageContainer = null;
        public StorageDevice StorageDevice = null;
        private IAsyncResult StorageSelection = null;
        /// <summary>
        /// While false, Update returns at once, so no device is requested and no container gets
        /// opened.
        /// </summary>
        public static bool AllowDeviceSelection = false;
        #endregion

        #region Constructors
        public SaveManager()
        {
            Instance = this;
            Loaded = false;
        }
        #endregion

        #region Methods
        public void Update(GameTime gameTime)
        {
            if (!AllowDeviceSelection)
                return;

            if (StorageDevice == null)
            {
                // A selector request is made only while the guide is hidden; any exception from
                // the request is ignored, and the next Update tries again.
                if (!Guide.IsVisible)
                {
                    try
                    {
                        StorageSelection = Guide.BeginShowStorageDeviceSelector(null, null);
                    }
                    catch (Exception) { }
                }
                if (StorageSelection != null && StorageSelection.IsCompleted)
                {
                    // A null device clears the selection, so the selector is requested again on a
                    // later Update.
                    StorageDevice = Guide.EndShowStorageDeviceSelector(StorageSelection);
                    if (StorageDevice != null)
                    {
                        try
                        {
                            StorageContainer = StorageDevice.OpenContainer("Example Studio\\Panic Attack");
                        }
                        catch (Exception)
                        {
                            // The container could not be opened, so device and selection are both
                            // cleared and the next Update starts over.
                            StorageSelection = null;
                            StorageDevice = null;
                        }
                    }
                    else
                        StorageSelection = null;
                }
            }

        }

        public void Load(ref int totalLoadAmount, ref int loadingProgress, ref string loadingStatus, ref Mutex statusMutex)
        {
            if (StorageContainer == null)
                return;

            // Status text is written under the caller's mutex, so a reader holding the same mutex
            // sees each message whole.
            statusMutex.WaitOne();
            loadingStatus = "Loading Highscores...";
            statusMutex.ReleaseMutex();

            // Three steps follow, each adding one to progress; e.g. 10 and 4 on entry become 13
            // and 7 on return.
            totalLoadAmount += 3;

            // Compressed high scores are tried first; the plain file is tried only if the
            // compressed one is missing or fails to load, and a fresh HighScoreSave is the last
            // fallback.
            if (!File.Exists(Path.Combine(StorageContainer.Path, "HighScores.compsav"))
                || !HighScoreSave.LoadCompressed(Path.Combine(StorageContainer.Path, "HighScores.compsav")))
            {
                if (!File.Exists(Path.Combine(StorageContainer.Path, "HighScores.sav")) 
                    || !HighScoreSave.Load(Path.Combine(StorageContainer.Path, "HighScores.sav")))
                {
                    new HighScoreSave(false);
                }
            }
            loadingProgress += 1;
            
            statusMutex.WaitOne();
            loadingStatus = "Loading SaveGame...";
            statusMutex.ReleaseMutex();

            if (!File.Exists(Path.Combine(StorageContainer.Path, "SaveGame.sav"))
                || !SaveGame.Load(Path.Combine(StorageContainer.Path, "SaveGame.sav")))
            {
                new SaveGame();
            }
            loadingProgress += 1;

            statusMutex.WaitOne();
            loadingStatus = "Loading Dynamic Settings...";
            statusMutex.ReleaseMutex();

            // Must come after the save game load, since it reads the level and the list choice
            // from SaveGame.Current.LastRun.
            Statics.GlobalSettings.Instance.GetFromSave();
            loadingProgress += 1;

            Loaded = true;
        }

        public void Save()
        {
            // Skipped when no container was opened or its device is no longer connected. High
            // scores are always written to the compressed file, which Load checks first.
            if (StorageContainer != null && StorageContainer.StorageDevice.IsConnected)
            {
                SaveGame.SaveCurrent(Path.Combine(StorageContainer.Path, "SaveGame.sav"));
                HighScoreSave.SaveCurrent(Path.Combine(StorageContainer.Path, "HighScores.compsav"));
            }
        }
        #endregion
    }
}

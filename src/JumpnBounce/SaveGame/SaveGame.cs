/*
 * Player progress saved as XML: unlocked levels for the base game and the director's cut, ghost
 * setting, code, death count and the last puzzle run. The level dictionaries are skipped by
 * XmlSerializer and travel through the two array properties, whose setters merge entries into
 * them. The constructor makes the new instance SaveGame.Current and SaveManager.CurrentSave and
 * seeds the base levels; XmlSerializer runs it too, so a loaded save starts from those seeds
 * before stored entries are merged. Load and Save swallow any exception and report only true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace JumpnBounce.SaveGame
{    
    public class SaveGame
    {
        /// <summary>
        /// One level's entry, keyed by LevelNumber; the empty constructor lets XmlSerializer build
        /// it.
        /// </summary>
        public class LevelUnlocks
        {
            public bool GoldUnlocked;
            public bool SilverUnlocked;
            public bool BronzeUnlocked;
            public bool DirectorsCut;
            public int LevelNumber;

            public LevelUnlocks()
            { }

            public LevelUnlocks(int levelNumber, bool directorsCut) 
                : this(levelNumber, directorsCut, false, false, false) 
            { }

            public LevelUnlocks(int levelNumber, bool directorsCut, bool gold, bool silver, bool bronze)
            {
                LevelNumber = levelNumber;
                DirectorsCut = directorsCut;

                GoldUnlocked = gold;
                SilverUnlocked = silver;
                BronzeUnlocked = bronze;
            }
        }

        [XmlIgnore]
        public static SaveGame Current;

        // This is a seperate variable because a dictionary is not serializable.
        [XmlIgnore]
        public Dictionary<int, LevelUnlocks> LevelsUnlocked = new Dictionary<int, LevelUnlocks>();
        [XmlIgnore]
        public Dictionary<int, LevelUnlocks> DCLevelsUnlocked = new Dictionary<int, LevelUnlocks>();

        /// <summary>
        /// The getter hands XmlSerializer the values; the setter never clears, it adds new levels
        /// and replaces ones with the same number.
        /// </summary>
        public LevelUnlocks[] LevelsUnlockedHack
        {
            get { return LevelsUnlocked.Values.ToArray(); }
            set 
            {
                foreach (LevelUnlocks lu in value)
                {
                    if (!LevelsUnlocked.ContainsKey(lu.LevelNumber))
                        LevelsUnlocked.Add(lu.LevelNumber, lu);
                    else
                        LevelsUnlocked[lu.LevelNumber] = lu;
                }
            }
        }

        public LevelUnlocks[] DCLevelsUnlockedHack
        {
            get { return DCLevelsUnlocked.Values.ToArray(); }

            set
            {
                foreach (LevelUnlocks lu in value)
                {
                    if (!DCLevelsUnlocked.ContainsKey(lu.LevelNumber))
                        DCLevelsUnlocked.Add(lu.LevelNumber, lu);
                    else
                        DCLevelsUnlocked[lu.LevelNumber] = lu;
                }
            }
        }

        public bool GhostEnabled = true;

        public SaveGame()
        {
            Current = this;
            SaveManager.CurrentSave = this;

            //add unlocks for the basegame
            if (LevelsUnlocked.Count < 4)
            {
                if (!LevelsUnlocked.ContainsKey(0))
                    LevelsUnlocked.Add(0, new LevelUnlocks(0, false));
                if (!LevelsUnlocked.ContainsKey(1))
                    LevelsUnlocked.Add(1, new LevelUnlocks(1, false));
                if (!LevelsUnlocked.ContainsKey(2))
                    LevelsUnlocked.Add(2, new LevelUnlocks(2, false));
                if (!LevelsUnlocked.ContainsKey(27))
                    LevelsUnlocked.Add(27, new LevelUnlocks(27, false));
            }
        }

        public bool DirectorsCutUnlocked
        {
            // True only when Code holds one exact value; Code starts at 0.
            get { return Code == 1088848108; }
        }
     
        /// <summary>
        /// Returns false if the file is missing or anything throws; on success Current is the
        /// loaded save, and its LastRun, when present, becomes PuzzleRun.Current.
        /// </summary>
        public static bool Load(string filename)
        {
            Stream stream = null;
            bool success = false;
            try
            {
                if (File.Exists(filename))
                {
                    stream = File.OpenRead(filename);
                    XmlSerializer Serializer = new XmlSerializer(typeof(SaveGame));
                    SaveGame.Current = (SaveGame)Serializer.Deserialize(stream);

                    if (Current.LastRun != null)
                        PuzzleRun.Current = Current.LastRun;

                    success = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    if (stream != null)
                        stream.Close();
                }
                catch (Exception)
                {
                }
            }

            return success;
        }
        /// <summary>
        /// File.Create replaces any existing file; the live PuzzleRun.Current is copied into
        /// LastRun first so it is written too.
        /// </summary>
        public bool Save(string filename)
        {
            Stream stream = null;
            bool success = false;
            try
            {
                stream = File.Create(filename);
                XmlSerializer Serializer = new XmlSerializer(typeof(SaveGame));
                if(PuzzleRun.Current != null)
                    LastRun = PuzzleRun.Current;
                Serializer.Serialize(stream, this);
                success = true;

            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    if (stream != null)
                        stream.Close();
                }
                catch (Exception)
                {
                }
            }

            return success;
        }

        /// <summary>
        /// Returns false when no save is current.
        /// </summary>
        public static bool SaveCurrent(string filename)
        {
            if (Current != null)
                return Current.Save(filename);
            return false;
        }

        public bool LevelUnlocked(int level, bool dc)
        {
            Dictionary<int, LevelUnlocks> levels = dc ? DCLevelsUnlocked : LevelsUnlocked;

            // A level counts as unlocked when it has an entry, whatever its medal flags.
            return levels.ContainsKey(level);
        }

        public bool NextLevelUnlocked()
        {
            // Checks the level after GlobalSettings' current one, in the set chosen by
            // IsDirectorsCut.
            return LevelUnlocked(global::JumpnBounce.Statics.GlobalSettings.Instance.CurrentLevel + 1, global::JumpnBounce.Statics.GlobalSettings.Instance.IsDirectorsCut);
        }

        public int Code = 0;

        public int DeathCount = 0;
        
        public PuzzleRun LastRun;
    }
}

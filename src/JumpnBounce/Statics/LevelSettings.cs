/*
 * Holds the active level's settings in static fields and fills them from one XML file per level.
 * Load deserializes Content/Maps/<name>.txt once into SerializableLevelSettings, caches it by
 * level name, and then copies the cached values into the statics. LoadAll warms that cache for the
 * level lists in GlobalSettings. StartPosition and GoalPosition are not part of the file, and Load
 * leaves them untouched.
 */
#region Using Statements
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;

using DeRail_2D;
using DeRail_2D.Lib.XACT3;
#endregion

namespace JumpnBounce.Statics
{
    public class LevelSettings
    {
        #region variables
        /// <summary>
        /// These values are in use until the first Load succeeds.
        /// </summary>
        public static Vector2 StartPosition = new Vector2(0, 0);
        public static Vector2 GoalPosition = Vector2.Zero;
        public static Vector2 ViewportStart = new Vector2(0, 0);
        public static Vector2 ViewportMinimum = new Vector2(0, 0);
        public static Vector2 ViewportMaximum = new Vector2(0, 40);
        public static Vector2 ViewportPadding = new Vector2(100, 100);
        public static string BackgroundImage = "";
        public static Vector3 BackgroundColor = Vector3.Zero;
        public static float StartDelay = 1;
        public static float TargetTime = 200;
        public static float ScorePerSecond = 1;
        public static string MusicCue = "";
        public static float GoldTime = 89, SilverTime = 142, BronzeTime = 316;
        public static List<string> DummyNames = new List<string>();
        public static List<float> DummyTimes = new List<float>();
        
        public static Dictionary<string, SerializableLevelSettings> LoadedSettings = new Dictionary<string, SerializableLevelSettings>();
        #endregion

        #region Methods
        /// <summary>
        /// Returns false and changes no static field when the file is missing. A cached level is
        /// copied again on each call without the file being read again, so edits to the file after
        /// its first load are not seen.
        /// </summary>
        public static bool Load(string levelname)
        {
            string filepath = "Content/Maps/" + levelname + ".txt";
            if (File.Exists(filepath))
            {
                SerializableLevelSettings settings;
                if (!LoadedSettings.ContainsKey(levelname))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(SerializableLevelSettings));
                    // If deserializing throws, nothing is cached.
                    using (Stream s = File.OpenRead(filepath))
                        settings = (SerializableLevelSettings)xs.Deserialize(s);

                    LoadedSettings.Add(levelname, settings);
                }
                else
                {
                    settings = LoadedSettings[levelname];
                }

                ViewportStart = settings.ViewportStart;
                ViewportPadding = settings.ViewportPadding;
                ViewportMinimum = settings.ViewportMinimum;
                ViewportMaximum = settings.ViewportMaximum;
                BackgroundImage = settings.BackgroundImage;
                BackgroundColor = settings.BackgroundColor;
                StartDelay = settings.StartDelay;
                TargetTime = settings.TargetTime;
                ScorePerSecond = settings.ScorePerSecond;
                MusicCue = settings.MusicCue;
                GoldTime = settings.GoldTime;
                SilverTime = settings.SilverTime;
                BronzeTime = settings.BronzeTime;
                // The lists are assigned by reference, so adding to DummyNames or DummyTimes also
                // changes the cached settings for this level.
                DummyNames = settings.DummyNames;
                DummyTimes = settings.DummyTimes;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the DirectorsCut levels first, then Levels, and loads a name that is in both lists
        /// or already cached only once. Each Load copies into the statics, so afterwards they hold
        /// the last level this call newly loaded, if there was one. A missing file is skipped
        /// silently because the return value is ignored, but a deserialization exception ends the
        /// loop.
        /// </summary>
        public static void LoadAll()
        {
            foreach (string levelname in GlobalSettings.Instance.DirectorsCut)
            {
                if (!LoadedSettings.ContainsKey(levelname))
                {
                    Load(levelname);
                }
            }

            foreach (string levelname in GlobalSettings.Instance.Levels)
            {
                if (!LoadedSettings.ContainsKey(levelname))
                {
                    Load(levelname);
                }
            }
        }

        public static bool Save(string levelname)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Mirrors the static settings with the same defaults, as public fields that XmlSerializer
        /// can fill. An element missing from the file keeps its initializer value.
        /// </summary>
        public class SerializableLevelSettings
        {
            #region Settings
            public Vector2 ViewportStart = new Vector2(0, 0);
            public Vector2 ViewportMinimum = new Vector2(0, 0);
            public Vector2 ViewportMaximum = new Vector2(0, 40);
            public Vector2 ViewportPadding = new Vector2(100, 100);
            public string BackgroundImage = "";
            public Vector3 BackgroundColor = Vector3.Zero;
            public float StartDelay = 1;
            public float TargetTime = 200;
            public float ScorePerSecond = 1;
            public string MusicCue = "";
            public float GoldTime = 89, SilverTime = 142, BronzeTime = 316;
            public List<string> DummyNames = new List<string>();
            public List<float> DummyTimes = new List<float>();
            #endregion
        }
    }
}

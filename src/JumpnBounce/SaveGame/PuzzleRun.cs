/*
 * One timed attempt at a level, stored as XML and in a compact binary form, and ordered by elapsed
 * time and then by date so high-score lists can be sorted. The static Current holds the active
 * run, and creating a run with current set moves the previous one into the save's LastRun.
 * IsHighScore checks against the top five runs kept per level for the normal or director's cut
 * set.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;

namespace JumpnBounce.SaveGame
{
    public class PuzzleRun : IComparable<PuzzleRun>
    {
        #region Members

        [XmlIgnore]
        public static PuzzleRun Current;

        [XmlAttribute]
        public DateTime Date = DateTime.Now;

        [XmlIgnore]
        public TimeSpan CurrentTime = new TimeSpan(0);

        /// <summary>
        /// CurrentTime is ignored by the serializer, so the time is saved and restored through this
        /// tick count.
        /// </summary>
        [XmlAttribute("CurrentTicks")]
        public long CurrentTicks
        {
            get { return CurrentTime.Ticks; }
            set { CurrentTime = new TimeSpan(value); }
        }

        [XmlAttribute]
        public int LevelsPlayed;

        [XmlAttribute]
        public bool DirectorsCut;

        [XmlAttribute]
        public bool HasCheckpoint;

        /// <summary>
        /// With no attribute marker, Checkpoint is serialized as a child element.
        /// </summary>
        public Vector2 Checkpoint = Vector2.Zero;

        [XmlAttribute]
        public int CurrentLevel = -1;

        [XmlAttribute]
        public string Gamertag = "";

        [XmlIgnore]
        public bool IsHighScore
        {
            // Fewer than five stored runs for the level always qualify. Otherwise the stored list
            // is sorted in place, fastest first, and the static Current run's time must beat the
            // fifth entry; for example, 41 s qualifies against a fifth place of 45 s.
            get
            {
                if (!DirectorsCut)
                {
                    var level = GlobalSettings.Instance.Levels[CurrentLevel];
                }
                else
                {
                    var level = GlobalSettings.Instance.DirectorsCut[CurrentLevel];
                }
                var scoresTable = DirectorsCut ? HighScoreSave.Current.DCHighScores : HighScoreSave.Current.HighScores;
                if (scoresTable[CurrentLevel].Count < 5)
                    return true;//Needs to be in top 5

                if (DirectorsCut)
                    HighScoreSave.Current.DCHighScores[CurrentLevel].Sort();
                else
                    HighScoreSave.Current.HighScores[CurrentLevel].Sort();

                //If Our Current run is better than the bottom spot, it's a high run
                if (Current.CurrentTime < scoresTable[CurrentLevel][4].CurrentTime)
                    return true;
                return false;
            }
        }


        #endregion

        #region Methods

        #region Initialization

        public PuzzleRun()
        {
        }

        /// <summary>
        /// Reads fields in the exact order AppendToStream writes them; Date and checkpoint data are
        /// not part of this form.
        /// </summary>
        public PuzzleRun(BinaryReader r)
        {
            DirectorsCut = r.ReadBoolean();
            CurrentLevel = r.ReadInt32();
            CurrentTicks = r.ReadInt64();
            Gamertag = r.ReadString();
        }

        public PuzzleRun(bool current)
        {
            if (current)
            {
                SaveGame.Current.LastRun = Current;
                Current = this;
            }

            DirectorsCut = GlobalSettings.Instance.IsDirectorsCut;
            CurrentLevel = GlobalSettings.Instance.CurrentLevel;
            Gamertag = "Debug";
        }


        #endregion

        #region Read/Write

        public void AppendToStream(BinaryWriter w)
        {
            w.Write(DirectorsCut);
            w.Write(CurrentLevel);
            w.Write(CurrentTicks);
            w.Write(Gamertag);
        }


        #endregion

        #region IComparable<PuzzleRun> Members

        /// <summary>
        /// Equal times fall back to the date, so of two 30-second runs the older one sorts first.
        /// </summary>
        int IComparable<PuzzleRun>.CompareTo(PuzzleRun other)
        {
            int value = CurrentTime.CompareTo(other.CurrentTime);
            if (value == 0)
                return Date.CompareTo(other.Date);
            return value;
        }

        #endregion

        #endregion
    }
}

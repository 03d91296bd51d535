// Stand-in for the studio's unpublished DeRail_2D engine: XACT sound manager without audio output, keeping each cue's state per (name, owner) (written from the game's callers).
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace DeRail_2D.Components.Sound
{
    /// <summary>
    /// No sound banks exist, so nothing is heard; the manager keeps which cues play for which
    /// owner: playing from PlayCue/PlayIfNotPlaying until StopCue/StopMine, paused and resumed by owner.
    /// The flags the game passes (loop, music, ...) change nothing without audio.
    /// </summary>
    public class SoundManager
    {
        static readonly object sync = new object();
        static SoundManager instance;

        readonly List<CueState> cues = new List<CueState>();

        /// <summary>Registers itself as the manager behind the static calls; the XACT files are not read.</summary>
        public SoundManager(DeRailGame game, string engineFile, string soundBank, string waveBank)
        {
            lock (sync)
                instance = this;
        }

        public static void PlayCue(string cue, object owner)
        {
            lock (sync)
            {
                CueState c = Find(cue, owner);
                if (c == null)
                    Cues.Add(new CueState { Name = cue, Owner = owner });
                else
                    c.Paused = false;
            }
        }

        public static void PlayCue(string cue, object owner, bool b1) { PlayCue(cue, owner); }
        public static void PlayCue(string cue, object owner, bool b1, bool b2) { PlayCue(cue, owner); }

        /// <summary>Starts the cue for this owner unless it already plays (or is paused).</summary>
        public static void PlayIfNotPlaying(string cue, object owner, bool b1)
        {
            lock (sync)
                if (Find(cue, owner) == null)
                    PlayCue(cue, owner);
        }

        public static void PlayIfNotPlaying(string cue, object owner, bool b1, bool b2) { PlayIfNotPlaying(cue, owner, b1); }
        public static void PlayIfNotPlaying(string cue, object owner, bool b1, bool b2, bool b3) { PlayIfNotPlaying(cue, owner, b1); }

        /// <summary>Stops the cue for every owner.</summary>
        public static void StopCue(string cue)
        {
            lock (sync)
                Cues.RemoveAll(c => c.Name == cue);
        }

        /// <summary>Stops the cue of this owner.</summary>
        public static void StopCue(string cue, object owner)
        {
            lock (sync)
                Cues.RemoveAll(c => c.Name == cue && c.Owner == owner);
        }

        public static void StopCue(string cue, object owner, AudioStopOptions options, bool b) { StopCue(cue, owner); }

        /// <summary>Stops every cue of this owner.</summary>
        public static void StopMine(object owner)
        {
            lock (sync)
                Cues.RemoveAll(c => c.Owner == owner);
        }

        public static void StopMine(object owner, AudioStopOptions options) { StopMine(owner); }

        /// <summary>Pauses the owner's cue.</summary>
        public static void PauseCue(string cue, object owner, object pauser, bool b)
        {
            lock (sync)
            {
                CueState c = Find(cue, owner);
                if (c != null)
                    c.Paused = true;
            }
        }

        /// <summary>Resumes the owner's paused cue.</summary>
        public static void ResumeCue(string cue, object owner, object resumer, bool b)
        {
            lock (sync)
            {
                CueState c = Find(cue, owner);
                if (c != null)
                    c.Paused = false;
            }
        }

        /// <summary>True from PlayCue until the cue is stopped (a paused cue still counts, as in XACT).</summary>
        public static bool IsPlaying(string cue, object owner)
        {
            lock (sync)
                return Find(cue, owner) != null;
        }

        public static bool IsPlaying(string cue, object owner, bool b) { return IsPlaying(cue, owner); }

        /// <summary>The cue list of the registered manager (a fresh one if the game made none, e.g. in tests).</summary>
        static List<CueState> Cues
        {
            get
            {
                if (instance == null)
                    instance = new SoundManager(null, null, null, null);
                return instance.cues;
            }
        }

        static CueState Find(string cue, object owner)
        {
            return Cues.Find(c => c.Name == cue && c.Owner == owner);
        }

        class CueState
        {
            public string Name;
            public object Owner;
            public bool Paused;
        }
    }
}

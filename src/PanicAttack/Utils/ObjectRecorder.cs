using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace PanicAttack.Utils
{
    /// <summary>
    /// Records a target's animation names and positions against elapsed time, replays them onto a
    /// target and writes them to a binary stream; only the two lists and MaxTime are serialized to
    /// XML.
    /// </summary>
    public class ObjectRecorder
    {
        public struct AnimationEntry
        {
            public float Time;
            public string Animation;
             public AnimationEntry(float time, string animation)
             {
                 Time = time; Animation = animation;
             }
        }
        public struct PositionEntry
        {
            public float Time;
            public Vector2 Position;
             public PositionEntry(float time, Vector2 position)
             {
                 Time = time; Position = position;
             }
        }

        public List<AnimationEntry> Animations;
        public List<PositionEntry> Positions;

        [XmlIgnore]
        public float CurrentTime;
        [XmlIgnore]
        public AnimatedObject Target;
        [XmlIgnore]
        public bool Recording;
        [XmlIgnore]
        public bool PlayBack;
        [XmlIgnore]
        public bool Active;

        [XmlIgnore]
        private float AnimationUpdateTime = 0;
        [XmlIgnore]
        private float PositionUpdateTime = 0;

        [XmlIgnore]
        public float PlaybackTime
        {
            // Playback length is the time of the last position entry; this throws if Positions is
            // empty.
            get { return this.Positions[this.Positions.Count - 1].Time; }
        }

        [XmlIgnore]
        public int CurrentAnimFrame = 0;
        [XmlIgnore]
        public int CurrentPosFrame = 0;

        [XmlIgnore]
        public bool SmoothPlaybackMovement = true;

        [XmlIgnore]
        public float FPS
        {
            // FPS and TimePerFrame are reciprocals, e.g. FPS 25 gives a TimePerFrame of 0.04
            // seconds.
            get { return 1f / this.TimePerFrame; }
            set { this.TimePerFrame = 1f / value; }
        }
        [XmlIgnore]
        public float TimePerFrame = 1f;
        /// <summary>
        /// A value of -1 means no time limit; any other value stops updates once CurrentTime passes
        /// it.
        /// </summary>
        public float MaxTime = -1;

        public ObjectRecorder()
        {
            this.Animations = new List<AnimationEntry>();
            this.Positions = new List<PositionEntry>();
            this.FPS = 25;
        }

        /// <summary>
        /// Reads the layout written by AppendToStream: both counts first, then every animation
        /// entry, then every position entry, so the two methods must change together.
        /// </summary>
        public ObjectRecorder(BinaryReader r)
        {
            int NumAnimations = r.ReadInt32();
            int NumPositions = r.ReadInt32();
            this.Animations = new List<AnimationEntry>(NumAnimations);
            this.Positions = new List<PositionEntry>(NumPositions);
            for (int i = 0; i < NumAnimations; i++)
            {
                this.Animations.Add(new AnimationEntry(r.ReadSingle(), r.ReadString()));
            }
            for (int i = 0; i < NumPositions; i++)
            {
                this.Positions.Add(new PositionEntry(r.ReadSingle(), new Vector2(r.ReadSingle(), r.ReadSingle())));
            }
            // FPS is not part of the stream, so a loaded recording always samples at 25 frames per
            // second.
            this.FPS = 25;
        }

        /// <summary>
        /// Informs the recorder that it is now recording
        /// </summary>
        public void StartRecording(AnimatedObject recordObject)
        {
            this.Recording = true;
            this.PlayBack = false;
            this.Active = true;
            this.Target = recordObject;

            // reset all the values to their initial settings so it can start recording
            //      right away.
            this.AnimationUpdateTime = 0;
            this.PositionUpdateTime = 0;
            this.CurrentAnimFrame = 0;
            this.CurrentPosFrame = 0;
            this.CurrentTime = 0;
            this.Positions.Clear();
            this.Animations.Clear();
            // Seeding both lists at time zero lets playback start from the first entry and gives
            // the lerp a start point.
            this.Positions.Add(new PositionEntry(this.CurrentTime, this.Target.Position));
            this.Animations.Add(new AnimationEntry(this.CurrentTime, this.Target.Animation));
        }

        /// <summary>
        /// Updates this object (given specific time value passed).
        /// </summary>
        /// <param name="t"></param>
        public void Update(float t)
        {
            // An update past MaxTime is dropped, so a capped recording or playback freezes rather
            // than ending.
            if (this.Target == null || !this.Active || (this.MaxTime != -1 && this.CurrentTime > this.MaxTime))
            {
                return;
            }

            this.CurrentTime += t;
            this.AnimationUpdateTime += t;
            this.PositionUpdateTime += t;

            // if recording, then add animations and positions to appropriate lists
            if (this.Recording)
            {
                this.UpdateRecording(t);
            }
            // if playing back, change target animations and positions for target.
            else if (this.PlayBack)
            {
                this.UpdatePlayback(t);
            }
        }

        protected virtual void UpdateRecording(float t)
        {
            // A new animation entry is added only when at least one frame interval has passed and
            // the name differs from the last entry, so the list holds changes, not samples.
            if ((this.Animations.Count <= 0) || (this.AnimationUpdateTime > this.TimePerFrame && this.Target.Animation != this.Animations[this.CurrentAnimFrame].Animation))
            {
                this.Animations.Add(new AnimationEntry(this.CurrentTime, this.Target.Animation));
                AnimationUpdateTime = 0;
                // CurrentAnimFrame tracks the index of the last entry added, which the comparison
                // above depends on.
                this.CurrentAnimFrame++;
            }
            // Positions are sampled at most once per frame interval whether or not the target
            // moved.
            if ((this.Positions.Count <= 0) || this.PositionUpdateTime > this.TimePerFrame)
            {
                this.Positions.Add(new PositionEntry(this.CurrentTime, this.Target.Position)); 
                this.PositionUpdateTime = 0;
                this.CurrentPosFrame++;
            }
        }

        protected virtual void UpdatePlayback(float t)
        {
            // if the animation should be updated, then do that.
            if (this.AnimationUpdateTime > this.TimePerFrame)
            {
                // Walk down the Animation timeline until the current time is after the current timespan frame and before the next one
                while (this.CurrentAnimFrame + 1 < this.Animations.Count &&
                     this.CurrentTime > this.Animations[this.CurrentAnimFrame + 1].Time)
                {
                    this.CurrentAnimFrame++;
                }
                // Set animation
                this.Target.Animation = this.Animations[this.CurrentAnimFrame].Animation;
            }

            // if the object should move smoothly
            if (this.SmoothPlaybackMovement)
            {
                // Step to the next position frame once the current time has passed it
                if (this.CurrentPosFrame + 1 < this.Positions.Count &&
                    this.CurrentTime > this.Positions[this.CurrentPosFrame + 1].Time)
                {
                    this.CurrentPosFrame++;
                }
                // lerp position from last position to the next position with amt based on where time is between those positions.
                if (this.CurrentPosFrame + 1 < this.Positions.Count)
                {
                    // The lerp amount is 0 at the current entry's time and 1 at the next; e.g.
                    // entries at 0.0 and 0.04 with CurrentTime 0.01 give 0.25. Two entries with
                    // the same time would divide by zero.
                    this.Target.Position = Vector2.Lerp(this.Positions[this.CurrentPosFrame].Position,
                        this.Positions[this.CurrentPosFrame + 1].Position,
                        (this.CurrentTime - this.Positions[this.CurrentPosFrame].Time) / (this.Positions[this.CurrentPosFrame + 1].Time - this.Positions[this.CurrentPosFrame].Time));
                }
            }
            else if (this.PositionUpdateTime > this.TimePerFrame)
            {
                // Walk down the Position timeline until the current time is after the current timespan frame and before the next one
                while (this.CurrentPosFrame + 1 < this.Positions.Count &&
                    this.CurrentTime > this.Positions[this.CurrentPosFrame + 1].Time)
                {
                    this.CurrentPosFrame++;
                }
                this.Target.Position = this.Positions[this.CurrentPosFrame].Position;
            }

            // Playback ends once the last position entry is reached, so it is the last position
            // time, not the last animation, that sets the length.
            if (this.CurrentPosFrame + 1 >= this.Positions.Count)
            {
                this.StopPlayback();
            }

        }

        /// <summary>
        /// Informs the recorder that it is no longer recording (though it can be later started again and added to again)
        /// </summary>
        public void StopRecording()
        {
            if (!this.Recording)
            {
                return;
            }
            this.Recording = false;
            this.Active = false;
        }

        /// <summary>
        /// Tells the recorder that they wish to play back the data with such an object as the target
        /// </summary>
        /// <param name="target"></param>
        public void StartPlayback(AnimatedObject target)
        {
            // Playback needs at least one entry in each list, because the first entries are
            // applied straight away.
            if (target == null || this.Positions.Count == 0 || this.Animations.Count == 0)
            {
                return;
            }

            // AnimationUpdateTime and PositionUpdateTime are not reset here, so the first
            // animation step may wait for or skip a frame interval.
            this.Target = target;
            this.CurrentPosFrame = 0;
            this.CurrentAnimFrame = 0;
            this.CurrentTime = 0;
            this.PlayBack = true;
            this.Recording = false;
            this.Active = true;

            this.Target.Position = this.Positions[this.CurrentPosFrame].Position;
            this.Target.Animation = this.Animations[this.CurrentAnimFrame].Animation;

        }
        
        /// <summary>
        /// Tells the player to stop playback (coupled with StopRecording this should end an action from both sides).
        /// </summary>
        public void StopPlayback()
        {
            if (!this.PlayBack)
            {
                return;
            }
            this.PlayBack = false;
            this.Active = false;
            // The target is left with an empty animation name after playback.
            this.Target.Animation = "";
        }

        /// <summary>
        /// Strings are written by BinaryWriter with a length prefix, which the BinaryReader
        /// constructor reads back.
        /// </summary>
        public void AppendToStream(BinaryWriter w)
        {
            w.Write(this.Animations.Count);
            w.Write(this.Positions.Count);

            for (int i = 0; i < this.Animations.Count; i++)
            {
                w.Write(this.Animations[i].Time);
                w.Write(this.Animations[i].Animation);
            }
            for (int i = 0; i < this.Positions.Count; i++)
            {
                w.Write(this.Positions[i].Time);
                w.Write(this.Positions[i].Position.X);
                w.Write(this.Positions[i].Position.Y);
            }
        }

    }
}

// Stand-in for the studio's unpublished sprite/tile engine: runtime state of one sprite animation (written from the game's callers).
namespace Sprites
{
    /// <summary>
    /// Clock of one animation of a shared sprite; advanced by SpriteManager.Update.
    /// </summary>
    public class SpriteAnimation
    {
        internal readonly Frame[] Frames;
        readonly float frameTime;

        public string Name { get; private set; }
        public bool Looped { get; private set; }
        /// <summary>Seconds spent on the current frame.</summary>
        public float PassedTime { get; set; }
        public int CurrentFrame { get; set; }
        /// <summary>True once a one-shot animation has shown its last frame for its full time.</summary>
        public bool Ended { get; set; }

        internal SpriteAnimation(Animation definition, Frame[] frames)
        {
            Name = definition.Name;
            Looped = definition.Looped;
            Frames = frames;
            frameTime = definition.Rate > 0 ? 1f / definition.Rate : 0f;
        }

        /// <summary>
        /// Restarts from the first frame.
        /// </summary>
        public void Start()
        {
            PassedTime = 0;
            CurrentFrame = 0;
            Ended = false;
        }

        internal void Update(float seconds)
        {
            if (Ended || frameTime <= 0 || Frames.Length == 0)
                return;
            PassedTime += seconds;
            while (PassedTime >= frameTime && !Ended)
            {
                PassedTime -= frameTime;
                if (CurrentFrame + 1 < Frames.Length)
                    CurrentFrame++;
                else if (Looped)
                    CurrentFrame = 0;
                else
                    Ended = true;
            }
        }
    }
}

// Stand-in for the studio's unpublished sprite/tile engine: sprite frames and animation definitions (written from the game's callers).
using Microsoft.Xna.Framework;

namespace Sprites
{
    /// <summary>
    /// Source rectangle on the sprite sheet and the pivot inside it.
    /// </summary>
    public class BaseFrame
    {
        internal readonly Rectangle Source;
        internal readonly Point Pivot;

        public BaseFrame(Rectangle source, Point pivot)
        {
            Source = source;
            Pivot = pivot;
        }
    }

    /// <summary>
    /// A named frame of a sprite.
    /// </summary>
    public class Frame
    {
        internal readonly string Name;
        internal readonly BaseFrame BaseFrame;

        public Frame(string name, BaseFrame baseFrame)
        {
            Name = name;
            BaseFrame = baseFrame;
        }
    }

    /// <summary>
    /// Named sequence of frame names played at Rate frames per second, looped unless Looped is false.
    /// </summary>
    public class Animation
    {
        internal readonly string Name;
        internal readonly string[] FrameNames;
        internal readonly int Rate;
        internal bool Looped = true;

        public Animation(string name, string[] frameNames, int speed)
        {
            Name = name;
            FrameNames = frameNames;
            Rate = speed;
        }
    }
}

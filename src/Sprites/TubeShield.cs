/*
 * Defines the TubeShield sprite: a single 65 by 85 Guess frame and five Track frames, used by one
 * Track animation.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class TubeShield : Sprite
    {
        public TubeShield()
        {
            Name = "TubeShield";
            // Track_0 to Track_4 all cut the same 147 by 47 rectangle at 0,0, so every step of the
            // Track animation uses the same pixels; Guess belongs to no animation.
            Frames = new Frame[]
            {

                new Frame("Guess",
                    new BaseFrame(new Rectangle(296, 0, 65, 85), new Point(32, 42))),
                new Frame("Track_0",
                    new BaseFrame(new Rectangle(0, 0, 147, 47), new Point(73, 23))),
                new Frame("Track_1",
                    new BaseFrame(new Rectangle(0, 0, 147, 47), new Point(73, 23))),
                new Frame("Track_2",
                    new BaseFrame(new Rectangle(0, 0, 147, 47), new Point(73, 23))),
                new Frame("Track_3",
                    new BaseFrame(new Rectangle(0, 0, 147, 47), new Point(73, 23))),
                new Frame("Track_4",
                    new BaseFrame(new Rectangle(0, 0, 147, 47), new Point(73, 23))),
                
            };


            // Lists the five Track frames in numeric order.
            Animations = new Animation[]
            {

                new Animation("Track", new []{ "Track_0", "Track_1", "Track_2", "Track_3", "Track_4" }, 20),
                
            };
        }
    }
}

/*
 * Defines the SlideStop sprite: a 40 by 40 Guess frame at 345,286 and a 40 by 40 Track_0 frame at
 * 477,341, both with point 20,20.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class SlideStop : Sprite
    {
        public SlideStop()
        {
            Name = "SlideStop";
            Frames = new Frame[]
            {

                new Frame("Guess",
                    new BaseFrame(new Rectangle(345, 286, 40, 40), new Point(20, 20))),
                new Frame("Track_0",
                    new BaseFrame(new Rectangle(477, 341, 40, 40), new Point(20, 20))),
                
            };


            // Track is a one-frame animation; Guess belongs to none.
            Animations = new Animation[]
            {

                new Animation("Track", new []{ "Track_0" }, 20),
                
            };
        }
    }
}

/*
 * Defines the FireWheel sprite as two 50 by 50 frames, Off at 265,572 and On at 265,630, each with
 * point 25,25, and no animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class FireWheel : Sprite
    {
        public FireWheel()
        {
            Name = "FireWheel";
            Frames = new Frame[]
            {

                new Frame("Off",
                    new BaseFrame(new Rectangle(265, 572, 50, 50), new Point(25, 25))),
                new Frame("On",
                    new BaseFrame(new Rectangle(265, 630, 50, 50), new Point(25, 25))),
                
            };
        }
    }
}

/*
 * Defines the Restart sprite as one 102 by 28 frame, Idle_0 at 425,357, with point 51,14 at its
 * midpoint, and no animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class Restart : Sprite
    {
        public Restart()
        {
            Name = "Restart";
            Frames = new Frame[]
            {

                new Frame("Idle_0",
                    new BaseFrame(new Rectangle(425, 357, 102, 28), new Point(51, 14))),
                
            };
        }
    }
}

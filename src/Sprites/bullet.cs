/*
 * Defines the Bullet sprite as one 57 by 30 Idle frame at 7,126 with point 29,15, and no
 * animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class Bullet : Sprite
    {
        public Bullet()
        {
            Name = "Bullet";
            Frames = new Frame[]
            {

                new Frame("Idle",
                    new BaseFrame(new Rectangle(7, 126, 57, 30), new Point(29, 15))),
                
            };
        }
    }
}

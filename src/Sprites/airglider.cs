/*
 * Defines the AirGlider sprite as one 50 by 50 Idle frame at 230,572 with point 25,25; AirGliderR
 * uses the same size, 58 pixels lower.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class AirGlider : Sprite
    {
        public AirGlider()
        {
            Name = "AirGlider";
            Frames = new Frame[]
            {

                new Frame("Idle",
                    new BaseFrame(new Rectangle(230, 572, 50, 50), new Point(25, 25))),
                
            };
        }
    }
}

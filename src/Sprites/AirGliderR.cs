/*
 * Defines the AirGliderR sprite as one 50 by 50 frame named Idle, cut at 230,630 with point 25,25,
 * and no animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class AirGliderR : Sprite
    {
        public AirGliderR()
        {
            Name = "AirGliderR";
            Frames = new Frame[]
            {

                new Frame("Idle",
                    new BaseFrame(new Rectangle(230, 630, 50, 50), new Point(25, 25))),
                
            };
        }
    }
}

/*
 * Defines the CrushBase sprite as two 50 by 50 frames, Up and Down, both at x 744 and 87 pixels
 * apart vertically, with no animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class CrushBase : Sprite
    {
        public CrushBase()
        {
            Name = "CrushBase";
            Frames = new Frame[]
            {

                new Frame("Up",
                    new BaseFrame(new Rectangle(744, 456, 50, 50), new Point(25, 25))),
                new Frame("Down",
                    new BaseFrame(new Rectangle(744, 543, 50, 50), new Point(25, 25))),
                
            };
        }
    }
}

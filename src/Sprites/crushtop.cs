/*
 * Defines the CrushTop sprite as Up and Down frames of 50 by 50 at x 791, 47 pixels right of
 * CrushBase's and at the same two heights, with no animations.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class CrushTop : Sprite
    {
        public CrushTop()
        {
            Name = "CrushTop";
            Frames = new Frame[]
            {

                new Frame("Up",
                    new BaseFrame(new Rectangle(791, 456, 50, 50), new Point(25, 25))),
                new Frame("Down",
                    new BaseFrame(new Rectangle(791, 543, 50, 50), new Point(25, 25))),
                
            };
        }
    }
}

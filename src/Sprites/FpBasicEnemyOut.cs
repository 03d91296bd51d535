/*
 * Defines the FpBasicEnemyOut sprite: nine frames of about 107 by 177, played by one Idle
 * animation in index order.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class FpBasicEnemyOut : Sprite
    {
        public FpBasicEnemyOut()
        {
            Name = "FpBasicEnemyOut";
            // Idle_0 to Idle_6 sit in one row at y 9, with x stepping by 106 (e.g. 58, then 164),
            // so each 107-wide rectangle shares one column of pixels with the next. Idle_7 and
            // Idle_8 come from a second row and are 174 and 175 tall.
            Frames = new Frame[]
            {

                new Frame("Idle_0",
                    new BaseFrame(new Rectangle(58, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_1",
                    new BaseFrame(new Rectangle(164, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_2",
                    new BaseFrame(new Rectangle(270, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_3",
                    new BaseFrame(new Rectangle(376, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_4",
                    new BaseFrame(new Rectangle(482, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_5",
                    new BaseFrame(new Rectangle(588, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_6",
                    new BaseFrame(new Rectangle(694, 9, 107, 177), new Point(53, 78))),
                new Frame("Idle_7",
                    new BaseFrame(new Rectangle(57, 195, 107, 174), new Point(53, 77))),
                new Frame("Idle_8",
                    new BaseFrame(new Rectangle(163, 194, 107, 175), new Point(53, 78))),
                
            };


            // Lists all nine frames by name in numeric order.
            Animations = new Animation[]
            {

                new Animation("Idle", new []{ "Idle_0", "Idle_1", "Idle_2", "Idle_3", "Idle_4", "Idle_5", "Idle_6", "Idle_7", "Idle_8" }, 20),
                
            };
        }
    }
}

/*
 * Defines the Jaw sprite: twelve frames of 284 by 340, each with point 142,170 at its midpoint,
 * split into Up and Down animations of six frames.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class Jaw : Sprite
    {
        public Jaw()
        {
            Name = "Jaw";
            // The frames lie along one wide strip, starting at x 1, with the last frame at x 2428
            // ending at 2712. Up_3 to Up_5 run right to left (1963, 1661, 1355), and the Down
            // frames jump from 1520 to 2428 and back to 1820, so animation order does not follow
            // strip order.
            Frames = new Frame[]
            {

                new Frame("Up_0",
                    new BaseFrame(new Rectangle(1, 4, 284, 340), new Point(142, 170))),
                new Frame("Up_1",
                    new BaseFrame(new Rectangle(304, 5, 284, 340), new Point(142, 170))),
                new Frame("Up_2",
                    new BaseFrame(new Rectangle(608, 0, 284, 340), new Point(142, 170))),
                new Frame("Up_3",
                    new BaseFrame(new Rectangle(1963, 0, 284, 340), new Point(142, 170))),
                new Frame("Up_4",
                    new BaseFrame(new Rectangle(1661, 2, 284, 340), new Point(142, 170))),
                new Frame("Up_5",
                    new BaseFrame(new Rectangle(1355, 2, 284, 340), new Point(142, 170))),
                new Frame("Down_0",
                    new BaseFrame(new Rectangle(912, 1, 284, 340), new Point(142, 170))),
                new Frame("Down_1",
                    new BaseFrame(new Rectangle(1216, 1, 284, 340), new Point(142, 170))),
                new Frame("Down_2",
                    new BaseFrame(new Rectangle(1520, 0, 284, 340), new Point(142, 170))),
                new Frame("Down_3",
                    new BaseFrame(new Rectangle(2428, 6, 284, 340), new Point(142, 170))),
                new Frame("Down_4",
                    new BaseFrame(new Rectangle(1820, 4, 284, 340), new Point(142, 170))),
                new Frame("Down_5",
                    new BaseFrame(new Rectangle(2124, 2, 284, 340), new Point(142, 170))),
                
            };


            // Each animation lists its six frames by name in numeric order, and these names must
            // match the frames above.
            Animations = new Animation[]
            {

                new Animation("Up", new []{ "Up_0", "Up_1", "Up_2", "Up_3", "Up_4", "Up_5" }, 20),
                new Animation("Down", new []{ "Down_0", "Down_1", "Down_2", "Down_3", "Down_4", "Down_5" }, 20),
                
            };
        }
    }
}

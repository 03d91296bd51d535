/*
 * Defines the JawTop sprite: twelve 144 by 141 frames, each with point 72,70, grouped into Up and
 * Down animations of six frames.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class JawTop : Sprite
    {
        public JawTop()
        {
            Name = "JawTop";
            // Up_0 and Down_4 cut the same rectangle at 294,32, so that image appears in both
            // animations. Down_0 and Down_1 sit beside it at x 446 and 598, while Down_2, Down_3
            // and Down_5 come from a lower row near y 163 to 177.
            Frames = new Frame[]
            {

                new Frame("Up_0",
                    new BaseFrame(new Rectangle(294, 32, 144, 141), new Point(72, 70))),
                new Frame("Up_1",
                    new BaseFrame(new Rectangle(761, 0, 144, 141), new Point(72, 70))),
                new Frame("Up_2",
                    new BaseFrame(new Rectangle(907, 2, 144, 141), new Point(72, 70))),
                new Frame("Up_3",
                    new BaseFrame(new Rectangle(1053, 0, 144, 141), new Point(72, 70))),
                new Frame("Up_4",
                    new BaseFrame(new Rectangle(1199, 9, 144, 141), new Point(72, 70))),
                new Frame("Up_5",
                    new BaseFrame(new Rectangle(1345, 2, 144, 141), new Point(72, 70))),
                new Frame("Down_0",
                    new BaseFrame(new Rectangle(446, 32, 144, 141), new Point(72, 70))),
                new Frame("Down_1",
                    new BaseFrame(new Rectangle(598, 32, 144, 141), new Point(72, 70))),
                new Frame("Down_2",
                    new BaseFrame(new Rectangle(6, 177, 144, 141), new Point(72, 70))),
                new Frame("Down_3",
                    new BaseFrame(new Rectangle(160, 163, 144, 141), new Point(72, 70))),
                new Frame("Down_4",
                    new BaseFrame(new Rectangle(294, 32, 144, 141), new Point(72, 70))),
                new Frame("Down_5",
                    new BaseFrame(new Rectangle(161, 176, 144, 141), new Point(72, 70))),
                
            };


            // Each animation lists its frames by name in numeric order, so Down_4 repeats Up_0's
            // image as its fifth step.
            Animations = new Animation[]
            {

                new Animation("Up", new []{ "Up_0", "Up_1", "Up_2", "Up_3", "Up_4", "Up_5" }, 20),
                new Animation("Down", new []{ "Down_0", "Down_1", "Down_2", "Down_3", "Down_4", "Down_5" }, 20),
                
            };
        }
    }
}

/*
 * Defines the PlayerBoosted sprite: 20 frames of 32 by 32, each with point 16,16, grouped into
 * Left, Right and Up animations of 14, 4 and 2 frames.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class PlayerBoosted : Sprite
    {
        public PlayerBoosted()
        {
            Name = "PlayerBoosted";
            // Frames are listed in string order of their names, so Left_10 to Left_13 sit between
            // Left_1 and Left_2; the animations below list frames in numeric order instead. The
            // Left frames come from several rows: Left_0 at 269,485, Left_1 to Left_6 near y 571,
            // Left_7 to Left_9 near y 775, and Left_10 to Left_13 at y 816.
            Frames = new Frame[]
            {

                new Frame("Left_0",
                    new BaseFrame(new Rectangle(269, 485, 32, 32), new Point(16, 16))),
                new Frame("Left_1",
                    new BaseFrame(new Rectangle(3, 571, 32, 32), new Point(16, 16))),
                new Frame("Left_10",
                    new BaseFrame(new Rectangle(106, 816, 32, 32), new Point(16, 16))),
                new Frame("Left_11",
                    new BaseFrame(new Rectangle(143, 816, 32, 32), new Point(16, 16))),
                new Frame("Left_12",
                    new BaseFrame(new Rectangle(180, 816, 32, 32), new Point(16, 16))),
                new Frame("Left_13",
                    new BaseFrame(new Rectangle(217, 816, 32, 32), new Point(16, 16))),
                new Frame("Left_2",
                    new BaseFrame(new Rectangle(37, 571, 32, 32), new Point(16, 16))),
                new Frame("Left_3",
                    new BaseFrame(new Rectangle(70, 571, 32, 32), new Point(16, 16))),
                new Frame("Left_4",
                    new BaseFrame(new Rectangle(105, 571, 32, 32), new Point(16, 16))),
                new Frame("Left_5",
                    new BaseFrame(new Rectangle(137, 571, 32, 32), new Point(16, 16))),
                new Frame("Left_6",
                    new BaseFrame(new Rectangle(171, 575, 32, 32), new Point(16, 16))),
                new Frame("Left_7",
                    new BaseFrame(new Rectangle(106, 775, 32, 32), new Point(16, 16))),
                new Frame("Left_8",
                    new BaseFrame(new Rectangle(143, 775, 32, 32), new Point(16, 16))),
                new Frame("Left_9",
                    new BaseFrame(new Rectangle(180, 776, 32, 32), new Point(16, 16))),
                new Frame("Right_0",
                    new BaseFrame(new Rectangle(229, 610, 32, 32), new Point(16, 16))),
                new Frame("Right_1",
                    new BaseFrame(new Rectangle(34, 653, 32, 32), new Point(16, 16))),
                new Frame("Right_2",
                    new BaseFrame(new Rectangle(72, 654, 32, 32), new Point(16, 16))),
                new Frame("Right_3",
                    new BaseFrame(new Rectangle(350, 653, 32, 32), new Point(16, 16))),
                new Frame("Up_0",
                    new BaseFrame(new Rectangle(206, 485, 32, 32), new Point(16, 16))),
                new Frame("Up_1",
                    new BaseFrame(new Rectangle(107, 734, 32, 32), new Point(16, 16))),
                
            };


            // Left lists Left_0 through Left_13 numerically, so a frame's array position can
            // differ from its place here. For example, Left_10 is third in the array but eleventh
            // in this list. Right and Up list their four and two frames in numeric order.
            Animations = new Animation[]
            {

                new Animation("Left", new []{ "Left_0", "Left_1", "Left_2", "Left_3", "Left_4", "Left_5", "Left_6", "Left_7", "Left_8", "Left_9", "Left_10", "Left_11", "Left_12", "Left_13" }, 20),
                new Animation("Right", new []{ "Right_0", "Right_1", "Right_2", "Right_3" }, 20),
                new Animation("Up", new []{ "Up_0", "Up_1" }, 20),
                
            };
        }
    }
}

/*
 * Defines the InvisibleGuy sprite: 19 frames of 88 by 113, ten facing left and nine facing right,
 * with one Idle animation for each side.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class InvisibleGuy : Sprite
    {
        public InvisibleGuy()
        {
            // Name is set to the class name, as in every sprite here.
            Name = "InvisibleGuy";
            // Every frame uses point 53,59, which is right of the rectangle's horizontal midpoint
            // of 44 and below its vertical midpoint of 56.5. The frames are scattered over the
            // sheet rather than laid out in a row: e.g. Idle_Left_0 is at 450,709, Idle_Left_3 at
            // 88,1268, and Idle_Right_0 at y 1262 while its neighbours sit at 1268. Each rectangle
            // has to be kept exactly as given.
            Frames = new Frame[]
            {

                new Frame("Idle_Left_0",
                    new BaseFrame(new Rectangle(450, 709, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_1",
                    new BaseFrame(new Rectangle(796, 600, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_2",
                    new BaseFrame(new Rectangle(907, 522, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_3",
                    new BaseFrame(new Rectangle(88, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_4",
                    new BaseFrame(new Rectangle(181, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_5",
                    new BaseFrame(new Rectangle(274, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_6",
                    new BaseFrame(new Rectangle(366, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_7",
                    new BaseFrame(new Rectangle(458, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_8",
                    new BaseFrame(new Rectangle(550, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Left_9",
                    new BaseFrame(new Rectangle(642, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_0",
                    new BaseFrame(new Rectangle(1006, 1262, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_1",
                    new BaseFrame(new Rectangle(1092, 1268, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_2",
                    new BaseFrame(new Rectangle(1093, 637, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_3",
                    new BaseFrame(new Rectangle(1094, 755, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_4",
                    new BaseFrame(new Rectangle(907, 519, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_5",
                    new BaseFrame(new Rectangle(1096, 873, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_6",
                    new BaseFrame(new Rectangle(1098, 990, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_7",
                    new BaseFrame(new Rectangle(1098, 1108, 88, 113), new Point(53, 59))),
                new Frame("Idle_Right_8",
                    new BaseFrame(new Rectangle(1098, 1226, 88, 113), new Point(53, 59))),
                
            };


            // Idle_Right is listed before Idle_Left and has one frame fewer, nine against ten.
            // Each animation refers to its frames by name, so a frame renamed above must be
            // renamed here too.
            Animations = new Animation[]
            {

                new Animation("Idle_Right", new []{ "Idle_Right_0", "Idle_Right_1", "Idle_Right_2", "Idle_Right_3", "Idle_Right_4", "Idle_Right_5", "Idle_Right_6", "Idle_Right_7", "Idle_Right_8" }, 20),
                new Animation("Idle_Left", new []{ "Idle_Left_0", "Idle_Left_1", "Idle_Left_2", "Idle_Left_3", "Idle_Left_4", "Idle_Left_5", "Idle_Left_6", "Idle_Left_7", "Idle_Left_8", "Idle_Left_9" }, 20),
                
            };
        }
    }
}

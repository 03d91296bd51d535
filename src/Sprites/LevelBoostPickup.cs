/*
 * Defines the LevelBoostPickup sprite: 23 frames of 40 by 40, each with point 20,20, feeding a
 * six-frame Guess animation and a 17-frame Track animation.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class LevelBoostPickup : Sprite
    {
        public LevelBoostPickup()
        {
            Name = "LevelBoostPickup";
            // Frames are listed in string order of their names, so Track_10 through Track_16
            // appear between Track_1 and Track_2. The rectangles are scattered across the sheet,
            // e.g. Track_13 at 369,1, Track_2 at 349,342 and Guess_3 at 395,14, so no frame
            // position can be derived from its number.
            Frames = new Frame[]
            {

                new Frame("Guess_0",
                    new BaseFrame(new Rectangle(445, 295, 40, 40), new Point(20, 20))),
                new Frame("Guess_1",
                    new BaseFrame(new Rectangle(403, 241, 40, 40), new Point(20, 20))),
                new Frame("Guess_2",
                    new BaseFrame(new Rectangle(419, 140, 40, 40), new Point(20, 20))),
                new Frame("Guess_3",
                    new BaseFrame(new Rectangle(395, 14, 40, 40), new Point(20, 20))),
                new Frame("Guess_4",
                    new BaseFrame(new Rectangle(514, 152, 40, 40), new Point(20, 20))),
                new Frame("Guess_5",
                    new BaseFrame(new Rectangle(485, 202, 40, 40), new Point(20, 20))),
                new Frame("Track_0",
                    new BaseFrame(new Rectangle(349, 295, 40, 40), new Point(20, 20))),
                new Frame("Track_1",
                    new BaseFrame(new Rectangle(396, 247, 40, 40), new Point(20, 20))),
                new Frame("Track_10",
                    new BaseFrame(new Rectangle(368, 143, 40, 40), new Point(20, 20))),
                new Frame("Track_11",
                    new BaseFrame(new Rectangle(439, 195, 40, 40), new Point(20, 20))),
                new Frame("Track_12",
                    new BaseFrame(new Rectangle(487, 248, 40, 40), new Point(20, 20))),
                new Frame("Track_13",
                    new BaseFrame(new Rectangle(369, 1, 40, 40), new Point(20, 20))),
                new Frame("Track_14",
                    new BaseFrame(new Rectangle(486, 304, 40, 40), new Point(20, 20))),
                new Frame("Track_15",
                    new BaseFrame(new Rectangle(440, 139, 40, 40), new Point(20, 20))),
                new Frame("Track_16",
                    new BaseFrame(new Rectangle(468, 196, 40, 40), new Point(20, 20))),
                new Frame("Track_2",
                    new BaseFrame(new Rectangle(349, 342, 40, 40), new Point(20, 20))),
                new Frame("Track_3",
                    new BaseFrame(new Rectangle(439, 241, 40, 40), new Point(20, 20))),
                new Frame("Track_4",
                    new BaseFrame(new Rectangle(349, 248, 40, 40), new Point(20, 20))),
                new Frame("Track_5",
                    new BaseFrame(new Rectangle(349, 202, 40, 40), new Point(20, 20))),
                new Frame("Track_6",
                    new BaseFrame(new Rectangle(522, 295, 40, 40), new Point(20, 20))),
                new Frame("Track_7",
                    new BaseFrame(new Rectangle(426, 88, 40, 40), new Point(20, 20))),
                new Frame("Track_8",
                    new BaseFrame(new Rectangle(464, 139, 40, 40), new Point(20, 20))),
                new Frame("Track_9",
                    new BaseFrame(new Rectangle(390, 67, 40, 40), new Point(20, 20))),
                
            };


            // Guess lists its six frames in numeric order. Track lists its frames in string order:
            // Track_0, Track_1, then Track_10 through Track_16, then Track_2 through Track_9. So
            // its third entry is Track_10 at 368,143, not Track_2 at 349,342, and its eleventh
            // entry is Track_2. Reordering this list changes the sequence without touching any
            // frame above.
            Animations = new Animation[]
            {

                new Animation("Guess", new []{ "Guess_0", "Guess_1", "Guess_2", "Guess_3", "Guess_4", "Guess_5" }, 20),
                new Animation("Track", new []{ "Track_0", "Track_1", "Track_10", "Track_11", "Track_12", "Track_13", "Track_14", "Track_15", "Track_16", "Track_2", "Track_3", "Track_4", "Track_5", "Track_6", "Track_7", "Track_8", "Track_9" }, 20),
                
            };
        }
    }
}

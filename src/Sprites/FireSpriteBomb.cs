/*
 * Defines the FireSpriteBomb sprite: eight 54 by 53 frames, each with point 30,30, played in order
 * by one Idle animation.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Sprites;

namespace Sprites
{
    public class FireSpriteBomb : Sprite
    {
        public FireSpriteBomb()
        {
            Name = "FireSpriteBomb";
            // The point 30,30 sits right of and below the midpoint of each 54 by 53 rectangle,
            // which is 27,26.5.
            Frames = new Frame[]
            {

                new Frame("Idle_0",
                    new BaseFrame(new Rectangle(572, 143, 54, 53), new Point(30, 30))),
                new Frame("Idle_1",
                    new BaseFrame(new Rectangle(519, 250, 54, 53), new Point(30, 30))),
                new Frame("Idle_2",
                    new BaseFrame(new Rectangle(464, 250, 54, 53), new Point(30, 30))),
                new Frame("Idle_3",
                    new BaseFrame(new Rectangle(463, 196, 54, 53), new Point(30, 30))),
                new Frame("Idle_4",
                    new BaseFrame(new Rectangle(463, 143, 54, 53), new Point(30, 30))),
                new Frame("Idle_5",
                    new BaseFrame(new Rectangle(409, 196, 54, 53), new Point(30, 30))),
                new Frame("Idle_6",
                    new BaseFrame(new Rectangle(409, 143, 54, 53), new Point(30, 30))),
                new Frame("Idle_7",
                    new BaseFrame(new Rectangle(355, 196, 54, 53), new Point(30, 30))),
                
            };


            // The Idle animation names its frames as strings, so renaming a frame means updating
            // this list; its last argument is 5, where most sprites here use 20.
            Animations = new Animation[]
            {

                new Animation("Idle", new []{ "Idle_0", "Idle_1", "Idle_2", "Idle_3", "Idle_4", "Idle_5", "Idle_6", "Idle_7" }, 5),
                
            };
        }
    }
}

/*
 * Plain data record for one serializable world object: its type and value, its collision and
 * physics type lists, and a 16 by 16 bounding rectangle at the origin. The ID, object, interval
 * and sprite fields all start at -1.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;

namespace JumpnBounce
{
    public class WOSerializable
    {
        public WOType ObjectType;
        public float Value;
        public List<CollisionTypes> Collisions = new List<CollisionTypes>();
        public List<PhysicsTypes> Physics = new List<PhysicsTypes>();
        public Rectangle BoundingRectangle = new Rectangle(0, 0, 16, 16);
        public int ID = -1;
        public int ObjID = -1;
        public float Interval = -1;
        public int SpriteID = -1;
        public string Animation = "";
    }
}

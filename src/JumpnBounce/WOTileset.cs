/*
 * Holds a named list of world-object definitions. Construction seeds it with a single entry: a
 * static block that collides as world and downward, with ID 0.
 */
using System.Collections.Generic;
using DeRail_2D.Components.Physics;

namespace JumpnBounce
{
    public class WOTileset
    {
        public List<WOSerializable> Objects = new List<WOSerializable>();

        public string Name = "WorldObjects";

        public WOTileset()
        {
            WOSerializable wo = new WOSerializable();
            wo.Physics.Add(PhysicsTypes.PH_STATIC);
            wo.Collisions.Add(StaticCollisionTypes.CT_WORLD);
            wo.Collisions.Add(StaticCollisionTypes.CT_DOWN);
            wo.ObjectType = WOType.WO_BLOCK;
            Objects.Add(wo);
            // wo is a reference to the same object just added, so setting ID after Add still
            // changes the stored entry.
            wo.ID = 0;
        }
    }
}

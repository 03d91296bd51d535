/*
 * Places a fixed box with the given bounds at a position, with floating physics and only the
 * CT_SLIDE_COL collision type, and marks it IAmSolid. On registration it joins the object manager
 * and has its node updated, but it subscribes to no update or draw manager here.
 */
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Physics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.DrawManagers;
using DeRail_2D;

namespace PanicAttack.Objects.Special
{
    public class SlideStop : DeRailObject, Interfaces.IAmSolid
    {
        public SlideStop(Vector2 position, Rectangle bounds)
        {
            Position = position;
            OriginalPosition = Position;
            BoundingRectangle = bounds;

            physicsTypes.Add(
                PhysicsTypes.PT_FLOATING);
            collisionTypes.Add(
                CollisionTypes.CT_SLIDE_COL);

            TransformedBoundingRectangle =
                this.CalculateTransformedBoundingRectangle(Position);
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);

            UpdateNode();
        }
    }
}

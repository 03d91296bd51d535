/*
 * Builds a fixed, solid level object with explicit bounds and a left or right facing, carrying
 * collision types for player, enemy, semisolid, platform and enable. Registering it subscribes it
 * to the current state's BasicDrawManager, then runs the base registration and a node update. It
 * has no per-frame logic.
 */
using DeRail_2D;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using JumpnBounce.Interfaces;
using Microsoft.Xna.Framework;
using Behavior = DeRail_2D.Components.Behaviors.Behavior;

namespace PanicAttack.Objects.Special
{
    public class SpeedTube : AnimatedObject, IMakeEnemyTurn, Interfaces.IAmSolid
    {
        public bool Enabled { get; set; }
        public bool RightSpeedTube = true;

        public SpeedTube(Vector2 position, Sprites.Sprite sprite, Rectangle bounds, bool facingRight)
            : base(position, sprite, "Idle")
        {
            BoundingRectangle = bounds;
            RightSpeedTube = facingRight;


            collisionTypes.Add(CollisionTypes.PLAYER);        
            collisionTypes.Add(CollisionTypes.ENEMY);        
            collisionTypes.Add(CollisionTypes.SEMISOLID);        
            collisionTypes.Add(CollisionTypes.PLATFORM);        
            collisionTypes.Add(CollisionTypes.ENABLE);            
            physicsTypes.Add(PhysicsTypes.FIXED);

            // Computed last, after the bounds and the base-set position are in place, since it is
            // derived from both.
            TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(Position);
        }


        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }
        public override void UpdateLogic(GameTime gameTime)
        {
        }

    }
}

/*
 * The level goal is a static object that collides with players, enemies and other objects, and
 * draws on the front layer. It shares its 64-by-64 box, centred on its position, with other goals
 * through GlobalSettings, and records its position in LevelSettings. The first time a player
 * touches it, it switches to and starts the Goal animation.
 */
using System;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using Sprites;
using DeRail_2D.Components.GameStates;

namespace JumpnBounce.Objects
{
    public class LevelEnd : AnimatedObject
    {
        public LevelEnd(Vector2 position, Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            // A negative stored width means no goal box has been published yet, so this instance
            // defines one from -32 to +32 on both axes and stores it.
            if (Statics.GlobalSettings.Instance.GoalBounds.Width < 0)
            {
                BoundingRectangle.X = -32;
                BoundingRectangle.Y = -32;
                BoundingRectangle.Width = 64;
                BoundingRectangle.Height = 64;

                Statics.GlobalSettings.Instance.GoalBounds = BoundingRectangle;
            }
            else
            {
                BoundingRectangle = Statics.GlobalSettings.Instance.GoalBounds;
            }
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
            Mass = 1.0f;

            seed = 0;

            physicsTypes.Add(DeRail_2D.Components.Physics.PhysicsTypes.STATIC);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_PLAYER);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_ENEMY);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_OBJECT);
            collisionTypes.Add(DeRail_2D.Components.Physics.CollisionTypes.CT_NONE);

            Statics.LevelSettings.GoalPosition = Position;
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // The animation check keeps later player contacts from restarting the Goal animation.
            if (obj is PlayerObject && Animation != "Goal")
            {
                Animation = "Goal";
                Sprite.GetAnimation("Goal").Start();
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("FrontLayer").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }
    }
}

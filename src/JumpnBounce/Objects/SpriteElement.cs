/*
 * A non-colliding animated sprite with a fixed 16x16 local bounding box and a mass of 1. It is
 * drawn by the current game state's "SpriteDrawManager".
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using Sprites;
using DeRail_2D.Components.GameStates;
using DeRail_2D;

namespace JumpnBounce.Objects
{
    public class SpriteElement : AnimatedObject
    {
        public SpriteElement(Vector2 position, Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            this.BoundingRectangle.X = 0;
            this.BoundingRectangle.Y = 0;
            this.BoundingRectangle.Width = 16;
            this.BoundingRectangle.Height = 16;
            this.seed = 0;

            this.Mass = 1;
            this.physicsTypes.Add(PhysicsTypes.NonCollidable);

            // This is computed after the local box is set, because the transformed rectangle is
            // derived from it at the current position.
            this.TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(this.Position);
        }

        /// <summary>
        /// Only logic runs, between StartUpdate and EndUpdate.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            this.StartUpdate();
            this.UpdateLogic(gameTime);
            this.EndUpdate();
        }

        /// <summary>
        /// Subscribes for drawing first, then registers with the object manager, then calls
        /// UpdateNode once registration is done.
        /// </summary>
        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetDrawManager("SpriteDrawManager").Subscribe(this);
            base.Register(objectmanager);
            this.UpdateNode();
        }
    }
}

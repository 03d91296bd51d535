/*
 * A floating text that, once activated, rises and fades out and then hides itself. Activate resets
 * it to full white at its original position; each update while active lowers the alpha by 127 per
 * second and moves it up 100 pixels per second, turning it off once alpha drops below 10. Draw
 * shows it only while active, tinted by the fading colour.
 */
using System;
using DeRail_2D.Components.Objects;
using JumpnBounce.Objects.Pickups;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D;
using DeRail_2D.DeRailCore.Statics;
using Sprites;
using Microsoft.Xna.Framework;

namespace PanicAttack.Objects.Pickups
{
    public class PickupText : AnimatedObject
    {
        public bool Active = false;
        public Color ColorOverlay = Color.White;

        /// <summary>
        /// Sprite ids of the pickup texts.
        /// </summary>
        public enum SpriteID
        {
            TEXT_SPEED = 544
        }

        public PickupText(Vector2 position, Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            GameState.Current.GetDrawManager("FrontLayer").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (Active)
            {
                // The alpha test runs before the subtraction, so the update that switches it off
                // still fades and moves the text once more.
                if (ColorOverlay.A < 10)
                    Active = false;
                // At 60 frames per second each step is (byte)(0.0167 * 127) = 2, so from 255 the
                // alpha falls below 10 after 123 updates.
                ColorOverlay.A -= (byte)(gameTime.ElapsedGameTime.TotalSeconds * 127);
                Position.Y -= (float)gameTime.ElapsedGameTime.TotalSeconds * 100;
            }
        }

        public void Activate()
        {
            ColorOverlay = Color.White;
            Position = OriginalPosition;
            Active = true;
        }

        public override void Draw(GameTime gameTime)
        {
            if (!Active || Sprite == null || Animation == "")
                return;

            Sprite.Draw(Position - ViewPort.Position, Animation, 
                Idle, 0, ViewPort.View, SpriteBatch, ColorOverlay);
        }

        /// <summary>
        /// Left empty, so a reset neither runs the base reset nor changes the text's state.
        /// </summary>
        public override void Reset()
        {
        }
    }
}

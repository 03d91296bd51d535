/*
 * One half of a closing jaw trap: an enemy plus two static solid companion colliders, a rod and a
 * cement block, that follow its position. A JawTrigger pairs an upper and a lower jaw as partners
 * and calls StartMoving on both. Each jaw then moves toward the other at JawsCloseSpeed until it
 * is within 20 pixels of its partner, plays a slam sound and stops.
 */
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Sound;
using JumpnBounce.Interfaces;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Sprites;
using PanicAttack.Interfaces;
using DeRail_2D.Components.GameStates;

namespace PanicAttack.Objects.Enemies
{

    public class JawPart : JumpnBounce.Objects.Enemies.Enemy, IBreakBreakables, IMakeEnemyTurn
    {
        public bool Enabled { get; set; }

        public class JawPartPart : DeRailObject, IAmSolid
        {

        }


        /// <summary>
        /// Set by JawTrigger; UpdateLogic reads its position as the stopping reference.
        /// </summary>
        public JawPart Partner;
        public bool JawLower;
        public bool ShouldMove;

        public JawPartPart Rod;
        public JawPartPart JawCement;

        public JawPart(Vector2 position, Sprite sprite, bool jawLower, Rectangle bounds, int rodWidth)
            : base(position, sprite, "Idle")
        {
            Enabled = true;
            JawLower = jawLower;
            // Companion colliders are built only when a sprite is present.
            if (Sprite != null)
            {
                BoundingRectangle = bounds;
                TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
                Rod = new JawPartPart();
                Rod.Position = Position;
                Rod.OriginalPosition = Position;
                // The rod is 2 × rodWidth wide, centred on the jaw's X, and spans the sprite
                // height minus the box height; its top is the sprite top, shifted down by the box
                // height for the lower jaw. For example, rodWidth 4 gives X from -4 to 4.
                Rod.BoundingRectangle = new Rectangle(-rodWidth, (int)(-Sprite.Offset.Y + (JawLower ? BoundingRectangle.Height : 0f)), rodWidth * 2, (int)(Sprite.SpriteSize.Y - BoundingRectangle.Height));
                Rod.TransformedBoundingRectangle = Rod.CalculateTransformedBoundingRectangle(Position);
                Rod.collisionTypes.Add(CollisionTypes.CT_PLAYER);
                Rod.collisionTypes.Add(CollisionTypes.CT_ENEMY);
                Rod.collisionTypes.Add(CollisionTypes.CT_OBJECT);
                Rod.collisionTypes.Add(CollisionTypes.CT_NONE);
                Rod.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);
                Rod.physicsTypes.Add(PhysicsTypes.STATIC);

                JawCement = new JawPartPart();
                JawCement.Position = Position;
                JawCement.OriginalPosition = Position;
                // The cement takes one third of the box height: the top third for the upper jaw
                // and the bottom third for the lower. With Y 0 and Height 90, that is Y 0 to 30 or
                // Y 60 to 90.
                JawCement.BoundingRectangle = new Rectangle(BoundingRectangle.X, BoundingRectangle.Y + (JawLower ? BoundingRectangle.Height / 3 * 2 : 0), BoundingRectangle.Width, BoundingRectangle.Height / 3);
                // The jaw's own box is then moved and shrunk: with Y 0 and Height 90, the upper
                // jaw becomes Y 30 to 81 and the lower Y 9 to 60, each 51 tall.
                if (!JawLower)
                    BoundingRectangle.Y += JawCement.BoundingRectangle.Height;
                else
                    BoundingRectangle.Y += (int)(BoundingRectangle.Height / 3 * .3f);

                BoundingRectangle.Height = (int)(BoundingRectangle.Height / 3 * 1.7f);
                // Width is trimmed to 80% and kept centred; for example, X 0 and Width 100 become
                // X 10 and Width 80.
                BoundingRectangle.X += (int)(BoundingRectangle.Width * 0.1f);
                BoundingRectangle.Width = (int)(BoundingRectangle.Width * 0.8f);
                JawCement.TransformedBoundingRectangle = JawCement.CalculateTransformedBoundingRectangle(Position);
                JawCement.collisionTypes.Add(CollisionTypes.CT_PLAYER);
                JawCement.collisionTypes.Add(CollisionTypes.CT_ENEMY);
                JawCement.collisionTypes.Add(CollisionTypes.CT_OBJECT);
                JawCement.collisionTypes.Add(CollisionTypes.CT_NONE);
                JawCement.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);
                JawCement.physicsTypes.Add(PhysicsTypes.STATIC);
            }
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
            Rod.Register(objectmanager);
            Rod.UpdateNode();
            JawCement.Register(objectmanager);
            JawCement.UpdateNode();
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (ShouldMove)
            {
                Position += Velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The lower jaw stops once its Y is within 20 of its partner's, for example at 120
                // or less against an upper jaw at 100. The upper jaw mirrors this.
                if (JawLower && Position.Y <= Partner.Position.Y + 20f)
                {
                    ShouldMove = false;
                    SoundManager.PlayCue("Slam_1", this, false, true);

                }
                else if (!JawLower && Position.Y >= Partner.Position.Y - 20f)
                {
                    ShouldMove = false;
                    SoundManager.PlayCue("Slam_1", this, false, true);
                }
                // Both companions are moved to the jaw's position, and their boxes and nodes are
                // updated on every moving frame so they stay with the jaw.
                UpdateNode();
                Rod.Position = Position;
                Rod.TransformedBoundingRectangle = Rod.CalculateTransformedBoundingRectangle(Position);
                Rod.UpdateNode();

                JawCement.Position = Position;
                JawCement.TransformedBoundingRectangle = JawCement.CalculateTransformedBoundingRectangle(Position);
                JawCement.UpdateNode();
            }
        }

        public override void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
        }

        public void StartMoving()
        {
            ShouldMove = true;
            // A negative Y speed for the lower jaw and a positive one for the upper jaw make the
            // two close on each other.
            Velocity = new Vector2(0f, JawLower ? -GlobalSettings.Instance.JawsCloseSpeed : GlobalSettings.Instance.JawsCloseSpeed);
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
            ShouldMove = false;
            Velocity = Vector2.Zero;
            // Companion boxes are recomputed from the jaw's Position after the base reset so all
            // three line up again.
            Rod.Reset();
            Rod.TransformedBoundingRectangle = Rod.CalculateTransformedBoundingRectangle(Position);
            Rod.UpdateNode();

            JawCement.Reset();
            JawCement.TransformedBoundingRectangle = JawCement.CalculateTransformedBoundingRectangle(Position);
            JawCement.UpdateNode();
        }


    }
}

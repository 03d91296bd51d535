/*
 * An invisible static sensor placed between an upper and a lower jaw. It links the jaws as
 * partners and registers them along with itself. On the first player contact it starts both jaws
 * closing and plays a start sound, then stays off until Reset.
 */
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Sound;
using JumpnBounce.Objects;
using Microsoft.Xna.Framework;

namespace PanicAttack.Objects.Enemies
{
    public class JawTrigger : DeRailObject
    {
        JawPart JawUpper;
        JawPart JawLower;

        public bool Enabled = true;
        public JawTrigger(JawPart upper, JawPart lower)
        {
            JawUpper = upper;
            JawLower = lower;
            JawLower.Partner = JawUpper;
            JawUpper.Partner = JawLower;
            float gap = JawLower.Position.Y - JawUpper.Position.Y;
            // The box is 10 wide, spans the whole gap and is centred midway; jaws at Y 100 and 300
            // give a gap of 200 and a box from Y 100 to 300.
            BoundingRectangle = new Rectangle(-5, (int)(-gap / 2f), 10, (int)(gap));
            Position = new Vector2(JawUpper.Position.X, JawUpper.Position.Y + gap / 2f);
            OriginalPosition = Position;
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);

            physicsTypes.Add(PhysicsTypes.STATIC);
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            ObjectManager.RegisterObject(JawLower);
            ObjectManager.RegisterObject(JawUpper);
            UpdateNode();
        }

        public virtual void OnPickup() 
        {
            // Disabling first makes the trigger fire only once per reset.
            Enabled = false;
            JawUpper.StartMoving();
            JawLower.StartMoving();
            SoundManager.PlayCue("JawsStart_1", this, false, true);
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            if (!Enabled)
                return;
            if (obj is PlayerObject)
            {
                OnPickup();
            }
        }

        public override void Reset()
        {
            base.Reset();
            Enabled = true;
        }
    }
}

/*
 * Pools particles that start dead until Init revives one at a position with full alpha and scale
 * 10. Each particle kills itself once its fade takes alpha to zero or below.
 */
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;

namespace JumpnBounce.ParticleSystems
{
    public class PickupParticle : Particle
    {
        float alphaVelocity = 4f;


        public PickupParticle(ParticleSystem System, Vector2 position)
            : base(System, position, true)
        {
            // Killed at once so new particles wait unused in the pool until Init.
            Kill();
        }

        public PickupParticle(ParticleSystem System)
            : base(System, Vector2.Zero, true)
        {
            Kill();
        }

        public void Init(Vector2 position)
        {
            Position = position;
            Time = 0;
            Alpha = 1;
            
            Scale = 10;
            Alive = true;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            // Fades out at alphaVelocity per second, so the flash is gone after a quarter second.
            Alpha -= alphaVelocity * deltaT;
            if (Alpha <= 0)
                Kill();
        }
    }
}

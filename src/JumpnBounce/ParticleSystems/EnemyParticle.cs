/*
 * A pooled particle: both constructors kill it at once, so it stays idle until Init revives it
 * with fixed alpha and scale and a random angle. It then shrinks and fades until either value
 * drops below zero.
 */
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Objects.Particles;

namespace JumpnBounce.ParticleSystems
{
    public class EnemyParticle : Particle
    {
        public EnemyParticle(ParticleSystem System, Vector2 position)
            : base(System, position, true)
        {
            Kill();
        }

        public EnemyParticle(ParticleSystem System)
            : base(System, Vector2.Zero, true)
        {
            Kill();
        }
        public void Init(Vector2 position)
        {
            Position = position;
            Time = 0;
            Alpha = .8f;
            Scale = .45f;
            Rotation = (float)Random.NextDouble() * 6.28f;
            Alive = true;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            if (!Alive)
                return;

            // Both values fall by 0.2 per second, so scale (from 0.45) runs out at about 2.25 s,
            // before alpha (from 0.8) would at 4 s.
            Scale -= .2f * deltaT;
            Alpha -= .2f * deltaT;

            if (Alpha < 0 || Scale < 0)
                Kill();
        }
    }
}

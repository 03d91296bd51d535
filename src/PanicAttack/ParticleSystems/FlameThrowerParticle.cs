/*
 * A pooled flame particle: it is constructed dead, revived by Spawn, and dies once it has faded
 * out.
 */
using System;
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;
using DeRail_2D;

namespace PanicAttack.ParticleSystems
{
    class FlameThrowerParticle : Particle
    {
        public FlameThrowerParticle(ParticleSystem system)
            : base(system, Vector2.Zero, true)
        {
            this.Kill();
        }

        public void Spawn(Vector2 pos, Vector2 yaxis, Vector2 xaxis)
        {
            this.Position = pos;
            this.Friction = Vector2.Zero;
            this.Alpha = 1f;
            this.Scale = 0.5f;
            // Speed along yaxis is random in [50, 130), plus a sideways drift in [-5, 5) along
            // xaxis.
            this.Velocity = (float)(Random.NextDouble() * 80 + 50) * yaxis + (float)(Random.NextDouble() * 10 - 5) * xaxis;
            this.Rotation = (float)(Random.NextDouble() * Math.PI * 2);
            this.Time = 0;
            this.Alive = true;
        }

        public override void Update(float deltaT)
        {
            if (!this.Alive)
            {
                return;
            }
            base.Update(deltaT);
            // Alpha falls by 1 per second, so a particle lives about one second, and its scale
            // shrinks from 0.5 to about 0.3 over that time.
            this.Scale -= deltaT * 0.2f;
            this.Alpha -= deltaT;

            if (this.Alpha <= 0)
            {
                this.Kill();
            }
        }
    }
}

/*
 * Particle with four behaviours chosen by the Init method that starts it: trace (mode 0), bounce
 * (1), spawn (2) and boost (3). Each Init resets time, position, size and alpha and revives the
 * particle. Update then fades or resizes it according to its mode and kills it once alpha or scale
 * reaches zero.
 */
using System;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JumpnBounce.ParticleSystems
{
    public class PlayerParticle : Particle
    {
        private int mode;

        public PlayerParticle(ParticleSystem System, Vector2 position)
            : base(System, position, true)
        {
            // Starts dead, so it waits in the pool until an Init call revives it.
            Kill();
        }

        public PlayerParticle(ParticleSystem System)
            : base(System, Vector2.Zero, true)
        {
            Kill();
        }

        public void InitTrace(Vector2 position)
        {           
            Position = position;
            mode = 0;
            Time = 0;
            Alpha = 1f;
            Scale = 0.5f;
            Alive = true;
            Velocity = Vector2.Zero;
        }

        public void InitBounce(Vector2 position)
        {            
            mode = 1;
            Position = position;
            Time = 0;
            // With alpha 2.2 losing 2.5 per second, a bounce particle lives about 0.88 s while it
            // grows.
            Alpha = 2.2f;
            Scale = 0.05f;
            // X speed is random in [-25, 25) and Y speed in [0, 10).
            Velocity.X = (float)Random.NextDouble() * 50 - 25;
            Velocity.Y = (float)Random.NextDouble() * 10;
            Friction.Y = 0.1f;
            Friction.X = 0.1f;
            Alive = true;
        }

        public void InitSpawn(Vector2 position, float rad, float speed)
        {
            mode = 2;
            Time = 0;
            // Rotates (0, 4) by rad; rad = 0 gives an offset of (0, 4) from position and a
            // velocity of (0, 4 * speed), so particles move away from the centre along their
            // angle.
            Vector2 spawn= Vector2.Transform(new Vector2(0, 4), Matrix.CreateRotationZ(rad));
            Position = position + spawn;
            Velocity = spawn * speed;
            Scale = .6f;
            Alpha = 1f;
            Friction = new Vector2(-.5f, -.5f);
            Alive = true;
        }

        public void InitBoost(Vector2 position, float ballSize, Vector2 direction)
        {
            mode = 3;
            Position = position;
            // Scatters the start point by up to ballSize on each axis, e.g. ballSize 3 gives
            // offsets in [-3, 3).
            Position.Y += (float)Random.NextDouble() * 2 * ballSize - ballSize;
            Position.X += (float)Random.NextDouble() * 2 * ballSize - ballSize;
            Time = 0;
            Alpha = 2f;
            Scale = 0.3f;
            Velocity = direction;           
            // Each axis keeps a random fraction in [-0.2, 0.8) of direction, so some particles
            // drift slightly against it.
            Velocity.X *= (float)Random.NextDouble()-0.2f;
            Velocity.Y *= (float)Random.NextDouble()-0.2f;
            Friction.Y = 0.1f;
            Friction.X = 0.1f;
            Alive = true;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            // The base update may already have killed the particle; the mode logic is skipped
            // then.
            if (!Alive)
                return;
            if (mode == 3)
            {
                // Alpha 2 losing 8 per second gives a boost particle a life of 0.25 s; its speed
                // is also rescaled by a random factor in [0.2, 1.2) on each update.
                Alpha -= 8 * deltaT;
                Velocity *= (float)Random.NextDouble()+0.2f;
            }
            else if (mode == 2)
            {
                // Alpha is not changed here, so scale alone ends it: 0.6 shrinking 0.2 per second
                // lasts 3 s.
                Scale -= .2f * deltaT;
            }
            else if (mode == 1)
            {
                Scale += 0.2f * deltaT;
                Alpha -= 2.5f * deltaT;
            }
            else
            {
                // Trace: scale 0.5 shrinking 0.5 per second lasts 1 s.
                Scale -= 0.5f * deltaT;
            }
            // Both values are set to zero before Kill, so a dead particle never keeps negative
            // alpha or scale.
            if (Alpha <= 0 || Scale <= 0)
            {
                Alpha = 0;
                Scale = 0;
                Kill();
            }
        }
    }
}

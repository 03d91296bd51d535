/*
 * A pool of 1000 player particles, reused in a ring and reached through a static accessor that
 * returns the last constructed system. Each emitter negates the Y of its position, initializes a
 * set number of particles starting at the shared index, and calls ActivatedParticles. When the
 * index passes the end it wraps to 0, so new effects overwrite the oldest particles. Draw passes
 * ParticleColor to the effect before the base draw.
 */
using System;
using System.Linq;
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.DeRailCore.Statics;

namespace JumpnBounce.ParticleSystems
{
    public class PlayerPS : ParticleSystem
    {
        /// <summary>
        /// Set by each constructor, so GetSystem returns the most recently built system, or null
        /// before any is built.
        /// </summary>
        private static PlayerPS System;
        public Color ParticleColor = Color.White;
        /// <summary>
        /// The next pool slot to reuse, shared by all emitters.
        /// </summary>
        private int index;

        public PlayerPS(GraphicsDevice gd, Effect effect, Texture2D texture)
            : base(gd, effect, texture, Vector2.Zero, 1000)
        {
            for (int i = 0; i < 1000; i++)
                Particles.Add(new PlayerParticle(this));
            System = this;
        }

        public static PlayerPS GetSystem()
        {
            return System;
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            GameState.Current.GetDrawManager("BGParticleDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
        }

        public void Bounce(Vector2 pos)
        {
            pos = new Vector2(pos.X, -pos.Y);
            // Ten particles per bounce, five per boost and one per trace; a wrap mid-loop simply
            // continues from slot 0.
            for (int i = 0; i < 10; i++)
            {
                ((PlayerParticle)Particles[index++]).InitBounce(pos);
                if (index >= Particles.Count)
                    index = 0;
            }
            ActivatedParticles();
        }

        public void Boost(Vector2 pos, float ballSize, Vector2 direction)
        {
            pos = new Vector2(pos.X, -pos.Y);
            for (int i = 0; i < 5; i++)
            {
                ((PlayerParticle)Particles[index++]).InitBoost(pos, ballSize, direction);
                if (index >= Particles.Count)
                    index = 0;
            }
            ActivatedParticles();
        }

        public void Trace(Vector2 pos)
        {
            pos = new Vector2(pos.X, -pos.Y);
            ((PlayerParticle)Particles[index++]).InitTrace(pos);
            if (index >= Particles.Count)
                index = 0;

            ActivatedParticles();
        }

        public void Spawn(Vector2 pos)
        {
            pos = new Vector2(pos.X, -pos.Y);
            // Three rings, with radius argument 10, 20 and 30, each spread over angles stepped by
            // 0.628 from 0 up to just below 6.28.
            for (float j = 10; j < 40; j += 10)
            {
                for (float i = 0; i < 6.28f; i += 0.628f)
                {
                    ((PlayerParticle)Particles[index++]).InitSpawn(pos, i, j);
                    if (index >= Particles.Count)
                        index = 0;
                }
            }
            ActivatedParticles();
        }

        public override void Draw(GameTime gameTime)
        {
            // The effect must expose a ParticleColor parameter, because it is set on every draw.
            Effect.Parameters["ParticleColor"].SetValue(ParticleColor.ToVector4());
            base.Draw(gameTime);
        }
    }
}

/*
 * A flame particle system kept as a static singleton. The constructor fills a pool of 500
 * particles and stores itself for GetSystem, which also sets the four direction vectors that Spawn
 * uses. Each Spawn reuses the next pooled particle in a ring, and drawing pushes ParticleColor to
 * the effect every frame.
 */
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PanicAttack.ParticleSystems
{
    class FlameThrowerPS : ParticleSystem
    {
        private static FlameThrowerPS System = null;

        /// <summary>
        /// Placeholders until GetSystem assigns the unit directions.
        /// </summary>
        private static Vector2 directionUp = Vector2.One;
        private static Vector2 directionDown = Vector2.One;
        private static Vector2 directionLeft = Vector2.One;
        private static Vector2 directionRight = Vector2.One;

        public static FlameThrowerPS GetSystem()
        {
            directionUp = new Vector2(0, 1f);
            directionDown = new Vector2(0, -1f);
            directionLeft = new Vector2(-1f, 0f);
            directionRight = new Vector2(1f, 0f);
            return System;
        }

        public Color ParticleColor = Color.Crimson;

        private int index;

        public FlameThrowerPS(GraphicsDevice gd, Effect effect, Texture2D texture)
            : base(gd, effect, texture, Vector2.Zero, 16384)
        {
            for (int i = 0; i < 500; i++)
            {
                Particles.Add(new FlameThrowerParticle(this));
            }
            System = this;
            Effect.Parameters["ParticleColor"].SetValue(ParticleColor.ToVector4());
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            GameState.Current.GetDrawManager("BGParticleDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
        }

        public void Spawn(Vector2 pos, int direction)
        {
            // Y is negated here, which is why the up direction is (0, 1).
            pos = new Vector2(pos.X, -pos.Y);
            // Direction 0 is up, 1 down, 2 left, and any other value right; the second vector
            // passed is perpendicular to the first.
            if (direction == 0)
                ((FlameThrowerParticle)Particles[index++]).Spawn(pos, directionUp, directionRight);
            else if (direction == 1)
                ((FlameThrowerParticle)Particles[index++]).Spawn(pos, directionDown, directionLeft);
            else if (direction == 2)
                ((FlameThrowerParticle)Particles[index++]).Spawn(pos, directionLeft, directionUp);
            else
                ((FlameThrowerParticle)Particles[index++]).Spawn(pos, directionRight, directionDown);

            // The index wraps after the last particle, so the 501st spawn reuses particle 0.
            if (index >= Particles.Count)
            {
                index = 0;
            }

            ActivatedParticles();
        }

        public override void Draw(GameTime gameTime)
        {
            // Setting the colour on every draw lets changes to ParticleColor show without
            // rebuilding the system.
            Effect.Parameters["ParticleColor"].SetValue(ParticleColor.ToVector4());
            base.Draw(gameTime);
        }
    }
}

/*
 * Particle system with a fixed pool of 1000 enemy particles reused in turn; the latest instance
 * built is kept statically so other code can spawn through GetSystem.
 */
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JumpnBounce.ParticleSystems
{
    public class EnemyPS : ParticleSystem
    {
        /// <summary>
        /// Set by each constructor; null until one has run.
        /// </summary>
        private static EnemyPS System;

        int index = 0;

        public static EnemyPS GetSystem()
        {
            return System;
        }

        public EnemyPS(GraphicsDevice gd, Effect effect, Texture2D texture)
            : base(gd, effect, texture, Vector2.Zero, 1000)
        {
            for (int i = 0; i < 1000; i++)
                Particles.Add(new EnemyParticle(this));

            System = this;
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            // Drawn by the background particle manager of whichever state is current at
            // registration.
            GameState.Current.GetDrawManager("BGParticleDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
        }

        public void Spawn(Vector2 pos)
        {
              //change the y value so that we can spawn our particles where we expect them!

                pos = new Vector2(pos.X, -pos.Y);
                ((EnemyParticle)Particles[index++]).Init(pos);

                // Wraps to 0 after 1000 spawns, so the 1001st reinitializes the first particle
                // even if it is still alive.
                if (index >= Particles.Count)
                    index = 0;
                ActivatedParticles();

        }

        public override void Draw(GameTime gameTime)
        {
                base.Draw(gameTime);
        }
    }
}

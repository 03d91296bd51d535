/*
 * Keeps a fixed ring of ten splat particles, reused in order so the eleventh splat overwrites the
 * first. The most recently constructed system is stored statically and returned by GetSystem,
 * which gives null before any is made.
 */
using System.Linq;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.GameStates;
using DeRail_2D.DrawManagers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;

namespace JumpnBounce.ParticleSystems
{
    public class SplatPS : ParticleSystem
    {
        static SplatPS System;
        int index = 0;

        public static SplatPS GetSystem()
        {
            return System;
        }

        public SplatPS(GraphicsDevice gd, Effect effect,
            Texture2D texture)
            : base(gd, effect, texture, Vector2.Zero, 
                10)
        {
            for (int i = 0; i < 10; ++i)
            {
                Particles.Add(new SplatParticle(this));
            }
            System = this;
        }

        public override void Register(ObjectManager objectmanager)
        {
            // Subscribes to both particle drawing and basic updating, so the particles are drawn
            // and advanced each frame.
            base.Register(objectmanager);

            GameState.Current.GetDrawManager(
                "ParticleDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager(
                "BasicUpdateManager").Subscribe(this);
        }

        public void Splat(Vector2 pos)
        {
            //reverses y
            pos = new Vector2(pos.X, -pos.Y);
            ((SplatParticle)Particles[index++]).Init(pos);
            // Wraps after the last of the ten, so index always stays in range.
            if (index >= Particles.Count)
            {
                index = 0;
            }

            ActivatedParticles();
        }
    }
}

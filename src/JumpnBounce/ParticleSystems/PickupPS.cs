/*
 * Fixed pool of five pickup particles per system, with every system kept in a static table by id,
 * so callers can look one up to spawn into and all of them can be flushed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace JumpnBounce.ParticleSystems
{
    public class PickupPS : ParticleSystem
    {
        /// <summary>
        /// Each constructor adds itself here; Dictionary.Add throws if an id is used twice.
        /// </summary>
        private static Dictionary<int, PickupPS> Systems = new Dictionary<int, PickupPS>();
        private int index=0;

        public static PickupPS GetSystem(int id)
        {
            if (Systems.ContainsKey(id))
                return Systems[id];
            else
                return null;
        }

        public PickupPS(GraphicsDevice gd, Effect effect, Texture2D texture, int id)
            : base(gd, effect, texture, Vector2.Zero, 5)
        {
            for (int i = 0; i < 5; i++)
            {
                Particles.Add(new PickupParticle(this));
            }
            Systems.Add(id, this);
        }

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            // Uses the managers of whichever state is current, so the system must be registered
            // while its owning state is active.
            GameState.Current.GetDrawManager("BGParticleDrawManager").Subscribe(this);
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
        }

        public void Spawn(Vector2 pos)
        {
            // The particle is started at (x, -y), the given Y with its sign flipped.
            pos = new Vector2(pos.X, -pos.Y);
            ((PickupParticle)Particles[index++]).Init(pos);
            // The index walks the pool as a ring: the sixth spawn reuses slot 0 and restarts that
            // particle.
            if (index >= Particles.Count)
                index = 0;
            ActivatedParticles();
        }

        public static void FlushAll()
        {
            foreach (KeyValuePair<int, PickupPS> system in Systems)
            {
                system.Value.Flush();
            }
        }
    }
}

// Stand-in for the studio's unpublished DeRail_2D engine: one particle of a particle system (written from the game's callers).
using Microsoft.Xna.Framework;

namespace DeRail_2D.Components.Objects.Particles
{
    /// <summary>
    /// A pooled particle in its system's Y-up space. The base update moves it by Velocity and damps
    /// Velocity by Friction (per second); subclasses fade and kill it.
    /// </summary>
    public class Particle
    {
        public static global::System.Random Random = new global::System.Random();

        public Vector2 Position;
        public Vector2 Velocity;
        /// <summary>Fraction of the velocity lost per second on each axis (negative speeds up).</summary>
        public Vector2 Friction;
        public float Alpha = 1f;
        public float Scale = 1f;
        public float Rotation;
        /// <summary>Seconds since the particle was (re)spawned.</summary>
        public float Time;
        public bool Alive;

        /// <param name="alive">Whether the particle starts alive.</param>
        public Particle(ParticleSystem system, Vector2 position, bool alive)
        {
            Position = position;
            Alive = alive;
        }

        public void Kill()
        {
            Alive = false;
        }

        public virtual void Update(float deltaT)
        {
            if (!Alive)
                return;
            Time += deltaT;
            Position += Velocity * deltaT;
            Velocity -= Velocity * Friction * deltaT;
        }
    }
}

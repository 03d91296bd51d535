// Stand-in for the studio's unpublished DeRail_2D engine: the physics helpers (written from the game's callers).
using Microsoft.Xna.Framework;

namespace DeRail_2D
{
    /// <summary>
    /// Gravity and the integration steps the movers use.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// Downward acceleration in pixels per second squared; set by the game from its settings.
        /// </summary>
        public static float gravity;

        /// <summary>
        /// Acceleration from a force; an object without mass is not accelerated.
        /// </summary>
        public static Vector2 CalcAcceleration(Vector2 force, float mass)
        {
            return mass == 0 ? Vector2.Zero : force / mass;
        }

        public static Vector2 CalcVelocity(Vector2 velocity, Vector2 deltaV)
        {
            return velocity + deltaV;
        }
    }
}

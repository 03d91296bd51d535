/*
 * A splat particle that fades out in a straight line and kills itself once its alpha or scale
 * drops below zero. Both constructors call Kill, so a new particle stays not alive until Init sets
 * Alive and resets Time, Alpha and Scale.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using DeRail_2D.Components.Objects.Particles;
using JumpnBounce.Statics;
#endregion

namespace JumpnBounce.ParticleSystems
{
    public class SplatParticle : Particle
    {
        #region Constructors
        public SplatParticle(ParticleSystem System, Vector2 position)
            : base(System, position, true)
        {
            Kill();
        }

        public SplatParticle(ParticleSystem System)
            : base(System, Vector2.Zero, true)
        {
            // Fade rate per second, so alpha falls from 1 to 0 in SplatFadeTime seconds; for
            // example, 2 gives 0.5 per second. The position constructor keeps the 0.1 default,
            // which is a ten-second fade.
            alphaVel = 1/GlobalSettings.Instance.SplatFadeTime;
            Kill();
        }
        #endregion

        #region Variables
        private float alphaVel = 0.1f;
        #endregion

        #region Methods
        public void Init(Vector2 position)
        {
            Position = position;
            Time = 0;
            Alpha = 1;
            Scale = 1;
            Alive = true;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);

            if (!Alive)
                return;

            Alpha -= alphaVel * deltaT;

            if (Alpha < 0 || Scale < 0)
                Kill();
        }
        #endregion
    }
}

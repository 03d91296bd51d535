using DeRail_2D.Components.Objects.Particles;
using Microsoft.Xna.Framework;
using DeRail_2D;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Sound;
using DeRail_2D.Components.Debug;
using DeRail_2D.Components.Window;
using JumpnBounce.Objects;
using JumpnBounce;
using JumpnBounce.Statics;

namespace JumpnBounce.ParticleSystems
{
    /// <summary>
    /// A piece of a broken block that spins, flies up and falls under gravity until it leaves the
    /// screen.
    /// </summary>
    public class BreakableParticle : Particle
    {
        //========================================================================================
        #region Variables
        //========================================================================================
        private float RotationalVelocity;
        private float RotationFriction = 0.1f;
        #endregion
        //========================================================================================
        #region Constructors
        //========================================================================================
        /// <summary>
        /// Constructor for Breakable Particle
        /// </summary>
        /// <param name="System">To which particle system is this particle a part</param>
        /// <param name="position">What position does it spawn at</param>
        /// <param name="leftspin">Is the block's piece rotating left</param>
        /// <param name="top">Is the top or bottom smash your breakable block impacting</param>
        public BreakableParticle(ParticleSystem System, Vector2 position, bool leftspin, bool top)
            : base(System, position, true)
        {
            // Init holds all spawn state so pooled particles can be revived with the same values.
            this.Init(position, leftspin, top);
        }

        /// <summary>
        /// For addition of a breakable particle to the game upon instantiation of the game.
        /// </summary>
        /// <param name="System">To which particle system is this particle a part</param>
        public BreakableParticle(ParticleSystem System)
            : base(System, Vector2.Zero, true)
        {
            this.Kill();
        }

        /// <summary>
        /// Initializes the Breakable Particle
        /// </summary>
        /// <param name="position">At which position is the particle to be.</param>
        /// <param name="leftspin">Is the block's piece rotating left</param>
        /// <param name="top">Is the top or bottom smash your breakable block impacting</param>
        public void Init(Vector2 position, bool leftspin, bool top)
        {
            this.Position = position;
            if (leftspin)
                this.RotationalVelocity = -20;
            else
                this.RotationalVelocity = 20;

            // A hit on top throws pieces faster, 500 upward against 440, with a sideways speed of
            // 20 matching the spin direction.
            this.Velocity = new Vector2(leftspin ? -20 : 20, top ? 500 : 440);

            this.Time = 0;
            this.Alpha = 1f;
            this.Alive = true;
        }
        #endregion
        //========================================================================================
        #region Update
        //========================================================================================
        /// <summary>
        /// Update that applies needed gravity for the breakable particle
        /// </summary>
        public override void Update(float deltaT)
        {
            // The base update runs first, so this particle may already be dead when it is checked.
            base.Update(deltaT);
            if (!this.Alive)
                return;

            this.Rotation += this.RotationalVelocity * deltaT;
            // The spin decays by 10 percent per second of speed, scaled by the frame time.
            this.RotationalVelocity -= this.RotationalVelocity * RotationFriction * deltaT;
            // Gravity is 800 units per second squared, acting toward negative Y.
            this.Velocity += new Vector2(0, -800 * deltaT);

            // Pieces below -720 are killed so they do not live forever once off screen.
            if (this.Position.Y < -720)
                this.Kill();
        }
        #endregion
    }
}

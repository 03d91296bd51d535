// Stand-in for the studio's unpublished DeRail_2D engine: particle systems drawn with SpriteBatch instead of a shader (written from the game's callers).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.Objects.Particles
{
    /// <summary>
    /// A pool of particles, updated and drawn like any object. Particle space is Y-up: a particle
    /// at (x, y) is drawn at world (x, -y). Each particle is the texture centred on it, scaled,
    /// rotated and tinted with the effect's ParticleColor at the particle's Alpha.
    /// </summary>
    public class ParticleSystem : DeRailObject
    {
        public readonly List<Particle> Particles;
        readonly Texture2D texture;
        bool anyAlive = true;

        /// <param name="effect">The particle shader; none exists here (Effect below holds its parameters).</param>
        /// <param name="capacity">Expected number of particles.</param>
        public ParticleSystem(GraphicsDevice gd, Effect effect, Texture2D texture, Vector2 position, int capacity)
        {
            this.texture = texture;
            Position = position;
            OriginalPosition = position;
            Particles = new List<Particle>(Math.Max(0, capacity));
            Effect = new ParticleEffect();
            Effect.Parameters["ParticleColor"].SetValue(Vector4.One);
        }

        /// <summary>The shader parameters; ParticleColor tints every particle.</summary>
        public ParticleEffect Effect { get; private set; }

        /// <summary>
        /// Called after particles were brought back to life, so updating resumes.
        /// </summary>
        public void ActivatedParticles()
        {
            anyAlive = true;
        }

        /// <summary>
        /// Kills every particle.
        /// </summary>
        public void Flush()
        {
            foreach (Particle p in Particles)
                p.Kill();
            anyAlive = false;
        }

        public override void UpdateLogic(GameTime gameTime)
        {
            if (!anyAlive)
                return;
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            bool alive = false;
            foreach (Particle p in Particles)
            {
                if (!p.Alive)
                    continue;
                p.Update(dt);
                alive |= p.Alive;
            }
            anyAlive = alive;
        }

        /// <summary>
        /// Draws the live particles into the begun SpriteBatch, relative to the view port.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Texture2D tex = texture ?? ParticleFactory.Dot;
            SpriteBatch batch = SpriteBatch;
            if (tex == null || batch == null || !anyAlive)
                return;
            Vector4 color = Effect.Parameters["ParticleColor"].Value;
            Vector2 origin = new Vector2(tex.Width / 2f, tex.Height / 2f);
            Vector2 camera = ViewPort.Position;
            foreach (Particle p in Particles)
            {
                if (!p.Alive || p.Alpha <= 0 || p.Scale <= 0)
                    continue;
                Color tint = new Color(color.X, color.Y, color.Z, color.W * MathHelper.Clamp(p.Alpha, 0f, 1f));
                Vector2 screen = new Vector2(p.Position.X, -p.Position.Y) - camera;
                // Mirroring Y turns a Y-up rotation the other way round on screen.
                batch.Draw(tex, screen, null, tint, -p.Rotation, origin, p.Scale, SpriteEffects.None, 0f);
            }
            DrawComponents(gameTime);
        }
    }

    /// <summary>
    /// Holds the parameters a particle shader would take (there is no shader here).
    /// </summary>
    public class ParticleEffect
    {
        public ParticleEffect()
        {
            Parameters = new ParticleEffectParameterCollection();
        }

        public ParticleEffectParameterCollection Parameters { get; private set; }
    }

    public class ParticleEffectParameterCollection
    {
        readonly Dictionary<string, ParticleEffectParameter> parameters = new Dictionary<string, ParticleEffectParameter>();

        /// <summary>
        /// The named parameter, created (zero) on first use.
        /// </summary>
        public ParticleEffectParameter this[string name]
        {
            get
            {
                lock (parameters)
                {
                    ParticleEffectParameter parameter;
                    if (!parameters.TryGetValue(name, out parameter))
                    {
                        parameter = new ParticleEffectParameter();
                        parameters.Add(name, parameter);
                    }
                    return parameter;
                }
            }
        }
    }

    public class ParticleEffectParameter
    {
        public Vector4 Value { get; private set; }

        public void SetValue(Vector4 value)
        {
            Value = value;
        }
    }
}

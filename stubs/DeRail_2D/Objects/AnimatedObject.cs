// Stand-in for the studio's unpublished DeRail_2D engine: an object drawn with a sprite animation (written from the game's callers).
using System;
using Microsoft.Xna.Framework;
using Sprites;

namespace DeRail_2D.Components.Objects
{
    /// <summary>
    /// An object that shows one named animation of a shared sprite at its Position.
    /// </summary>
    public class AnimatedObject : DeRailObject
    {
        /// <summary>
        /// Frame offset into looped animations, random so that equal objects do not all blink in
        /// step; 0 keeps the object in phase with the sprite's clock.
        /// </summary>
        public int seed;

        /// <param name="sprite">May be null (nothing is drawn).</param>
        /// <param name="animation">"" draws nothing.</param>
        public AnimatedObject(Vector2 position, Sprite sprite, string animation)
        {
            Position = position;
            OriginalPosition = position;
            Sprite = sprite;
            Animation = animation ?? "";
            OriginalAnimation = Animation;
            seed = Random.Shared.Next(64);
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(position);
        }

        public Sprite Sprite { get; set; }
        public string Animation { get; set; }
        /// <summary>The animation Reset goes back to.</summary>
        public string OriginalAnimation { get; set; }
        /// <summary>Shows the first frame only.</summary>
        public bool Idle { get; set; }

        public override void Draw(GameTime gameTime)
        {
            if (Sprite != null && !string.IsNullOrEmpty(Animation))
                Sprite.Draw(Position - ViewPort.Position, Animation, Idle, seed, ViewPort.View, SpriteBatch);
            DrawComponents(gameTime);
        }

        public override void Reset()
        {
            base.Reset();
            Animation = OriginalAnimation;
        }
    }
}

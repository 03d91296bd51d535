// Stand-in for the XNA 3.1 graphics surface that MonoGame (XNA 4.0 API) lacks: blend/save-state enums and extension methods.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>XNA 3.1 sprite blend mode.</summary>
    public enum SpriteBlendMode { AlphaBlend }

    /// <summary>XNA 3.1 render state saving; XNA 4.0 has nothing to restore, so it is ignored.</summary>
    public enum SaveStateMode { SaveState }

    /// <summary>XNA 3.1 calls mapped onto the XNA 4.0 API.</summary>
    public static class XnaCompat
    {
        /// <summary>XNA 3.1 Begin: AlphaBlend keeps non-premultiplied blending, as 3.1 did.</summary>
        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            batch.Begin(sortMode, BlendState.NonPremultiplied);
        }

        /// <summary>XNA 3.1 indexed render target; only index 0 exists here.</summary>
        public static void SetRenderTarget(this GraphicsDevice device, int index, RenderTarget2D target)
        {
            device.SetRenderTarget(target);
        }

        /// <summary>In XNA 4.0 the render target is itself the texture.</summary>
        public static Texture2D GetTexture(this RenderTarget2D target)
        {
            return target;
        }

        /// <summary>XNA 3.1 clone; a missing effect (null) stays null.</summary>
        public static Effect Clone(this Effect effect, GraphicsDevice device)
        {
            return effect == null ? null : effect.Clone();
        }
    }
}

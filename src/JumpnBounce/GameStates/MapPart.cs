/*
 * Holds one textured piece of a map at a world position and draws it offset by the view origin,
 * skipping pieces that lie outside the view rectangle.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JumpnBounce.GameStates
{
    public class MapPart
    {
        public Texture2D Texture;
        public Vector2 Position = Vector2.Zero;
        #region Constructors
        public MapPart(Vector2 position, Texture2D texture)
        {
            this.Position = position;
            this.Texture = texture;
        }
        #endregion

        /// <summary>
        /// The part owns its texture: collection disposes it unless it was already disposed.
        /// </summary>
        ~MapPart()
        {
            
            if (Texture != null && !Texture.IsDisposed) Texture.Dispose();
            
        }
        
        

        public void Draw(SpriteBatch spriteBatch, ref Rectangle view)
        {
            if (Texture == null || Texture.IsDisposed) return;
            // Culling example: with view X 1000, view width 1280 and a 200-wide texture, the part
            // draws only for Position.X from 800 to 2280.
            if (Position.X < view.X - Texture.Width) return;
            if (Position.X > view.X + view.Width) return;
            if (Position.Y < view.Y - Texture.Height) return;
            if (Position.Y > view.Y + view.Height) return;
            try
            {
                spriteBatch.Draw(Texture, Position - new Vector2(view.X, view.Y), Color.White);
            }
            catch (System.Exception)
            {
                
            }
        }
        
    }
}

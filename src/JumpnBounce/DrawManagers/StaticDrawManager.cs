/*
 * Draws the subscribed objects once into the active render target and copies the result into a
 * shared 1280x720 texture. After that, each frame draws only that texture, until the number of
 * subscribers changes. The technique overload instead draws every subscriber on each call, with no
 * cache.
 */
using DeRail_2D;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using JumpnBounce.GameStates;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PanicAttack.GameStates;

namespace JumpnBounce.DrawManagers
{
    public class StaticDrawManager : DrawManager
    {
        protected static Texture2D Texture;
        protected static Texture2D Screen;
        public StaticDrawManager(DeRailGame game, string name)
            : base(game, name, -2)
        {
            // Texture and Screen are static, so every instance shares them; only the first
            // instance created allocates them, and later instances reuse the same surfaces.
            if (Texture == null)
            {
                Texture = new Texture2D(game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color);
                Screen = new Texture2D(game.GraphicsDevice, 1280, 720, false, SurfaceFormat.Color);
            }
        }

        public StaticDrawManager(DeRailGame game)
            : this(game, "StaticDrawManager")
        {

        }

        /// <summary>
        /// Subscriber count at the last cache rebuild. Because it starts at 0, the first frame with
        /// any subscribers rebuilds, while an empty list never triggers a rebuild.
        /// </summary>
        private int prevSubscribers = 0;
        public override void DrawLogic(GameTime gameTime)
        {
            if (prevSubscribers != this.Subscribers.Count)
            {
                prevSubscribers = Subscribers.Count;
                int i = 0;
                Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture,
                    SaveStateMode.SaveState);
                foreach (var drawableObject in Subscribers)
                {
                    // Splits long lists into batches. i counts draws since the last Begin, so
                    // after 301 objects the batch is ended and a new one begun; e.g. 700 objects
                    // draw as 301, 301 and 98.
                    if (i > 300)
                    {
                        Game.SpriteBatch.End();
                        Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture,
                            SaveStateMode.SaveState);
                        i = 0;
                    }
                    if (drawableObject != null)
                        drawableObject.Draw(gameTime, true);
                    else
                    {
                        if (GameState.AnyoneActive)
                        {
                            if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(drawableObject))
                                this.Unsubscribe(drawableObject);
                        }
                        else
                            this.Unsubscribe(drawableObject);

                    }
                    i++;
                }
                Game.SpriteBatch.End();
                // Setting the back buffer as the target resolves PuzzleState.RenderTarget, so
                // GetTexture holds what was just drawn. Its pixels are copied through data into
                // Texture, and the render target is then set back so later draws land in it again.
                Game.GraphicsDevice.SetRenderTarget(0, null);
                PuzzleState.RenderTarget.GetTexture().GetData(data);
                Texture.SetData(data);
                Game.GraphicsDevice.SetRenderTarget(0,PuzzleState.RenderTarget); 
            }
            Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.SaveState);
            Game.SpriteBatch.Draw(Texture, Vector2.Zero, Color.White);
            Game.SpriteBatch.End();
            base.DrawLogic(gameTime);
        }
        private static Color[] data = new Color[1280*720];

        public override void DrawLogic(GameTime gameTime, string technique)
        {
            foreach (var drawableObject in Subscribers)
            {
                if (drawableObject != null)
                    drawableObject.Draw(gameTime, false, technique);
                else
                {
                    if (GameState.AnyoneActive)
                    {
                        if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(drawableObject))
                            this.Unsubscribe(drawableObject);
                    }
                    else
                        this.Unsubscribe(drawableObject);

                }
            }
            base.DrawLogic(gameTime, technique);
        }
    }
}

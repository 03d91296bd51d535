/*
 * Draws every subscribed object each frame, either inside the shared sprite batch or through a
 * named technique, and prunes null subscribers as it meets them. The plain DrawLogic opens the
 * batch with alpha blending, texture sorting and state saving, and restarts it after every 301
 * entries; the technique overload opens no batch. A null entry is removed through the active game
 * state's ObjectManager first, and directly from this manager if that call returns false or no
 * state is active.
 */
using DeRail_2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using Microsoft.Xna.Framework.Content;
using DeRail_2D.Components.Objects.Particles;
using DeRail_2D.Components.CoreObjects;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using DeRail_2D.Components.AI.PathingAlgorithms;

namespace JumpnBounce.DrawManagers
{
    public class SpriteDrawManager : DrawManager
    {
        /// <summary>
        /// Both constructors pass -1 to the base; the second uses the name "SpriteDrawManager",
        /// which is the name BreakableBlock and WaypointTrack look up to subscribe.
        /// </summary>
        public SpriteDrawManager(DeRailGame game, string name)
            : base(game, name, -1)
        {
        }

        public SpriteDrawManager(DeRailGame game)
            : base(game, "SpriteDrawManager", -1)
        {
        }

        public override void DrawLogic(GameTime gameTime)
        {
            int counter = 0;
            Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                        SpriteSortMode.Texture,
                        SaveStateMode.SaveState);
            foreach (DeRailObject obj in Subscribers)
            {
                // The counter is checked before the draw and counts null entries too: entries 1 to
                // 301 go into the first batch, and the 302nd starts a new one.
                if (counter > 300)
                {
                    Game.SpriteBatch.End();
                    Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                        SpriteSortMode.Texture,
                        SaveStateMode.SaveState);
                    counter = 0;
                }
                if (obj != null)
                {
                    obj.Draw(gameTime, true);
                }
                else
                {
                    if (GameState.AnyoneActive)
                    {
                        if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(obj))
                            Unsubscribe(obj);
                    }
                    else
                        Unsubscribe(obj);
                }
                counter++;
            }
            Game.SpriteBatch.End();

            base.DrawLogic(gameTime);
        }

        /// <summary>
        /// The true flag in the other overload becomes false here, and nothing here begins or ends
        /// the sprite batch, so any batch setup is left to the object's Draw.
        /// </summary>
        public override void DrawLogic(GameTime gameTime, string technique)
        {
            foreach (DeRailObject obj in Subscribers)
            {
                if (obj != null)
                {
                    obj.Draw(gameTime, false, technique);
                }
                else
                {
                    if (GameState.AnyoneActive)
                    {
                        if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(obj))
                            Unsubscribe(obj);
                    }
                    else
                        Unsubscribe(obj);
                }
            }
            base.DrawLogic(gameTime, technique);
        }
    }
}

using Microsoft.Xna.Framework;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.Components.GameStates;
using DeRail_2D;

namespace JumpnBounce.DrawManagers
{
	/// <summary>
	/// A DrawManager that draws its Subscribers in batches (2D)
	/// </summary>
	public class SortedDrawManager : DrawManager
	{
		/// <summary>
		/// It creates a SortedDrawManager in a given Game with a given Name.
		/// </summary>
		/// <param name="game"></param>
		/// <param name="name"></param>
		public SortedDrawManager(DeRailGame game, string name) : base(game, name, 1) { }

		/// <summary>
		/// It creates a SortedDrawManager with the default Name in a given Game.
		/// </summary>
		/// <param name="game"></param>
		public SortedDrawManager(DeRailGame game) : base(game, "SortedDrawManager", 1) { }

		/// <summary>
		/// Draws all subscribers, restarting the sprite batch every 300 objects.
		/// </summary>
		/// <param name="gameTime"></param>
		public override void DrawLogic(GameTime gameTime)
		{
			int count = 0;
			// SaveState restores the device state on End, so later drawing sees the state it had
			// before.
			Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			foreach (var obj in Subscribers)
			{
				// The check runs before drawing, so each batch holds 301 objects (counts 0 to 300)
				// before it restarts.
				if (count > 300)
				{
					Game.SpriteBatch.End();
					Game.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
					count = 0;
				}
				// Null entries are removed through the current state's object manager when one is
				// active. Otherwise, or if that manager declines, they are removed here directly.
				if (obj != null)
					obj.Draw(gameTime, true);
				else if (GameState.AnyoneActive)
				{
					if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(obj))
						this.Unsubscribe(obj);
				}
				else this.Unsubscribe(obj);
				count++;
			}
			Game.SpriteBatch.End();

			// The base logic runs only after the last batch has ended.
			base.DrawLogic(gameTime);
		}

		/// <summary>
		/// This overload passes false to Draw and opens no sprite batch of its own.
		/// </summary>
		public override void DrawLogic(GameTime gameTime, string technique)
		{
			foreach (var obj in Subscribers)
			{
				if (obj != null)
					obj.Draw(gameTime, false, technique);
				else if(GameState.AnyoneActive)
				{
					if (!GameState.Current.ObjectManager.UnsubscribeFromDraw(obj))
						this.Unsubscribe(obj);
				}
				else this.Unsubscribe(obj);
			}

			base.DrawLogic(gameTime, technique);
		}
	}
}

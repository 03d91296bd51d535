// Stand-in for the studio's unpublished DeRail_2D engine: draw managers (written from the game's callers).
using System.Collections.Generic;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.Draw
{
    /// <summary>
    /// A named draw layer of a game state; states draw their managers in ascending Order.
    /// Subscribe/Unsubscribe may be called while Subscribers is being enumerated: the list being
    /// enumerated is left as it is and the change goes to a copy.
    /// </summary>
    public class DrawManager
    {
        readonly SubscriberList subscribers = new SubscriberList();

        public DrawManager(DeRailGame game, string name, int order)
        {
            Game = game;
            Name = name;
            Order = order;
        }

        public DeRailGame Game { get; private set; }
        public string Name { get; private set; }
        public int Order { get; private set; }

        public List<DeRailObject> Subscribers
        {
            get { return subscribers.Items; }
        }

        public void Subscribe(DeRailObject obj)
        {
            subscribers.Add(obj);
            if (obj != null)
                obj.DrawManager = this;
        }

        public void Unsubscribe(DeRailObject obj)
        {
            subscribers.Remove(obj);
            if (obj != null && obj.DrawManager == this)
                obj.DrawManager = null;
        }

        public virtual void DrawLogic(GameTime gameTime)
        {
        }

        public virtual void DrawLogic(GameTime gameTime, string technique)
        {
        }

        /// <summary>
        /// Draws every subscriber with Draw(gameTime, true) inside one begun Game.SpriteBatch.
        /// </summary>
        protected void DrawSubscribers(GameTime gameTime)
        {
            List<DeRailObject> list = Subscribers;
            if (list.Count == 0)
                return;

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (DeRailObject obj in list)
            {
                if (obj != null)
                    obj.Draw(gameTime, true);
            }
            Game.SpriteBatch.End();
        }
    }

    /// <summary>
    /// Draws its subscribers in the order they subscribed.
    /// </summary>
    public class BasicDrawManager : DrawManager
    {
        public BasicDrawManager(DeRailGame game)
            : this(game, "BasicDrawManager", 1)
        {
        }

        public BasicDrawManager(DeRailGame game, string name, int order)
            : base(game, name, order)
        {
        }

        public override void DrawLogic(GameTime gameTime)
        {
            DrawSubscribers(gameTime);
            base.DrawLogic(gameTime);
        }
    }

    /// <summary>
    /// Draws particle systems; each system draws its particles into the begun batch.
    /// </summary>
    public class ParticleDrawManager : DrawManager
    {
        public ParticleDrawManager(DeRailGame game, string name, int order)
            : base(game, name, order)
        {
        }

        public override void DrawLogic(GameTime gameTime)
        {
            DrawSubscribers(gameTime);
            base.DrawLogic(gameTime);
        }
    }

    /// <summary>
    /// Copy-on-write subscriber list shared by draw and update managers: once the list has been
    /// handed out (for enumeration), the next change is made to a fresh copy.
    /// </summary>
    internal sealed class SubscriberList
    {
        readonly object sync = new object();
        List<DeRailObject> items = new List<DeRailObject>();
        bool handedOut;

        public List<DeRailObject> Items
        {
            get
            {
                lock (sync)
                {
                    handedOut = true;
                    return items;
                }
            }
        }

        /// <summary>
        /// Adds obj unless it is already in the list.
        /// </summary>
        public void Add(DeRailObject obj)
        {
            lock (sync)
            {
                if (!items.Contains(obj))
                    Writable().Add(obj);
            }
        }

        public void Remove(DeRailObject obj)
        {
            lock (sync)
            {
                int index = items.IndexOf(obj);
                if (index >= 0)
                    Writable().RemoveAt(index);
            }
        }

        List<DeRailObject> Writable()
        {
            if (handedOut)
            {
                items = new List<DeRailObject>(items);
                handedOut = false;
            }
            return items;
        }
    }
}

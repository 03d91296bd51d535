// Stand-in for the studio's unpublished DeRail_2D engine: update managers (written from the game's callers).
using System.Collections.Generic;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;

namespace DeRail_2D.Components.Update
{
    /// <summary>
    /// A named group of objects a game state updates every frame. Objects may subscribe and
    /// unsubscribe (themselves or others) while the manager is updating.
    /// </summary>
    public class UpdateManager
    {
        readonly SubscriberList subscribers = new SubscriberList();

        public UpdateManager(DeRailGame game, string name)
        {
            Game = game;
            Name = name;
        }

        public DeRailGame Game { get; private set; }
        public string Name { get; private set; }

        public List<DeRailObject> Subscribers
        {
            get { return subscribers.Items; }
        }

        public void Subscribe(DeRailObject obj)
        {
            subscribers.Add(obj);
            if (obj != null)
                obj.UpdateManager = this;
        }

        public void Unsubscribe(DeRailObject obj)
        {
            subscribers.Remove(obj);
            if (obj != null && obj.UpdateManager == this)
                obj.UpdateManager = null;
        }

        /// <summary>
        /// Calls Update on every subscriber; an object unsubscribed earlier in the same pass is
        /// skipped.
        /// </summary>
        public virtual void UpdateLogic(GameTime gameTime)
        {
            foreach (DeRailObject obj in Subscribers)
            {
                if (obj != null && obj.UpdateManager == this)
                    obj.Update(gameTime);
            }
        }
    }

    public class BasicUpdateManager : UpdateManager
    {
        public BasicUpdateManager(DeRailGame game)
            : base(game, "BasicUpdateManager")
        {
        }
    }
}

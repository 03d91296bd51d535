// Stand-in for the studio's unpublished DeRail_2D engine: the object registry and collision check (written from the game's callers).
using System.Collections.Generic;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Update;
using Microsoft.Xna.Framework;

namespace DeRail_2D.Components.Objects
{
    /// <summary>
    /// Holds a game state's objects and their spatial index, and runs movers' collision checks.
    /// </summary>
    public class ObjectManager
    {
        readonly HashSet<DeRailObject> members = new HashSet<DeRailObject>();
        // Registered objects that were never placed in the current tree (UpdateNode not called).
        readonly HashSet<DeRailObject> unplaced = new HashSet<DeRailObject>();
        OctTree objectTree;

        public ObjectManager(DeRailGame game)
        {
            Objects = new List<DeRailObject>();
        }

        /// <summary>Every registered object, in registration order.</summary>
        public List<DeRailObject> Objects { get; private set; }

        /// <summary>
        /// The spatial index; objects already placed in a previous tree move to the new one.
        /// </summary>
        public OctTree ObjectTree
        {
            get { return objectTree; }
            set
            {
                objectTree = value;
                foreach (DeRailObject obj in Objects)
                {
                    if (value != null && obj.tree != null)
                        value.Place(obj);
                    else if (obj.tree == null && obj.Node == null)
                        unplaced.Add(obj);
                }
            }
        }

        /// <summary>
        /// Lets the object register itself (its Register may register further objects).
        /// </summary>
        public void RegisterObject(DeRailObject obj)
        {
            if (obj != null)
                obj.Register(this);
        }

        internal void Add(DeRailObject obj)
        {
            if (members.Add(obj))
                Objects.Add(obj);
            if (objectTree == null || obj.tree != objectTree)
                unplaced.Add(obj);
        }

        internal void Placed(DeRailObject obj)
        {
            unplaced.Remove(obj);
        }

        /// <summary>
        /// Calls mover.Collide for every other object whose box meets the mover's box at newPos,
        /// the largest overlap first. newPos/newVelocity carry each response into the next test.
        /// </summary>
        public void CollisionCheck(DeRailObject mover, ref Vector2 newPos, ref Vector2 newVelocity)
        {
            if (mover.BoundingRectangle.Width <= 0 || mover.BoundingRectangle.Height <= 0 || mover.ContainsPhysicsType(PhysicsTypes.NonCollidable))
                return;

            // Movers that pass their own Position by ref have already moved it: their last
            // transformed box is then the box before the move.
            Rectangle currBounds = newPos == mover.Position ? mover.TransformedBoundingRectangle : mover.CalculateTransformedBoundingRectangle(mover.Position);
            Rectangle box = mover.CalculateTransformedBoundingRectangle(newPos);

            List<DeRailObject> hits = new List<DeRailObject>();
            foreach (DeRailObject obj in Candidates(box))
            {
                if (obj != mover && obj.ObjectManager == this && obj.BoundingRectangle.Width > 0 && obj.BoundingRectangle.Height > 0
                    && !obj.ContainsPhysicsType(PhysicsTypes.NonCollidable) && obj.TransformedBoundingRectangle.Intersects(box))
                    hits.Add(obj);
            }
            hits.Sort((a, b) => Overlap(b, box).CompareTo(Overlap(a, box)));

            foreach (DeRailObject obj in hits)
            {
                Rectangle newBounds = mover.CalculateTransformedBoundingRectangle(newPos);
                Rectangle objBounds = obj.TransformedBoundingRectangle;
                if (newBounds.Intersects(objBounds))
                    mover.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
            }
        }

        IEnumerable<DeRailObject> Candidates(Rectangle box)
        {
            if (objectTree == null)
                return new List<DeRailObject>(Objects);
            List<DeRailObject> found = objectTree.Query(box);
            found.AddRange(unplaced);
            return found;
        }

        static int Overlap(DeRailObject obj, Rectangle box)
        {
            Rectangle r = Rectangle.Intersect(obj.TransformedBoundingRectangle, box);
            return r.Width * r.Height;
        }

        /// <summary>
        /// Drops every object: out of the tree, unsubscribed from its draw and update managers,
        /// no longer registered.
        /// </summary>
        public void Flush()
        {
            foreach (DeRailObject obj in Objects)
            {
                if (obj.tree != null)
                    obj.tree.Remove(obj);
                if (obj.DrawManager != null)
                    obj.DrawManager.Unsubscribe(obj);
                if (obj.UpdateManager != null)
                    obj.UpdateManager.Unsubscribe(obj);
                if (obj.ObjectManager == this)
                    obj.ObjectManager = null;
            }
            Objects.Clear();
            members.Clear();
            unplaced.Clear();
        }

        public void SubscribeToDraw(DeRailObject obj, DrawManager manager)
        {
            if (manager != null)
                manager.Subscribe(obj);
        }

        public void SubscribeToUpdate(DeRailObject obj, UpdateManager manager)
        {
            if (manager != null)
                manager.Subscribe(obj);
        }

        /// <summary>
        /// Unsubscribes the object from its draw manager; false when there is nothing to do
        /// (no object, or not subscribed), so the caller removes it itself.
        /// </summary>
        public bool UnsubscribeFromDraw(DeRailObject obj)
        {
            if (obj == null || obj.DrawManager == null)
                return false;
            obj.DrawManager.Unsubscribe(obj);
            return true;
        }
    }
}

// Stand-in for the studio's unpublished DeRail_2D engine: the base game object and its collision response (written from the game's callers).
using System;
using System.Collections.Generic;
using System.Threading;
using DeRail_2D.Components.Draw;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Update;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DeRail_2D.Components.Objects
{
    /// <summary>
    /// A world object: position and velocity in pixels, a box relative to Position, physics and
    /// collision flags, and the managers it is registered with.
    /// </summary>
    public class DeRailObject
    {
        static int lastOID;

        public Vector2 Position;
        public Vector2 Velocity;
        /// <summary>Box relative to Position.</summary>
        public Rectangle BoundingRectangle;
        public List<PhysicsTypes> physicsTypes = new List<PhysicsTypes>();
        public List<CollisionTypes> collisionTypes = new List<CollisionTypes>();
        /// <summary>Set by the collision response when the object lands on an obstacle.</summary>
        public bool onGround;
        /// <summary>Set by the collision response on a slope, with slopeDirection pointing downhill.</summary>
        public bool onSlope;
        public Vector2 slopeDirection;

        // Spatial index bookkeeping (OctTree.Place/Remove).
        internal OctTree tree;
        internal readonly List<OctTreeNode> cells = new List<OctTreeNode>();
        internal Rectangle cellRange;

        Vector2 originalPosition;
        bool hasOriginalPosition;
        Vector2 startPosition;
        bool updating;

        public DeRailObject()
        {
            OID = Interlocked.Increment(ref lastOID);
        }

        /// <summary>Unique id, given at construction.</summary>
        public int OID { get; private set; }

        public float Mass { get; set; }
        public BoundingSphere BoundingSphere { get; set; }
        /// <summary>World-space box; UpdateNode keeps it at BoundingRectangle offset by Position.</summary>
        public Rectangle TransformedBoundingRectangle { get; set; }

        /// <summary>
        /// Where Reset puts the object back; an object whose original position was never set is
        /// left where it is.
        /// </summary>
        public Vector2 OriginalPosition
        {
            get { return originalPosition; }
            set
            {
                originalPosition = value;
                hasOriginalPosition = true;
            }
        }

        /// <summary>The manager the object is registered with; null until Register.</summary>
        public ObjectManager ObjectManager { get; internal set; }
        /// <summary>The spatial node holding the object; null while it is not in the tree.</summary>
        public OctTreeNode Node { get; set; }
        public DrawManager DrawManager { get; internal set; }
        public UpdateManager UpdateManager { get; internal set; }

        /// <summary>True when Position changed since StartUpdate.</summary>
        public bool Moved
        {
            get { return Position != startPosition; }
        }

        public DeRailViewPort ViewPort
        {
            get { return DeRailGame.Instance.ViewPort; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return DeRailGame.Instance.SpriteBatch; }
        }

        public Rectangle CalculateTransformedBoundingRectangle(Vector2 position)
        {
            return new Rectangle((int)Math.Floor(position.X) + BoundingRectangle.X, (int)Math.Floor(position.Y) + BoundingRectangle.Y,
                BoundingRectangle.Width, BoundingRectangle.Height);
        }

        /// <summary>
        /// Recomputes TransformedBoundingRectangle from Position and places the object in its
        /// manager's ObjectTree (when both exist).
        /// </summary>
        public void UpdateNode()
        {
            TransformedBoundingRectangle = CalculateTransformedBoundingRectangle(Position);
            ObjectManager manager = ObjectManager;
            if (manager != null && manager.ObjectTree != null)
            {
                manager.ObjectTree.Place(this);
                manager.Placed(this);
            }
        }

        /// <summary>
        /// Joins the manager's object list. Subscribing to draw/update managers and placing the
        /// object in the tree are left to the caller.
        /// </summary>
        public virtual void Register(ObjectManager objectmanager)
        {
            ObjectManager = objectmanager;
            objectmanager.Add(this);
        }

        public virtual void Update(GameTime gameTime)
        {
            StartUpdate();
            // Guards against an UpdateLogic override that calls base.Update again.
            if (!updating)
            {
                updating = true;
                try
                {
                    UpdateLogic(gameTime);
                }
                finally
                {
                    updating = false;
                }
            }
            EndUpdate();
        }

        public virtual void UpdateLogic(GameTime gameTime)
        {
        }

        public void StartUpdate()
        {
            startPosition = Position;
        }

        /// <summary>
        /// Keeps the box and the node in step with an object that moved during the update.
        /// </summary>
        public void EndUpdate()
        {
            if (Moved)
                UpdateNode();
        }

        public virtual void Draw(GameTime gameTime)
        {
            DrawComponents(gameTime);
        }

        /// <summary>
        /// Draws into the manager's begun SpriteBatch, or begins and ends one itself when not
        /// batched.
        /// </summary>
        public void Draw(GameTime gameTime, bool batched)
        {
            if (batched)
            {
                Draw(gameTime);
                return;
            }
            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Draw(gameTime);
            SpriteBatch.End();
        }

        /// <summary>
        /// There are no shaders here, so the technique is not used.
        /// </summary>
        public void Draw(GameTime gameTime, bool batched, string technique)
        {
            Draw(gameTime, batched);
        }

        /// <summary>
        /// Objects carry no attached components here, so there is nothing to draw.
        /// </summary>
        public void DrawComponents(GameTime gameTime)
        {
        }

        public virtual void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
        }

        /// <summary>
        /// Called on a mover for each object its new box overlaps. Resolves obstacles (see
        /// IsObstacleFor) and slopes by moving newPos/newBounds and cutting newVelocity, then runs
        /// both objects' OnCollide once, with this object's velocity before and after.
        /// </summary>
        public virtual void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            Vector2 before = Velocity;
            if (obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL1) || obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL2))
                LandOnSlope(obj, ref newPos, ref newVelocity, ref newBounds, objBounds);
            else if (obj.IsObstacleFor(this))
                PushOut(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);

            OnCollide(obj, before, newVelocity, obj.Velocity, obj.Velocity);
            obj.OnCollide(this, obj.Velocity, obj.Velocity, before, newVelocity);
        }

        /// <summary>
        /// A CT_WORLD object blocks every mover when it is immovable (no mass, or PT_IMMOBILE);
        /// one with mass (enemies, pickups, trigger zones) blocks only movers that collide with
        /// the world themselves (CT_WORLD in their own list), so the player passes through it.
        /// </summary>
        internal bool IsObstacleFor(DeRailObject mover)
        {
            if (!ContainsCollisionType(CollisionTypes.CT_WORLD))
                return false;
            return Mass == 0 || ContainsPhysicsType(PhysicsTypes.PT_IMMOBILE) || mover.ContainsCollisionType(CollisionTypes.CT_WORLD);
        }

        /// <summary>
        /// Pushes the mover back out through the face of the obstacle it came through this move,
        /// if that face is solid. A mover already inside an obstacle without face flags (one that
        /// moved into it) leaves by the shallowest side.
        /// </summary>
        void PushOut(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            if (!newBounds.Intersects(objBounds))
                return;
            bool allFaces = !obj.ContainsCollisionType(CollisionTypes.Top) && !obj.ContainsCollisionType(CollisionTypes.Bottom)
                && !obj.ContainsCollisionType(CollisionTypes.Left) && !obj.ContainsCollisionType(CollisionTypes.Right);
            bool[] solid =
            {
                allFaces || obj.ContainsCollisionType(CollisionTypes.Top),
                allFaces || obj.ContainsCollisionType(CollisionTypes.Bottom),
                allFaces || obj.ContainsCollisionType(CollisionTypes.Left),
                allFaces || obj.ContainsCollisionType(CollisionTypes.Right),
            };
            bool[] crossed =
            {
                currBounds.Bottom <= objBounds.Top,
                currBounds.Top >= objBounds.Bottom,
                currBounds.Right <= objBounds.Left,
                currBounds.Left >= objBounds.Right,
            };
            int[] depth =
            {
                newBounds.Bottom - objBounds.Top,
                objBounds.Bottom - newBounds.Top,
                newBounds.Right - objBounds.Left,
                objBounds.Right - newBounds.Left,
            };

            int face = Shallowest(solid, crossed, depth);
            if (face < 0 && allFaces && newVelocity != Vector2.Zero)
                face = Shallowest(solid, solid, depth);

            switch (face)
            {
                case 0:
                    newPos.Y -= depth[0];
                    newBounds.Y -= depth[0];
                    if (newVelocity.Y > 0)
                        newVelocity.Y = 0;
                    onGround = true;
                    break;
                case 1:
                    newPos.Y += depth[1];
                    newBounds.Y += depth[1];
                    if (newVelocity.Y < 0)
                        newVelocity.Y = 0;
                    break;
                case 2:
                    newPos.X -= depth[2];
                    newBounds.X -= depth[2];
                    if (newVelocity.X > 0)
                        newVelocity.X = 0;
                    break;
                case 3:
                    newPos.X += depth[3];
                    newBounds.X += depth[3];
                    if (newVelocity.X < 0)
                        newVelocity.X = 0;
                    break;
            }
        }

        /// <summary>
        /// The solid, eligible face (0 top, 1 bottom, 2 left, 3 right) with the least depth; ties
        /// go to the vertical faces. -1 when there is none.
        /// </summary>
        static int Shallowest(bool[] solid, bool[] eligible, int[] depth)
        {
            int face = -1;
            for (int i = 0; i < 4; i++)
            {
                if (solid[i] && eligible[i] && (face < 0 || depth[i] < depth[face]))
                    face = i;
            }
            return face;
        }

        /// <summary>
        /// The slope runs corner to corner through the object's box: from top-left down to
        /// bottom-right for CT_SPECIAL1, from bottom-left up to top-right for CT_SPECIAL2. A mover
        /// whose bottom centre sinks below it (by less than its own height) is set on the surface,
        /// loses the velocity into it and slides along slopeDirection.
        /// </summary>
        void LandOnSlope(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, ref Rectangle newBounds, Rectangle objBounds)
        {
            if (!newBounds.Intersects(objBounds) || objBounds.Width <= 0 || objBounds.Height <= 0)
                return;
            bool fallsRight = obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL1);
            float x = newBounds.X + newBounds.Width / 2f;
            if (x < objBounds.Left || x > objBounds.Right)
                return;
            float t = (x - objBounds.Left) / objBounds.Width;
            float surface = fallsRight ? objBounds.Top + t * objBounds.Height : objBounds.Bottom - t * objBounds.Height;
            float depth = newBounds.Bottom - surface;
            if (depth <= 0 || depth > newBounds.Height)
                return;

            int dy = (int)Math.Ceiling(depth);
            newPos.Y -= dy;
            newBounds.Y -= dy;

            Vector2 downhill = Vector2.Normalize(new Vector2(fallsRight ? objBounds.Width : -objBounds.Width, objBounds.Height));
            Vector2 normal = fallsRight ? new Vector2(downhill.Y, -downhill.X) : new Vector2(-downhill.Y, downhill.X);
            float into = Vector2.Dot(newVelocity, normal);
            if (into < 0)
                newVelocity -= into * normal;
            onSlope = true;
            slopeDirection = downhill;
        }

        /// <summary>
        /// Puts Position back to OriginalPosition (when one was set) and refreshes the box and
        /// node of a registered object.
        /// </summary>
        public virtual void Reset()
        {
            if (hasOriginalPosition)
                Position = originalPosition;
            if (ObjectManager != null)
                UpdateNode();
        }

        public bool ContainsCollisionType(CollisionTypes type)
        {
            return collisionTypes != null && collisionTypes.Contains(type);
        }

        public void RemoveCollisionType(CollisionTypes type)
        {
            if (collisionTypes != null)
                collisionTypes.Remove(type);
        }

        public bool ContainsPhysicsType(PhysicsTypes type)
        {
            return physicsTypes != null && physicsTypes.Contains(type);
        }

        /// <summary>
        /// Adds this object's weight (gravity * Mass, downward) to the force when it has a gravity
        /// physics type.
        /// </summary>
        public void ApplyPhysics(ref Vector2 force)
        {
            if (ContainsPhysicsType(PhysicsTypes.PT_GRAVITY))
                force.Y += global::DeRail_2D.Physics.gravity * Mass;
        }
    }
}

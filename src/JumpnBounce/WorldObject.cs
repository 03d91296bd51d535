/*
 * Defines a world object that starts as a static physics body colliding on the CT_DOWN and
 * CT_WORLD channels. Register hooks it into the current game state's managers: the update manager
 * only when it is not static, and the draw manager only when it has a sprite. It then places its
 * collision bounds. UpdateLogic drops static objects from updates, and OnCollide ignores
 * collisions for blocks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using DeRail_2D.Components.Input;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Core;
using DeRail_2D.Components.Utilities;
using DeRail_2D.Components.Debugging;
using DeRail_2D.Components.Physics;
using Tilesets;
using Sprites;
using JumpnBounce.Interfaces;
using PanicAttack;


namespace JumpnBounce
{
    public class WorldObject : AnimatedObject, IMakeEnemyTurn, PanicAttack.Interfaces.IAmSolid
    {
        // Variables
        public WOType woType;

        public string PlayCue = null;
        public Cue Cue;
        public SoundBank sounds;

        public float Value;

        public int SpriteID = -1;
        public int ObjID = -1;

        public List<CollisionTypes> ThrowQueue;



        bool active = true;

        // Contructors
        public WorldObject(Vector2 position)
            : base(position, null, "")
        {
            this.Enabled = true;

            // The box is 16 by 16, spanning x -8 to 8 and y -16 to 0 relative to Position, so it
            // is centred horizontally and sits above the position point.
            this.BoundingRectangle = new Rectangle(-8, -16, 16, 16);

            this.physicsTypes.Add(PhysicsTypes.StaticObject);
            this.collisionTypes.Add(StaticCollisionTypes.CT_DOWN);
            this.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);

            // ThrowQueue starts empty in both constructors, so it is non-null after construction.
            ThrowQueue = new List<CollisionTypes>();
        }

        public WorldObject(Sprite sprite, string animation, Vector2 aPosition)
            : base(aPosition, sprite, animation)
        {
            this.Enabled = true;

            this.BoundingRectangle = new Rectangle(-8, -16, 16, 16);

            this.physicsTypes.Add(PhysicsTypes.StaticObject);
            this.collisionTypes.Add(StaticCollisionTypes.CT_DOWN);
            this.collisionTypes.Add(StaticCollisionTypes.CT_WORLD);

            ThrowQueue = new List<CollisionTypes>();


        }

        // Properties
        public bool Enabled { get; set; }

        // Methods

        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);


            if (!ContainsPhysicsType(PhysicsTypes.StaticObject))
            {
                GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            }

            if (Sprite != null)
                GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(this);


            // Bounds are set from Position at registration, because a static object is not
            // subscribed for updates that could refresh them.
            this.TransformedBoundingRectangle = this.CalculateTransformedBoundingRectangle(this.Position);
            this.UpdateNode();

            WOCount++;

        }
        /// <summary>
        /// Counts Register calls across all instances; nothing shown decrements it.
        /// </summary>
        public static int WOCount = 0;
        private int numupdates;

        public override void UpdateLogic(GameTime gameTime)
        {

            if (ContainsPhysicsType(PhysicsTypes.StaticObject))
            {
                // A static object that still got subscribed removes itself on its first update and
                // skips the base logic.
                UpdateManager.Unsubscribe(this);
                return;
            }
            
            base.UpdateLogic(gameTime);

        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {

            // filter for solid WObjs
            if (woType == WOType.WO_BLOCK)
                return;
            
            

                // Reached only when woType is not WO_BLOCK, so blocks do no base collision
                // handling.
                base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);

        }

    }
}

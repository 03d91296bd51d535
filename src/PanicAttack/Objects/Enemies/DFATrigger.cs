/*
 * A trigger area that sets off a row of DFABlocks the first time the current player touches it.
 * AddBlocks must run first: it builds blocks from StartPoint toward EndPoint along the X axis and
 * registers each with the ObjectManager, giving each a larger delay the further along the row it
 * is. On a collision with the player, TurnOn gives every block a downward speed and the "Active"
 * animation and plays the "DFA" cue. Reset allows the trigger to fire again.
 */
using System;
using System.Collections.Generic;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.GameStates;
using DeRail_2D;
using JumpnBounce.Statics;
using DeRail_2D.Components.Sound;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace PanicAttack.Objects.Enemies
{
    public class DFATrigger : DeRailObject
    {
        /// <summary>
        /// Static, so all triggers share it and each constructor overwrites it with its own value.
        /// </summary>
        public static int SID;
        public Vector2 StartPoint;
        public Vector2 EndPoint;
        public float DFANumber = -1;
        protected List<DFABlock> Blocks;
        /// <summary>
        /// Counts how often the trigger fired since the last Reset; TurnOn acts only while it is 0.
        /// </summary>
        protected int TriggerCount = 0;

        public DFATrigger(Vector2 position, Rectangle bounds, float dfaNumber, Vector2 startPoint, Vector2 endPoint, int sid)
        {
            Position = position;
            BoundingRectangle = bounds;
            StartPoint = startPoint;
            EndPoint = endPoint;
            DFANumber = dfaNumber;
            Blocks = new List<DFABlock>();
            SID = sid;
            OriginalPosition = Position;
        }

        public DFATrigger(Vector2 position, Rectangle bounds, float dfaNumber, int sid)
            : this(position, bounds, dfaNumber, Vector2.Zero, Vector2.Zero, sid)
        {
        }

        public void AddBlocks()
        {
            // Sprites SID and SID+1 are the row's two ends and SID+2 is the middle piece, whose
            // width sets the block count.
            Sprites.Sprite backSprite = DeRailGame.Instance.SpriteManager.GetSprite(SID + 2);
            float startX = StartPoint.X;
            int dir = StartPoint.X < EndPoint.X ? 1 : -1;

            // Blocks cover the distance in middle-piece widths, plus one: from X 0 to 96 with 32
            // wide pieces gives 96/32+1 = 4 blocks at 0, 32, 64 and 96.
            int count = (int)((EndPoint.X - StartPoint.X) / backSprite.SpriteSize.X * dir) + 1;

            for (int i = 0; i < count; i++)
            {
                DFABlock block;
                // The end sprites swap with direction, so the same sprite pair reads correctly in
                // a row built leftward; a single block takes only this first branch.
                if (i == 0)
                {
                    block = new DFABlock(new Vector2(startX, StartPoint.Y),
                    DeRailGame.Instance.SpriteManager.GetSprite(dir == 1 ? SID : SID + 1), GlobalSettings.Instance.DFABlockDelay * i);
                }
                else if (i == count - 1)
                {
                    block = new DFABlock(new Vector2(startX, StartPoint.Y),
                    DeRailGame.Instance.SpriteManager.GetSprite(dir == 1 ? SID + 1 : SID), GlobalSettings.Instance.DFABlockDelay * i);
                }
                else
                {
                    block = new DFABlock(new Vector2(startX, StartPoint.Y),
                    backSprite, GlobalSettings.Instance.DFABlockDelay * i);
                }
                Blocks.Add(block);
                ObjectManager.RegisterObject(block);
                // Each step uses the width of the block just placed, so end pieces of another
                // width shift the blocks after them.
                startX += block.Sprite.SpriteSize.X * dir;
            }
        }

        public override void Register(ObjectManager objectmanager)
        {
            GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            base.Register(objectmanager);
            UpdateNode();
        }

        /// <summary>
        /// Left empty, so the trigger does nothing on update.
        /// </summary>
        public override void UpdateLogic(GameTime gameTime)
        {
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2,
                                                               Vector2 other_v1, Vector2 other_v2)
        {
            // Only the object with the current player's OID fires the trigger.
            if (obj.OID == JumpnBounce.Objects.PlayerObject.Current.OID)
            {
                TurnOn();
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public void TurnOn()
        {
            if (TriggerCount == 0)
            {
                for (int i = 0; i < Blocks.Count; i++)
                {
                    Blocks[i].Velocity.Y = GlobalSettings.Instance.DFABlockSpeed;
                    Blocks[i].Active = true;
                    Blocks[i].Animation = "Active";
                }
                TriggerCount++;
                // Any playing "DFA" cue from this trigger is stopped at once before it is started
                // again.
                SoundManager.StopCue("DFA", this, AudioStopOptions.Immediate, false);
                SoundManager.PlayCue("DFA", this, false, false);
            }
        }

        /// <summary>
        /// Only the counter is reset here; the blocks' own state is left to their own Reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            TriggerCount = 0;
        }
    }
}

/*
 * Marks a respawn point that also acts as an enabled IMakeEnemyTurn until a player reaches it, so
 * enemies reverse there. The first player contact disables it and stores the centre of its bounds
 * as the run's checkpoint. It also switches the checkpoint and any linked text object to Checked
 * and plays a cue; from then on enemies pass through. It draws a head sprite, BeamCount beam
 * sprites and a bottom sprite, stacked downwards and kept on the head's frame. Only a reset during
 * a restart clears the checked state.
 */
using System;
using Sprites;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Physics;
using JumpnBounce.SaveGame;
using Microsoft.Xna.Framework;
using JumpnBounce.GameStates;
using DeRail_2D.Components.Sound;
using Microsoft.Xna.Framework.Graphics;
using DeRail_2D.DrawManagers;

namespace JumpnBounce.Objects.Pickups
{
    public class Checkpoint : AnimatedObject, Interfaces.IMakeEnemyTurn
    {
        public Sprite BottomSprite;
        public Sprite BeamSprite;
        public int BeamCount;
        public AnimatedObject CheckpointText;

        /// <summary>
        /// Indexes the animations of all three sprites: 0 while Inactive, 1 once Checked.
        /// </summary>
        private int curAnimNum = 0;

        public bool Enabled
        {
            get;
            set;
        }

        public bool DrawEnabled = true;

        /// <summary>
        /// Checkpoint created at the given position
        /// </summary>
        /// <param name="position">Position initial</param>
        public Checkpoint(Vector2 position,
            Sprite sprite, Rectangle bounds)
            : base(position, sprite, "Inactive")
        {
            if (Sprite != null)
            {
                // The companion sprites are fetched by the two IDs that follow the head sprite's
                // ID; without a head sprite they stay null and Draw skips the checkpoint.
                BottomSprite =
                    DeRail_2D.DeRailGame.Instance.SpriteManager.
                        GetSprite(Sprite.SID + 1);
                BeamSprite =
                    DeRail_2D.DeRailGame.Instance.SpriteManager.
                        GetSprite(Sprite.SID + 2);
            }
            BoundingRectangle = bounds;
            TransformedBoundingRectangle =
                    this.CalculateTransformedBoundingRectangle(Position);
            Enabled = true;
            Mass = 1.0f;

            physicsTypes.Add(
                PhysicsTypes.PT_FLOATING);
        }

        /// <summary>
        /// Called when picked up
        /// </summary>
        virtual public void OnPickup()
        {
            PuzzleRun pr = PuzzleRun.Current;

            pr.HasCheckpoint = true;
            // The respawn point is the centre of the box in world space, not Position.
            pr.Checkpoint = new Vector2(
                TransformedBoundingRectangle.Center.X,
                TransformedBoundingRectangle.Center.Y);
            Animation = "Checked";
            if (CheckpointText != null)
            {
                CheckpointText.Animation = "Checked";
                CheckpointText.OriginalAnimation = "Checked";
            }
            curAnimNum = 1;
            SoundManager.PlayCue("CheckPoint_1", this);
        }


        /// <summary>
        /// Registers the object with the correct ObjectManager and 
        /// DrawManager/UpdateManger
        /// </summary>
        /// <param name="objectmanager">ObjectManager to register with</param>
        public override void Register(ObjectManager objectmanager)
        {
            DeRail_2D.Components.GameStates.GameState.Current.
                GetDrawManager("BehindLayer").Subscribe(this);
            base.Register(objectmanager);
        }

        public override void Update(GameTime gameTime)
        {
            StartUpdate();

            UpdateLogic(gameTime);

            EndUpdate();
        }

        public override void OnCollide(DeRailObject obj, Vector2 me_v1,
            Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // After the first pickup this returns before base.OnCollide, so a taken checkpoint
            // ignores every later contact.
            if (!Enabled)
            {
                return;
            }
            if (obj is PlayerObject)
            {
                Enabled = false;
                OnPickup();
            }
            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        public override void Draw(GameTime gameTime)
        {
            if (!DrawEnabled ||
                Sprite == null || 
                BottomSprite == null ||
                BeamSprite == null ||
                Animation == "")
            {
                return;
            }

            // Copies the head's current frame to the beam and bottom sprites so all three parts
            // show the same frame.
            BeamSprite.animations[curAnimNum].CurrentFrame = 
                Sprite.animations[curAnimNum].CurrentFrame;
            BottomSprite.animations[curAnimNum].CurrentFrame =
                Sprite.animations[curAnimNum].CurrentFrame;
            // Starts at the top-left of the box; each part is drawn below the previous one by that
            // part's height. With a 32 px head and 16 px beams, the beams start 32 px down and
            // step by 16.
            Vector2 pos = Position + 
                new Vector2(BoundingRectangle.X, BoundingRectangle.Y);

            Sprite.Draw(
                pos - ViewPort.Position, Animation, Idle, seed,
                ViewPort.View, SpriteBatch);

            pos.Y += Sprite.SpriteSize.Y;
            for (int i = 0; i < BeamCount; ++i)
            {
                BeamSprite.Draw(
                    pos - ViewPort.Position, Animation, Idle, seed,
                    ViewPort.View, SpriteBatch);
                pos.Y += BeamSprite.SpriteSize.Y;
            }

            BottomSprite.Draw(
                pos - ViewPort.Position, Animation, Idle, seed,
                ViewPort.View, SpriteBatch);

            DrawComponents(gameTime);
        }

        public void CalculateBeam()
        {
            // Counts the whole beam tiles that fit between head and bottom, truncated: height 160
            // with a 32 px head and bottom and 16 px beams gives 6, and height 150 gives 5. A box
            // no taller than head plus bottom gives zero or less, and Draw then draws no beams.
            // All three sprites must be set.
            BeamCount =
                (int)((BoundingRectangle.Height -
                Sprite.SpriteSize.Y - BottomSprite.SpriteSize.Y) /
                BeamSprite.SpriteSize.Y);
        }

        public override void Reset()
        {
            // Without a restart, a taken checkpoint stays checked and disabled.
            if (PuzzleState.Current.Restart)
            {
                base.Reset();
                if (CheckpointText != null)
                {
                    // The text follows the checkpoint's animation as base.Reset left it.
                    CheckpointText.Animation = Animation;
                    CheckpointText.OriginalAnimation = Animation;
                }
                curAnimNum = 0;
                Enabled = true;
            }
        }
    }
}

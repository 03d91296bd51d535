/*
 * Runs the player ball of a bouncing puzzle game: each frame it bounces off the ground on its own,
 * reads input for steering, double jump, smash and boost, sums speed modifiers into a capped top
 * speed, moves under physics and the object manager's collision check, then picks its animation,
 * tint and boost glow. Collisions feed back through OnCollide, which sets flags such as
 * HasHitTrampoline, BulletBounce and SpeedTubeHit that the next UpdateLogic consumes. Boost charge
 * builds from movement and from combos of different bounce objects, and drains while boost is
 * active. A nested splat object shows and fades a death mark, and a nested modifier class gives
 * each speed bonus a timed hold followed by a decay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Sprites;
using DeRail_2D;
using JumpnBounce.Statics;
using JumpnBounce.GameStates;
using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Sound;
using DeRailInput;
using PanicAttack.Objects.Enemies;
using JumpnBounce.SaveGame;
using PanicAttack.Interfaces;
using PanicAttack.Objects.Special;
using Bullet = PanicAttack.Objects.Enemies.Bullet;

namespace JumpnBounce.Objects
{
    public class PlayerObject : AnimatedObject
    {
        /// <summary>
        /// Set by every constructor to the newest instance; the static pickup animation and the
        /// enemy, goal and other code reach the player through it.
        /// </summary>
        public static PlayerObject Current = null;

        /// <summary>
        /// Every left-facing name ends with LeftAnim's text and every right-facing one with
        /// RightAnim's, so the EndsWith tests below read the facing from any current animation.
        /// </summary>
        public static string LeftAnim = "Left";
        public static string SmashLeftAnim = "Smash_Left";
        public static string JumpLeftAnim = "Jump_Left";
        public static string RightAnim = "Right";
        public static string SmashRightAnim = "Smash_Right";
        public static string JumpRightAnim = "Jump_Right";
        public static string PickupRightAnim = "Life_Right";
        public static string PickupLeftAnim = "Life_Left";
        public static string TubeRightAnim = "Tube_Right";
        public static string TubeLeftAnim = "Tube_Left";

        /// <summary>
        /// TurboSpeed and BoostSpeed stay in SpeedMods from construction and after Reset;
        /// SlopeSpeed is kept out of the list until a fast slope exit adds it.
        /// </summary>
        public PlayerSpeedMod TurboSpeed;
        public PlayerSpeedMod BoostSpeed;
        public PlayerSpeedMod SlopeSpeed;

        public float JumpAbility = 11.0f;
        public float DoubleJumpAbility = 11.0f;

        public float SmashForce = 14.0f;

        public float Speed = 240f;
        public float BaseSpeed = 240f;

        /// <summary>
        /// Every unfinished entry adds its SpeedAdd to BaseSpeed in UpdateSpeedLogic to give Speed,
        /// which caps horizontal steering speed.
        /// </summary>
        public List<PlayerSpeedMod> SpeedMods;
        public float SpeedTime;

        public bool DoubleJumped;
        public bool Smashing;
        public bool UpSmashing;
        public bool HasHitTrampoline;
        public bool BulletBounce;

        public bool Boosting = false;
        public bool BoostActive = false;

        public SpeedTube SpeedTubeHit;

        public Vector2 Acceleration = Vector2.Zero;

        public DeRailObject LastComboItem = null;

        public static float ColorChangeTime = 5.0f;
        public static float ColorFlashTime = 2.0f;

        public static Color ColorNormal = Color.Yellow;
        public static Color ColorSpeed = Color.Blue;
        public static Color ColorSpeedChange = Color.Green;
        public static Color ColorFlash = Color.Red;

        public bool DisableInput = false;
        public bool HasHitEnd = false;
        public bool LostLife = false;

        /// <summary>
        /// A teleport is only recorded here and carried out at the start of the next UpdateLogic,
        /// once the puzzle state is not frozen.
        /// </summary>
        protected bool DoTelePort = false;
        protected Vector2 TelePortPos = Vector2.Zero;

        /// <summary>
        /// Seconds since the last death, so a second enemy touch within 0.2 s cannot kill the
        /// player again.
        /// </summary>
        private float timeSinceLastDeath = 0;

        /// <summary>
        /// While positive, only the jump and smash buttons are read, and either of them ends the
        /// lock early.
        /// </summary>
        public float DisabledInputTime = 0.0f;
        /// <summary>
        /// While positive, gravity and other forces are skipped and the velocity carries over
        /// unchanged; it counts down by the frame time.
        /// </summary>
        public float DisabledPhysicTime = 0.0f;
        public float BoostTime = 0.0f;
        public float LastBoostTime = 0.0f;

        public string BoostGlowAnimation = "";
        /// <summary>
        /// Must be assigned by the code that builds the player; it follows Position each frame and
        /// shows the boost charge state.
        /// </summary>
        public AnimatedObject BoostGlow;

        public float DirectionChangeSpeed = 8;
        public float StopSpeed = 4;

        public Color CurrentColor = Color.Yellow;

        public bool RightSlope = false;

        public bool Invincible = false;

        public PlayerSplat Splat;

        public float FlashTime = 0;

        private SpriteAnimation anim = null;

        /// <summary>
        /// Registering as Current, the first player also sets the shared bounding box; colour and
        /// timing settings are copied into static fields that all instances share.
        /// </summary>
        public PlayerObject(Vector2 position, Sprite sprite, string animation)
            : base(position, sprite, animation)
        {
            PlayerObject.Current = this;

            // A negative width means no player bounds were stored yet, so a 16 by 16 box centred
            // on the origin is made and saved for later players.
            if (GlobalSettings.Instance.PlayerBounds.Width < 0)
            {
                this.BoundingRectangle.X = -8;
                this.BoundingRectangle.Y = -8;
                this.BoundingRectangle.Width = 16;
                this.BoundingRectangle.Height = 16;
                GlobalSettings.Instance.PlayerBounds = this.BoundingRectangle;
            }
            else
            {
                this.BoundingRectangle = GlobalSettings.Instance.PlayerBounds;
            }
            this.Mass = 1;
            this.BoundingSphere = new BoundingSphere(Vector3.Zero, 20);

            this.physicsTypes.Add(PhysicsTypes.PT_GRAVITY);
            this.physicsTypes.Add(PhysicsTypes.PT_MOVE);

            this.collisionTypes.Add(CollisionTypes.CT_FG1);
            this.collisionTypes.Add(CollisionTypes.CT_FG2);
            this.collisionTypes.Add(CollisionTypes.CT_FG3);
            this.collisionTypes.Add(CollisionTypes.CT_NORMAL);

            this.SpeedMods = new List<PlayerSpeedMod>();

            BaseSpeed = GlobalSettings.Instance.Speed;

            // Turbo has no hold time and can neither decay nor finish, so its Update never changes
            // it and it never leaves the list; UpdateInputLogic alone raises and lowers its
            // SpeedAdd.
            TurboSpeed = new PlayerSpeedMod(0,0,GlobalSettings.Instance.TurboDecay);
            TurboSpeed.CanDecay = false;
            TurboSpeed.CanFinish = false;
            SpeedMods.Add(TurboSpeed);

            // Boost has no hold time either; UpdateBoostLogic refreshes its time and bonus while
            // boosting, and once released it decays, finishes and is removed.
            BoostSpeed = new PlayerSpeedMod(0,0,GlobalSettings.Instance.BoostDecay);
            SpeedMods.Add(BoostSpeed);

            // Decay starts at zero and is set to half the bonus each time a slope exit fills it in
            // OnCollide.
            SlopeSpeed = new PlayerSpeedMod(0, 0, 0);

            DirectionChangeSpeed = GlobalSettings.Instance.DirectionChangeSpeed;
            StopSpeed = GlobalSettings.Instance.StopSpeed;

            ColorChangeTime = GlobalSettings.Instance.PlayerColorChangeTime;
            ColorFlashTime = GlobalSettings.Instance.PlayerColorFlashTime;

            ColorNormal = GlobalSettings.Instance.PlayerNormalColor;
            ColorSpeed = GlobalSettings.Instance.PlayerSpeedColor;
            ColorSpeedChange = GlobalSettings.Instance.PlayerSpeedChangeColor;
            ColorFlash = GlobalSettings.Instance.PlayerFlashColor;

            CurrentColor = ColorNormal;

            Splat = new PlayerSplat(DeRailGame.Instance.SpriteManager.GetSprite(101));
        }

        /// <summary>
        /// Picks the left or right pickup animation from the horizontal velocity, or from the
        /// current facing when standing still; with an empty animation neither facing matches, so
        /// nothing is changed or started.
        /// </summary>
        public static void StartPickupAnimation()
        {
            if (Current.Velocity.X < 0)
            {
                Current.Animation = PlayerObject.PickupLeftAnim;
            }
            else if (Current.Velocity.X > 0)
            {
                Current.Animation = PlayerObject.PickupRightAnim;
            }
            else
            {
                if (Current.Animation.EndsWith(PlayerObject.LeftAnim))
                {
                    Current.Animation = PlayerObject.PickupLeftAnim;
                }
                else if (Current.Animation.EndsWith(PlayerObject.RightAnim))
                {
                    Current.Animation = PlayerObject.PickupRightAnim;
                }
            }

            if (Current.Animation != "")
            {
                Current.Sprite.GetAnimation(Current.Animation).Start();
            }
        }

        /// <summary>
        /// Faces the goal horizontally; directly above or below it the animation is kept, and the
        /// animation of Current is then restarted.
        /// </summary>
        public void GoalPoint()
        {
            Vector2 dist = LevelSettings.GoalPosition - Position;
            if (dist.X > 0)
            {
                Animation = PlayerObject.RightAnim;
            }
            else if (dist.X < 0)
            {
                Animation = PlayerObject.LeftAnim;
            }

            Current.Sprite.GetAnimation(Current.Animation).Start();
        }

        /// <summary>
        /// Only stores the target; UpdateTeleportLogic moves the player.
        /// </summary>
        public void TelePort(Vector2 pos)
        {
            TelePortPos = pos;
            DoTelePort = true;
        }

        /// <summary>
        /// Bullets get their own resolution so the player can land on top of them; all other
        /// objects use the base collision.
        /// </summary>
        public override void Collide(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            if (obj is Bullet)
            {
                // The extra collision type is present on the bullet only while CollideWithBullet
                // runs and is removed right after.
                obj.collisionTypes.Add(CollisionTypes.CT_ABOVE_BG_3);
                CollideWithBullet(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
                obj.RemoveCollisionType(CollisionTypes.CT_ABOVE_BG_3);
            }
            else
            {
                base.Collide(obj, ref newPos, ref newVelocity, currBounds, ref newBounds, objBounds);
            }
        }

        /// <summary>
        /// Reacts to what was hit, then updates slope and combo state; velocities before and after
        /// the collision step are passed in for both objects.
        /// </summary>
        public override void OnCollide(DeRailObject obj, Vector2 me_v1, Vector2 me_v2, Vector2 other_v1, Vector2 other_v2)
        {
            // After a death, on reaching the end, or while the puzzle countdown runs, every
            // collision reaction is skipped, including the base handler.
            if (this.LostLife || HasHitEnd || PuzzleState.Current.CountdownTime > 0.0f) return;

            // A moving bullet counts as a bounce when the collision made the player's Y velocity
            // more negative, as when landing on it: falling at 300 and stopped at 0 gives a change
            // of -300.
            if (obj is Bullet && other_v2.X != 0 && (me_v2 - me_v1).Y < 0)
            {
                BulletBounce = true;
                obj.Velocity.Y = GlobalSettings.Instance.BulletDeathSpeed;
                NewBoostComboItem(obj);
            }
            else if (obj is Enemies.Enemy && !LostLife && timeSinceLastDeath > 0.2f)
            {
                // Inactive enemies and invincibility both prevent the death; a death starts a 0.5
                // s countdown before the puzzle reset and hides the player by clearing its
                // animation.
                if (!Invincible && (obj as Enemies.Enemy).Active)
                {
                    SoundManager.PlayCue("Death1", this);
                    SaveGame.SaveGame.Current.DeathCount++;
                    this.timeSinceLastDeath = 0;
                    LostLife = true;
                    PuzzleState.Current.Reset = true;
                    PuzzleState.Current.CountdownTime = 0.5f;

                    // Above 800 units per second sideways the splat uses a streaked variant in the
                    // direction of travel.
                    if (this.Velocity.X > 800)
                    {
                        this.Splat.Splat(this, PlayerSplat.SplatType.SPEED_RIGHT);
                    }
                    else if (this.Velocity.X < -800)
                    {
                        this.Splat.Splat(this, PlayerSplat.SplatType.SPEED_LEFT);
                    }
                    else
                    {
                        this.Splat.Splat(this, PlayerSplat.SplatType.NORMAL);
                    }
                    Animation = "";
                    BoostGlow.Animation = "";
                }
            }
            else if (!HasHitEnd && obj is LevelEnd)
            {
                // HasHitEnd keeps a second touch of the end object from advancing the level twice.
                HasHitEnd = true;
                if (GameState.Current is PuzzleState)
                {
                    (GameState.Current as PuzzleState).NextLevel();
                }
            }
            else if (obj is Trampoline)
            {
                // The trampoline launch is applied in the next UpdateLogic through
                // UpdateTrampolineLogic.
                HasHitTrampoline = true;
                NewBoostComboItem(obj);
                SoundManager.PlayCue("Trampoline", this, false, true);
            }
            else if (obj is SpeedTube)
            {
                SpeedTubeHit = obj as SpeedTube;
                NewBoostComboItem(obj);
            }

            // Touching any solid object that is not a slope tile ends the slide; if the player is
            // moving faster than Speed plus the current slope bonus, the excess is kept as a
            // bonus.
            if (this.onSlope && obj is IAmSolid && !obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL1)
                && !obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL2))
            {
                onSlope = false;
                if (Math.Abs(Velocity.X) - Speed > this.SlopeSpeed.SpeedAdd)
                {
                    // SlopeSpeed is left out of SpeedMods at start, after Reset and once it has
                    // decayed, so it is added back, unfinished, then. The Contains test stops it
                    // being added twice.
                    if (!SpeedMods.Contains(SlopeSpeed))
                    {
                        SpeedMods.Add(SlopeSpeed);
                        SlopeSpeed.Finished = false;
                    }
                    // Example: moving at 400 with Speed 300 gives a bonus of 100 held for 1 s,
                    // then decaying at 50 per second, so it is gone about 2 s later.
                    SlopeSpeed.SpeedAdd = Math.Abs(Velocity.X) - Speed;
                    SlopeSpeed.Decay = SlopeSpeed.SpeedAdd / 2;
                    SlopeSpeed.RemainingTime = 1;
                }
            }
            else if (obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL2))
            {
                // Slope tiles set the slope side and refresh the double jump and smash.
                this.RightSlope = false;
                DoubleJumped = false;
                this.Smashing = false;
            }
            else if(obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL1))
            {
                this.RightSlope = true;
                DoubleJumped = false;
                this.Smashing = false;
            }

            // Touching down on plain ground breaks the boost combo; bullet bounces, falling blocks
            // and slope tiles keep it alive.
            if (onGround && !BulletBounce && !(obj is FallingBlock) && !obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL1)
                && !obj.ContainsCollisionType(CollisionTypes.CT_SPECIAL2))
            {
                LastComboItem = null;
            }

            base.OnCollide(obj, me_v1, me_v2, other_v1, other_v2);
        }

        /// <summary>
        /// Steps run in a fixed order: pending teleport and tube, automatic ground bounce, boost
        /// and speed, input, trampoline, then physics and collision, and finally animation and
        /// colour from the new state.
        /// </summary>
        public override void UpdateLogic(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalSeconds;

            this.timeSinceLastDeath += t;
            this.anim = this.Sprite.GetAnimation(this.Animation);

            // While the puzzle is frozen the teleport stays pending.
            if (DoTelePort && !PuzzleState.Current.Freeze)
            {
                this.UpdateTeleportLogic(t);
            }
            if (SpeedTubeHit != null)
            {
                this.UpdateSpeedTubeLogic(t);
            }

            // onGround was set by the last collision check, so every landing turns into a bounce
            // at the start of the next update.
            if (onGround)
            {
                UpdateGroundLogic(t);
            }

            // UpSmashing marks the rise after a double jump or trampoline and is cleared once the
            // player starts falling.
            if (UpSmashing && Velocity.Y > 0)
            {
                UpSmashing = false;
            }

            // Boost drain and fill run before input, so a trigger press seen in UpdateInputLogic
            // changes boost speed from the next update on.
            this.UpdateBoostLogic(t);

            UpdateSpeedLogic(t);

            // When DisableInput is set but the timer has run out, neither branch runs and all
            // input is ignored until something clears the flag.
            if (!DisableInput && DisabledInputTime <= 0)
            {
                UpdateInputLogic(t);
            }
            else if(DisabledInputTime > 0)
            {
                UpdateInputDisabledLogic(t);
            }

            if (HasHitTrampoline)
            {
                UpdateTrampolineLogic(t);
            }

            Vector2 newPos = Position;
            Vector2 newVel = Velocity;

            this.Acceleration = Vector2.Zero;
            Vector2 force = Vector2.Zero;

            // During a physics lock the velocity is carried over unchanged and no force is
            // applied.
            if (this.DisabledPhysicTime > 0)
            {
                DisabledPhysicTime -= t;
                newVel = this.Velocity;
            }
            else
            {
                this.ApplyPhysics(ref force);
                // The force is turned into an acceleration and scaled by the frame time before
                // CalcVelocity combines it with the current velocity.
                this.Acceleration = Physics.CalcAcceleration(force, this.Mass) * t;
                newVel = Physics.CalcVelocity(this.Velocity, this.Acceleration);
            }
            
            newPos = newPos + newVel * t;

            // LostLife is set only by enemy collisions in the check below, so it stays true from
            // that check until this point in the next update.
            LostLife = false;

            // The Y velocity before collision is kept to tell whether the player was falling when
            // the check stopped it.
            float vy = newVel.Y;

            ObjectManager.CollisionCheck(this, ref newPos, ref newVel);

            // The slope is left when the direction of motion differs from the slope direction by
            // more than about 26 degrees, the angle whose cosine is 0.9; the absolute value
            // accepts motion both up and down the slope.
            if (onSlope)
            {
                float dot = Vector2.Dot(slopeDirection, Vector2.Normalize(newVel));
                if (dot < 0)
                {
                    dot *= -1;
                }
                if (dot < 0.9f)
                {
                    onSlope = false;
                }
            }
            // Any remaining vertical velocity means the player is airborne; a fall that the
            // collision stopped emits bounce particles 8 units below the position.
            if(newVel.Y != 0)
            {
                onGround = false;
            }else if(vy > 0)
            {
                ParticleSystems.PlayerPS.GetSystem().Bounce(newPos + new Vector2(0, 8));                
            }
            
            Position = newPos;
            Velocity = newVel;

            // The trace particles are left out while boosting, when UpdateBoostLogic emits boost
            // particles instead.
            if (!Boosting)
            {
                ParticleSystems.PlayerPS.GetSystem().Trace(Position);
            }

            this.UpdateNode();
            UpdateAnimLogic(t);
            UpdateColorLogic(t);

            if (BoostGlow != null)
            {
                this.BoostGlow.Position = Position;
            }

        }

        protected void UpdateSlopeLogic(float t, ref Vector2 newVel)
        {
        }

        /// <summary>
        /// Moves the player to the stored point, stops it, restarts the input timer and turns it to
        /// face the nearest speed pickup.
        /// </summary>
        protected void UpdateTeleportLogic(float t)
        {
            Position = TelePortPos;
            Velocity = Vector2.Zero;
            DoTelePort = false;
            SetUpSpawnLookDirection();
            DisabledInputTime = 0;
        }

        /// <summary>
        /// Speed is BaseSpeed plus the bonus of each unfinished modifier, clamped to between zero
        /// and SpeedLimit. Example: base 240 with turbo 30 and boost 100 gives 370, which a limit
        /// of 300 cuts to 300.
        /// </summary>
        protected void UpdateSpeedLogic(float t)
        {
            float newSpeed = this.BaseSpeed;
            // Each modifier is advanced by the frame time before its bonus is read, so a modifier
            // that finishes this frame adds nothing.
            for (int i = 0; i < SpeedMods.Count; i++)
            {
                this.SpeedMods[i].Update(t);
                if (this.SpeedMods[i].Finished)
                {
                    if (this.SpeedMods[i].CanDecay)
                    {
                        // Only decaying modifiers are removed when finished; stepping i back keeps
                        // the next entry from being skipped after the removal.
                        SpeedMods.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    newSpeed += this.SpeedMods[i].SpeedAdd;
                }
            }

            if (newSpeed > GlobalSettings.Instance.SpeedLimit)
            {
                Speed = GlobalSettings.Instance.SpeedLimit;
            }
            else if (newSpeed < 0)
            {
                Speed = 0;
            }
            else
            {
                Speed = newSpeed;
            }
        }

        /// <summary>
        /// Tube entry progress and start point are static, so they are shared by all player
        /// instances and Reset clears the counter.
        /// </summary>
        private static float tubeupdates = 0;
        private static Vector2 origPos = Vector2.Zero;

        /// <summary>
        /// Pulls the player into the tube mouth over several updates, then fires it out along the
        /// tube with a timed speed bonus; input stays locked for the whole ride.
        /// </summary>
        protected void UpdateSpeedTubeLogic(float t)
        {
            tubeupdates += 0.2f;
            DisabledInputTime = GlobalSettings.Instance.SpeedTubeDisableInputTime;
            DisableInput = true;
            // The target point lies 10 percent down from the top of the tube sprite and 90 percent
            // across it for a right tube or 10 percent for a left one.
            Vector2 tubePos = new Vector2(SpeedTubeHit.Position.X - SpeedTubeHit.Sprite.Offset.X + SpeedTubeHit.Sprite.SpriteSize.X * (SpeedTubeHit.RightSpeedTube ? 0.9f:0.1f),
                SpeedTubeHit.Position.Y - SpeedTubeHit.Sprite.Offset.Y + SpeedTubeHit.Sprite.SpriteSize.Y * 0.1f);
            
            // The counter grows by 0.2 each update and is used as the lerp fraction until it
            // reaches 1, when the launch happens and the tube reference is cleared.
            if (tubeupdates >= 1.0f)
            {
                Position = tubePos;
                Velocity.X = SpeedTubeHit.RightSpeedTube ? this.Speed + GlobalSettings.Instance.SpeedTubeSpeed.X : -this.Speed - GlobalSettings.Instance.SpeedTubeSpeed.X;
                Velocity.Y = GlobalSettings.Instance.SpeedTubeSpeed.Y;
                this.SpeedMods.Add(new PlayerObject.PlayerSpeedMod(GlobalSettings.Instance.SpeedTubeTime, GlobalSettings.Instance.SpeedTubeSpeed.X, GlobalSettings.Instance.SpeedTubeDecay));
                Animation = SpeedTubeHit.RightSpeedTube ? TubeRightAnim : TubeLeftAnim;
                this.anim = this.Sprite.GetAnimation(Animation);
                this.anim.Start();
                tubeupdates = 0;
                SoundManager.StopCue("SpeedTube", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);
                SoundManager.PlayCue("SpeedTube", this, false, true);
                SpeedTubeHit = null;
            }
            else
            {
                // On the first step after a launch or reset the counter is exactly 0.2, and the
                // start of the lerp is recorded.
                if (tubeupdates == 0.2f)
                {
                    origPos = Position;
                }
                Position = Vector2.Lerp(origPos, tubePos, tubeupdates);
                Velocity = Vector2.Zero;
                Animation = "";
            }
            // Both the double jump and the smash are refreshed on every update of the tube ride.
            DoubleJumped = false;
            Smashing = false;
        }

        /// <summary>
        /// Launches the automatic bounce: a bullet bounce uses the BulletBounce height and consumes
        /// the flag, any other landing uses JumpAbility; both scale by Mass.
        /// </summary>
        protected void UpdateGroundLogic(float t)
        {
            if (BulletBounce)
            {
                Velocity.Y = -(this.Mass * GlobalSettings.Instance.BulletBounce);
                BulletBounce = false;
            }
            else
            {
                Velocity.Y = -(this.Mass * JumpAbility);
            }
            onGround = false;
            DoubleJumped = false;
            Idle = false;
            Smashing = false;
            SoundManager.PlayCue("Bounce_1", this);
        }

        /// <summary>
        /// Steers, updates turbo, mirrors the current animation to the held direction, handles
        /// boost triggers and, at the end, the jump and smash buttons.
        /// </summary>
        protected void UpdateInputLogic(float t)
        {
            if (InputHelper.Instance.IsLeft())
            {
                // On a slope the horizontal velocity is left to the slope, but turbo still builds
                // while a direction is held.
                if (!this.onSlope)
                {
                    // Example: Speed 240, DirectionChangeSpeed 8 and a 1/60 s frame change X
                    // velocity by 32 per update, so turning from +240 to -240 takes 15 updates.
                    Velocity.X -= this.Speed * t * this.DirectionChangeSpeed;
                    if (Velocity.X < -Speed)
                    {
                        Velocity.X = -Speed;
                    }
                }
                TurboSpeed.SpeedAdd += GlobalSettings.Instance.TurboIncrease * t;

                // A looping animation is replaced by the plain left walk; one-shot animations are
                // swapped for their left-facing counterparts so they continue facing the new way.
                if (anim != null && anim.Looped && Animation != PlayerObject.LeftAnim)
                {
                    Animation = PlayerObject.LeftAnim;
                }
                else if (Animation == PlayerObject.SmashRightAnim)
                {
                    Animation = PlayerObject.SmashLeftAnim;
                }
                else if (Animation == PlayerObject.JumpRightAnim)
                {
                    Animation = PlayerObject.JumpLeftAnim;
                }
                else if (Animation == PlayerObject.PickupRightAnim)
                {
                    Animation = PlayerObject.PickupLeftAnim;
                }
                else if (Animation == PlayerObject.TubeRightAnim)
                {
                    Animation = PlayerObject.TubeLeftAnim;
                }
            }
            else if (InputHelper.Instance.IsRight())
            {
                if (!this.onSlope)
                {
                    Velocity.X += this.Speed * t * this.DirectionChangeSpeed;
                    if (Velocity.X > Speed)
                    {
                        Velocity.X = Speed;
                    }
                }
                TurboSpeed.SpeedAdd += GlobalSettings.Instance.TurboIncrease * t;

                if (anim != null && anim.Looped && Animation != PlayerObject.RightAnim)
                {
                    Animation = PlayerObject.RightAnim;
                }
                else if (Animation == PlayerObject.SmashLeftAnim)
                {
                    Animation = PlayerObject.SmashRightAnim;
                }
                else if (Animation == PlayerObject.JumpLeftAnim)
                {
                    Animation = PlayerObject.JumpRightAnim;
                }
                else if (Animation == PlayerObject.PickupLeftAnim)
                {
                    Animation = PlayerObject.PickupRightAnim;
                }
                else if (Animation == PlayerObject.TubeLeftAnim)
                {
                    Animation = PlayerObject.TubeRightAnim;
                }
            }
            else if(!this.onSlope)
            {
                if(Velocity.X < 0)
                {
                    Velocity.X += Speed * t * StopSpeed;
                    if (Velocity.X > 0)
                    {
                        Velocity.X = 0;
                    }
                }
                else if (Velocity.X > 0)
                {
                    Velocity.X -= Speed * t * StopSpeed;
                    if (Velocity.X < 0)
                    {
                        Velocity.X = 0;
                    }
                }

                // With no direction held off a slope, turbo decays toward zero and any slope bonus
                // is dropped at once.
                TurboSpeed.SpeedAdd -= TurboSpeed.Decay * t;
                SlopeSpeed.SpeedAdd = 0;
                if (TurboSpeed.SpeedAdd < 0)
                {
                    TurboSpeed.SpeedAdd = 0;
                }
            }

            // A trigger can arm boost only once BoostTime has passed the first level; the
            // activation cue plays on the update that arms it.
            if (InputHelper.Instance.IsButtonDown(Buttons.RightTrigger) || InputHelper.Instance.IsButtonDown(Buttons.LeftTrigger))
            {
                if (BoostTime > GlobalSettings.Instance.BoostLevel1)
                {
                    if(!BoostActive){
                        SoundManager.PlayCue("BoostActivation", this, false, true);
                    }
                    BoostActive = true;
                }
            }

            // Boosting follows the trigger only while boost is armed, with the use cue started and
            // stopped on each change.
            if (BoostActive)
            {
                if (InputHelper.Instance.IsButtonDown(Buttons.RightTrigger) || InputHelper.Instance.IsButtonDown(Buttons.LeftTrigger))
                {
                    if (!Boosting)
                    {
                        SoundManager.PlayCue("BoostUse", this, false, true);
                    }
                    Boosting = true;
                }
                else
                {
                    if (Boosting)
                    {
                        SoundManager.StopCue("BoostUse", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);
                    }
                    Boosting = false;
                }
            }
            else
            {
                if (Boosting)
                {
                    SoundManager.StopCue("BoostUse", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);
                }
                Boosting = false;
            }

            // When the animation changed above and the new one is a one-shot, its time, frame and
            // ended state are copied from the old one so a mirrored animation continues from the
            // same point.
            if (this.anim != null && this.anim.Name != Animation)
            {
                SpriteAnimation oldAnim = anim;
                this.anim = this.Sprite.GetAnimation(Animation);

                if (!this.anim.Looped)
                {
                    this.anim.PassedTime = oldAnim.PassedTime;
                    this.anim.CurrentFrame = oldAnim.CurrentFrame;
                    this.anim.Ended = oldAnim.Ended;
                }
            }
            
            // The double jump is allowed once per airborne stretch and is restored by ground
            // bounces, smashes, trampolines, tubes and slope tiles.
            if (InputHelper.Instance.IsButtonPressed(Buttons.A) && !DoubleJumped)
            {
                DBJump();
            }
            if (!Smashing && InputHelper.Instance.IsButtonPressed(Buttons.B) && !onSlope)
            {
                Smash();
            }            
        }

        /// <summary>
        /// Drives the player down at SmashForce, independent of Mass, and restores the double jump;
        /// a smash on an empty animation faces right.
        /// </summary>
        protected void Smash()
        {
            this.Velocity.Y = SmashForce;
            this.Smashing = true;
            UpSmashing = false;
            this.DoubleJumped = false;

            if (this.Velocity.X > 0)
            {
                this.Animation = PlayerObject.SmashRightAnim;
            }
            else if (this.Velocity.X < 0)
            {
                this.Animation = PlayerObject.SmashLeftAnim;
            }
            else
            {
                // Standing still, the facing is read from the current animation's suffix.
                if (this.Animation.EndsWith(PlayerObject.LeftAnim))
                {
                    this.Animation = PlayerObject.SmashLeftAnim;
                }
                else
                {
                    this.Animation = PlayerObject.SmashRightAnim;
                }
            }
            this.anim = this.Sprite.GetAnimation(this.Animation);
            this.anim.Start();
        }

        /// <summary>
        /// Sets an upward velocity of DoubleJumpAbility times Mass, marks the rise as an up-smash
        /// and ends any smash; the jump animation takes its facing as Smash does.
        /// </summary>
        protected void DBJump()
        {
            this.Velocity.Y = -(this.Mass * DoubleJumpAbility);
            this.DoubleJumped = true;
            this.UpSmashing = true;
            this.Smashing = false;
            SoundManager.PlayCue("Jump_1", this);

            if (this.Velocity.X > 0)
            {
                this.Animation = PlayerObject.JumpRightAnim;
            }
            else if (this.Velocity.X < 0)
            {
                this.Animation = PlayerObject.JumpLeftAnim;
            }
            else
            {
                if (Animation.EndsWith(PlayerObject.LeftAnim))
                {
                    Animation = PlayerObject.JumpLeftAnim;
                }
                else
                {
                    Animation = PlayerObject.JumpRightAnim;
                }
            }
            this.anim = this.Sprite.GetAnimation(this.Animation);
            this.anim.Start();
        }

        /// <summary>
        /// Counts down the input lock; a jump or smash pressed during it is still performed and
        /// ends the lock at once.
        /// </summary>
        protected void UpdateInputDisabledLogic(float t)
        {
            DisabledInputTime -= t;
            if (DisabledInputTime <= 0)
            {
                DisableInput = false;
            }

            if (InputHelper.Instance.IsButtonPressed(Buttons.A) && !DoubleJumped)
            {
                DBJump();

                DisableInput = false;
                DisabledInputTime = 0;
            }
            if (!Smashing && InputHelper.Instance.IsButtonPressed(Buttons.B))
            {
                Smash();
                DisableInput = false;
                DisabledInputTime = 0;
            }
        }

        /// <summary>
        /// Drains BoostTime while boost is armed, faster while boosting and not on slopes, or fills
        /// it while moving with boost unarmed; then caps it and plays level-up cues.
        /// </summary>
        protected void UpdateBoostLogic(float t)
        {
            if (BoostActive)
            {
                if(!onSlope)
                {
                    BoostTime -= t * GlobalSettings.Instance.BoostActiveUsage;
                }
                if (Boosting)
                {
                    // A boost bonus that has run down to zero is added back, unfinished, before
                    // being refilled to BoostSpeed1 with 5 s of hold time.
                    if (BoostSpeed.SpeedAdd <= 0)
                    {
                        this.SpeedMods.Add(BoostSpeed);
                        BoostSpeed.Finished = false;
                    }
                    BoostSpeed.RemainingTime = 5;
                    BoostSpeed.SpeedAdd = GlobalSettings.Instance.BoostSpeed1;

                    ParticleSystems.PlayerPS.GetSystem().Boost(Position, BoundingSphere.Radius / 2, -Velocity);

                    if(!onSlope)
	                {
                        BoostTime -= t * GlobalSettings.Instance.BoostUsage;
	                }
                }
                else
                {
                    // Releasing the trigger ends the hold time, so the bonus starts decaying on
                    // the next speed update.
                    BoostSpeed.RemainingTime = 0;
                }

                if (BoostTime <= 0)
                {
                    Boosting = false;
                    BoostActive = false;

                    BoostSpeed.RemainingTime = 0;
                    SoundManager.StopCue("BoostUse", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);
                }
            }
            else if(Velocity.X != 0)
            {
                BoostTime += GlobalSettings.Instance.BoostContMoveBonus * t;
            }

            // BoostTime is capped at the fourth level, and the max cue plays only on the update
            // that reaches it.
            if (BoostTime > GlobalSettings.Instance.BoostLevel4)
            {
                BoostTime = GlobalSettings.Instance.BoostLevel4;
                if (LastBoostTime < GlobalSettings.Instance.BoostLevel4)
                {
                    SoundManager.PlayCue("TurboMax", this, false, true);
                }
            }
            // The level-up cue plays on each update where BoostTime crosses the first, second or
            // third level upward.
            if ((BoostTime > GlobalSettings.Instance.BoostLevel3 && LastBoostTime < GlobalSettings.Instance.BoostLevel3) ||
                ( BoostTime > GlobalSettings.Instance.BoostLevel2 && LastBoostTime < GlobalSettings.Instance.BoostLevel2) ||
                ( BoostTime > GlobalSettings.Instance.BoostLevel1 && LastBoostTime < GlobalSettings.Instance.BoostLevel1))
            {
                SoundManager.PlayCue("TurboLevelUp", this, false, true);
            }

            // Kept for the next update's crossing tests.
            LastBoostTime = BoostTime;

        }

        /// <summary>
        /// Returns to the walk animation once a one-shot animation ends, then chooses the boost
        /// glow.
        /// </summary>
        protected void UpdateAnimLogic(float t)
        {
            if (this.anim != null && this.anim.Ended)
            {
                if(this.Velocity.X > 0)
                {
                    Animation = PlayerObject.RightAnim;
                }
                else if (this.Velocity.X < 0)
                {
                    Animation = PlayerObject.LeftAnim;
                }
                else
                {
                    if (this.Animation.EndsWith(PlayerObject.LeftAnim))
                    {
                        Animation = PlayerObject.LeftAnim;
                    }
                    else
                    {
                        Animation = PlayerObject.RightAnim;
                    }
                }
            }

            // The glow is hidden in a tube, while the player is hidden or during a puzzle reset;
            // otherwise armed boost wins over the full charge, which wins over a charge past the
            // first level.
            if (BoostGlow != null)
            {
                if (SpeedTubeHit != null || Animation == "" || PuzzleState.Current.Reset)
                {
                    this.BoostGlow.Animation = "";
                }
                else
                {
                    if (BoostActive)
                    {
                        this.BoostGlow.Animation = "BoostActive";
                    }
                    else if (BoostTime >= GlobalSettings.Instance.BoostLevel4)
                    {
                        this.BoostGlow.Animation = "BoostMax";
                    }
                    else if (BoostTime >= GlobalSettings.Instance.BoostLevel1)
                    {
                        this.BoostGlow.Animation = "BoostFilling";
                    }
                    else
                    {
                        this.BoostGlow.Animation = "";
                    }
                }
            }

        }

        protected void UpdateColorLogic(float t)
        {
            // Player colour follows the shared speed-pickup timer. It is normal when the timer has
            // run out and fully the speed colour above ColorChangeTime. Below ColorFlashTime it
            // flashes every 0.25 s. In between it blends from the change colour at ColorChangeTime
            // to normal at ColorFlashTime. Until a speed pickup is built there is no timer.
            if (PanicAttack.Objects.Pickups.Speed.SpeedMod == null || PanicAttack.Objects.Pickups.Speed.SpeedMod.RemainingTime <= 0)
            {
                this.CurrentColor = PlayerObject.ColorNormal;
            }
            else if (PanicAttack.Objects.Pickups.Speed.SpeedMod.RemainingTime > PlayerObject.ColorChangeTime)
            {
                this.CurrentColor = PlayerObject.ColorSpeed;
            }
            else if (PanicAttack.Objects.Pickups.Speed.SpeedMod.RemainingTime < PlayerObject.ColorFlashTime)
            {
                if (FlashTime < 0)
                {
                    if (CurrentColor.Equals(PlayerObject.ColorFlash))
                    {
                        this.CurrentColor = PlayerObject.ColorNormal;
                    }
                    else
                    {
                        this.CurrentColor = PlayerObject.ColorFlash;
                    }
                    FlashTime = 0.25f;
                }
                else
                {
                    FlashTime -= t;
                }
            }
            else
            {
                // Example with the field defaults 5 and 2: 3.5 s left gives (3.5 - 2) / (5 - 2) =
                // 0.5, halfway between the normal and change colours.
                this.CurrentColor = Color.Lerp(PlayerObject.ColorNormal, PlayerObject.ColorSpeedChange, (PanicAttack.Objects.Pickups.Speed.SpeedMod.RemainingTime - PlayerObject.ColorFlashTime) / (PlayerObject.ColorChangeTime - PlayerObject.ColorFlashTime));
            }

            // Trail particles turn red while boosting and otherwise take the player colour.
            if (Boosting)
            {
                ParticleSystems.PlayerPS.GetSystem().ParticleColor = Color.Red;
            }
            else
            {
                ParticleSystems.PlayerPS.GetSystem().ParticleColor = this.CurrentColor;
            }
        }

        /// <summary>
        /// Applies the trampoline launch flagged by OnCollide: upward velocity of TrampolineForce
        /// times Mass, an up-smash rise and a fresh double jump.
        /// </summary>
        protected void UpdateTrampolineLogic(float t)
        {
            this.Velocity.Y = -(this.Mass * GlobalSettings.Instance.TrampolineForce);
            this.Smashing = false;
            this.UpSmashing = true;
            this.DoubleJumped = false;
            this.HasHitTrampoline = false;

            if (this.Velocity.X > 0)
            {
                this.Animation = PlayerObject.JumpRightAnim;
            }
            else if (this.Velocity.X < 0)
            {
                this.Animation = PlayerObject.JumpLeftAnim;
            }
            else
            {
                if (this.Animation.EndsWith(PlayerObject.LeftAnim))
                {
                    this.Animation = PlayerObject.JumpLeftAnim;
                }
                else
                {
                    this.Animation = PlayerObject.JumpRightAnim;
                }
            }
            this.anim = this.Sprite.GetAnimation(this.Animation);
            this.anim.Start();
        }

        /// <summary>
        /// Each pickup adds its own modifier, so several active pickups add their bonuses together
        /// up to SpeedLimit.
        /// </summary>
        public void SpeedPickup()
        {
            SpeedMods.Add(new PlayerSpeedMod(GlobalSettings.Instance.SpeedPickupTime, GlobalSettings.Instance.SpeedPickupIncrease, GlobalSettings.Instance.SpeedPickupDecay));
        }

        public override void Draw(GameTime gameTime)
        {
            // The player is not drawn while its animation is empty, as after a death or during
            // tube entry, or while the puzzle is resetting.
            if (this.Sprite == null || this.Animation == "" || PuzzleState.Current.Reset)
            {
                return;
            }

            this.Sprite.Draw(
                Position - ViewPort.Position,
                this.Animation,
                this.Idle,
                this.seed,
                ViewPort.View,
                this.SpriteBatch,
                this.CurrentColor);

            this.DrawComponents(gameTime);
        }

        /// <summary>
        /// Builds the boost combo: the first bounce object only starts the chain, each different
        /// one after it adds BoostComboBonus up to the fourth level. Example: trampoline then tube
        /// gives one bonus; the same trampoline twice gives none.
        /// </summary>
        protected void NewBoostComboItem(DeRailObject obj)
        {
            // While boost is armed, combos neither add charge nor move the chain on.
            if (obj.Equals(LastComboItem) || BoostActive)
            {
                return;
            }

            if (LastComboItem != null)
            {
                BoostTime = MathHelper.Clamp(BoostTime + GlobalSettings.Instance.BoostComboBonus, 0, GlobalSettings.Instance.BoostLevel4);
            }

            LastComboItem = obj;
        }

        /// <summary>
        /// Lets the player land on top of a bullet; both objects' OnCollide run once on every path,
        /// with the old and new player velocities passed in.
        /// </summary>
        protected void CollideWithBullet(DeRailObject obj, ref Vector2 newPos, ref Vector2 newVelocity, Rectangle currBounds, ref Rectangle newBounds, Rectangle objBounds)
        {
            if (obj.ContainsCollisionType(StaticCollisionTypes.CT_DOWN) && this.ContainsCollisionType(StaticCollisionTypes.CT_UP))
            {
                // Example: bullet top at 100, current bottom at 98 and new bottom at 105 give ody
                // 2 and dy -5, so the player is lifted by 5 to rest exactly on the bullet.
                int dy = objBounds.Y - (newBounds.Y + newBounds.Height);
                int ody = objBounds.Y - (currBounds.Y + currBounds.Height);

                if (ody >= 0 && dy < 0)
                {
                    newVelocity.Y = 0;
                    newPos.Y += dy;
                    newBounds.Y += dy;
                    onGround = true;
                    // The early return and the end of the method make the same two calls; the
                    // landing only changes position, velocity and onGround first.
                    if (!newBounds.Intersects(objBounds))
                    {
                        this.OnCollide(obj, Velocity, newVelocity, obj.Velocity, obj.Velocity);
                        obj.OnCollide(this, obj.Velocity, obj.Velocity, Velocity, newVelocity);
                        return;
                    }
                }
            }

            this.OnCollide(obj, Velocity, newVelocity, obj.Velocity, obj.Velocity);
            obj.OnCollide(this, obj.Velocity, obj.Velocity, Velocity, newVelocity);
        }

        /// <summary>
        /// The splat is registered along with the player so it is updated and drawn as a separate
        /// object.
        /// </summary>
        public override void Register(ObjectManager objectmanager)
        {
            base.Register(objectmanager);
            ObjectManager.RegisterObject(Splat);
        }

        /// <summary>
        /// Puts the player back to its start state for a retry: only turbo and boost remain as
        /// modifiers, all flags and timers are cleared, and the player moves to the checkpoint if
        /// one exists.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.SpeedMods.Clear();
            this.SpeedMods.Add(TurboSpeed);
            this.SpeedMods.Add(BoostSpeed);
            TurboSpeed.SpeedAdd = 0;
            BoostSpeed.SpeedAdd = 0;
            Speed = BaseSpeed;
            this.SpeedTime = 0;
            this.CurrentColor = ColorNormal;
            DoubleJumped = false;
            Smashing = false;
            UpSmashing = false;
            HasHitTrampoline = false;
            BulletBounce = false;
            DoubleJumpAbility = GlobalSettings.Instance.DoubleJumpAbility;

            onGround = false;
            Boosting = false;
            BoostActive = false;
            SpeedTubeHit = null;
            tubeupdates = 0;
            LastComboItem = null;
            Acceleration = Vector2.Zero;

            DisableInput = false;
            HasHitEnd = false;
            LostLife = false;
            TelePortPos = Vector2.Zero;
            DoTelePort = false;
            timeSinceLastDeath = 0;
            DisabledInputTime = 0;
            DisabledPhysicTime = 0;
            BoostTime = 0;

            RightSlope = false;

            // Without a checkpoint the position is left where it is.
            if (PuzzleRun.Current.HasCheckpoint)
            {
                Position = PuzzleRun.Current.Checkpoint;
            }

            Velocity = Vector2.Zero;
            SoundManager.StopCue("BoostUse", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);
            SoundManager.StopCue("BoostActivation", this, Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, true);

            // Runs last, so it uses the restored position to face the nearest speed pickup.
            SetUpSpawnLookDirection();
        }

        /// <summary>
        /// Turns the player toward the speed pickup with the nearest X position; before
        /// registration, or with no pickups, nothing changes.
        /// </summary>
        public void SetUpSpawnLookDirection()
        {
            if (ObjectManager == null)
            {
                return;
            }
            List<DeRailObject> pickups = ObjectManager.Objects.FindAll(o => o is PanicAttack.Objects.Pickups.Speed);
            pickups.Sort(delegate(DeRailObject a, DeRailObject b)
            {
                return Math.Abs(a.Position.X - this.Position.X).CompareTo(Math.Abs(b.Position.X - this.Position.X));
            });

            if (pickups.Count > 0)
            {
                // A pickup at the same X as the player counts as not to the right, so the player
                // faces left.
                Animation = pickups[0].Position.X > this.Position.X ? PlayerObject.RightAnim : PlayerObject.LeftAnim;
                this.anim = this.Sprite.GetAnimation(this.Animation);
                this.anim.Start();
            }
        }

        /// <summary>
        /// A speed bonus with two phases: the full SpeedAdd is held for RemainingTime seconds,
        /// then, if it can decay, it shrinks by Decay per second until it reaches zero. Example:
        /// time 2, bonus 60, decay 30 hold for 2 s and fade out over the next 2 s.
        /// </summary>
        public class PlayerSpeedMod
        {
            public float SpeedAdd = 20;
            public float RemainingTime;
            public float Decay = 20;
            public bool Finished;

            public bool CanDecay = true;
            public bool CanFinish = true;

            public string OutOfTimeSound = "";
            public string FullyDecayedSound = "";

            public float LastRemainingTime;
            public float LastSpeedAdd = 20;

            /// <summary>
            /// The time and bonus are also stored as the last values, so no sound is triggered on
            /// the first update unless a threshold is crossed.
            /// </summary>
            public PlayerSpeedMod(float time, float speedAdd, float decay)
            {
                RemainingTime = time;
                SpeedAdd = speedAdd;
                Decay = decay;

                LastRemainingTime = time;
                LastSpeedAdd = speedAdd;
            }

            public void Update(float t)
            {
                RemainingTime -= t;

                // Once time has run out, a decaying modifier finishes only when its bonus reaches
                // zero; a non-decaying one finishes at once, provided it may finish.
                if (RemainingTime <= 0)
                {
                    if (CanDecay)
                    {
                        SpeedAdd -= Decay * t;
                        if (SpeedAdd <= 0)
                        {
                            // The fully decayed sound plays only on the update where the bonus
                            // crosses to zero or below.
                            if (LastSpeedAdd > 0 && FullyDecayedSound != "")
                            {
                                SoundManager.PlayCue(FullyDecayedSound, this, false, true);
                            }
                            if (CanFinish)
                            {
                                this.Finished = true;
                            }
                        }
                    }
                    else if (CanFinish)
                    {
                        this.Finished = true;
                    }

                    // The out-of-time sound plays only on the update where RemainingTime crosses
                    // to zero or below.
                    if (LastRemainingTime > 0 && OutOfTimeSound != "")
                    {
                        SoundManager.PlayCue(OutOfTimeSound, this, false, true);
                    }
                }

                LastRemainingTime = RemainingTime;
                LastSpeedAdd = SpeedAdd;
            }
        }

        /// <summary>
        /// A death mark shown where the player died; it is updated and drawn on its own, tinted
        /// with SplatColor.
        /// </summary>
        public class PlayerSplat : AnimatedObject
        {
            public enum SplatType
            {
                NORMAL,
                SPEED_LEFT,
                SPEED_RIGHT
            }

            /// <summary>
            /// Its alpha is set to full by Splat and lowered each update until it reaches zero.
            /// </summary>
            public Color SplatColor = Color.Yellow;

            public PlayerSplat(Sprite sprite)
                : base(Vector2.Zero, sprite, "")
            {
            }

            /// <summary>
            /// Shows the splat animation for the type where the player is, at full alpha; UpdateLogic
            /// then fades it.
            /// </summary>
            public void Splat(PlayerObject player, SplatType type)
            {
                Position = player.Position;
                Animation = type == SplatType.SPEED_LEFT ? "Speed_Left" : type == SplatType.SPEED_RIGHT ? "Speed_Right" : "Normal";
                SplatColor.A = 255;
                Sprite.GetAnimation(Animation).Start();
            }

            /// <summary>
            /// Subscribes to the front draw layer and the basic update manager of the current game
            /// state, so it needs a current state when registered.
            /// </summary>
            public override void Register(ObjectManager objectmanager)
            {
                base.Register(objectmanager);
                GameState.Current.GetDrawManager("FrontLayer").Subscribe(this);
                GameState.Current.GetUpdateManager("BasicUpdateManager").Subscribe(this);
            }

            public override void UpdateLogic(GameTime gameTime)
            {
                if (SplatColor.A > 0)
                {
                    // The fade per update is the frame's share of SplatFadeTime in alpha units,
                    // truncated: a 1 s fade at 1/60 s frames gives 4.25, so 4 per update, and zero
                    // is the floor.
                    byte fade = (byte)(gameTime.ElapsedGameTime.TotalSeconds * 255 / GlobalSettings.Instance.SplatFadeTime);
                    SplatColor.A = (byte)(SplatColor.A > fade ? SplatColor.A - fade : 0);
                }
            }

            public override void Draw(GameTime gameTime)
            {
                if (this.Sprite == null || this.Animation == "")
                {
                    return;
                }

                this.Sprite.Draw(
                    Position - ViewPort.Position,
                    this.Animation,
                    this.Idle,
                    this.seed,
                    ViewPort.View,
                    this.SpriteBatch,
                    this.SplatColor);
            }

            /// <summary>
            /// Reset leaves the splat as is, so its position, animation and fade carry over a
            /// player reset.
            /// </summary>
            public override void Reset()
            {
            }
        }
    }
}

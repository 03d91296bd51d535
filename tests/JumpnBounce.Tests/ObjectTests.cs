/*
 * Exercises the level objects by starting real levels through the shared game fixture, finding the
 * objects the map spawned in the object manager, placing the player on or near them, and stepping
 * frames until an effect shows. Play sets the global level settings and builds a fresh run and
 * puzzle state. Dispose deletes that state and restores normal mode so the next test starts from a
 * clean registry. Hover and Drop pin the player to a spot and then hand him back to physics, and
 * All and Centre query objects and their bounds. The "Game" collection makes these tests share one
 * fixture and run one at a time.
 */
using System.Linq;
using DeRail_2D;
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using JumpnBounce.GameStates;
using JumpnBounce.Objects;
using JumpnBounce.Objects.Enemies;
using JumpnBounce.Objects.Pickups;
using JumpnBounce.ParticleSystems;
using JumpnBounce.SaveGame;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PanicAttack.Objects.Enemies;
using PanicAttack.Objects.Pickups;
using PanicAttack.Objects.Special;
using Xunit;

namespace JumpnBounce.Tests
{
    /// <summary>
    /// The level objects, as the maps spawn them, meeting the player through the collision flow.
    /// </summary>
    [Collection("Game")]
    public class ObjectTests : System.IDisposable
    {
        /// <summary>
        /// Shared game driver used for stepping frames, waiting on conditions and checking which
        /// state is current.
        /// </summary>
        readonly GameFixture game;

        public ObjectTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>
        /// Read on every access, so it always gives the player of whichever level Play started
        /// last.
        /// </summary>
        static PlayerObject Player
        {
            get { return PlayerObject.Current; }
        }

        /// <summary>Starts a level as the level select does, without the countdown.</summary>
        PuzzleState Play(string level)
        {
            // The level is always entered from the main menu, the same way the level select enters
            // it.
            game.ToMainMenu();
            // The flag decides which list the next line indexes into, so it has to be set first.
            GlobalSettings.Instance.IsDirectorsCut = GlobalSettings.Instance.DirectorsCut.Contains(level);
            // IndexOf returns -1 if the name is in neither list.
            GlobalSettings.Instance.CurrentLevel = (GlobalSettings.Instance.IsDirectorsCut ? GlobalSettings.Instance.DirectorsCut : GlobalSettings.Instance.Levels).IndexOf(level);
            GlobalSettings.Instance.LevelName = level;
            // Deleting a leftover state with the same name makes the level build again from its
            // map instead of resuming.
            if (GameState.GameStateExists(level))
                GameState.DeleteState(level);
            new PuzzleRun(true);
            new PuzzleState(DeRailGame.Instance, level, true, false);
            // RunUntil returns whether the condition came true, so the test fails here if the
            // level never becomes current.
            Assert.True(game.RunUntil(() => game.InState(level)));
            // Twenty frames let the spawned objects settle before a test looks at them.
            game.Frames(20);
            return PuzzleState.Current;
        }

        /// <summary>The level's state leaves the registry (the next activation ends it) and normal mode is back.</summary>
        public void Dispose()
        {
            // Only a level state is removed; a menu that is current is left alone.
            if (GameState.Current is PuzzleState)
                GameState.DeleteState(GameState.Current.Name);
            GlobalSettings.Instance.IsDirectorsCut = false;
            GlobalSettings.Instance.CurrentLevel = 0;
        }

        /// <summary>
        /// A snapshot taken now. OfType also matches subclasses, and objects registered after the
        /// call are not included.
        /// </summary>
        static T[] All<T>()
        {
            return PuzzleState.Current.ObjectManager.Objects.OfType<T>().ToArray();
        }

        /// <summary>Puts the player at pos, held there (no gravity) until Drop.</summary>
        static void Hover(float x, float y)
        {
            // Zeroing the velocity keeps earlier motion from carrying over once Drop releases him.
            Player.Position = new Vector2(x, y);
            Player.Velocity = Vector2.Zero;
            // A large value, so he stays pinned for the whole time a test needs; Drop clears it to
            // zero.
            Player.DisabledPhysicTime = 1000;
        }

        static void Drop()
        {
            Player.DisabledPhysicTime = 0;
        }

        static Vector2 Centre(DeRailObject obj)
        {
            // Uses the transformed bounds rather than Position. The Point centre is integer, so an
            // odd width rounds down, e.g. left 10 and width 33 give 26.
            return new Vector2(obj.TransformedBoundingRectangle.Center.X, obj.TransformedBoundingRectangle.Center.Y);
        }

        /// <summary>
        /// Each case pairs an enemy type with the axis it patrols. The test takes the first such
        /// enemy in Level4, waits up to 600 frames for its velocity on that axis to change sign,
        /// and then expects touching it to reset the level.
        /// </summary>
        [Theory]
        [InlineData(typeof(HorizontalEnemy), true)]
        [InlineData(typeof(VerticalEnemy), false)]
        [InlineData(typeof(RollingEnemy), true)]
        [InlineData(typeof(WaypointEnemy), true)]
        public void EnemyTurnsAndKillsOnTouch(System.Type type, bool horizontal)
        {
            PuzzleState state = Play("Level4");
            Enemy enemy = All<Enemy>().First(e => e.GetType() == type);
            // The player is held 200 units above the enemy's starting point while its patrol is
            // watched.
            Hover(enemy.Position.X, enemy.Position.Y - 200);
            game.Frames(2);
            float start = horizontal ? enemy.Velocity.X : enemy.Velocity.Y;
            // A product below zero means the sign flipped, e.g. a start of 50 and a later -50 give
            // -2500. If the start is 0, the product never goes negative and the wait gives up
            // after 600 frames.
            Assert.True(game.RunUntil(() => (horizontal ? enemy.Velocity.X : enemy.Velocity.Y) * start < 0, 600));

            // Away from what it turned at, then onto it.
            game.Frames(20);
            // Overlapping the enemy's position counts as a touch, and Reset is the flag the test
            // reads as a death.
            Hover(enemy.Position.X, enemy.Position.Y);
            game.Frames(2);
            Assert.True(state.Reset);
        }

        [Fact]
        public void AnEnemyMeetingAHorizontalEnemyLeavesItSolid()
        {
            Play("Level4");
            HorizontalEnemy walker = All<HorizontalEnemy>().First();
            Vector2 at = walker.Position, velocity = Vector2.Zero;
            // The vertical enemy is checked as the mover at the walker's own position. at and
            // velocity are passed by ref but are not read afterwards.
            PuzzleState.Current.ObjectManager.CollisionCheck(All<VerticalEnemy>().First(), ref at, ref velocity);
            Assert.True(walker.ContainsCollisionType(DeRail_2D.Components.Physics.CollisionTypes.CT_WORLD));
        }

        [Fact]
        public void WaypointEnemiesWithoutWaypointsAreAllSpawned()
        {
            Play("Level4");
            WOTileset objects;
            // The object tileset is read from disk with XmlSerializer, so the path depends on the
            // working directory.
            using (System.IO.Stream s = System.IO.File.OpenRead("Content/Tilesets/Panic_Objects.xml"))
                objects = (WOTileset)new System.Xml.Serialization.XmlSerializer(typeof(WOTileset)).Deserialize(s);
            WOTileLayer layer = new WOTileLayer(DeRailGame.Instance, objects.Name, new Vector2(32, 32));
            // Two tiles with the same id and no waypoints; the final assertion expects each one to
            // add a WaypointEnemy.
            layer.Objects.Add(new WOTile(new Vector2(100, 100), 280));
            layer.Objects.Add(new WOTile(new Vector2(200, 100), 280));
            // The count before loading is kept because the level already holds waypoint enemies of
            // its own.
            int before = All<WaypointEnemy>().Length, total = 0, progress = 0;
            string status = "";
            System.Threading.Mutex mutex = new System.Threading.Mutex();
            // The progress counters, the status text and the mutex only fill the loader's
            // signature, and their values are never checked.
            layer.AddToObjectManager(PuzzleState.Current.ObjectManager, new System.Collections.Generic.List<WOTileset> { objects }, ref total, ref progress, ref status, ref mutex);
            Assert.Equal(before + 2, All<WaypointEnemy>().Length);
        }

        [Fact]
        public void HorizontalEnemyOnTheWalkwayTurnsAtInvisibleEnemies()
        {
            Play("Level4");
            // The smallest Y is the topmost enemy, because y grows downward.
            HorizontalEnemy enemy = All<HorizontalEnemy>().OrderBy(e => e.Position.Y).First();
            InvisibleEnemy[] markers = All<InvisibleEnemy>();
            Hover(enemy.Position.X, enemy.Position.Y - 200);
            float start = enemy.Velocity.X;
            bool turned = false;
            // The range is checked on every frame for 400 frames, so a single frame outside the
            // leftmost and rightmost markers fails the test.
            for (int i = 0; i < 400; i++)
            {
                game.Frame();
                turned |= enemy.Velocity.X * start < 0;
                Assert.InRange(enemy.Position.X, markers.Min(m => m.Position.X), markers.Max(m => m.Position.X));
            }
            Assert.True(turned);
        }

        [Fact]
        public void JawsCloseWhenThePlayerCrossesTheirTrigger()
        {
            Play("Level5");
            JawTrigger trigger = All<JawTrigger>().Single();
            // Single throws unless the level has exactly one upper and one lower jaw.
            JawPart upper = All<JawPart>().Single(j => !j.JawLower), lower = All<JawPart>().Single(j => j.JawLower);
            // Standing on the trigger for two frames and then moving 100 to the left is what the
            // test counts as crossing it.
            Hover(trigger.Position.X, trigger.Position.Y);
            game.Frames(2);
            Hover(trigger.Position.X - 100, trigger.Position.Y);
            Assert.True(game.RunUntil(() => lower.Position.Y - upper.Position.Y <= 20, 120));
            // Once the jaws have closed to within 20, neither part may still be moving.
            Assert.False(upper.ShouldMove || lower.ShouldMove);
        }

        [Fact]
        public void DeathFromAboveDropsEveryBlockOntoAStopper()
        {
            Play("Level5");
            DFATrigger trigger = All<DFATrigger>().Single();
            DFABlock[] blocks = All<DFABlock>();
            Hover(trigger.TransformedBoundingRectangle.Center.X, trigger.TransformedBoundingRectangle.Center.Y);
            game.Frames(2);
            Hover(trigger.Position.X - 200, trigger.Position.Y);
            // A block counts as landed when it is active, its delay has run out and its vertical
            // speed is zero. All is true on an empty array, so a level without blocks passes this
            // wait.
            Assert.True(game.RunUntil(() => blocks.All(b => b.Active && b.Delay <= 0 && b.Velocity.Y == 0), 600));
            // The smallest Top belongs to the highest stopper, and every block must end flush on
            // it.
            int top = All<DFABlockStopper>().Min(s => s.TransformedBoundingRectangle.Top);
            Assert.All(blocks, b => Assert.Equal(top, b.TransformedBoundingRectangle.Bottom));
        }

        [Fact]
        public void BulletFiresInViewAndCanBeBouncedOn()
        {
            Play("Level5");
            // After Play's 20 frames, the direction-0 bullet is expected to be firing already and
            // moving left.
            Bullet bullet = All<Bullet>().Single(b => b.BulletDirection == 0);
            Assert.True(bullet.Active);
            Assert.True(bullet.Velocity.X < 0);
            Hover(bullet.Position.X, bullet.Position.Y - 10);
            Drop();
            // Dropped from 10 above, a bounce shows as an upward, negative Y velocity within 60
            // frames.
            Assert.True(game.RunUntil(() => Player.Velocity.Y < 0, 60));
            // The bounced-on bullet takes BulletDeathSpeed as its vertical speed, and the player
            // survives.
            Assert.Equal(GlobalSettings.Instance.BulletDeathSpeed, bullet.Velocity.Y);
            Assert.False(PuzzleState.Current.Reset);
        }

        [Fact]
        public void FlameKillsOnlyWhileItBurns()
        {
            PuzzleState state = Play("Level5");
            FlamethrowerFlame flame = All<FlamethrowerFlame>().First();
            Hover(Centre(flame).X, Centre(flame).Y);
            // The flame is inactive when the player arrives, and the two frames that follow must
            // not kill him.
            Assert.False(flame.Active);
            game.Frames(2);
            Assert.False(state.Reset);
            // He is held inside the flame for up to 360 frames; the level has to reset by then,
            // and the flame is active at that point.
            Assert.True(game.RunUntil(() => state.Reset, 60 * 6));
            Assert.True(flame.Active);
        }

        [Fact]
        public void SpeedPickupIsCollectedOnceAndSpeedsThePlayerUp()
        {
            Play("DC1");
            Speed pickup = All<Speed>().Single();
            Hover(Centre(pickup).X, Centre(pickup).Y);
            game.Frames(2);
            Assert.False(pickup.Enabled);
            Assert.Contains(Speed.SpeedMod, Player.SpeedMods);
            // Precision 0 compares the speeds after rounding to whole units.
            Assert.Equal(Player.BaseSpeed + GlobalSettings.Instance.SpeedPickupIncrease, Player.Speed, 0);
            Assert.True(pickup.Text.Active);
            float left = Speed.SpeedMod.RemainingTime;
            // Moving one unit re-touches the now disabled pickup. The remaining time must still
            // fall, so the second touch does not refill the mod.
            Hover(Centre(pickup).X + 1, Centre(pickup).Y);
            game.Frames(2);
            Assert.True(Speed.SpeedMod.RemainingTime < left);
        }

        [Fact]
        public void PointsExtraBallAndBoostPickupsTakeEffect()
        {
            Play("DC1");
            ExtraPoints points = All<ExtraPoints>().First();
            Hover(Centre(points).X, Centre(points).Y);
            game.Frames(2);
            Assert.False(points.Enabled);
            // Collecting the points pickup starts the particle system keyed by its point value.
            Assert.Contains(PickupPS.GetSystem(GlobalSettings.Instance.ExtraPointsValue_1).Particles, p => p.Alive);

            Boost boost = All<Boost>().Single();
            Hover(Centre(boost).X, Centre(boost).Y);
            game.Frames(1);
            // A single frame on the boost is enough to set BoostTime to the level-4 boost value.
            Assert.Equal(GlobalSettings.Instance.BoostLevel4, Player.BoostTime);

            // The extra ball comes from Level4, so Play switches levels within this test.
            Play("Level4");
            ExtraBall ball = All<ExtraBall>().Single();
            Hover(Centre(ball).X, Centre(ball).Y);
            game.Frames(2);
            Assert.False(ball.Enabled);
            Assert.Contains(PickupPS.GetSystem(1).Particles, p => p.Alive);
        }

        [Fact]
        public void SmashBreaksABreakableBlock()
        {
            Play("DC1");
            // Sprite 26 is the block to break, and block 25 has to remain, so the smash affects
            // only the block he lands on.
            BreakableBlock block = All<BreakableBlock>().Single(b => b.Sprite.SID == 26);
            Hover(Centre(block).X, block.Position.Y - 40);
            Drop();
            // The Escape press, made after the drop, is what this test relies on for the smash.
            game.Press(Keys.Escape);
            Assert.True(game.RunUntil(() => !block.Enabled, 60));
            Assert.Contains(BreakablePS.GetSystem(26).Particles, p => p.Alive);
            Assert.True(All<BreakableBlock>().Single(b => b.Sprite.SID == 25).Enabled);
        }

        [Fact]
        public void TrampolineLaunchesThePlayerUp()
        {
            Play("DC1");
            Trampoline trampoline = All<Trampoline>().First();
            Hover(Centre(trampoline).X, trampoline.Position.Y - 20);
            Drop();
            // Faster up than any bounce off the ground.
            Assert.True(game.RunUntil(() => Player.Velocity.Y < -GlobalSettings.Instance.JumpAbility - 100, 60));
            Assert.Equal("Hit", trampoline.Animation);

            // One without a sprite is drawn (as nothing) and works the same.
            Trampoline bare = new Trampoline(trampoline.Position - new Vector2(0, 300), null, trampoline.BoundingRectangle);
            PuzzleState.Current.ObjectManager.RegisterObject(bare);
            Hover(Centre(bare).X, bare.Position.Y - 20);
            Drop();
            Assert.True(game.RunUntil(() => Player.Velocity.Y < -GlobalSettings.Instance.JumpAbility - 100, 60));
        }

        /// <summary>
        /// Only the left tube has a case.
        /// </summary>
        [Theory]
        [InlineData(false)]
        public void SpeedTubeLaunchesThePlayerItsWay(bool right)
        {
            Play("DC1");
            SpeedTube tube = All<SpeedTube>().Single(t => t.RightSpeedTube == right);
            Hover(Centre(tube).X, Centre(tube).Y);
            Drop();
            float launch = Player.Speed + GlobalSettings.Instance.SpeedTubeSpeed.X;
            // Abs covers the leftward, negative launch, and 1 unit of tolerance is allowed.
            Assert.True(game.RunUntil(() => System.Math.Abs(Player.Velocity.X) >= launch - 1, 30));
            Assert.Equal(right, Player.Velocity.X > 0);
            game.Frames(10);
            Assert.Null(Player.SpeedTubeHit);
            // With right false, after 10 frames he must be left of the tube's position and not
            // more than 64 to its right.
            Assert.Equal(right, Player.Position.X > tube.Position.X + 64);
            Assert.Equal(!right, Player.Position.X < tube.Position.X);
        }
    }
}

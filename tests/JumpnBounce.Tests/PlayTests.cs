/*
 * Plays Level1 with scripted input. StartLevel1 enters the level through the fixture's level
 * select, and Hold sets a test keyboard for some frames before releasing every key. The tests
 * check landing, movement, walls, one-way platforms, slope speed, death, respawn, checkpoints,
 * finishing and the pause menu, mostly by sampling the player's position each frame against map
 * coordinates. InputHelper.TestKeyboard is static, so each test that sets it clears it again.
 */
using System.Linq;
using DeRail_2D.Components.GUI;
using DeRail_2D.Components.GUI.Controls;
using DeRailInput;
using JumpnBounce.GameStates;
using JumpnBounce.Objects;
using JumpnBounce.Objects.Enemies;
using JumpnBounce.Statics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class PlayTests
    {
        readonly GameFixture game;

        public PlayTests(GameFixture fixture)
        {
            game = fixture;
        }

        /// <summary>Level1 started from the level select, its countdown over.</summary>
        PlayerObject StartLevel1()
        {
            // Index 0 is Level1. A current GUI named HUD is what marks the countdown as over.
            game.StartLevel(0);
            Assert.Equal("HUD", GUI.Current.Name);
            return PlayerObject.Current;
        }

        void Hold(int frames, params Keys[] keys)
        {
            // Keys are held only for the given frames and released afterwards, so later frames see
            // no input.
            InputHelper.TestKeyboard = new KeyboardState(keys);
            game.Frames(frames);
            InputHelper.TestKeyboard = new KeyboardState();
        }

        [Fact]
        public void ThePlayerMovesLandsOnBlocksAndAWallStopsHim()
        {
            PlayerObject player = StartLevel1();
            Vector2 start = LevelSettings.StartPosition;
            Assert.Equal(new Vector2(144, 432), start);
            Assert.Equal(start.X, player.Position.X);
            // The run time counts only while playing, not during loading or the countdown.
            Assert.True(global::JumpnBounce.SaveGame.PuzzleRun.Current.CurrentTime.TotalSeconds < 0.1);

            // Falls onto the floor (top at y 512; his box reaches 8 below his centre) and bounces.
            float lowest = 0, highest = float.MaxValue;
            // Y grows downward, so the maximum Y is his lowest point and the minimum Y is his
            // highest.
            for (int i = 0; i < 90; i++)
            {
                game.Frame();
                lowest = System.Math.Max(lowest, player.Position.Y);
                highest = System.Math.Min(highest, player.Position.Y);
            }
            // The floor top is at 512 and his box reaches 8 below his centre, so resting gives
            // 504; the range allows a little sinking or bounce.
            Assert.InRange(lowest, 500, 505);
            Assert.True(highest < 450);

            Hold(40, Keys.Right);
            // Forty frames holding Right must carry him more than 60 units from the start.
            Assert.True(player.Position.X > start.X + 60);

            // Under the one-way platform at x 320..416, y 448: he bounces up through it and lands on it.
            player.TelePort(new Vector2(368, 500));
            // Ninety frames let him bounce up through the platform before the lowest point is
            // sampled.
            game.Frames(90);
            lowest = 0;
            for (int i = 0; i < 60; i++)
            {
                game.Frame();
                lowest = System.Math.Max(lowest, player.Position.Y);
            }
            // The platform top at 448 minus his 8 below centre gives 440 for resting on it.
            Assert.InRange(lowest, 436, 441);

            // The four blocks high wall at x 736 stops him.
            player.TelePort(new Vector2(640, 500));
            // The wall at x 736 minus his half-width gives about 728, so he must be stopped by
            // 729.
            Hold(120, Keys.Right);
            Assert.InRange(player.Position.X, 700, 729);
        }

        [Fact]
        public void ALevelLeftAndActivatedAgainPlaysOn()
        {
            PlayerObject player = StartLevel1();
            DeRail_2D.Components.GameStates.GameState.Activate("MainMenu");
            Assert.True(game.RunUntil(() => game.InState("MainMenu")));
            DeRail_2D.Components.GameStates.GameState.Activate("Level1");
            // Describe supplies the failure message if the level never comes back.
            Assert.True(game.RunUntil(() => game.InState("Level1")), game.Describe());

            // He lands on the floor again (top at y 512).
            float lowest = 0;
            // Landing again shows that physics carries on after the level is reactivated.
            for (int i = 0; i < 90; i++)
            {
                game.Frame();
                lowest = System.Math.Max(lowest, player.Position.Y);
            }
            Assert.InRange(lowest, 500, 505);
        }

        [Fact]
        public void SpeedFromASlopeIsKeptEachTimeHeLeavesOne()
        {
            PlayerObject player = StartLevel1();
            // The first world object serves as the ground for the faked collision.
            global::JumpnBounce.WorldObject ground = PuzzleState.Current.ObjectManager.Objects.OfType<global::JumpnBounce.WorldObject>().First();
            InputHelper.TestKeyboard = new KeyboardState(Keys.Right);
            for (int run = 0; run < 2; run++)
            {
                // Each run flags a slope and sets his speed 200 over his base before the
                // collision, so leaving the slope adds the slope speed mod. The second run shows
                // the mod can be earned again after it expires.
                player.onSlope = true;
                player.Velocity.X = player.Speed + 200;
                player.OnCollide(ground, player.Velocity, player.Velocity, Vector2.Zero, Vector2.Zero);
                game.Frame();
                Assert.Contains(player.SlopeSpeed, player.SpeedMods);
                // Held for a second, then gone after two more.
                Assert.True(game.RunUntil(() => !player.SpeedMods.Contains(player.SlopeSpeed), 400));
            }
            InputHelper.TestKeyboard = new KeyboardState();
        }

        [Fact]
        public void TouchingAnEnemyCountsADeathAndRestartsAtTheStart()
        {
            PlayerObject player = StartLevel1();
            VerticalEnemy enemy = (VerticalEnemy)PuzzleState.Current.ObjectManager.Objects.First(o => o is VerticalEnemy);
            // The count before the death, so exactly one added death can be checked.
            int deaths = SaveGame.SaveGame.Current.DeathCount;

            // A player dies at most once per 0.2 s, counted from the start too.
            game.Frames(30);
            player.TelePort(enemy.Position);
            Assert.True(game.RunUntil(() => SaveGame.SaveGame.Current.DeathCount > deaths, 10));
            Assert.Equal(deaths + 1, SaveGame.SaveGame.Current.DeathCount);
            // Reset clears once the restart finishes, and he must then be within 4 units of the
            // start.
            Assert.True(game.RunUntil(() => !PuzzleState.Current.Reset, 120));
            Assert.True(Vector2.Distance(LevelSettings.StartPosition, player.Position) < 4, player.Position.ToString());
        }

        [Fact]
        public void AfterACheckpointHeRespawnsThereWithTheCameraInBounds()
        {
            PlayerObject player = StartLevel1();
            VerticalEnemy enemy = (VerticalEnemy)PuzzleState.Current.ObjectManager.Objects.First(o => o is VerticalEnemy);
            // The camera-bound rule of the map keeps the view's bottom at the map's bottom (y 576).
            Assert.InRange(DeRail_2D.DeRailGame.Instance.ViewPort.Position.Y, -145, -143);

            game.Frames(30);
            // Touching (1232, 480) has to set the run's checkpoint within 10 frames.
            player.TelePort(new Vector2(1232, 480));
            Assert.True(game.RunUntil(() => global::JumpnBounce.SaveGame.PuzzleRun.Current.HasCheckpoint, 10));
            player.TelePort(enemy.Position);
            Assert.True(game.RunUntil(() => PuzzleState.Current.Reset, 10));
            Assert.True(game.RunUntil(() => !PuzzleState.Current.Reset, 120));
            // The respawn is expected at (1232, 448), and the camera keeps the same bounded height
            // as at the start.
            Assert.True(Vector2.Distance(new Vector2(1232, 448), player.Position) < 4, player.Position.ToString());
            Assert.InRange(DeRail_2D.DeRailGame.Instance.ViewPort.Position.Y, -145, -143);
        }

        [Fact]
        public void Level1CanBeFinished()
        {
            PlayerObject player = StartLevel1();
            VerticalEnemy enemy = (VerticalEnemy)PuzzleState.Current.ObjectManager.Objects.First(o => o is VerticalEnemy);
            // Runs right, jumps again when a wall stops him, and waits before the enemy's gap
            // until it is on its way up.
            for (int i = 0; i < 1500 && !player.HasHitEnd; i++)
            {
                // Between x 850 and 1000 he stands still until the enemy is above y 370 and moving
                // up.
                bool wait = player.Position.X > 850 && player.Position.X < 1000 && !(enemy.Position.Y < 370 && enemy.Velocity.Y < 0);
                // When a wall has stopped him, he tries a jump once every 20 frames, on the frames
                // where i % 20 is 10.
                bool jump = player.Velocity.X == 0 && i % 20 == 10;
                InputHelper.TestKeyboard = wait ? new KeyboardState() : jump ? new KeyboardState(Keys.Right, Keys.Space) : new KeyboardState(Keys.Right);
                game.Frame();
            }
            InputHelper.TestKeyboard = new KeyboardState();
            Assert.True(player.HasHitEnd);
            // Reaching the end must bring up the LevelUnlocked screen within 200 frames.
            Assert.True(game.RunUntil(() => GUI.Current.Name == "LevelUnlocked", 200));
        }

        [Fact]
        public void PauseShowsTheRunAndBackRestarts()
        {
            PlayerObject player = StartLevel1();
            Hold(30, Keys.Right);
            game.Press(Keys.Enter);
            Assert.Equal("PauseMenu", GUI.Current.Name);
            Assert.Equal("Level1", ((GUILabel)GUI.Current.GetControl("lblLevelName")).Caption);
            Assert.Equal("Qualifying Time: 01:00.00", ((GUILabel)GUI.Current.GetControl("lblQTime")).Caption);
            var time = global::JumpnBounce.SaveGame.PuzzleRun.Current.CurrentTime;
            Vector2 at = player.Position;
            // During 30 paused frames, neither the run time nor his position may change.
            game.Frames(30);
            Assert.Equal(time, global::JumpnBounce.SaveGame.PuzzleRun.Current.CurrentTime);
            Assert.Equal(at, player.Position);

            game.PressControl("btnHelp");
            Assert.Equal("Help", GUI.Current.Name);
            // Escape backs out of Help to the pause menu, and it also backs out of the exit
            // confirmation.
            game.Press(Keys.Escape);
            game.PressControl("btnExit");
            Assert.Equal("Pause_ConfirmExit", GUI.Current.Name);
            game.Press(Keys.Escape);
            Assert.Equal("PauseMenu", GUI.Current.Name);
            game.PressControl("btnContinue");
            Assert.Equal("HUD", GUI.Current.Name);

            // Back restarts the run: the countdown again, then the player at the start with the time at zero.
            game.Frames(30);
            // Back from the HUD restarts the run, which brings the countdown up again within 10
            // frames.
            game.Press(Keys.Back);
            Assert.True(game.RunUntil(() => GUI.Current.Name == "Countdown", 10));
            Assert.True(game.RunUntil(() => PuzzleState.Current.CountdownTime <= 0, 400));
            Assert.True(global::JumpnBounce.SaveGame.PuzzleRun.Current.CurrentTime.TotalSeconds < 0.1);
            Assert.Equal(LevelSettings.StartPosition.X, player.Position.X);
        }
    }
}

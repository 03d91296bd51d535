/*
 * Round-trips the save data through storage. The test fills the current save and high-score
 * objects, writes them with one SaveManager, clears both current instances, and loads them with a
 * fresh manager. Open builds a manager with device selection allowed and runs one Update, after
 * which it must have a storage container. The finally block puts back the SaveManager.Instance
 * captured at the start.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using JumpnBounce.SaveGame;
using Microsoft.Xna.Framework;
using PanicAttack.Utils;
using Xunit;

namespace JumpnBounce.Tests
{
    [Collection("Game")]
    public class PersistenceTests
    {
        readonly GameFixture game;

        public PersistenceTests(GameFixture fixture)
        {
            game = fixture;
        }

        static SaveManager Open()
        {
            SaveManager manager = new SaveManager();
            SaveManager.AllowDeviceSelection = true;
            // The test relies on one Update with an empty GameTime to obtain the container
            // asserted on the next line.
            manager.Update(new GameTime());
            Assert.NotNull(manager.StorageContainer);
            return manager;
        }

        [Fact]
        public void ASaveIsReadBackByTheNextStart()
        {
            game.ToMainMenu();
            SaveManager gameManager = SaveManager.Instance;
            try
            {
                SaveGame.SaveGame save = SaveGame.SaveGame.Current;
                save.LevelsUnlocked[4] = new SaveGame.SaveGame.LevelUnlocks(4, false, true, true, true);
                save.DeathCount = 17;
                save.LastRun = new PuzzleRun { CurrentLevel = 4, Gamertag = "Eve", CurrentTime = TimeSpan.FromSeconds(12) };
                HighScoreSave.Current.HighScores[4] = new List<PuzzleRun> { save.LastRun };
                ObjectRecorder ghost = new ObjectRecorder();
                ghost.Positions.Add(new ObjectRecorder.PositionEntry(0.25f, new Vector2(3, 4)));
                HighScoreSave.Current.Ghost[4] = ghost;
                Open().Save();

                // With both currents cleared, every value checked below has to come from the load,
                // not from objects still in memory.
                SaveGame.SaveGame.Current = null;
                HighScoreSave.Current = null;
                SaveManager next = Open();
                int total = 0, progress = 0;
                string status = "";
                Mutex mutex = new Mutex();
                // The progress refs and the mutex only fill the loader's signature.
                next.Load(ref total, ref progress, ref status, ref mutex);

                Assert.True(next.Loaded);
                Assert.Same(HighScoreSave.Current, SaveManager.CurrentHighScores);
                SaveGame.SaveGame read = SaveGame.SaveGame.Current;
                Assert.True(read.LevelsUnlocked[4].GoldUnlocked);
                Assert.Equal(17, read.DeathCount);
                Assert.Equal("Eve", read.LastRun.Gamertag);
                // The test expects the load to set the global current level from the last run's
                // level, 4.
                Assert.Equal(4, Statics.GlobalSettings.Instance.CurrentLevel);
                Assert.Equal(TimeSpan.FromSeconds(12), HighScoreSave.Current.HighScores[4][0].CurrentTime);
                Assert.Equal(new Vector2(3, 4), HighScoreSave.Current.Ghost[4].Positions[0].Position);
            }
            finally
            {
                SaveManager.Instance = gameManager;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using JumpnBounce.SaveGame;
using Microsoft.Xna.Framework;
using PanicAttack.Utils;
using Xunit;

namespace JumpnBounce.Tests
{
    public class SaveTests
    {
        [Fact]
        public void CompressedHighScoresReadBackAsWritten()
        {
            HighScoreSave save = new HighScoreSave();
            save.HighScores.Add(new List<PuzzleRun> { new PuzzleRun { CurrentLevel = 0, Gamertag = "Ann", CurrentTime = TimeSpan.FromSeconds(42.5) } });
            save.DCHighScores.Add(new List<PuzzleRun>());
            ObjectRecorder ghost = new ObjectRecorder();
            ghost.Animations.Add(new ObjectRecorder.AnimationEntry(0f, "Right"));
            ghost.Positions.Add(new ObjectRecorder.PositionEntry(0.5f, new Vector2(10, 20)));
            save.Ghost.Add(ghost);
            string file = Path.GetTempFileName();

            Assert.True(save.SaveCompressed(file));
            Assert.True(HighScoreSave.LoadCompressed(file));

            HighScoreSave read = HighScoreSave.Current;
            Assert.NotSame(save, read);
            Assert.Equal("Ann", read.HighScores[0][0].Gamertag);
            Assert.Equal(TimeSpan.FromSeconds(42.5), read.HighScores[0][0].CurrentTime);
            Assert.Empty(read.DCHighScores[0]);
            Assert.Equal("Right", read.Ghost[0].Animations[0].Animation);
            Assert.Equal(new Vector2(10, 20), read.Ghost[0].Positions[0].Position);
            File.Delete(file);
        }
    }
}

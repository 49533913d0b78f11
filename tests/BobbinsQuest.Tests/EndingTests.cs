using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BobbinsQuest.Tests
{
    public class EndingTests
    {
        // the storage replacement keeps its containers under the user's data folder
        static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "bobbin-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return Path.Combine(folder, "BobbinsQuest", "highscores.txt");
        }

        static int FlashedRow(HighScores table)
        {
            return (int)typeof(HighScores).GetField("playerScoreIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
        }

        static HighScores ShowTable(int score)
        {
            Level.CurrentScore = score;
            HighScores table = new HighScores();
            table.Initialize(null, null, null);
            table.Update(16);
            return table;
        }

        [Fact]
        public void TheHighScoreTableIsWrittenWhenMissingThenKeepsTheTopTenInOrder()
        {
            string file = NewDataFolder();

            // no file yet: the blank table is written, then Guest's score heads it and is saved
            HighScores first = ShowTable(5000);
            Assert.Equal(0, FlashedRow(first));
            string[] saved = File.ReadAllLines(file);
            Assert.Equal(10, saved.Length);
            Assert.Equal("Guest,5000", saved[0]);
            Assert.Equal(" ,0", saved[9]);

            File.WriteAllLines(file, Enumerable.Range(0, 10).Select(i => "P" + i + "," + (10000 - i * 1000)));

            // a score between others goes in its place and pushes the lowest off the table
            HighScores middle = ShowTable(7500);
            Assert.Equal(3, FlashedRow(middle));
            saved = File.ReadAllLines(file);
            Assert.Equal(new[] { "P0,10000", "P1,9000", "P2,8000", "Guest,7500", "P3,7000" }, saved.Take(5));
            Assert.Equal("P8,2000", saved[9]);

            // a score below the whole table leaves it as it was and no row flashes
            HighScores low = ShowTable(10);
            Assert.Equal(-1, FlashedRow(low));
            Assert.Equal(saved, File.ReadAllLines(file));
        }

        [Fact]
        public void TheShoulderAndTriggerCheatGoesToTheFinalLevelOnlyWhenTheGameIsPaidFor()
        {
            using (GameDriver game = new GameDriver())
            {
                Buttons[] cheat = { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger };

                game.PressPad(cheat);
                Assert.False(Game1.inComic);
                Assert.Equal(1, Level.levelNumber);

                Guide.SimulateTrialMode = false;
                game.PressPad(cheat);
                Assert.True(Game1.inComic);
                Assert.Equal(7, Comic.ComicNumber);
                Assert.Equal(6, Level.levelNumber);
            }
        }
    }
}

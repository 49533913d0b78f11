using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BobbinsQuest.Tests
{
    public class EndingTests
    {
        // the storage replacement keeps its containers under the user's data folder
        static string NewDataFolder()
        {
            // A fresh folder per call keeps one test's table out of another's.
            string folder = Path.Combine(Path.GetTempPath(), "bobbin-" + Guid.NewGuid().ToString("N"));
            // This is process-wide, which is why the assembly turns off parallel tests.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return Path.Combine(folder, "BobbinsQuest", "highscores.txt");
        }

        static int FlashedRow(HighScores table)
        {
            // The row the table flashes, or -1 when the score did not get in.
            return (int)typeof(HighScores).GetField("playerScoreIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
        }

        static HighScores ShowTable(int score)
        {
            // The score is set before Initialize so the table takes it as Guest's. One 16 ms
            // Update is enough for the file to be written.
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
            // The rows of the blank table read " ,0".
            Assert.Equal(" ,0", saved[9]);

            // P0 to P9 scored 10000 down to 1000, in steps of 1000.
            File.WriteAllLines(file, Enumerable.Range(0, 10).Select(i => "P" + i + "," + (10000 - i * 1000)));

            // a score between others goes in its place and pushes the lowest off the table
            HighScores middle = ShowTable(7500);
            // 7500 falls between P2's 8000 and P3's 7000, so it takes index 3. P9's 1000 falls
            // off, leaving P8 last.
            Assert.Equal(3, FlashedRow(middle));
            saved = File.ReadAllLines(file);
            Assert.Equal(new[] { "P0,10000", "P1,9000", "P2,8000", "Guest,7500", "P3,7000" }, saved.Take(5));
            Assert.Equal("P8,2000", saved[9]);

            // a score below the whole table leaves it as it was and no row flashes
            HighScores low = ShowTable(10);
            // 10 is below the lowest row, 2000.
            Assert.Equal(-1, FlashedRow(low));
            Assert.Equal(saved, File.ReadAllLines(file));
        }

        // level 6 is played a frame, so its clock runs, then won as Game1 wins it when its event is held (player.NotFatKid), then A goes on
        static HighScores PlayTheEnding(GameDriver game)
        {
            game.StartLevel(6);
            game.Step();
            game.Field<Player>("player").NotFatKid();
            game.Step(30);
            game.Press(Keys.A);
            // Winning level 6 leads to comic 8, with the credits music.
            Assert.Equal(8, Comic.ComicNumber);
            game.Step();
            Assert.Equal("Credits", MediaPlayer.Queue.ActiveSong.Name);
            game.Press(Keys.S);
            game.StepUntil(() => Comic.ComicNumber == 9, 5, "comic 9");
            game.Press(Keys.S);
            // The move to the high scores is slow, so it gets up to 300 frames.
            game.StepUntil(() => Game1.inMiniGame && game.Field<bool>("transitioned"), 300, "the high scores");
            game.Step(20);
            Assert.Equal(7, Level.levelNumber);
            return game.Field<HighScores>("highScoreScreen");
        }

        [Fact]
        public void AfterLevelSixTheCreditsLeadToTheSavedHighScoresAndABackToTheMenu()
        {
            string file = NewDataFolder();
            int score;
            using (GameDriver game = new GameDriver())
            {
                // The driver starts in trial mode, and the ending is played as the paid game.
                Guide.SimulateTrialMode = false;

                HighScores table = PlayTheEnding(game);
                score = Level.CurrentScore;
                Assert.True(score > 0);
                Assert.Equal(0, FlashedRow(table));
                Assert.Equal("Guest," + score, File.ReadAllLines(file)[0]);

                game.Press(Keys.A);
                // A on the high scores goes back to the menu with every flag off, comic 1 and the
                // score at 0.
                Assert.False(Game1.inMiniGame || Game1.gameStarted || Game1.inComic);
                Assert.Equal(1, Comic.ComicNumber);
                Assert.Equal(0, Level.CurrentScore);

                // Enter starts the next game at level 1 again
                game.Press(Keys.Enter);
                game.Press(Keys.S);
                game.StepUntil(() => Game1.gameStarted, 60, "level 1");
                Assert.Equal(1, Level.levelNumber);
            }

            // the next game's ending reads the table the first one saved
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                PlayTheEnding(game);
                string[] saved = File.ReadAllLines(file);
                // One Guest row from each game.
                Assert.Equal(2, saved.Count(line => line.StartsWith("Guest,")));
                Assert.Contains("Guest," + score, saved);
            }
        }

        [Fact]
        public void TheShoulderAndTriggerCheatGoesToTheFinalLevelOnlyWhenTheGameIsPaidFor()
        {
            using (GameDriver game = new GameDriver())
            {
                Buttons[] cheat = { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger };

                // In trial mode on level 1 the cheat does nothing.
                game.PressPad(cheat);
                Assert.False(Game1.inComic);
                Assert.Equal(1, Level.levelNumber);

                // the menu as a finished game leaves it: the ending's level 0, which Reset turns into 1
                Level.levelFinished = true;
                Level.levelNumber = 0;
                Guide.SimulateTrialMode = false;
                game.PressPad(cheat);
                Assert.True(Game1.inComic);
                // Comic 7 comes before level 6.
                Assert.Equal(7, Comic.ComicNumber);
                game.Press(Keys.S);
                game.StepUntil(() => Game1.gameStarted, 60, "level 6");
                Assert.Equal(6, Level.levelNumber);
            }
        }
    }
}

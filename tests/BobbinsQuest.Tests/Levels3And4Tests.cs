/*
 * Drives the game frame by frame through levels three and four and checks the trial stop, the
 * enemies, the coconut and maze mini-games and both bosses. Each test builds its own GameDriver,
 * starts a level and then presses or holds keys or pad buttons. It reads state through
 * GameDriver.Field, the static Get and Set helpers, reflection on private fields, and the static
 * Game1 and Level flags. HoldUntil and AttackUntil repeat input until a condition holds. If the
 * frame budget runs out first, they throw an XunitException naming the goal, so a stuck run fails
 * with a reason. Every test except the trial one switches Guide's simulated trial mode off before
 * starting its level.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

using static BobbinsQuest.Tests.GameDriver;

namespace BobbinsQuest.Tests
{
    public class Levels3And4Tests
    {
        /// <summary>
        /// Covers public and non-public instance members, so GetField can reach private fields such
        /// as the framework Game's _shouldExit and the maze's pos.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static bool Exiting(GameDriver game)
        {
            // Reads the private _shouldExit field declared on the framework's Game type, not on
            // the game's own class. The tests treat it as the sign that an input asked the game to
            // close.
            return (bool)typeof(Game).GetField("_shouldExit", Any).GetValue(game.Game);
        }

        static Player Bobbin(GameDriver game)
        {
            return game.Field<Player>("player");
        }

        static Color Pixel(GameDriver game, int x, int y)
        {
            // Copies the whole 800 by 600 back buffer, which is stored row by row. Pixel (540,
            // 190) is therefore element 190 * 800 + 540 = 152540.
            Color[] screen = new Color[800 * 600];
            game.Game.GraphicsDevice.GetBackBufferData(screen);
            return screen[y * 800 + x];
        }

        /// <summary>Holds a key until the condition holds; fails after the given number of frames.</summary>
        static void HoldUntil(GameDriver game, Keys key, Func<bool> done, int maxFrames, string what)
        {
            // The condition is checked before every one-frame hold, so the key is released as soon
            // as it holds. The check after the loop tells success apart from running out of
            // frames.
            for (int i = 0; i < maxFrames && !done(); i++)
                game.Hold(key, 1);
            if (!done())
                throw new Xunit.Sdk.XunitException("never reached: " + what);
        }

        /// <summary>Presses A until the condition holds (the attack lasts 300 ms, so every 20 frames).</summary>
        static void AttackUntil(GameDriver game, Func<bool> done, int maxFrames, string what)
        {
            // The counter rises by 20 per swing, for one Press and up to 18 plain Steps. The inner
            // loop also watches the condition, so a kill in mid-swing ends the wait at once.
            for (int i = 0; i < maxFrames && !done(); i += 20)
            {
                game.Press(Keys.A);
                for (int j = 0; j < 18 && !done(); j++)
                    game.Step();
            }
            if (!done())
                throw new Xunit.Sdk.XunitException("never reached: " + what);
        }

        [Fact]
        public void LevelThreeStopsAtTheTrialAndItsBoxOnlyEndsTheGame()
        {
            // The using block disposes the driver even when an assertion throws partway through.
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(3);
                Assert.False(Game1.GamePaused);

                // the first marketplace call fails: the game pauses behind the ordinary pause box
                game.Step();
                // The first Step after the level starts is enough to hit the marketplace failure
                // and pause.
                Assert.True(Game1.GamePaused);
                // noSignIn is still false after the first failure; only the second try sets it.
                Assert.False(game.Field<bool>("noSignIn"));
                // The ordinary pause box leaves (540, 190) without the dark grey that the wider
                // trial box paints there.
                Assert.NotEqual(Color.DarkGray, Pixel(game, 540, 190));

                // Enter resumes; the second try fails too and the game stops with "Trial Ended"
                game.Press(Keys.Enter);
                Assert.True(game.Field<bool>("noSignIn"));
                // Allows only two frames for the second failure to pause the game again.
                game.StepUntil(() => Game1.GamePaused, 2, "the trial box");
                // One more Step draws the trial box into the back buffer before the pixel is read.
                game.Step();
                Assert.Equal(Color.DarkGray, Pixel(game, 540, 190)); // the box is wider than the pause box

                // nothing gets past it: not resume, not the menu, not the player's keys
                foreach (Keys key in new[] { Keys.Enter, Keys.Escape, Keys.M, Keys.Q, Keys.Right, Keys.R, Keys.Home })
                    game.Press(key);
                // After every listed key and menu key, the game is still paused and started on
                // level 3. Bobbin is still at his starting x of 200, and no exit was requested.
                Assert.True(Game1.GamePaused && Game1.gameStarted);
                Assert.Equal(3, Level.levelNumber);
                Assert.Equal(200, Bobbin(game).absPosition.X);
                Assert.False(Exiting(game));

                // B on the pad ends the game
                game.PressPad(Buttons.B);
                // Only the pad's B button gets past the trial box, and it requests the exit.
                Assert.True(Exiting(game));
            }
        }

        [Fact]
        public void LevelThreePlaysThroughTheCoconutTheMangoTheCoconutGameAndThePineappleBoss()
        {
            using (GameDriver game = new GameDriver())
            {
                // Trial simulation is off, so the marketplace stop does not interrupt the run
                // through the level.
                Guide.SimulateTrialMode = false;
                game.StartLevel(3);
                Player bobbin = Bobbin(game);
                // Single throws unless exactly one enemy has the type, so these lines also check
                // that the level places one coconut and one mango.
                NewEnemy coconut = Level.enemyList.Single(e => e.type == 3);
                NewEnemy mango = Level.enemyList.Single(e => e.type == 4);

                // past the coconut it follows Bobbin; hitting it drops a coconut, eating it starts the mini-game
                HoldUntil(game, Keys.Right, () => bobbin.absPosition.X > coconut.pos.X + 10, 400, "past the coconut");
                AttackUntil(game, () => !Level.enemyList.Contains(coconut), 240, "the coconut killed");
                // The coconut leaves the enemy list outright instead of lingering in its dying
                // state.
                Assert.False(coconut.isDying);
                // The one item in the list is the coconut that the kill dropped.
                Assert.Single(Level.itemList);
                game.Step(30);
                game.Press(Keys.Up);
                // Pressing Up to eat the coconut must start the mini-game within 30 frames.
                game.StepUntil(() => Game1.inMiniGame, 30, "the coconut game");

                // The mini-game takes input only after its transition finishes, so the pause check
                // waits for it.
                game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the transition");
                CoconutMiniGame mini = game.Field<CoconutMiniGame>("minigame3");
                game.Press(Keys.Escape); // Escape pauses while Bobbin holds the coconut too
                Assert.True(Game1.GamePaused);
                game.Press(Keys.Enter);
                game.Press(Keys.A); // pass the coconut round the minions
                // Up to 1200 frames for the coconut to go round and explode. showScore marks the
                // mini-game's score screen.
                game.StepUntil(() => Get<bool>(mini, "showScore"), 1200, "the explosion");
                // A on the score screen returns to the level.
                game.Press(Keys.A);
                Assert.True(Game1.gameStarted && !Game1.inMiniGame);

                // the mango walks up; five hits kill it
                HoldUntil(game, Keys.Right, () => mango.pos.X - bobbin.absPosition.X < 80, 600, "at the mango");
                AttackUntil(game, () => !Level.enemyList.Contains(mango), 600, "the mango killed");

                // the pineapple boss takes three hits, falls and Bobbin eats his fill
                PineappleBoss boss = game.Field<PineappleBoss>("pineappleBoss");
                HoldUntil(game, Keys.Right, () => bobbin.absPosition.X > 8760, 1400, "at the boss");
                // AttackCount counts the boss's remaining hits. Each pass is one frame. Bobbin
                // backs left whenever he is beyond x 8900 and otherwise swings. The loop itself
                // never fails; the level-finished wait after it does.
                for (int i = 0; i < 600 && Get<int>(boss, "AttackCount") > 0; i++)
                {
                    if (bobbin.absPosition.X > 8900)
                        game.Hold(Keys.Left, 1);
                    else
                        game.Press(Keys.A);
                }
                game.StepUntil(() => Level.levelFinished, 300, "level 3 completed");
                // The boss is dead, and Bobbin has grown fat and survived.
                Assert.True(boss.isDead && bobbin.isFat && !bobbin.isDead);

                // A on the finished level moves on to story comic 4.
                game.Press(Keys.A);
                Assert.True(Game1.inComic);
                Assert.Equal(4, Comic.ComicNumber);
            }
        }
            /// <summary>Ends the running maze the way its player does: at the exit, then A.</summary>
        static void FinishMaze(GameDriver game)
        {
            // The maze has to finish its transition before its position can be set.
            game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the maze");
            MazeMiniGame maze = game.Field<MazeMiniGame>("minigame4");
            // the maze's trees are random: start beside the exit
            typeof(MazeMiniGame).GetField("pos", Any).SetValue(maze, new Point(1980, 400));
            game.Hold(Keys.Right, 3);
            // The maze shows its score screen and records a win.
            Assert.True(Get<bool>(maze, "showScore") && Get<bool>(maze, "PlayerWin"));
            game.Press(Keys.A);
            Assert.True(Game1.gameStarted && !Game1.inMiniGame);
        }

        [Fact]
        public void LevelFourPlaysThroughTheThreeMazesToTheMelonBoss()
        {
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                game.StartLevel(4);
                Player bobbin = Bobbin(game);
                // backAt holds the x where Bobbin is put back after each maze. Each marker must
                // trigger while he is still left of it.
                int[] backAt = { 10950, 13145, 15415 };
                for (int i = 0; i < 3; i++)
                {
                    HoldUntil(game, Keys.Right, () => Game1.inMiniGame, 2200, "marker " + (i + 1));
                    Assert.True(bobbin.absPosition.X < backAt[i]);
                    FinishMaze(game);
                    // After each won maze, Bobbin is exactly at the return x, standing at y 520.
                    Assert.Equal(backAt[i], bobbin.absPosition.X);
                    Assert.Equal(520, bobbin.absPosition.Y);
                    // MiniGameCount reads 2 after the first maze, 3 after the second and 4 after
                    // the third.
                    Assert.Equal(i + 2, Level.MiniGameCount);
                }
                // The score total after three won mazes.
                Assert.Equal(3000, Level.CurrentScore);
                // All three maze markers are used up.
                Assert.Empty(Level.itemList);

                // the melon spits seeds and takes six hits
                MelonBoss boss = game.Field<MelonBoss>("melonBoss");
                HoldUntil(game, Keys.Right, () => bobbin.absPosition.X > 17455, 600, "at the melon");
                // Each swing keeps going until the melon is dead, with a budget of 900 frames.
                AttackUntil(game, () => boss.isDead, 900, "the melon dead");
                Assert.True(Level.levelFinished && bobbin.isFat && !bobbin.isDead);
                // HP below the maximum shows that the melon's seeds or touch hurt Bobbin on the
                // way.
                Assert.True(bobbin.CurrentHp < bobbin.MaxHp);

                game.Press(Keys.A);
                Assert.True(Game1.inComic);
                Assert.Equal(5, Comic.ComicNumber);
            }
        }

        [Fact]
        public void AGrapeCatchesBobbinWhenItSeesHimCloseAndSeesRoundItsHeadingZero()
        {
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                game.StartLevel(4);
                // Teleport places Bobbin at x 10300, so only a short walk reaches the first maze
                // marker.
                Teleport(Bobbin(game), 10300);
                HoldUntil(game, Keys.Right, () => Game1.inMiniGame, 200, "marker 1");
                game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the maze");
                MazeMiniGame maze = game.Field<MazeMiniGame>("minigame4");
                var grapes = Get<System.Collections.Generic.List<GrapeArmy>>(maze, "grapeList");
                // Keeps only the first grape, so no other grape can catch Bobbin during the
                // checks.
                grapes.RemoveRange(1, grapes.Count - 1);
                // Puts Bobbin at (1000, 1000) in the maze.
                Set(maze, "pos", new Point(1000, 1000));

                // heading just above east, Bobbin just below it
                grapes[0].grapePos = new Point(940, 997);
                grapes[0].grapeHeading = 0.05f;
                Assert.True(maze.InViewCone(grapes[0]));

                // heading at him and in reach: caught
                grapes[0].grapePos = new Point(940, 1000);
                // Now the grape is 60 px away on his row, heading straight at him.
                grapes[0].grapeHeading = 0;
                game.Step();
                Assert.True(Get<bool>(maze, "showScore"));
                // One frame is enough: the score screen shows a loss, not a win.
                Assert.False(Get<bool>(maze, "PlayerWin"));
            }
        }

        [Fact]
        public void AfterBobbinDiesAtTheMelonTheRestartedMelonSpitsAndHurtsAtOnce()
        {
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                game.StartLevel(4);
                Player bobbin = Bobbin(game);
                MelonBoss boss = game.Field<MelonBoss>("melonBoss");
                // Clears the items so Bobbin does not meet a maze marker on his way to the melon.
                Level.itemList.Clear();   // the maze markers on the way
                Teleport(bobbin, 17455);
                var seeds = Get<System.Collections.Generic.List<MelonSeedShot>>(boss, "seedList");
                // Waits for Bobbin to die with seeds still in the air, so the restart has old
                // seeds to remove.
                game.StepUntil(() => bobbin.isDead && seeds.Count > 0, 1200, "Bobbin dead at the melon");
                // A non-zero seedAnim shows the melon was in the middle of a volley when Bobbin
                // died.
                Assert.NotEqual(0, Get<int>(boss, "seedAnim"));
                game.Press(Keys.Enter);
                // seeds is the list object read before the restart. It must be emptied in place
                // for this to pass, and new seeds must be added to the same object for the final
                // wait to see them.
                Assert.Empty(seeds); // none of the old seeds fly on

                Level.itemList.Clear();
                Teleport(bobbin, 17455);
                // Sixty frames after the teleport, touching the melon has already cost HP, before
                // it fires a volley.
                game.Step(60); // touching it hurts before its first volley
                Assert.True(bobbin.CurrentHp < bobbin.MaxHp);
                // A new seed within 100 px left of the melon's x is one just spat from its mouth.
                game.StepUntil(() => seeds.Exists(s => boss.pos.X - s.pos.X < 100), 60, "a new seed at its mouth");
            }
        }

        [Fact]
        public void SeedRainHurtsBobbinOnlyWhenItHitsHimAndStopsPastTheMelonArena()
        {
            using (GameDriver game = new GameDriver())
            {
                Guide.SimulateTrialMode = false;
                game.StartLevel(4);
                Player bobbin = Bobbin(game);
                // Only the private seed list is needed, so the seed rain is held as an object.
                object rain = game.Field<SeedRain>("seedRain");
                var seeds = Get<System.Collections.Generic.List<MelonSeed>>(rain, "seedList");
                game.Step(200); // the first shower falls on the other segments and bursts on the ground
                Assert.Equal(bobbin.MaxHp, bobbin.CurrentHp);
                // Every seed from the first shower has stopped above y 530 instead of reaching
                // Bobbin.
                Assert.All(seeds, s => Assert.True(s.pos.Y < 530));

                seeds.Clear();
                // A lone seed placed 3 px right of Bobbin and 50 px above him hits him in the next
                // frame.
                MelonSeed hit = new MelonSeed(bobbin.absPosition.X + 3, bobbin.absPosition.Y - 50);
                seeds.Add(hit);
                game.Step();
                Assert.True(hit.isExploding);
                // The expected loss is 10 plus 5 times Normal's numeric value in GameDifficulty,
                // plus one more point.
                Assert.Equal(bobbin.MaxHp - (10 + 5 * (int)GameDifficulty.Normal) - 1, bobbin.CurrentHp);

                // past x 16200 no new shower starts
                bobbin.absPosition.X = 16300;
                game.Step(250);
                // After 250 frames, no seed is high up (y below 300), which would mean a shower
                // had just begun.
                Assert.DoesNotContain(seeds, s => s.pos.Y < 300);
            }
        }
    }
}

/*
 * Checks the pause menu's keys, going back to the title menu and quitting from level 1, a restart
 * while the orange boss's landing shake is running, and game over followed by a restart. Each test
 * drives a fresh GameDriver and checks the static Game1, Level, Comic and FruitEffects state after
 * each input.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BobbinsQuest.Tests
{
    public class PauseAndGameOverTests
    {
        [Fact]
        public void EscapePausesEnterResumesMGoesToTheMenuAndQQuits()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player player = game.Field<Player>("player");

                game.Press(Keys.Escape);
                Assert.True(Game1.GamePaused);
                int x = player.absPosition.X;
                // While paused, twenty frames of Right leave Bobbin's x unchanged.
                game.Hold(Keys.Right, 20);
                Assert.Equal(x, player.absPosition.X);

                game.Press(Keys.Enter);
                Assert.False(Game1.GamePaused);
                game.Hold(Keys.Right, 20);
                Assert.True(player.absPosition.X > x);

                game.Press(Keys.Escape);
                game.Press(Keys.M);
                // M from the pause box leaves for the title menu and resets the level and comic
                // numbers to 1.
                Assert.False(Game1.GamePaused || Game1.gameStarted);
                Assert.Equal(1, Level.levelNumber);
                Assert.Equal(1, Comic.ComicNumber);

                // the menu starts the story again
                game.Press(Keys.Enter);
                Assert.True(Game1.inComic);
                game.Press(Keys.S);
                // S in the comic leads back to level 1 within 60 frames.
                game.StepUntil(() => Game1.gameStarted, 60, "level 1 again");
                game.Step(5);

                game.Press(Keys.Escape);
                game.Press(Keys.Q);
                // Q from the pause box sets exitGame.
                Assert.True(Game1.exitGame);
            }
        }

        [Fact]
        public void LeavingForTheMenuAsTheOrangeBossLandsStopsTheShakeAndItsNextLeapLands()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player bobbin = game.Field<Player>("player");
                // Clears the items so Bobbin meets no mini-game marker after the teleport to x
                // 9200.
                Level.itemList.Clear();   // the mini-game markers on the way
                GameDriver.Teleport(bobbin, 9200);
                int frames = 0;
                // frames counts how often the condition was checked before frameShake reached 4,
                // the shake from the boss's landing. The restarted boss gets that many frames plus
                // 60 for its next landing.
                game.StepUntil(() => { frames++; return FruitEffects.frameShake == 4; }, 1500, "its leap lands");

                game.Press(Keys.Escape);
                game.Press(Keys.M);
                game.Press(Keys.Enter);
                game.Press(Keys.S);
                game.StepUntil(() => Game1.gameStarted, 60, "level 1 again");
                game.Step(3);
                // Leaving and restarting puts the shake back to 0, even though it was running when
                // the test left.
                Assert.Equal(0, FruitEffects.frameShake);

                // the new boss takes the same two dashes and leap
                Level.itemList.Clear();
                GameDriver.Teleport(bobbin, 9200);
                game.StepUntil(() => FruitEffects.frameShake != 0, frames + 60, "its next leap lands");
            }
        }

        [Fact]
        public void WhenBobbinDiesGameOverShowsAndEnterRestartsTheLevel()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player player = game.Field<Player>("player");

                // keep walking into the first orange and let it bite
                for (int frame = 0; frame < 4000 && !player.isDead; frame++)
                {
                    int toOrange = Level.monsterList[0].absPosition.X - player.absPosition.X;
                    if (Math.Abs(toOrange) > 4)
                        game.Hold(toOrange > 0 ? Keys.Right : Keys.Left, 1);
                    else
                        game.Step();
                }
                Assert.True(player.isDead);
                // Game over does not count as a pause.
                Assert.False(Game1.GamePaused);

                game.Press(Keys.Enter);
                game.Step(2);
                Assert.False(player.isDead);
                Assert.Equal(200, player.absPosition.X);
                // Enter after game over restarts level 1 with Bobbin at x 200 and his HP full.
                Assert.Equal(player.MaxHp, player.CurrentHp);
                Assert.Equal(1, Level.levelNumber);
                Assert.True(Game1.gameStarted);
            }
        }
    }
}

/*
 * Drives levels five and six through the cliff and defend mini-games, the dragon and the bridge
 * tanks, and checks the cliff's fatal second fall. StartLevel creates a driver with trial
 * simulation off and presses any title-menu keys before the level starts. Each test owns the
 * returned driver and disposes it with using. Walk holds a direction by writing straight into
 * Keyboard's private static _keys list, adds A for one frame in every 20, and clears the list in a
 * finally block so no key stays held after a failure. Swing and ClimbCliff use the driver's own
 * Press, Step and Hold.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

using static BobbinsQuest.Tests.GameDriver;

namespace BobbinsQuest.Tests
{
    public class Levels5And6Tests
    {
        static List<Keys> Down
        {
            // Returns the live private _keys list of the Keyboard type. Adding a key to it keeps
            // that key held across frames without going through the driver.
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// The menu keys act on the title menu's difficulty choice. Up moves one step from Normal
        /// to Easy, as the menu tests show.
        /// </summary>
        static GameDriver StartLevel(int n, params Keys[] menuKeys)
        {
            GameDriver game = new GameDriver();
            Guide.SimulateTrialMode = false;
            foreach (Keys key in menuKeys)
                game.Press(key);
            game.StartLevel(n);
            return game;
        }

        static Player Bobbin(GameDriver game) { return game.Field<Player>("player"); }

        /// <summary>Holds Left or Right, swinging (A) every 20 frames, until done or maxFrames.</summary>
        static void Walk(GameDriver game, Keys direction, Func<bool> done, int maxFrames, string what)
        {
            // The direction is added once and stays held for the whole walk.
            Down.Add(direction);
            try
            {
                for (int i = 0; i < maxFrames && !done(); i++)
                {
                    // A is added on frames 0, 20, 40 and so on, and removed after that step, so
                    // each swing is a one-frame press.
                    if (i % 20 == 0) Down.Add(Keys.A);
                    game.Step();
                    Down.Remove(Keys.A);
                }
            }
            finally { Down.Clear(); }
            if (!done())
                throw new Xunit.Sdk.XunitException("never reached: " + what);
        }

        /// <summary>Swings (A) every 20 frames where Bobbin stands.</summary>
        static void Swing(GameDriver game, Func<bool> done, int maxFrames, string what)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                // On swing frames the Press takes the place of the plain Step.
                if (i % 20 == 0) game.Press(Keys.A); else game.Step();
            }
            if (!done())
                throw new Xunit.Sdk.XunitException("never reached: " + what);
        }

        /// <summary>Climbs the cliff mini-game: away from the snowballs (x 400), then a jump per ledge.</summary>
        static object ClimbCliff(GameDriver game)
        {
            game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the cliff mini-game");
            object cliff = game.Field<object>("minigame5");
            // Seventy frames of Left move Bobbin away from the snowballs near x 400 before he
            // starts climbing.
            game.Hold(Keys.Left, 70);
            // Up to 20 jumps with S, 14 frames apart, stopping as soon as the score screen shows
            // he reached the top.
            for (int j = 0; j < 20 && !Get<bool>(cliff, "showScore"); j++)
            {
                game.Press(Keys.S);
                game.Step(14);
            }
            Assert.True(Get<bool>(cliff, "showScore"), "reached the top");
            return cliff;
        }

        [Fact]
        public void LevelFivePlaysThroughTheCliffToTheDragonAndEndsWhenTheMotherVineFallsAndTheDragonFliesFree()
        {
            using (GameDriver game = StartLevel(5))
            {
                Player bobbin = Bobbin(game);
                Walk(game, Keys.Right, () => Game1.inMiniGame, 1000, "the gap");
                // The gap catches Bobbin and starts the cliff game somewhere between x 2961 and
                // 3379.
                Assert.InRange(bobbin.absPosition.X, 2961, 3379);

                ClimbCliff(game);
                game.Press(Keys.A);
                Assert.True(Game1.gameStarted && !Game1.inMiniGame);
                // After the cliff, Bobbin is put back at x 3310, past the gap.
                Assert.Equal(3310, bobbin.absPosition.X);

                Walk(game, Keys.Right, () => bobbin.absPosition.X >= 8590, 1200, "the dragon");
                Assert.Equal(0, DragonBoss.GetDragonState()); // held down by the mother vine
                NewEnemy mother = Level.enemyList.Find(e => e.type == 12);
                // Swings until the mother vine's hp drops below 3, with a budget of 100 frames.
                Swing(game, () => Get<int>(mother, "hp") < 3, 100, "a blow on the mother vine");
                Assert.Equal(2, Get<int>(mother, "hp")); // a blow takes one of its three hit points
                Swing(game, () => Level.levelFinished, 300, "level 5 completed");

                // Dragon state 1, with the mother vine down and gone from the enemy list, ends the
                // level.
                Assert.Equal(1, DragonBoss.GetDragonState());
                Assert.True(NewEnemy.MotherVineDown);
                Assert.DoesNotContain(Level.enemyList, e => e.type == 12);
                Assert.False(bobbin.isDead);

                // Waits 30 frames before A leaves for comic 6.
                game.Step(30);
                game.Press(Keys.A); // on to the story comics
                Assert.True(Game1.inComic);
                Assert.Equal(6, Comic.ComicNumber);
            }
        }

        [Fact]
        public void LevelSixPlaysThroughTheFriendsTheDefendMiniGameAndHoldsTheLineToTheEnd()
        {
            using (GameDriver game = StartLevel(6, Keys.Up)) // easy: 60 seconds to hold
            {
                Player bobbin = Bobbin(game);
                game.Step(200);
                // Within 200 frames, the friend generator's private friends list has entries.
                Assert.NotEmpty(Get<System.Collections.IList>(game.Field<object>("friendGen"), "friends"));

                Walk(game, Keys.Right, () => Game1.inMiniGame, 1500, "the defend marker");
                // The defend marker starts the mini-game with Bobbin between x 5600 and 5610.
                Assert.InRange(bobbin.absPosition.X, 5600, 5610);
                game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the defend mini-game");
                // Swings through the defend mini-game until it hands back to the level, with up to
                // 3000 frames.
                Swing(game, () => !Game1.inMiniGame, 3000, "the defend mini-game's end");

                Walk(game, Keys.Right, () => game.Field<bool>("Level6EventDone"), 400, "the bridge");
                // The first tank appears at exactly TotalLevelWidth minus 800.
                Assert.Contains(Level.enemyList, e => e.type == 13 && e.pos.X == Level.TotalLevelWidth - 800);

                // back off towards the start and hold there until the time is up
                Walk(game, Keys.Left, () => bobbin.absPosition.X <= 1000, 1500, "the rear");
                // Stops at whichever comes first, a finished level or a failed event, so the
                // assertions below can tell the two apart.
                Swing(game, () => Level.levelFinished || Game1.EndEventFail, 4000, "the end of the event");

                // On failure, the message lists the fail flag, Bobbin's state, the event's
                // CurrentTime and every enemy's type and position.
                Assert.True(Level.levelFinished, "fail " + Game1.EndEventFail + " dead " + bobbin.isDead + " hp " + bobbin.CurrentHp + " at " + bobbin.absPosition + " left " + Get<int>(game.Field<object>("level6event"), "CurrentTime") + " " + string.Join("|", Level.enemyList.ConvertAll(e => e.type + "@" + e.pos)));
                Assert.False(Game1.EndEventFail);
                // The seedMort animation frame lies between 1 and 70 once the event ends.
                Assert.InRange(Get<int>(game.Field<object>("seedMort"), "anim"), 1, 70); // a frame every 48 ms of its last 3 s
                Assert.False(bobbin.isDead);
            }
        }

        [Fact]
        public void TheCliffGameComesOnceASecondFallIntoTheGapIsFatal()
        {
            using (GameDriver game = StartLevel(5))
            {
                Player bobbin = Bobbin(game);
                // Teleport drops Bobbin at x 3100, over the gap, for his first fall.
                Teleport(bobbin, 3100);
                game.StepUntil(() => Game1.inMiniGame, 100, "the fall into the cliff game");
                ClimbCliff(game);
                game.Press(Keys.A);
                game.Step(10);
                // Ten frames after leaving the cliff game, Bobbin stands at x 3310 and is not
                // falling.
                Assert.Equal(3310, bobbin.absPosition.X);
                Assert.False(bobbin.isFalling || bobbin.isDead);

                game.Hold(Keys.Left, 10);
                // Walking left takes Bobbin back into the gap. This time he dies, and no mini-game
                // starts.
                game.StepUntil(() => bobbin.isDead, 200, "the second fall");
                Assert.False(Game1.inMiniGame);
            }
        }

        [Fact]
        public void ATankAtTheBridgeEndsLevelSixInGameOverAndEnterRestartsTheLevel()
        {
            using (GameDriver game = StartLevel(6))
            {
                Player bobbin = Bobbin(game);
                // Clears the defend marker so the teleport does not start that mini-game.
                Level.itemList.Clear(); // the defend marker on the way
                // x 7100 is far enough along to trigger the bridge event.
                Teleport(bobbin, 7100);
                game.StepUntil(() => Level.enemyList.Exists(e => e.type == 13), 400, "the first tank");
                Assert.True(game.Field<bool>("Level6EventDone"));

                game.Step(60);
                // Sixty frames after the first tank appears, the event has not failed yet.
                Assert.False(Game1.EndEventFail);

                // a seed at its hatch takes two of its three hit points and is gone
                NewEnemy tank = Level.enemyList.Find(e => e.type == 13);
                Teleport(bobbin, tank.pos.X - 400);
                // D launches a seed. It is then moved straight to the tank's hatch, 90 px left of
                // the tank and 165 px above it.
                game.Press(Keys.D);
                bobbin.seedPos = new Point(tank.pos.X - 90, tank.pos.Y - 165);
                game.Step(3);
                // Within three frames, the seed takes two of the tank's three hit points and stops
                // flying.
                Assert.Equal(1, Get<int>(tank, "hp"));
                Assert.False(bobbin.seedInFlight);

                tank.pos.X = 500; // the tank has driven up to the bridge
                game.Step();
                // A tank at x 500 has reached the bridge, and the event fails in that frame.
                Assert.True(Game1.EndEventFail);
                int x = bobbin.absPosition.X;
                game.Hold(Keys.Right, 10);
                // After the failure, holding Right for ten frames leaves Bobbin where he was.
                Assert.Equal(x, bobbin.absPosition.X);
                Assert.False(Level.levelFinished);

                game.Press(Keys.Enter);
                game.Step();
                // Enter restarts level 6 with the event flags reset and Bobbin back at x 200.
                Assert.False(Game1.EndEventFail || game.Field<bool>("Level6EventDone"));
                Assert.Equal(200, bobbin.absPosition.X);
                Assert.Equal(6, Level.levelNumber);
            }
        }
    }
}

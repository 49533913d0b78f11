/*
 * Drives Game1 through GameDriver frame by frame, 16 ms of simulated time per frame, pressing keys
 * and reading or setting the game's private fields by reflection. The tests cover the first comic,
 * play on levels one and two (walking, jumping, fighting, eating, saving minions), both
 * mini-games, both bosses, level file loading and ground lookup, apple movement and levelling up.
 * Each test makes its own GameDriver in a using block, and that constructor resets the static
 * state of Game1, Level and Comic. StartLevel passes through the level's comic before play begins,
 * as the game itself does.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

using static BobbinsQuest.Tests.GameDriver;

namespace BobbinsQuest.Tests
{
    public class Levels1And2Tests
    {
        /// <summary>Always draws the highest number it may.</summary>
        class Highest : Random
        {
            /// <summary>
            /// Only the two-argument overload is replaced. It returns the top of the half-open
            /// range, so Next(0, 10) gives 9. Math.Max keeps an empty range such as Next(5, 5) at 5
            /// rather than 4.
            /// </summary>
            public override int Next(int minValue, int maxValue) { return Math.Max(minValue, maxValue - 1); }
        }

        static T ComicField<T>(string name)
        {
            // GetField returns null for a wrong name, which then throws here. A field whose type
            // does not match T fails at the cast.
            return (T)typeof(Comic).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void TheFirstComicShowsItsBubblesScrollsAndSkipsWithSIntoLevelOne()
        {
            using (GameDriver game = new GameDriver())
            {
                // Enter on the title menu opens the first comic with its two dialogue bubbles
                // already queued.
                game.Press(Keys.Enter);
                Assert.True(Game1.inComic);
                Assert.Equal(2, Comic.DialogQueue.Count);

                // ComicScript1: bubble 1 from 500 ms, bubble 2 from 2500 ms, scrolling after 4000 ms
                game.Step(60);
                // About 960 ms have passed, well short of the 4000 ms when scrolling begins, so
                // the comic has not moved yet.
                Assert.Equal(0, ComicField<int>("yMarker"));
                // 280 frames in all come to about 4480 ms, so scrolling has started but has not
                // yet reached its upper bound.
                game.Step(220);
                Assert.InRange(ComicField<int>("yMarker"), 1, 333);
                Assert.Equal(2, Comic.DialogQueue.Count);
                Assert.False(Game1.gameStarted);

                game.Press(Keys.S);
                // S clears the bubbles at once, and the level itself comes up within the next
                // three frames.
                Assert.Empty(Comic.DialogQueue);   // LOADING is drawn, then the level loads
                game.StepUntil(() => Game1.gameStarted, 3, "level 1");
                Assert.False(Game1.inComic);
                Assert.Equal(1, Level.levelNumber);
                Assert.Equal(12, Level.LevelSegments);
            }
        }

        [Fact]
        public void LevelOneWalkJumpFightEatSaveAMinionAndPlayTheRtsMiniGame()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player bobbin = game.Field<Player>("player");
                game.Step(10);
                // Ten frames are enough for the drop from the start position to settle on the
                // floor row.
                Assert.Equal(520, bobbin.absPosition.Y);   // fell onto the floor of Solid00

                // S is the jump key here. Four frames later Bobbin is above row 500, and the test
                // then waits for him to come back down.
                game.Press(Keys.S);
                game.Step(4);
                Assert.True(bobbin.absPosition.Y < 500);
                game.StepUntil(() => bobbin.absPosition.Y == 520, 60, "landing");

                // Holding right carries Bobbin over the apple, which joins him and is counted in
                // MinionsSaved.
                game.Hold(Keys.Right, 100);   // the apple at 700 joins
                Assert.InRange(bobbin.absPosition.X, 680, 720);
                Assert.Equal(1, Level.MinionsSaved);

                // spit a seed at the patrolling orange (800..1400)
                Enemy orange = Level.monsterList.Find(m => m.monsterType == 0);
                game.Press(Keys.D);
                // D spits one seed, so Bobbin must start with ten.
                Assert.Equal(9, bobbin.numOfSeeds);
                game.StepUntil(() => !Level.monsterList.Contains(orange), 120, "the orange dies");
                Assert.Equal(125, Level.CurrentScore);
                // The dropped slice is the newest item, at the orange's death position.
                Item slice = Level.itemList[Level.itemList.Count - 1];
                Point sliceAt = Get<Point>(slice, "loc");
                Assert.Equal(orange.absPosition, sliceAt);

                // walk to the slice, eat it: +1 xp, "+1xp" floats up
                game.Hold(Keys.Right, (sliceAt.X - bobbin.absPosition.X) / 5);
                int hp = bobbin.CurrentHp;
                game.Press(Keys.Up);
                game.StepUntil(() => slice.isEaten, 20, "the slice is eaten");
                Assert.Equal(1, bobbin.xp);
                Assert.DoesNotContain(slice, Level.itemList);

                // Up to the attack, the test waits 20 frames so the chewing ends before A is
                // pressed.
                game.Step(20);   // done chewing
                game.Press(Keys.A);
                Assert.True(bobbin.isAttacking);

                // the HUD shows what the player has
                PlayerUI hud = game.Field<PlayerUI>("fruitUI");
                Assert.Equal(bobbin.CurrentHp, Get<int>(hud, "hp"));
                Assert.Equal(1, Get<int>(hud, "XpBar"));
                Assert.Equal(125, Get<int>(hud, "score"));
                Assert.Equal(9, Get<int>(hud, "seeds"));
                // Moving the simulated clock an hour ahead checks that the level timer, counted in
                // seconds, carries on past 3600.
                game.total += TimeSpan.FromHours(1);   // the level's clock goes on past an hour
                game.Step();
                Assert.InRange(Level.totalRealTime - Level.startTime, 3600, 3660);

                // two effects that end together both go
                FruitEffects.ClearEffectQueue();
                FruitEffects.QueueEffect((int)Level.EffectType.Dust, 300, 500, 100);
                FruitEffects.QueueEffect((int)Level.EffectType.Dust, 300, 500, 100);
                // Both effects are queued with the same arguments, so they expire on the same
                // frame. Both must leave the list, not just one of them.
                game.StepUntil(() => FruitEffects.gameEffectList.Count < 2, 10, "the effects' end");
                Assert.Empty(FruitEffects.gameEffectList);

                // the marker at 2400 starts the RTS mini-game on Level01Mini01, zooming in a step every 48 ms
                game.StepUntil(() => { game.Hold(Keys.Right, 1); return Game1.inMiniGame; }, 400, "the marker");
                Assert.Equal(2, Level.MiniGameCount);
                game.Step(30);
                // 30 frames are 480 ms, or ten zoom steps of 48 ms. The range brackets 0.1.
                Assert.InRange(game.Field<float>("transPercent"), 0.08f, 0.12f);
                RTSminigame rts = game.Field<RTSminigame>("minigame");
                Assert.Equal(800, Get<Microsoft.Xna.Framework.Graphics.Texture2D>(rts, "battleGroundMap").Width);

                // the cannon has two shots: a third press fires nothing
                game.StepUntil(() => !Get<bool>(rts, "Instructing"), 500, "the instructions");
                game.Step(5);
                Assert.NotEqual(0, Get<int>(rts, "animEnemy"));
                // Of three presses, only the first two may put a projectile in flight. Each shot
                // must land before the next press.
                for (int shot = 0; shot < 3; shot++)
                {
                    game.Press(Keys.A);
                    Assert.Equal(shot < 2, Get<bool>(rts, "projectileInFlight"));
                    game.StepUntil(() => !Get<bool>(rts, "projectileInFlight"), 200, "the shot lands");
                }

                // two apples dead at once leave the field together
                var armies = Get<System.Collections.Generic.List<UnitData>>(rts, "armies");
                int count = armies.Count;
                // Both units are marked dead on the same frame, and the next update must remove
                // both of them.
                armies[0].isDead = armies[1].isDead = true;
                game.Step();
                Assert.Equal(count - 2, armies.Count);

                // a blow may fall on the last unit of a side
                Set(rts, "randomGenerator", new Highest());
                UnitData last = armies[armies.Count - 1];
                int lastHp = last.hp, hps = armies.Sum(a => a.hp);
                game.StepUntil(() => armies.Sum(a => a.hp) < hps, 600, "the first blow");
                Assert.Equal(lastHp - 1, last.hp);
                game.StepUntil(() => Get<bool>(rts, "showScore"), 2500, "the battle's end");
                // A on the score screen hands control back to the level.
                game.Press(Keys.A);
                Assert.True(Game1.gameStarted);
                Assert.False(Game1.inMiniGame);
            }
        }

        [Fact]
        public void TheOrangeBossDiesUnderAttacksItsJuiceFinishesLevelOneAndAGoesOnToComicTwoAndLevelTwo()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player bobbin = game.Field<Player>("player");
                OrangeBoss boss = game.Field<OrangeBoss>("orangeBoss");
                // Emptying the list keeps the markers on the way from starting a mini-game after
                // the teleport.
                Level.itemList.Clear();   // the mini-game markers on the way
                Teleport(bobbin, 9200);
                game.Step(5);
                Assert.True(game.Field<bool>("LockScreenScroll"));
                // Reaching the arena locks scrolling, with the screen set to its left edge.
                Assert.Equal(8800, bobbin.GetBgLoc());   // the arena is the last screen, 8800..9600

                // wait where its dashes end and keep attacking: an attacking Bobbin takes no dash and hurts an idle boss
                game.Hold(Keys.Right, 52);
                int frames = 0;
                // Each Press takes two frames, which caps the loop near 1500 frames. If Bobbin
                // dies the loop stops, and the failure shows at the assertion below.
                while (!boss.isDead && frames < 1500 && !bobbin.isDead)
                {
                    game.Press(Keys.A);
                    frames += 2;
                }
                Assert.True(boss.isDead);
                game.Step();
                Item juice = Level.itemList[Level.itemList.Count - 1];
                Assert.Equal(boss.pos, Get<Point>(juice, "loc"));
                // Killing the boss does not finish the level. Eating its drop does.
                Assert.False(Level.levelFinished);

                game.Step(20);
                game.Press(Keys.Up);
                game.StepUntil(() => juice.isEaten, 20, "the juice is eaten");
                Assert.True(bobbin.isFat);
                Assert.True(Level.levelFinished);
                Assert.Equal(256, bobbin.spriteSize);
                int minions = Level.MinionsSaved;

                // A on the finished level moves on to comic 2.
                game.Press(Keys.A);
                Assert.True(Game1.inComic);
                Assert.Equal(2, Comic.ComicNumber);
                game.Press(Keys.S);
                game.StepUntil(() => Game1.gameStarted, 3, "level 2");
                Assert.Equal(2, Level.levelNumber);
                Assert.Equal(16, Level.LevelSegments);
                Assert.False(Level.levelFinished);
                // Starting level two clears both the finished flag and the fat state from level
                // one.
                Assert.False(bobbin.isFat);
            }
        }

        [Fact]
        public void LevelTwoTheTrebuchetFlingsBobbinIntoTheFlyingMiniGameAndOn()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(2);
                Player bobbin = game.Field<Player>("player");
                // 175 frames of walking bring Bobbin to the spoon, and Up there launches him.
                game.Hold(Keys.Right, 175);   // to the trebuchet's spoon at 1076
                game.Press(Keys.Up);
                game.StepUntil(() => bobbin.absPosition.X > 1100, 30, "the fling");
                int flungFrom = bobbin.absPosition.Y;

                // the marker at 2400 is met in the air
                game.StepUntil(() => Game1.inMiniGame, 200, "the flying mini-game");
                // At the marker Bobbin is above the top of the screen, so the mini-game starts in
                // mid-air.
                Assert.True(bobbin.absPosition.Y < 0);
                FlyingMiniGame flight = game.Field<FlyingMiniGame>("minigame2");
                game.StepUntil(() => game.Field<bool>("transitioned"), 300, "the flight");
                var enemies = Get<System.Collections.Generic.List<FlyingObject>>(flight, "enemyList");
                Point at = Get<Point>(flight, "pos");

                // a copter already shot neither hurts Bobbin nor counts again
                enemies.Clear();
                // This copter is already dying and overlaps Bobbin's position while a seed sits on
                // it. Neither a fuel loss nor a second hit may follow.
                enemies.Add(new FlyingObject(at.X + 40, at.Y + 20, 0) { isDying = true, deathTime = Get<int>(flight, "CurrentTime") });
                int fuel = Get<int>(flight, "PlayerEnergy");
                Set(flight, "SeedInFlight", true);
                Set(flight, "SeedPos", at);
                game.Step();
                Assert.Equal(fuel, Get<int>(flight, "PlayerEnergy"));
                Assert.Equal(0, Get<int>(flight, "NumEnemiesHit"));

                // a seed that glances off a pineapple down onto a copter: the next seed flies level again
                enemies.Clear();
                // The pineapple is at 400,300 and the copter 30 px below it, with the seed placed
                // just left of the pineapple.
                enemies.Add(new FlyingObject(400, 300, 2));
                enemies.Add(new FlyingObject(400, 330, 0));
                Set(flight, "SeedInFlight", true);
                Set(flight, "SeedPos", new Point(390, 300));
                game.Step();
                Assert.False(Get<bool>(flight, "SeedInFlight"));
                Assert.Equal(1, Get<int>(flight, "NumEnemiesHit"));
                game.Press(Keys.D);
                // After the deflected seed, a newly spat seed must again fly level at 10 px per
                // frame.
                Assert.Equal(new Point(10, 0), Get<Point>(flight, "SeedVel"));

                // out of fuel just short of the town: Bobbin falls and loses
                Set(flight, "PlayerEnergy", 0);
                // With no fuel and one unit short of the town's distance, the flight ends in a
                // loss.
                Set(flight, "Progress", Get<int>(flight, "TotalDistance") - 1);
                game.StepUntil(() => Get<bool>(flight, "ShowScore"), 400, "the crash");
                Assert.False(Get<bool>(flight, "playerWins"));
                int score = Level.CurrentScore;
                game.Press(Keys.A);
                Assert.True(Game1.gameStarted);
                // Losing the flight costs 1000 points once A returns to the level.
                Assert.Equal(score - 1000, Level.CurrentScore);

                // the flight goes on and lands past 3737
                game.StepUntil(() => bobbin.absPosition.X > 3737 && bobbin.absPosition.Y == 520, 400, "the landing");
                Assert.False(bobbin.isDead);
            }
        }

        [Fact]
        public void TheBananaBossDiesUnderJumpAttacksItsSplitFinishesLevelTwoAndAGoesOnToComicThree()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(2);
                Player bobbin = game.Field<Player>("player");
                Boss boss = game.Field<Boss>("bananaBoss");
                // With the marker gone, the flying mini-game cannot interrupt the fight.
                Level.itemList.Clear();   // the mini-game marker on the way
                Teleport(bobbin, 11400);
                game.Step(2);

                int frames = 0;
                while (!boss.isDead && frames < 1500 && !bobbin.isDead)
                {
                    int dx = boss.pos.X - bobbin.absPosition.X;
                    // While the boss is more than 40 px to the right, Bobbin closes in 4 frames at
                    // a time. Otherwise he attacks, jumps and waits 40 frames, 44 frames in all.
                    if (dx > 40) { game.Hold(Keys.Right, 4); frames += 4; continue; }
                    game.Press(Keys.A);
                    game.Press(Keys.S);
                    game.Step(40);
                    frames += 44;
                }
                Assert.True(boss.isDead);
                game.Step();
                Item split = Level.itemList[Level.itemList.Count - 1];
                Assert.Equal(boss.pos, Get<Point>(split, "loc"));

                game.Step(20);
                game.Press(Keys.Up);
                game.StepUntil(() => split.isEaten, 20, "the split is eaten");
                Assert.True(bobbin.isFat);
                Assert.True(Level.levelFinished);

                game.Press(Keys.A);
                Assert.True(Game1.inComic);
                // A on the finished second level opens comic 3.
                Assert.Equal(3, Comic.ComicNumber);
            }
        }

        [Fact]
        public void LevelFilesFillTheUnitListsAndTheSolidMapsGiveAFloorAtRow520()
        {
            using (GameDriver game = new GameDriver())
            {
                Level.levelNumber = 1;
                // Initialize is called directly with no comic. It reads the files for whatever
                // levelNumber holds.
                Level.Initialize(game.Game.Content);
                // The width matches level one's 12 segments of 800 px.
                Assert.Equal(9600, Level.TotalLevelWidth);
                Assert.Equal(new[] { 0, 0, 0, 1, 1, 1 }, Level.monsterList.ConvertAll(m => m.monsterType).OrderBy(t => t));
                Assert.Equal(4, Level.armyList.Count);
                Assert.Equal(4, Level.TotalMinions);
                // Only the two RTS markers are placed; no other items start on level one.
                Assert.Equal(2, Level.itemList.Count);   // the two RTS markers
                Assert.Empty(Level.enemyList);

                // outside the ground: the first solid row + 1; inside: the top row; past the level: -1
                Assert.Equal(521, Level.FindGround(4000, 300));
                Assert.Equal(520, Level.FindGround(4000, 560));
                Assert.Equal(-1, Level.FindGround(9600, 300));
                // NewFindGround still finds the floor at the last column, 9599, while FindGround
                // at 9600 is already past the level.
                Assert.Equal(520, Level.NewFindGround(9599, 300));
                // Row 519 is open and row 520 is solid, which makes 520 the floor's top row.
                Assert.Equal(0, Level.SpotCheck(100, 519));
                Assert.Equal(1, Level.SpotCheck(100, 520));

                Level.levelNumber = 2;
                Level.Initialize(game.Game.Content);
                // The width matches level two's 16 segments of 800 px.
                Assert.Equal(12800, Level.TotalLevelWidth);
                Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, Level.monsterList.ConvertAll(m => m.monsterType).OrderBy(t => t));   // 3: pineapple plants
                Assert.Equal(4, Level.armyList.Count);
                Assert.Single(Level.itemList);   // the flying mini-game marker
                Assert.Equal(9, Level.midgroundMap.Length);
            }
        }

        [Fact]
        public void ApplesSideBySideDrawApartCatchUpFromEitherSideAndFleeOneWay()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player bobbin = game.Field<Player>("player");
                game.Step(10);
                Army first = Level.armyList[0], second = Level.armyList[1], far = Level.armyList[3];

                // the first of two apples side by side slows, the second speeds up
                Set(first, "absPos", new Point(400, 520));
                Set(second, "absPos", new Point(420, 520));
                Set(first, "speed", 3);
                Set(second, "speed", 3);
                game.Step();
                Assert.Equal(2, Get<int>(first, "speed"));
                Assert.Equal(4, Get<int>(second, "speed"));

                // one left far ahead of Bobbin hurries too
                Set(far, "absPos", new Point(bobbin.absPosition.X + 500, 520));
                Set(far, "speed", 3);
                game.Step();
                Assert.Equal(4, Get<int>(far, "speed"));

                // a frightened apple runs one way all its two seconds
                second.isChillin = false;
                Set(second, "rand", new Random(1));
                Set(second, "frameCount", 0);
                bobbin.DamagePlayer();
                game.Step();
                Assert.Equal(Army.State.fear, second.currentState);
                int away = Get<int>(second, "randomDirection");
                // 110 frames are about 1760 ms, inside the two seconds of fear, and the direction
                // may not change at any point in them.
                for (int i = 0; i < 110; i++)
                {
                    game.Step();
                    Assert.Equal(away, Get<int>(second, "randomDirection"));
                }
            }
        }

        [Fact]
        public void EatingTheTenthSliceLevelsBobbinUp()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartLevel(1);
                Player bobbin = game.Field<Player>("player");
                game.Step(10);
                bobbin.xp = 9;
                bobbin.CurrentHp = 150;
                // A type 1 item is placed 20 px ahead of Bobbin, at row 497.
                Level.itemList.Add(new Item(1, game.Field<Microsoft.Xna.Framework.Graphics.Texture2D>("itemTextures"), bobbin.absPosition.X + 20, 497));   // a banana chip
                game.Press(Keys.Up);
                game.Step(8);
                Assert.Equal(2, bobbin.PlayerLevel);
                // The tenth xp point raises the level and resets xp to zero, with nothing carried
                // over.
                Assert.Equal(0, bobbin.xp);
                Assert.Equal(225, bobbin.MaxHp);
                Assert.Equal(150 + 15 + 25, bobbin.CurrentHp);   // +15 on Normal, +25 with the level
                Assert.Equal(136, bobbin.spriteSize);
            }
        }
    }
}

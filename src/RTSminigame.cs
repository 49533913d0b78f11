/*
 * Runs a short battle minigame: twenty player units march right, and twenty, forty or sixty
 * enemies march left toward a front line. Once every unit is near that line, random rolls wear
 * them down, while the player aims a reticle and lobs at most two shots that kill every unit near
 * the impact point. Initialize must be called once after construction to spawn units and load
 * textures, and then Update and Draw run each frame. Update adds up elapsed milliseconds into a
 * tick of just over 47 ms; movement, the projectile arc and combat advance only on the update
 * where currentTime equals lastTime. Draw shows the result, scores the battle and writes the
 * survivors into Game1.veteranUnitList, and the next confirm press adds the score and sets
 * gameOver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BobbinsQuest
{
    class RTSminigame
    {
        Texture2D armyTexture, enemyTexture, target, projectileTexture, appleCannon,InstructBubbleTex, battleGroundMap;
        SpriteEffects enemyFlip;
        Point targetPos;
        int targetDiameter, totalScoreChange;
        Vector2 targetOrigin;
        int targetNumOfFrames, targetFrameWidth;
        /// <summary>
        /// battleFrontX is the x of the front line, half the segment width; combat starts only when
        /// every living and dying unit is within 75 px of it. midX and midY hold the centre of the
        /// current projectile arc.
        /// </summary>
        int battleFrontX,midX,midY;
        /// <summary>
        /// currentTime is the sum of every value passed to Update; lastTime is the currentTime of
        /// the last animation tick, so the test currentTime == lastTime is true on the update that
        /// just ticked.
        /// </summary>
        int currentTime, lastTime;
        /// <summary>
        /// Raw frame counters for the army and enemy sheets; they are never reset, and Draw takes
        /// them modulo the frame count of each sheet.
        /// </summary>
        int animArmy, animEnemy;
        List<UnitData> armies, enemies;
        Random randomGenerator;
        int randNum;
        KeyboardState lastState, currentState;
        GamePadState curGPstate, lastGPstate;
        
        int armyNumOfFrames, armyFrameWidth;
        int armyMoveFrame,armyAttackFrame,armyDyingFrame;
        int monsterType;
        int enemyNumOfFrames, enemyFrameWidth;
        int enemyMoveFrame, enemyAttackFrame;
        Vector2 enemyOrig;
        float attackAngle;

        /// <summary>
        /// projectileInFlight allows only one shot at a time and hides the reticle while it is
        /// true; isExploding keeps the explosion animation on screen for 300 ms after impact.
        /// </summary>
        bool projectileInFlight,isExploding;
        Point projectilePos;
        float projectileSize;
        SpriteEffects projectileEffect;
        Vector2 projectileOrigin;
        int targetAnim = 0, explosionTime=0;
        /// <summary>
        /// The total number of shots for the whole battle; CreateProjectile spends one per launch
        /// and never restores it.
        /// </summary>
        int numOfProjectiles = 2;
        float projectileRot;
        float startRot;
        float endRot;
        /// <summary>
        /// The projectile moves on a circle of this radius centred on (midX, midY), with
        /// projectileRot going from startRot to endRot.
        /// </summary>
        float trajectoryRadius;
        int projectileFrameWidth, projectileNumFrames;
        int projAnim;

        /// <summary>
        /// showScore switches the game to the results screen once one side is empty during combat;
        /// from then on the confirm button ends the minigame instead of firing.
        /// </summary>
        bool showScore = false;
        public bool gameOver=false;
        bool inRange=false;
        /// <summary>
        /// Makes sure Draw rewrites the veteran list only once, even though the results screen is
        /// drawn every frame.
        /// </summary>
        bool addedVetUnits = false;

        /// <summary>
        /// playerSize is the drawn size of the cannon; playerRecoil grows it by 32 px for 95 ms
        /// after each shot, timed from playerFireTime.
        /// </summary>
        int playerSize;
        bool playerRecoil;
        int playerFireTime;

        /// <summary>
        /// The x of the launch point, kept as the smallest x the projectile may be drawn at,
        /// because integer rounding of the arc can put the first point a pixel to the left of the
        /// cannon.
        /// </summary>
        int startX;

        /// <summary>
        /// While Instructing is true, Update only counts time and Draw shows the instruction
        /// bubble; InstructTime is the currentTime at which the bubble was shown.
        /// </summary>
        int InstructTime;
        bool Instructing;

        /// <summary>
        /// Only sets defaults: the reticle and front line start at the centre of the segment.
        /// Units, textures and frame sizes do not exist until Initialize is called.
        /// </summary>
        public RTSminigame()
        {
            currentTime = 0;
            lastTime = 0;
            armies = new List<UnitData>();
            enemies = new List<UnitData>();
            randomGenerator = new Random();
            randNum = randomGenerator.Next() % 2;
            targetPos = new Point(Level.SegmentWidth/2, Level.SegmentHeight/2);
            battleFrontX = Level.SegmentWidth / 2;
            enemyFlip = SpriteEffects.FlipHorizontally;
            enemyOrig = new Vector2(0, 0);
            attackAngle = 0f;
            projectileSize = 32;
            projectilePos = new Point(0, 0);
            projectileOrigin = new Vector2(projectileSize / 2, projectileSize / 2);
            projectileInFlight = false;
            projectileEffect = SpriteEffects.None;
            numOfProjectiles = 2;
            totalScoreChange = 0;
            explosionTime = 0;
            isExploding = false;
            projectileRot = 0;
            startRot = 0;
            endRot = 0;
            trajectoryRadius = 0;
            playerRecoil = false;
            playerFireTime = 0;
            startX = 0;
        }

        /// <summary>
        /// Must be called once before the first Update or Draw. It stores the textures, works out
        /// the frame sizes of each sprite sheet, and fills both unit lists. The enemy count depends
        /// on Level.MiniGameCount after this call has increased it.
        /// </summary>
        public void Initialize(Texture2D army,Texture2D enemy,Texture2D targetPiece, Texture2D seed, Texture2D cannon, ContentManager content, int monsterType, Texture2D instructions)
        {
            Instructing = true;
            InstructTime = 0;
            InstructBubbleTex = instructions;
            armyTexture = army;
            enemyTexture = enemy;
            String path;
            // The background texture path is built from the level number and the running minigame
            // counter, so each minigame in a level loads its own map.
            path = (".\\Textures\\Level" + Level.levelNumber.ToString() + "\\Level0" + Level.levelNumber.ToString() + "Mini0" + Level.MiniGameCount.ToString());
            battleGroundMap = content.Load<Texture2D>(path);
            // The counter goes up before the wave checks below, so the checks for 3 and 4 match
            // the third and fourth minigame of the count.
            Level.MiniGameCount++;
            target = targetPiece;
            projectileTexture = seed;
            appleCannon = cannon;
            // Width of the cannon texture, used as both its drawn width and its drawn height.
            playerSize=appleCannon.Width;
            
            targetDiameter = 100;
            targetNumOfFrames = 5;
            // Each sheet is a row of square frames, so the frame width is the texture width
            // divided by the frame count, for example 500 / 5 = 100 px. The same frame width is
            // also used as the row height.
            targetFrameWidth = (target.Width) / targetNumOfFrames;
            targetOrigin = new Vector2(targetFrameWidth / 2f, targetFrameWidth / 2f);

            armyMoveFrame = 1;
            armyAttackFrame = 2;
            armyDyingFrame = 6;
            armyNumOfFrames = 13;
            // The army sheet has 13 columns; armyMoveFrame, armyAttackFrame and armyDyingFrame are
            // row indexes, and Draw picks the row with state * frameWidth.
            armyFrameWidth = (armyTexture.Width) / armyNumOfFrames;

            projectileNumFrames = 8;
            projectileFrameWidth = (projectileTexture.Width) / projectileNumFrames;
            projAnim = 0;

            this.monsterType = monsterType;
            // Only monster type 0 sets a centred draw origin and a 4-frame sheet with a single
            // row. The other types use 12 frames, row 1 for moving and row 2 for attacking, and
            // keep the (0,0) origin set in the constructor.
            switch (monsterType)
            {
                case 0:
                    enemyMoveFrame = 0;
                    enemyAttackFrame = 0;
                    enemyNumOfFrames = 4;
                    enemyFrameWidth=enemyTexture.Width/enemyNumOfFrames;
                    enemyOrig = new Vector2(enemyFrameWidth/2f,enemyFrameWidth/2f);
                    break;
                case 1:
                    enemyMoveFrame = 1;
                    enemyAttackFrame = 2;
                    enemyNumOfFrames = 12;
                    enemyFrameWidth=enemyTexture.Width/enemyNumOfFrames;
                    break;
                case 2:
                    enemyMoveFrame = 1;
                    enemyAttackFrame = 2;
                    enemyNumOfFrames = 12;
                    enemyFrameWidth = enemyTexture.Width / enemyNumOfFrames;
                    break;
                default:
                    enemyMoveFrame = 1;
                    enemyAttackFrame = 2;
                    enemyNumOfFrames = 12;
                    enemyFrameWidth = enemyTexture.Width / enemyNumOfFrames;
                    break;
            }
            
            // Veterans from the last minigame come first in the army, and the list is topped up
            // with fresh units up to 20. If there are more than 20 veterans the top-up loop runs
            // zero times, so the army is larger than 20.
            if (Game1.veteranUnitList.Count > 0)
            {
                for (int i = 0; i < Game1.veteranUnitList.Count; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(150, 250);
                    int y = 350 + i * 10;
                    temp.stopLocation = randomGenerator.Next(370, 400);
                    temp.unitLevel = Game1.veteranUnitList[i];
                    // Veterans get stronger with level: level 1 gives 7 hp and 80 px, level 2
                    // gives 9 hp and 96 px. Fresh units get 5 hp and keep the default size of
                    // UnitData.
                    temp.hp = 5 + (2 * Game1.veteranUnitList[i]);
                    temp.size = 64 + (16 * Game1.veteranUnitList[i]);
                    temp.pos = new Point(x, y);
                    temp.state = armyMoveFrame;
                    armies.Add(temp);
                }
                
                // Fresh units stack below the veterans on y, 10 px apart, so rows do not overlap.
                // For example, with 3 veterans the first fresh unit is placed at y = 380.
                for (int i = 0; i < 20 - Game1.veteranUnitList.Count; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(150, 250);
                    int y = 350 + (Game1.veteranUnitList.Count * 10) + i * 10;
                    temp.stopLocation = randomGenerator.Next(370, 400);
                    temp.hp = 5;
                    temp.pos = new Point(x, y);
                    temp.state = armyMoveFrame;
                    armies.Add(temp);
                }
            }
            else
            {
                for (int i = 0; i < 20; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(150, 250);
                    int y = 350 + i * 10;
                    temp.stopLocation = randomGenerator.Next(370, 400);
                    temp.hp = 5;
                    temp.pos = new Point(x, y);
                    temp.state = armyMoveFrame;
                    armies.Add(temp);
                }
            }
            // The first enemy wave always spawns at x 550–649 and y 360–550. Its hp goes up with
            // Game1.gameDifficulty, and each unit stops somewhere between x 380 and 399.
            for (int i = 0; i < 20; i++)
            {
                UnitData temp = new UnitData();
                int x = randomGenerator.Next(550, 650);
                int y = 360 + i * 10;
                temp.stopLocation = randomGenerator.Next(380, 400);
                temp.hp = 5+(int)Game1.gameDifficulty;
                temp.pos = new Point(x, y);
                temp.state = enemyMoveFrame;
                // A random start angle from 0 to 6.27 radians, in steps of 0.01, so the moving
                // enemies are not all turned the same way.
                temp.rot = randomGenerator.Next(0,628)/100f;
                // Size grows with y to fake depth: y = 360 gives 22 + 18 = 40 px and y = 550 gives
                // 22 + 27.5, cut to 49 px.
                temp.size = (int)(22f+(temp.pos.Y/20f));
                enemies.Add(temp);
            }
            // The third minigame of the count adds a second wave behind the first at x 675–774,
            // for 40 enemies in total.
            if (Level.MiniGameCount == 3)
            {
                for (int i = 0; i < 20; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(675, 775);
                    int y = 360 + i * 10;
                    temp.stopLocation = randomGenerator.Next(380, 400);
                    temp.hp = 5 + (int)Game1.gameDifficulty;
                    temp.pos = new Point(x, y);
                    temp.state = enemyMoveFrame;
                    temp.rot = randomGenerator.Next(0, 628) / 100f;
                    temp.size =(int)(22f + (temp.pos.Y / 20f));
                    enemies.Add(temp);
                }
            }
            // The fourth adds two more waves, one at x 675–774 and one at x 700–799, for 60
            // enemies in total.
            if (Level.MiniGameCount == 4)
            {
                for (int i = 0; i < 20; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(675, 775);
                    int y = 360 + i * 10;
                    temp.stopLocation = randomGenerator.Next(380, 400);
                    temp.hp = 5 + (int)Game1.gameDifficulty;
                    temp.pos = new Point(x, y);
                    temp.state = enemyMoveFrame;
                    temp.rot = randomGenerator.Next(0, 628) / 100f;
                    temp.size = (int)(22f + (temp.pos.Y / 20f));
                    enemies.Add(temp);
                }
                for (int i = 0; i < 20; i++)
                {
                    UnitData temp = new UnitData();
                    int x = randomGenerator.Next(700, 800);
                    int y = 360 + i * 10;
                    temp.stopLocation = randomGenerator.Next(380, 400);
                    temp.hp = 5 + (int)Game1.gameDifficulty;
                    temp.pos = new Point(x, y);
                    temp.state = enemyMoveFrame;
                    temp.rot = randomGenerator.Next(0, 628) / 100f;
                    temp.size = (int)(22f + (temp.pos.Y / 20f));
                    enemies.Add(temp);
                }
            }
        }

        /// <summary>
        /// Takes the elapsed milliseconds for this frame. Order matters here. First the tick
        /// counters advance, then timers expire and dead units are removed, then input is read and
        /// the projectile moves, then units step, and last the combat roll runs. Everything after
        /// the input step uses the tick made earlier in the same call.
        /// </summary>
        public void Update(int time)
        {
            currentTime += time;
            if (Instructing == true)
            {
                // The instruction bubble stays for 3000 ms. When it is dismissed, the recoil and
                // explosion timers are moved to now so they do not fire at once, and this update
                // does nothing else.
                if (currentTime - InstructTime > 3000)
                {
                    Instructing = false;
                    playerFireTime = currentTime;
                    explosionTime = currentTime;
                    return;
                }
            }
            else
            {
                // Advances one tick when more than 47 ms have passed since the last one. Setting
                // lastTime to currentTime is what makes the later currentTime == lastTime checks
                // true only on this update.
                if (currentTime - lastTime > 47)
                {
                    animArmy++;
                    animEnemy++;
                    lastTime = currentTime;
                    targetAnim++;
                    projAnim++;
                }
                if (targetAnim >= targetNumOfFrames)
                {
                    targetAnim = 0;
                }
                // Keeps the cannon enlarged until 95 ms after the shot, then puts back its normal
                // size.
                if (playerRecoil)
                {
                    playerSize = appleCannon.Width + 32;
                    if (currentTime - playerFireTime > 95)
                    {
                        playerRecoil = false;
                        playerSize = appleCannon.Width;
                    }
                }
                // Hides the explosion 300 ms after ProjectileExplosion started it.
                if (currentTime - explosionTime > 300)
                {
                    isExploding = false;
                }
                // A dying unit becomes dead 500 ms after its deathTime and is removed. The index
                // steps back after RemoveAt so the unit that moves into slot i is not skipped.
                for (int i = 0; i < armies.Count; i++)
                {
                    if (armies[i].isDying && currentTime - armies[i].deathTime > 500)
                    {
                        armies[i].isDead = true;
                    }
                    if (armies[i].isDead)
                    {
                        armies.RemoveAt(i);
                        i--;
                    }
                }
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i].isDying && currentTime - enemies[i].deathTime > 500)
                    {
                        enemies[i].isDead = true;
                    }
                    if (enemies[i].isDead)
                    {
                        enemies.RemoveAt(i);
                        i--;
                    }
                }


                // Input is read only after the instructions are gone, so the reticle and firing
                // stay locked during the first 3 seconds.
                HandleInput();
                if (projectileInFlight)
                {
                    // Position is taken on the circle at the current angle, before the angle
                    // moves, so the first drawn point is the launch point.
                    projectilePos.X = (int)((trajectoryRadius * Math.Cos(projectileRot)) + midX);
                    // cos(startRot) can come out a hair past -1 after rounding; the clamp keeps x
                    // from falling left of the launch point.
                    if (projectilePos.X < startX)
                    {
                        projectilePos.X = startX;
                    }
                    projectilePos.Y = (int)((trajectoryRadius * Math.Sin(projectileRot)) + midY);
                    // Each tick turns the arc by 0.1 rad and shrinks the sprite by 0.5 px. Half a
                    // turn is π ≈ 3.1416, so after 31 ticks the gap is about 0.042 and impact
                    // happens, with the sprite at 32 - 15.5 = 16.5 px.
                    if (currentTime == lastTime)
                    {
                        projectileRot += 0.1f;
                        projectileSize -= 0.5f;
                    }
                    // Impact is found by closeness rather than by equality, because the angle
                    // grows in fixed 0.1 steps that never land exactly on endRot.
                    if (Math.Abs(projectileRot - endRot) < 0.1f)
                    {
                        ProjectileExplosion();
                        Sound.Play(Sounds.Boom);
                        projectileInFlight = false;
                    }
                }


                // A unit attacks once it is within 25 px of its own stopLocation, and otherwise
                // walks 2 px right per tick. A dying unit still moves, but is drawn with the dying
                // row.
                for (int i = 0; i < armies.Count; i++)
                {
                    if (Math.Abs(armies[i].pos.X - armies[i].stopLocation) < 25)
                    {
                        armies[i].state = armyAttackFrame;
                        armies[i].isAttacking = true;
                    }
                    else
                    {
                        armies[i].state = armyMoveFrame;
                        armies[i].isAttacking = false;
                        if (currentTime == lastTime)
                        {
                            armies[i].pos.X += 2;
                        }
                    }
                    if (armies[i].isDying)
                    {
                        armies[i].state = armyDyingFrame;
                    }
                }
                if (currentTime == lastTime)
                {
                    attackAngle += .2f;
                }
                for (int i = 0; i < enemies.Count; i++)
                {
                    // isAttacking is part of the test, so once an enemy starts attacking it keeps
                    // attacking even after it has moved away from its stop point.
                    if ((Math.Abs(enemies[i].pos.X - enemies[i].stopLocation) < 25) || enemies[i].isAttacking)
                    {
                        // On the first attacking frame the angle is reset and the float position
                        // is synced from the integer position, so the swing starts where the walk
                        // ended.
                        if (!enemies[i].isAttacking)
                        {
                            enemies[i].rot = 0f;
                            enemies[i].fpos.X = enemies[i].pos.X;
                            enemies[i].fpos.Y = enemies[i].pos.Y;
                        }
                        enemies[i].state = enemyAttackFrame;
                        enemies[i].isAttacking = true;
                        if (currentTime == lastTime)
                        {
                            // dir flips when the angle passes π or drops below 0, so the angle
                            // swings back and forth between them. Any dir that is not positive
                            // takes the second branch.
                            if (enemies[i].rot > (Math.PI))
                            {
                                enemies[i].dir = -1;
                            }
                            if (enemies[i].rot < 0)
                            {
                                enemies[i].dir = 1;
                            }
                            if (enemies[i].dir > 0)
                            {
                                // Each tick moves 5 px along (sin, cos) of the angle, against or
                                // along it depending on dir. The float copy stores the fractions
                                // so that small steps add up instead of being lost when cut to
                                // int.
                                enemies[i].fpos.X -= (5f * ((float)Math.Sin(enemies[i].rot)));
                                enemies[i].pos.X = (int)enemies[i].fpos.X;
                                enemies[i].fpos.Y -= (5f * ((float)Math.Cos(enemies[i].rot)));
                                enemies[i].pos.Y = (int)enemies[i].fpos.Y;
                            }
                            else
                            {
                                enemies[i].fpos.X += (5f * ((float)Math.Sin(enemies[i].rot)));
                                enemies[i].pos.X = (int)enemies[i].fpos.X;
                                enemies[i].fpos.Y += (5f * ((float)Math.Cos(enemies[i].rot)));
                                enemies[i].pos.Y = (int)enemies[i].fpos.Y;
                            }

                            // The angle moves 0.3 rad per tick in the direction of dir, so a full
                            // swing from 0 to π takes about 11 ticks.
                            if (enemies[i].dir > 0)
                            {
                                enemies[i].rot += 0.3f;
                            }
                            else
                            {
                                enemies[i].rot -= 0.3f;
                            }
                            // This drift is added after pos has already been copied, so it shows
                            // up on the next tick's position.
                            enemies[i].fpos.Y += .4f;
                            
                        }

                    }
                    else
                    {
                        // A walking enemy moves 2 px left per tick and spins 0.15 rad per tick;
                        // Draw applies that angle only to walking enemies.
                        enemies[i].state = enemyMoveFrame;
                        enemies[i].isAttacking = false;
                        if (currentTime == lastTime)
                        {
                            enemies[i].pos.X -= 2;
                            enemies[i].rot -= 0.15f;
                        }
                    }
                }


                // inRange starts each update as true and becomes false if any unit on either side
                // is 75 px or more from the front. An empty list cannot clear it.
                if (inRange == false)
                {
                    inRange = true;
                }
                for (int i = 0; i < armies.Count && inRange == true; i++)
                {
                    if (Math.Abs(battleFrontX - armies[i].pos.X) >= 75)
                    {
                        inRange = false;
                    }
                }
                for (int i = 0; i < enemies.Count && inRange == true; i++)
                {
                    if (Math.Abs(battleFrontX - enemies[i].pos.X) >= 75)
                    {
                        inRange = false;
                    }
                }
                // Combat runs once per tick, and only when both sides have closed in.
                if (currentTime == lastTime && inRange == true)
                {

                    // When one side is empty, the next in-range tick switches to the results
                    // screen. Because empty lists leave inRange true, this only needs the other
                    // side to be near the front.
                    if (armies.Count > 0 & enemies.Count > 0)
                    {
                        int armyRoll = randomGenerator.Next(0, 100);
                        int enemyRoll = randomGenerator.Next(0, 100);
                        // Each tick exactly one random unit loses 1 hp. The army side wins only on
                        // a strictly higher roll, so ties hurt the army: enemies take the hit with
                        // chance 0.495 and the army with chance 0.505. Dying units can still be
                        // picked.
                        if (armyRoll > enemyRoll)
                        {
                            int enIndex = randomGenerator.Next(0, enemies.Count);
                            enemies[enIndex].hp--;
                            if (enemies[enIndex].hp <= 0)
                            {
                                // deathTime is kept from the first time hp reaches zero, so
                                // further hits on a dying unit do not push back its removal.
                                if (!enemies[enIndex].isDying)
                                {
                                    enemies[enIndex].deathTime = currentTime;
                                }
                                enemies[enIndex].isDying = true;
                                Sound.Play(Sounds.Pop);
                            }
                        }
                        else
                        {
                            int armyIndex = randomGenerator.Next(0, armies.Count);
                            armies[armyIndex].hp--;
                            if (armies[armyIndex].hp <= 0)
                            {
                                if (!armies[armyIndex].isDying)
                                {
                                    armies[armyIndex].deathTime = currentTime;
                                }
                                armies[armyIndex].isDying = true;
                                Sound.Play(Sounds.Squish);
                            }
                        }
                    }
                    else if (showScore == false)
                    {
                        showScore = true;
                    }
                }
            }
        }


        /// <summary>
        /// Draw order sets what is on top: background, then units, reticle or projectile,
        /// explosion, instruction bubble, cannon, and text last. On the results screen Draw also
        /// works out totalScoreChange and rewrites Game1.veteranUnitList, so it must run at least
        /// once before the confirm press is handled.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            
            spriteBatch.Draw(battleGroundMap, new Rectangle(0, 0, Level.SegmentWidth, Level.SegmentHeight), Color.White);
            
            // Army and enemy units are drawn in turns by index, and the loop runs until the longer
            // list is done.
            for (int i = 0; i < armies.Count || i < enemies.Count; i++)
            {
                if (i < armies.Count)
                {
                    spriteBatch.Draw(armyTexture, new Rectangle(armies[i].pos.X, armies[i].pos.Y, armies[i].size, armies[i].size),
                   new Rectangle((animArmy % armyNumOfFrames) * armyFrameWidth, armies[i].state * armyFrameWidth, armyFrameWidth, armyFrameWidth),
                   Color.White, 0, new Vector2(armyFrameWidth / 2, armyFrameWidth / 2), SpriteEffects.None, .9f);
                }

                if (i < enemies.Count)
                {
                    // A dying enemy is drawn 20 px larger, using the dying row of the army sheet
                    // with the animArmy counter, not its own sheet.
                    if (enemies[i].isDying)
                    {
                        spriteBatch.Draw(armyTexture, new Rectangle(enemies[i].pos.X, enemies[i].pos.Y, enemies[i].size+20, enemies[i].size+20),
                            new Rectangle((animArmy % armyNumOfFrames) * armyFrameWidth, armyDyingFrame * armyFrameWidth, armyFrameWidth, armyFrameWidth),
                            Color.White, 0, enemyOrig, enemyFlip, .9f);
                    }
                    else if (enemies[i].isAttacking)
                    {
                        // An attacking enemy is drawn with no rotation; its swing is shown only by
                        // its changing position.
                        spriteBatch.Draw(enemyTexture, new Rectangle(enemies[i].pos.X, enemies[i].pos.Y, enemies[i].size, enemies[i].size),
                   new Rectangle((animEnemy % enemyNumOfFrames) * enemyFrameWidth, enemies[i].state * enemyFrameWidth, enemyFrameWidth, enemyFrameWidth),
                   Color.White, 0.0f, enemyOrig, enemyFlip, .9f);
                    }
                    else
                    {
                        // A walking enemy is drawn turned by its angle, which spins a little each
                        // tick while it walks.
                        spriteBatch.Draw(enemyTexture, new Rectangle(enemies[i].pos.X, enemies[i].pos.Y, enemies[i].size, enemies[i].size),
                        new Rectangle((animEnemy % enemyNumOfFrames) * enemyFrameWidth, enemies[i].state * enemyFrameWidth, enemyFrameWidth, enemyFrameWidth),
                        Color.White, enemies[i].rot, enemyOrig, enemyFlip, .9f);
                    }
                }
            }
            // The still reticle always shows frame 0. The animated frames appear only in the
            // explosion below, which starts over from frame 0 through targetAnim.
            if ((showScore == false) && (projectileInFlight == false))
            {
                spriteBatch.Draw(target, new Rectangle(targetPos.X, targetPos.Y, targetDiameter, targetDiameter),
                        new Rectangle(0, 0, targetFrameWidth, targetFrameWidth), Color.White, 0, targetOrigin, enemyFlip, .9f);
            }
            if ((showScore == false) && (projectileInFlight == true))
            {
                spriteBatch.Draw(projectileTexture, new Rectangle(projectilePos.X, projectilePos.Y, (int)projectileSize, (int)projectileSize),
                    new Rectangle((projAnim % projectileNumFrames) * projectileFrameWidth, 0, projectileFrameWidth, projectileFrameWidth), Color.White,
                    projectileRot, projectileOrigin, projectileEffect, .9f);
            }
            // The explosion is drawn at the reticle position. The reticle cannot move during
            // flight, so that is where the shot landed.
            if (isExploding)
            {
                spriteBatch.Draw(target, new Rectangle(targetPos.X, targetPos.Y, targetDiameter, targetDiameter),
                new Rectangle((targetAnim % targetNumOfFrames) * targetFrameWidth, 0, targetFrameWidth, targetFrameWidth),
                Color.White, 0, targetOrigin, enemyFlip, .9f);
            }

            if (Instructing == true)
            {
                spriteBatch.Draw(InstructBubbleTex, new Rectangle(150, 230, InstructBubbleTex.Width, InstructBubbleTex.Height), Color.White);
            }
            
            // The cannon is placed by its top-left corner, so the enlarged recoil size grows right
            // and down.
            spriteBatch.Draw(appleCannon, new Rectangle(50, 480, playerSize, playerSize), Color.White);
            if (showScore == false)
            {
                // Each label is drawn twice, first in black 3 px right and down as a shadow, then
                // in colour on top.
                spriteBatch.DrawString(font, "Apples: " + armies.Count.ToString(), new Vector2(103, 53), Color.Black);
                spriteBatch.DrawString(font, "Apples: " + armies.Count.ToString(), new Vector2(100, 50), Color.GreenYellow);
                spriteBatch.DrawString(font, "Enemies: " + enemies.Count.ToString(), new Vector2(553, 53), Color.Black);
                spriteBatch.DrawString(font, "Enemies: " + enemies.Count.ToString(), new Vector2(550, 50), Color.Orange);
               

            }
            else
            {
                // With no army units left the banner reads defeat; any other ending reads victory,
                // including one where enemies remain.
                bool defeat = false;
                if (armies.Count <= 0)
                {
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(300, 50), Color.YellowGreen);
                    defeat = true;
                }
                else
                {
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(300, 50), Color.YellowGreen);
                }
                spriteBatch.DrawString(font, "Apples Survived: " + armies.Count.ToString() + " x 100 Points", new Vector2(153, 153), Color.Black);
                spriteBatch.DrawString(font, "Apples Survived: " + armies.Count.ToString() + " x 100 Points", new Vector2(150, 150), Color.GreenYellow);
                spriteBatch.DrawString(font, "Enemies Survived: " + enemies.Count.ToString() + " x -50 Points", new Vector2(153, 253), Color.Black);
                spriteBatch.DrawString(font, "Enemies Survived: " + enemies.Count.ToString() + " x -50 Points", new Vector2(150, 250), Color.Orange);
                // For example, 12 surviving units and 3 enemies give 1200 - 150 = 1050. The value
                // is stored so that HandleInput can add it to the level score.
                int totalScore = (armies.Count * 100) + (enemies.Count * -50);
                totalScoreChange = totalScore;

                // The veteran list is replaced by the survivors, each one level higher than it
                // was. A fresh unit has level 0 by default and so becomes a level 1 veteran.
                if (addedVetUnits == false)
                {

                    for (int i = (Game1.veteranUnitList.Count - 1); i >= 0; i--)
                    {
                        Game1.veteranUnitList.RemoveAt(i);
                    }
                    for (int i = 0; i < armies.Count; i++)
                    {
                        int tempUnitLevel = armies[i].unitLevel + 1;
                        Game1.veteranUnitList.Add(tempUnitLevel);
                    }
                    addedVetUnits = true;
                }
                spriteBatch.DrawString(font, "Total:  " + totalScore.ToString(), new Vector2(153, 353), Color.Black);
                spriteBatch.DrawString(font, "Total:  " + totalScore.ToString(), new Vector2(150, 350), Color.White);
                // The gap in the text is left for the A button icon drawn just after it.
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273, 523), Color.Black);
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270, 520), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);
            }                       
        }


        /// <summary>
        /// Reads the keyboard and the gamepad, then saves them as the previous state at the end.
        /// IsKeyHit and IsButtonHit compare against that saved state, so the saving must stay last.
        /// </summary>
        public void HandleInput()
        {
            currentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            // Pause uses a one-press test, so holding the key or button pauses only once.
            if (IsKeyHit(Keys.Escape) || IsButtonHit(Buttons.Start))
            {
                Game1.PauseGame();
            }

            // Movement works while held: 3 px per Update call, not per tick. The bounds check
            // comes before the step, so the reticle can end up to 2 px past an edge.
            if ((currentState.IsKeyDown(Keys.Left) || (curGPstate.IsButtonDown(Buttons.DPadLeft)) || IsThumbLeftPressed()))
            {
                if ((targetPos.X > 0)&&(projectileInFlight==false))
                {
                    targetPos.X -= 3;
                }
            }
            if ((currentState.IsKeyDown(Keys.Right) || (curGPstate.IsButtonDown(Buttons.DPadRight))||IsThumbRightPressed()))
            {
                if ((targetPos.X < Level.SegmentWidth)&& (projectileInFlight == false))
                {
                    targetPos.X += 3;
                }
            }
            if ((currentState.IsKeyDown(Keys.Up) || (curGPstate.IsButtonDown(Buttons.DPadUp))||IsThumbUpPressed()))
            {
                if ((targetPos.Y > 0)&& (projectileInFlight == false))
                {
                    targetPos.Y -= 3;
                }
            }
            if ((currentState.IsKeyDown(Keys.Down) || (curGPstate.IsButtonDown(Buttons.DPadDown))||IsThumbDownPressed()))
            {
                if ((targetPos.Y < Level.SegmentHeight)&& (projectileInFlight == false))
                {
                    targetPos.Y += 3;
                }
            }
           
            // Several inputs share the confirm action. During battle it fires; on the results
            // screen it ends the minigame and adds the stored total plus a flat 50.
            if ((IsKeyHit(Keys.A)) || (IsButtonHit(Buttons.A)) || (IsButtonHit(Buttons.RightTrigger))||(IsButtonHit(Buttons.X))||(IsButtonHit(Buttons.B)))
            {
                if (showScore == true)
                {
                    gameOver = true;
                    Level.CurrentScore += totalScoreChange;
                    Level.CurrentScore += 50;
                }
                else
                {
                    CreateProjectile();
                }
            }
            lastState = currentState;
            lastGPstate = curGPstate;
         }

        /// <summary>
        /// True only on the first update the key is down, so a held key counts as one press.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            if (currentState.IsKeyDown(key) == true
                && lastState.IsKeyUp(key) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same one-press test for the gamepad, checked against the state saved at the end of the
        /// last HandleInput.
        /// </summary>
        public bool IsButtonHit(Buttons button)
        {
            if ((curGPstate.IsButtonDown(button) == true) && (lastGPstate.IsButtonUp(button) == true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Any deflection of the left stick counts as held, so this and the three similar checks
        /// act like the d-pad.
        /// </summary>
        public bool IsThumbRightPressed()
        {
            if ((curGPstate.ThumbSticks.Left.X > 0.0f))
            {
                return true;
            }
            return false;
        }

        public bool IsThumbLeftPressed()
        {
            if ((curGPstate.ThumbSticks.Left.X < 0.0f))
            {
                return true;
            }
            return false;
        }
        public bool IsThumbUpPressed()
        {
            if ((curGPstate.ThumbSticks.Left.Y > 0.0f))
            {
                return true;
            }
            return false;
        }
        public bool IsThumbDownPressed()
        {
            if ((curGPstate.ThumbSticks.Left.Y < 0.0f))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Kills every unit whose integer position is less than targetDiameter / 2 = 50 px from the
        /// reticle. Army units are hit too, and units already dying keep their original deathTime.
        /// The explosion animation restarts from frame 0.
        /// </summary>
        public void ProjectileExplosion()
        {
            targetAnim = 0;
            explosionTime = currentTime;
            isExploding = true;
            Vector2 targetPosV = new Vector2(targetPos.X, targetPos.Y);
            for (int i = 0; i < enemies.Count; i++)
            {
                Vector2 enemyPos = new Vector2(enemies[i].pos.X, enemies[i].pos.Y);
                float dist = Vector2.Distance(targetPosV, enemyPos);
                if ((dist < targetDiameter / 2) && (enemies[i].isDying == false))
                {
                    enemies[i].isDying = true;
                    enemies[i].deathTime = currentTime;
                    Sound.Play(Sounds.Pop);
                }
            }
            // Friendly units caught in the blast die as well, but only enemy deaths play a sound.
            for (int i = 0; i < armies.Count; i++)
            {
                Vector2 armyPos = new Vector2(armies[i].pos.X, armies[i].pos.Y);
                float dist = Vector2.Distance(targetPosV, armyPos);
                if ((dist < targetDiameter / 2) && (armies[i].isDying == false))
                {
                    armies[i].isDying = true;
                    armies[i].deathTime = currentTime;
                }
            }
        }
        
        /// <summary>
        /// Launches a shot only if one is left and none is in flight. It sets up a half-circle from
        /// the launch point to the reticle, whose centre is their midpoint.
        /// </summary>
        public void CreateProjectile()
        {
                
                if ((numOfProjectiles > 0)&&(projectileInFlight==false))
                {
                    Sound.Play(Sounds.Spit);
                    projectileInFlight = true;
                    numOfProjectiles--;
                    // The launch point is fixed near the cannon: for a cannon 64 px wide it is
                    // (87, 530).
                    projectilePos.X = 55 + appleCannon.Width / 2;
                    projectilePos.Y = 530;
                    projectileSize = 32;
                    projectileEffect = SpriteEffects.None;

                    // Integer midpoint of launch and target. For example, a target at (400, 300)
                    // gives midX = 156 + 87 = 243 and midY = -115 + 530 = 415.
                    midX = ((targetPos.X - projectilePos.X) / 2 )+ projectilePos.X;
                    midY = ((targetPos.Y - projectilePos.Y) / 2) + projectilePos.Y;
                    Vector2 halfPoint = new Vector2(midX, midY);
                    Vector2 startPoint = new Vector2(projectilePos.X, projectilePos.Y);
                    Vector2 endPoint = new Vector2(targetPos.X, targetPos.Y);
                    // The radius is half the launch-to-target distance. In the example it is
                    // sqrt(156² + 115²) ≈ 193.8.
                    trajectoryRadius = Vector2.Distance(halfPoint, startPoint);
                    Vector2 vx = new Vector2(1, 0);

                    Vector2 vend = endPoint - halfPoint;
                    vend = Vector2.Normalize(vend);
                    
                    // The arccosine of the x part of the centre-to-target direction, negated,
                    // gives endRot in [-π, 0]. In the example the direction is about (0.807,
                    // -0.591), so endRot ≈ -0.633.
                    endRot = (float)(Math.Acos(Vector2.Dot(vx, vend)) * (-1.0));
                    // The start angle is half a turn before the end, at the opposite side of the
                    // circle: -3.775 in the example, giving the point (86.6, 529.7), which rounds
                    // to the launch point. Because the angle rises, a flat shot from -π to 0
                    // passes through -π/2 and bulges upward on screen.
                    startRot = endRot - MathHelper.Pi;
                    projectileRot = startRot;

                    playerRecoil = true;
                    playerFireTime = currentTime;

                    // Kept so that Update can stop the arc from being drawn left of the launch
                    // point.
                    startX=projectilePos.X;
                }
            
        }
    }
}

/*
 * Runs a boss fight with a stationary enemy. Update advances a millisecond clock and an animation
 * counter, wakes the boss when the player comes near, and moves it through idle states 0 and 1 and
 * a flinch state 2. Flinch starts when a melee attack or an in-flight seed lands in its square hit
 * box. State 3 is a timed three-stage fall that ends with isDead. InHitBox and SeedInHitBox test
 * against HitBoxPos/HitBoxSize, which flinch, recovery and the fall each reposition relative to
 * pos. Initialize must run before Draw because it derives frame sizes from the textures, and Draw
 * converts world to screen coordinates through the player's absolute and relative positions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace BobbinsQuest
{
    class PineappleBoss
    {


        private Texture2D bossTexture, coverTexture;

        /// <summary>
        /// World position; Draw anchors the sprite's bottom centre here, and the hit box and dust
        /// bursts are placed relative to it.
        /// </summary>
        public Point pos;  // Position
        /// <summary>
        /// World position of the second, wider texture, drawn unrotated beside the boss while it is
        /// alive.
        /// </summary>
        private Point coverPos;
        /// <summary>
        /// anim counts animation steps and picks the source row as anim % numOfFrames; in state 2
        /// it also acts as the flinch timer.
        /// </summary>
        private int anim, numOfFrames, numOfStates, frameWidth, frameHeight; // Animation
        private float layer;
        private SpriteEffects flip;
        private float rot;
        private Vector2 origin;
        /// <summary>
        /// Selects both the sprite-sheet column and the behaviour: 0 and 1 are alternating idle
        /// poses, 2 is flinching, 3 is the fall.
        /// </summary>
        private int CurrentState;

        private int hitRadius;

        private bool isVisible = false;

        private bool fightStarted = false;
        public bool isDead = false;

        /// <summary>
        /// State 2 and state 3 share this flag: in state 2 it releases the held flinch frame after
        /// 750 ms, in state 3 it marks that the fall has begun. Recovery clears it just before
        /// switching to state 3, so the fall's start block runs exactly once.
        /// </summary>
        private bool timeLock = false;

        /// <summary>
        /// Recoveries left before the fall: 4 after construction, 3 after Reset, decremented when a
        /// flinch ends rather than when the hit lands.
        /// </summary>
        private int AttackCount;


        /// <summary>
        /// During the fall exactly one of these is true at a time; all are false again once isDead
        /// is set.
        /// </summary>
        bool fallStage1 = false, fallStage2 = false, fallStage3 = false;


        private Random randomNumber;
        /// <summary>
        /// currentTime is the running sum of the time passed to Update; lastTime is the last anim
        /// step, and lockTime is the start of the fall. attackDuration is reused as the timestamp
        /// at which the current flinch began or its hold was released.
        /// </summary>
        private int currentTime = 0, lastTime = 0, lockTime = 0, attackTime = 0,
            attackDuration;
        /// <summary>
        /// Top-left corner of the square hit box, in the same world coordinates as the player's
        /// absPosition.
        /// </summary>
        private Point HitBoxPos;

        private int HitBoxSize;

        /// <summary>
        /// The starting box spans X from x+128 to x+256 and Y from y-128 to y. It is computed from
        /// the constructor's y, before the fight start snaps pos.Y to the ground. For example,
        /// (1000, 500) gives a box from (1128, 372) to (1256, 500).
        /// </summary>
        public PineappleBoss(int x, int y)
        {
            pos.X = x;
            pos.Y = y;
            coverPos = new Point(x - 100, y);
            rot = 0;
            anim = 0;

            HitBoxPos = new Point(x + 128, y - 128);
            HitBoxSize = 128;

            attackDuration = 1000;
            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            flip = SpriteEffects.None;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;
            lockTime = 0;
            AttackCount = 4;



            fallStage1 = false;
            fallStage2 = false;
            fallStage3 = false;
            randomNumber = new Random();
        }


        /// <summary>
        /// Treats the boss texture as a grid of 4 state columns by 8 frame rows; a 512×1024 texture
        /// gives 128×128 frames and origin (64, 128).
        /// </summary>
        public void Initialize(Texture2D tex, Texture2D cover)
        {
            coverTexture = cover;
            bossTexture = tex;
            numOfFrames = 8;
            numOfStates = 4;
            frameWidth = tex.Width / numOfStates;
            frameHeight = tex.Height / numOfFrames;
            origin.X = (frameWidth / 2f);
            // A bottom-centre origin makes the sprite stand on pos, and rotation during the fall
            // pivots around that point.
            origin.Y = (frameHeight);
            hitRadius = frameWidth / 2 + 8;
            CurrentState = 0;

        }

        
        /// <summary>
        /// time is the elapsed milliseconds since the previous call; all timers below compare
        /// against the accumulated currentTime.
        /// </summary>
        public void Update(int time, Player player)
        {
            currentTime += time;

            // anim rises by at most one per call, so it passes through every value; state 2's
            // exact test for anim == 9 depends on this.
            if (currentTime - lastTime > 47) //approx one frame every 47ms
            {
                anim++;
                lastTime = currentTime;
            }

            // The difference is signed, so this is also true once the player is to the right of
            // the boss; only the constructor and Reset set isVisible back to false.
            if (pos.X - player.absPosition.X < 400)
            {
                isVisible = true;

                if (!fightStarted)
                {
                    // Runs once per fight because fightStarted stays true afterwards, so the
                    // ground snap and the attackTime stamp are not repeated.
                    pos.Y = Level.FindGround(pos.X, pos.Y);
                    fightStarted = true;
                    attackTime = currentTime;
                }
            }

            if (isVisible)
            {
                if (CurrentState == 0)
                {
                    // anim values 0–7 of each block of 16 give pose 0 and 8–15 give pose 1, so
                    // each pose holds for eight animation steps.
                    if (anim % 16 > 7)
                    {
                        CurrentState = 1;
                    }
                    else
                        CurrentState = 0;

                    // Contact with the player in an idle pose. A melee attack here starts a
                    // flinch, but the damage and push below still apply on that same update.
                    if (InHitBox(player))
                    {
                        if (player.isAttacking)
                        {
                            Sound.Play(Sounds.Tink);
                            CurrentState = 2; //if he's hit, he flinches

                            anim = 0;
                            // Records when the flinch began; state 2 compares against it to decide
                            // when to stop holding frame 5.
                            attackDuration = currentTime;
                            
                            FruitEffects.FrameShake(800);

                            // Queues 40 dust puffs in 10 columns 70 px apart, at X from about
                            // pos.X-150 to pos.X+480 plus a jitter of -20 to 19, and Y jitter of
                            // -30 to 29.
                            for (int i = 0; i < 10; i++)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30,30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            }

                            Sound.Play(Sounds.ShortRumble);
                            




                            // Puts the box back at its right-hand, lower position, the same
                            // offsets the constructor uses.
                            HitBoxPos.X = pos.X + 128;
                            HitBoxPos.Y = pos.Y - 128;

                        }

                        // Damage applies only while the player is not already flagged as hit, so
                        // continued contact does not drain HP every update; a difficulty whose
                        // integer value is 2 costs 15 HP.
                        if (!player.isHit)
                        {
                            player.CurrentHp -= 5 + 5 * (int)Game1.gameDifficulty;
                            player.DamagePlayer();
                        }
                        //pushing the player back
                        player.absPosition.X += 8;
                        // Absolute and relative X move together, so the world-to-screen offset
                        // Draw relies on is unchanged; the push repeats on every update the player
                        // overlaps the box.
                        player.relPosition.X += 8;
                    }
                    // A seed counts only while in flight, and it triggers the same flinch sequence
                    // as a melee hit.
                    if (SeedInHitBox(player.seedPos) && player.seedInFlight)
                    {
                        Sound.Play(Sounds.Tink);
                        CurrentState = 2; //if he's hit, he flinches

                        anim = 0;
                        attackDuration = currentTime;

                        FruitEffects.FrameShake(800);

                        for (int i = 0; i < 10; i++)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                        }

                        Sound.Play(Sounds.ShortRumble);





                        HitBoxPos.X = pos.X + 128;
                        HitBoxPos.Y = pos.Y - 128;
                        player.KillSeed();
                        
                    }
                }
                else if (CurrentState == 1)
                {
                    // Pose 1 handles contact and seeds exactly as pose 0 does; only the idle
                    // column drawn differs.
                    if (anim % 16 > 7)
                    {
                        CurrentState = 1;
                    }
                    else
                        CurrentState = 0;

                    if (InHitBox(player))
                    {
                        if (player.isAttacking)
                        {
                            Sound.Play(Sounds.Tink);
                            CurrentState = 2; //if he's hit, he flinches

                            anim = 0;
                            attackDuration = currentTime;

                            FruitEffects.FrameShake(800);

                            for (int i = 0; i < 10; i++)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            }

                            Sound.Play(Sounds.ShortRumble);






                            HitBoxPos.X = pos.X + 128;
                            HitBoxPos.Y = pos.Y - 128;

                        }

                        if (!player.isHit)
                        {
                            player.CurrentHp -= 5 + 5 * (int)Game1.gameDifficulty;
                            player.DamagePlayer();
                        }
                        //pushing the player back
                        player.absPosition.X += 8;
                        player.relPosition.X += 8;
                    }
                    if (SeedInHitBox(player.seedPos) && player.seedInFlight)
                    {
                        Sound.Play(Sounds.Tink);
                        CurrentState = 2; //if he's hit, he flinches

                        anim = 0;
                        attackDuration = currentTime;

                        FruitEffects.FrameShake(800);

                        for (int i = 0; i < 10; i++)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                        }

                        Sound.Play(Sounds.ShortRumble);

                        HitBoxPos.X = pos.X + 128;
                        HitBoxPos.Y = pos.Y - 128;
                        player.KillSeed();

                    }
                }
                else if (CurrentState == 2)   //This means that he was just hit
                {
                    // Recovery runs only after the hold has been released and anim has climbed to
                    // 9. For example, a flinch at t=0 holds frame 5, the lock is released after
                    // 750 ms, and anim then steps 6, 7, 8, 9 before this block returns to state 0.
                    if (timeLock && anim == 9)
                    {
                        CurrentState = 0;
                        attackTime = currentTime;
                        timeLock = false;
                        AttackCount--;

                        // After recovery the box moves left and up, to X pos.X-128…pos.X and Y
                        // pos.Y-256…pos.Y-128.
                        HitBoxPos.X = pos.X - 128;
                        HitBoxPos.Y = pos.Y - 256;
                        // Starting from 4, the fourth recovery reaches 0 and goes straight to the
                        // fall with a box at X pos.X…pos.X+128 and Y pos.Y-250…pos.Y-122.
                        if (AttackCount <= 0)
                        {
                            CurrentState = 3;
                            HitBoxPos.X = pos.X;
                            HitBoxPos.Y = pos.Y - 250;
                        }
                    }

                    if (!timeLock)
                    {
                        // Holds the flinch on row 5 of column 2 until the 750 ms check releases
                        // it.
                        if (anim >= 5)
                        {
                            anim = 5;
                        }
                        // Once timeLock is true the clamp above no longer applies, so anim can
                        // advance to the recovery frame.
                        if (currentTime - attackDuration > 750)  //If its been taunting for a while, just recover!
                        {
                            timeLock = true;
                            attackDuration = currentTime;
                        }
                    }
                    

                    // During a flinch, contact still hurts and pushes the player by 6 px, but an
                    // attack only plays the sound and does not restart the flinch; seeds are not
                    // checked in this state.
                    if (InHitBox(player))
                    {
                        if (player.isAttacking)
                        {
                            Sound.Play(Sounds.Tink);
                        }

                        if (!player.isHit)
                        {
                            player.CurrentHp -= 5 + 5 * (int)Game1.gameDifficulty;
                            player.DamagePlayer();
                        }
                        //pushing the player back
                        player.absPosition.X += 6;
                        player.relPosition.X += 6;
                    }
                }
                else
                {
                    // anim is zeroed after its increment earlier in this update, so Draw always
                    // shows row 0 of column 3 during the fall.
                    anim = 0;

                    // First update of the fall: it stamps lockTime, which all three stages measure
                    // against, and starts a 4000-long screen shake.
                    if (!timeLock)
                    {
                        timeLock = true;
                        lockTime = currentTime;
                        FruitEffects.FrameShake(4000);
                        
                        Sound.Play(Sounds.ShortRumble);
                        fallStage1 = true;

                        for (int i = 0; i < 10; i++)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                        }
                    }

                    // The stages end at 1000, 2000 and 3000 ms after lockTime; stage 1 only waits,
                    // with the boss motionless.
                    if (fallStage1)
                    {
                        if (currentTime - lockTime > 1000)
                        {
                            
                            fallStage1 = false;
                            fallStage2 = true;
                            Sound.Play(Sounds.ShortRumble);
                            for (int i = 0; i < 10; i++)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            }


                        }
                      
                    }
                    else if (fallStage2)
                    {
                        // Sinking is counted per call, not per millisecond, so the distance
                        // depends on the update rate; at 60 calls a second this stage moves about
                        // 120 px.
                        pos.Y += 2;
                        if (currentTime - lockTime > 2000)
                        {
                           
                            fallStage2 = false;
                            fallStage3 = true;

                            Sound.Play(Sounds.LongRumble);
                            Sound.Play(Sounds.WoahFall);
                            for (int i = 0; i < 10; i++)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 5000);
                            }
                            

                        }
                    }
                    else if (fallStage3)
                    {
                        // Each call turns the sprite 0.1 rad and drops it 5 px, and keeps setting
                        // the player's tumbling flag for as long as this stage lasts.
                        rot += 0.1f;
                        pos.Y += 5;
                        player.isTumbling = true;
                        if (currentTime - lockTime > 3000)
                        {
                            Sound.Play(Sounds.Boom);
                            
                            fallStage3 = false;
                            // With isDead set and all stage flags false, later updates in state 3
                            // only zero anim, and Draw stops drawing both textures.
                            isDead = true;

                            for (int i = 0; i < 10; i++)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 4000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 4000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 4000);
                                FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 150 + (i * 70) + randomNumber.Next(-20, 20), pos.Y + randomNumber.Next(-30, 30), 4000);
                            }


                            // FatKid is called only if the player is neither dead nor dying when
                            // the boss lands.
                            if (!player.isDead && !player.isDying)
                            {
                                player.FatKid();
                            }


                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Draws nothing unless the boss is within 900 px horizontally of the player, on either
        /// side.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            if (Math.Abs(pos.X - player.absPosition.X) < 900)
            {
                Point drawPoint = new Point();
                // Screen X is the player's screen X plus the boss's world distance from the
                // player; Y is used unchanged, so vertical world and screen coordinates coincide.
                drawPoint.X = player.relPosition.X + (pos.X - player.absPosition.X);
                drawPoint.Y = pos.Y;

                Point coverDrawPos = new Point();
                coverDrawPos.X = player.relPosition.X + (coverPos.X - player.absPosition.X);
                coverDrawPos.Y = coverPos.Y;

                if (!isDead)
                {

                    // The destination is 1.5 times the frame size, so 128×128 frames are drawn at
                    // 192×192 while origin stays in source-pixel units.
                    int actualSpriteWidth = (int)(1.5f * frameWidth);
                    int actualSpriteHeight = (int)(1.5f * frameHeight);
                    // Column CurrentState selects the state, and row anim % numOfFrames selects
                    // the frame within it.
                    spriteBatch.Draw(bossTexture, new Rectangle(drawPoint.X, drawPoint.Y, actualSpriteWidth, actualSpriteHeight), new Rectangle(CurrentState * frameWidth, (anim % numOfFrames) * frameHeight, frameWidth, frameHeight), Color.White, rot, origin, flip, layer);
                    // The cover is stretched 300 px wider than its texture and uses the overload
                    // without rotation, origin or layer depth.
                    spriteBatch.Draw(coverTexture, new Rectangle(coverDrawPos.X, coverDrawPos.Y, coverTexture.Width + 300, coverTexture.Height), Color.White);
                }
              
                
            }
        }

        /// <summary>
        /// Restores the fight to fixed coordinates, giving a starting box, cover offset, facing and
        /// AttackCount that differ from the constructor's.
        /// </summary>
        public void Reset()
        {
            CurrentState = 0;
            pos.X = 8940;
            pos.Y = 560;
            // 8812 = 8940-128 and 304 = 560-256, the same offsets recovery uses, rather than the
            // constructor's +128/-128.
            HitBoxPos.X = 8812;
            HitBoxPos.Y = 304;
            HitBoxSize = 128;
            coverPos.X = pos.X - 200;
            // pos.Y stays 560 here and coverPos.Y copies it; because fightStarted is cleared,
            // Update snaps pos.Y to the ground again when the player next approaches.
            Level.FindGround(pos.X, pos.Y);
            coverPos.Y = pos.Y;

            rot = 0;
            anim = 0;
            attackDuration = 0;

            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            isVisible = false;
            flip = SpriteEffects.FlipHorizontally;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;
            lockTime = 0;
            AttackCount = 3;
        }

        /// <summary>
        /// Tests the player's four corners: edges at absPosition.X ± spriteSize/2, and tops and
        /// bottoms at absPosition.Y - spriteSize and absPosition.Y. X uses strict bounds and Y
        /// inclusive ones, so overlap registers only when a corner lies inside. For example, with a
        /// box at (100, 200), size 128, a player at (150, 250) and spriteSize 64, the left-bottom
        /// corner (118, 250) is inside.
        /// </summary>
        public bool InHitBox(Player player)
        {
            
            if (player.absPosition.X - player.spriteSize / 2 > HitBoxPos.X && player.absPosition.X - player.spriteSize / 2 < HitBoxPos.X + HitBoxSize && 
                player.absPosition.Y - player.spriteSize >= HitBoxPos.Y && player.absPosition.Y - player.spriteSize <= HitBoxPos.Y + HitBoxSize)
            {
                return true;
            }
            if (player.absPosition.X - player.spriteSize / 2 > HitBoxPos.X && player.absPosition.X - player.spriteSize / 2 < HitBoxPos.X + HitBoxSize &&
       player.absPosition.Y >= HitBoxPos.Y && player.absPosition.Y <= HitBoxPos.Y + HitBoxSize)
            {
                return true;
            }
            if (player.absPosition.X + player.spriteSize / 2 > HitBoxPos.X && player.absPosition.X + player.spriteSize / 2 < HitBoxPos.X + HitBoxSize &&
       player.absPosition.Y >= HitBoxPos.Y && player.absPosition.Y <= HitBoxPos.Y + HitBoxSize)
            {
                return true;
            }
            if (player.absPosition.X + player.spriteSize / 2 > HitBoxPos.X && player.absPosition.X + player.spriteSize / 2 < HitBoxPos.X + HitBoxSize &&
          player.absPosition.Y - player.spriteSize >= HitBoxPos.Y && player.absPosition.Y - player.spriteSize <= HitBoxPos.Y + HitBoxSize)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// A single-point test with strict bounds on every side, so a seed exactly on the box's
        /// edge does not count.
        /// </summary>
        public bool SeedInHitBox(Point seedPos)
        {
            if (seedPos.X > HitBoxPos.X && seedPos.X < HitBoxPos.X + HitBoxSize &&
                seedPos.Y > HitBoxPos.Y && seedPos.Y < HitBoxPos.Y + HitBoxSize)
            {
                return true;
            }
            return false;
        }


    }
}

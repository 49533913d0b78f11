/*
 * Runs the end boss as a time-driven state machine. It wakes when the player is within 900 pixels
 * and walks toward them. On a cooldown it launches a timed attack, it takes damage from banana
 * slams and seeds, it gloats after landing a hit, and it dies when its hit points run out.
 * UpdateBoss first advances the timers, then starts attacks, then handles the current state. Each
 * state rebuilds the hit box before testing the player against it. RenderBoss draws the sprite row
 * matching the state, so Initialize must run first. isDead signals other code that the fight is
 * over.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BobbinsQuest
{
    class Boss
    {
        public Point pos;
        int hp;
        int anim;
        int numOfFrames;
        int frameWidth, frameHeight;
        int speed;
        bool isVisible;
        bool fightStarted;
        /// <summary>
        /// currentTimeMS drives every timer. lastTime marks the last animation step, lockTime the
        /// entry to recoil or celebrating, and attackTime the last attack start or release.
        /// </summary>
        double currentTimeSec, currentTimeMS, lastTime, lockTime, attackTime;
        /// <summary>
        /// Set when the boss lands a hit. It blocks further damage to both the player and the boss
        /// until the boss switches to the celebrating state.
        /// </summary>
        bool isCelebrating;
        /// <summary>
        /// Set when the fight starts and reused as the start of the dying timer.
        /// </summary>
        double startTime;
        /// <summary>
        /// Makes recoil and celebrating run their entry step only once.
        /// </summary>
        bool timeLock;
        bool deathTimeLock;
        Vector2 origin;
        float layer;
        SpriteEffects flip;
        float rot;
        /// <summary>
        /// Time between attacks; it gets shorter as difficulty rises.
        /// </summary>
        double attackCooldown ;
        double attackDuration;
        Texture2D bossTexture;
        Rectangle hitBox;
        /// <summary>
        /// Top-left corner of the damage area in world coordinates. The hit tests read hitBoxPos
        /// and hitBoxSize rather than hitBox.
        /// </summary>
        Point hitBoxPos;
        Point hitBoxSize;

        public bool isDead;

        /// <summary>
        /// Numeric values pick sprite-sheet rows; dead is never drawn.
        /// </summary>
        public enum State
        {
            idle,
            moving,
            attacking,
            recoil,
            celebrating,
            dying,
            dead
        }

        State currentState = State.idle;

        /// <summary>
        /// Eight hit points means four banana slams at 2 each, or eight seeds at 1 each. The
        /// cooldown is 3000 minus 500 per difficulty step; for example, difficulty 2 gives 2000 ms.
        /// </summary>
        public Boss(int x, int y)
        {
            hp = 8;
            anim = 0;
            flip = SpriteEffects.FlipHorizontally;
            layer = 0.9f;
            rot = 0;

            pos.X = x;
            pos.Y = y;

            origin.X = 64;
            origin.Y = 128;

            hitBoxPos = new Point(pos.X, pos.Y);
            hitBoxSize = new Point(64, 64);
            hitBox = new Rectangle(hitBoxPos.X, hitBoxPos.Y, hitBoxSize.X, hitBoxSize.Y);

            isVisible = false;
            fightStarted = false;
            currentTimeSec = 0;
            currentTimeMS = 0;
            attackTime = 0;
            lastTime = 0;
            startTime = 0;
            timeLock = false;
            lockTime = 0;
            isCelebrating = false;
            deathTimeLock = false;

            attackCooldown = 3000 - 500*(int)Game1.gameDifficulty;
            attackDuration = 1000;

            speed = 3;
            isDead = false;
        }

        /// <summary>
        /// Restores the constructor's values but always puts the boss back at world (12400, 500).
        /// </summary>
        public void Reset()
        {
            currentState = State.idle;
            hp = 8;
            anim = 0;
            flip = SpriteEffects.FlipHorizontally;
            layer = 0.9f;
            rot = 0;

            pos.X = 12400;
            pos.Y = 500;

            origin.X = 64;
            origin.Y = 128;

            hitBoxPos = new Point(pos.X, pos.Y);
            hitBoxSize = new Point(64, 64);
            hitBox = new Rectangle(hitBoxPos.X, hitBoxPos.Y, hitBoxSize.X, hitBoxSize.Y);

            isVisible = false;
            fightStarted = false;
            currentTimeSec = 0;
            currentTimeMS = 0;
            attackTime = 0;
            lastTime = 0;
            startTime = 0;
            timeLock = false;
            lockTime = 0;
            isCelebrating = false;
            deathTimeLock = false;

            attackCooldown = 3000 - 500 * (int)Game1.gameDifficulty;
            attackDuration = 1000;

            speed = 3;
            isDead = false;
        }

        /// <summary>
        /// The sheet has 16 columns and 6 rows. The origin becomes the bottom center of a frame,
        /// replacing the constructor's value.
        /// </summary>
        public void Initialize(Texture2D tex)
        {
            bossTexture = tex;
            numOfFrames = 16;
            frameWidth = bossTexture.Width / numOfFrames;
            frameHeight = bossTexture.Height / 6;
            origin = new Vector2(frameWidth / 2, frameHeight);
        }

        public void UpdateBoss(double timeMS, double timeSec, Player player)
        {
            Vector2 bossPos = new Vector2(this.pos.X, this.pos.Y); 
            Vector2 playerPos = new Vector2(player.absPosition.X, player.absPosition.Y);
            float dist = Vector2.Distance(bossPos, playerPos);

            // Straight-line distance. While the player is 900 or more pixels away, nothing below
            // runs, so timers and states pause.
            if (Math.Abs(dist) < 900)
            {
                isVisible = true;
            }
            else
            {
                isVisible = false;
            }

            if (isVisible)
            {
                if (!fightStarted)
                {
                    // On first sight the boss drops to the ground plus 8 pixels, the same offset
                    // the moving state uses.
                    fightStarted = true;
                    startTime = timeSec;
                    pos.Y = Level.FindGround(pos.X, pos.Y);
                    pos.Y += 8;
                }

                currentTimeSec += timeSec;
                currentTimeMS += timeMS;

                // Advances a frame every 47 ms, except when dead.
                if (Math.Abs(currentTimeMS - lastTime) > 47)
                {
                    if (currentState != State.dead)
                    {
                        anim++;
                    }
                    lastTime = currentTimeMS;
                }

                //Start attack logic
                if (Math.Abs(currentTimeMS - attackTime) > attackCooldown && currentState != State.recoil && currentState != State.celebrating && currentState != State.dying && currentState != State.dead)
                {
                    // An attack starts once more than attackCooldown ms have passed since
                    // attackTime, outside recoil, celebrating, dying and dead. The effect is
                    // queued 64 pixels ahead on the facing side; None means facing right.
                    currentState = State.attacking;
                    attackTime = currentTimeMS;
                    Sound.Play(Sounds.BossAttackShout);
                    FruitEffects.FrameShake(500);

                    if (flip == SpriteEffects.None)
                    {
                        FruitEffects.QueueEffect((int)Level.EffectType.BossAttack, pos.X + 64, pos.Y - 32, 400);
                    }
                    else
                    {
                        FruitEffects.QueueEffect((int)Level.EffectType.BossAttack, pos.X - 64, pos.Y - 32, 400);
                    }
                }


                //Idle state ****************************
                if (currentState == State.idle)
                {
                    // More than 64 pixels away horizontally starts walking, but the rest of this
                    // branch still runs in this update.
                    if (Math.Abs(player.absPosition.X - pos.X) > 64)
                    {
                        currentState = State.moving;
                    }

                    //Hit boxes------------------------------------
                    hitBoxSize.X = 64;
                    // Idle and moving use a 64x125 box from 224 to 99 pixels above pos.Y, shifted
                    // 32 pixels ahead on the facing side. Facing right it spans pos.X+32 to
                    // pos.X+96.
                    hitBoxSize.Y = 125;

                    if (flip == SpriteEffects.None)
                    {
                        hitBoxPos.X = pos.X + 32;
                        hitBoxPos.Y = pos.Y - 224;
                    }
                    else
                    {
                        hitBoxPos.X = pos.X - 96;
                        hitBoxPos.Y = pos.Y - 224;
                    }

                    hitBox = new Rectangle(hitBoxPos.X, hitBoxPos.Y, hitBoxSize.X, hitBoxSize.Y);

                    //collide with player
                    if (IsInHitBox(player) && !player.isAttacking && !isCelebrating)
                    {
                        // Contact damage is 39 plus 5 per difficulty step, for example 44 at
                        // difficulty 1. isCelebrating limits this to one hit until the boss
                        // switches to celebrating.
                        player.CurrentHp -= 39 + 5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        isCelebrating = true;
                    }

                    //collide with banana slam
                    if (IsInHitBox(player) && player.isAttacking && !isCelebrating)
                    {
                        // A slam costs 2 HP. Recoil then blocks further hits, since only idle and
                        // moving test for them.
                        hp -= 2;
                        currentState = State.recoil;
                    }

                    //collide with seed
                    if (player.seedInFlight == true && InHitBox(player.seedPos) && !isCelebrating)
                    {
                        // A seed costs 1 HP and is removed through KillSeed, so it cannot hit
                        // twice.
                        hp--;
                        currentState = State.recoil;
                        player.KillSeed();
                    }

                    //------------------------------------

                    if (isCelebrating && Math.Abs(currentTimeMS - attackTime) > attackDuration)
                    {
                        // Once attackDuration has passed since attackTime, a landed hit turns into
                        // the celebrating state.
                        currentState = State.celebrating;
                        isCelebrating = false;
                    }
                }


                //Attacking state *************************
                else if (currentState == State.attacking)
                {
                    //Hit boxes------------------------------------
                    hitBoxSize.X = 224;
                    // The attack box is 224x128 and ends at pos.Y. Facing right it spans pos.X-96
                    // to pos.X+128; facing left, pos.X-128 to pos.X+96.
                    hitBoxSize.Y = 128;

                    if (flip == SpriteEffects.None)
                    {
                        hitBoxPos.X = pos.X - 96;
                        hitBoxPos.Y = pos.Y - 128;
                    }
                    else
                    {
                        hitBoxPos.X = pos.X - 128;
                        hitBoxPos.Y = pos.Y - 128;
                    }

                    hitBox = new Rectangle(hitBoxPos.X, hitBoxPos.Y, hitBoxSize.X, hitBoxSize.Y);

                    //Hit Boxes ---------------------------
                    if (IsInHitBox(player) && !isCelebrating)
                    {
                        // Unlike idle and moving, this branch hurts the player even while they are
                        // attacking.
                        player.CurrentHp -= 39 + 5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        isCelebrating = true;
                    }
                    //--------------------------

                    if (isCelebrating && Math.Abs(currentTimeMS - attackTime) > attackDuration)
                    {
                        currentState = State.celebrating;
                        isCelebrating = false;
                    }

                    // After attackDuration a miss returns to walking. A hit was already turned
                    // into celebrating above, which this check excludes.
                    if (currentState != State.recoil && currentState != State.celebrating && Math.Abs(currentTimeMS - attackTime) > attackDuration)
                    {
                        currentState = State.moving;
                    }
                }


                //Moving State *********************
                else if (currentState == State.moving)
                {
                    // Within 64 pixels the boss stops; otherwise it steps speed pixels toward the
                    // player and turns to face them.
                    if (Math.Abs(pos.X - player.absPosition.X) < 64 && currentState != State.attacking && currentState != State.celebrating)
                    {
                        currentState = State.idle;
                    }
                    else if (player.absPosition.X > pos.X)
                    {
                        pos.X += speed;
                        flip = SpriteEffects.None;
                    }
                    else if (player.absPosition.X < pos.X)
                    {
                        pos.X -= speed;
                        flip = SpriteEffects.FlipHorizontally;
                    }

                    pos.Y = Level.FindGround(pos.X, pos.Y);
                    // Keeps the feet 8 pixels below the ground reading, matching the first-sight
                    // placement.
                    pos.Y += 8;

                    //Hit Boxes ---

                    hitBoxSize.X = 64;
                    hitBoxSize.Y = 125;

                    if (flip == SpriteEffects.None)
                    {
                        hitBoxPos.X = pos.X + 32;
                        hitBoxPos.Y = pos.Y - 224;
                    }
                    else
                    {
                        hitBoxPos.X = pos.X - 96;
                        hitBoxPos.Y = pos.Y - 224;
                    }

                    hitBox = new Rectangle(hitBoxPos.X, hitBoxPos.Y, hitBoxSize.X, hitBoxSize.Y);

                    //collide with player
                    if (IsInHitBox(player) && !player.isAttacking && !isCelebrating)
                    {
                        player.CurrentHp -= 39 + 5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        isCelebrating = true;
                    }

                    //collide with banana slam
                    if (IsInHitBox(player) && player.isAttacking && !isCelebrating)
                    {
                        // The spark appears at the hit box's left edge, halfway down.
                        FruitEffects.QueueEffect((int)Level.EffectType.Spark, (hitBoxPos.X), hitBoxPos.Y + hitBoxSize.Y / 2, 300, Color.Yellow);//fancy spark!
                        hp -= 2;
                       currentState = State.recoil;
                    }

                    //collide with seed
                    if (player.seedInFlight == true && InHitBox(player.seedPos) && !isCelebrating)
                    {
                        hp--;
                        currentState = State.recoil;
                        player.KillSeed();
                    }
                    //----------------------------------------
                    if (isCelebrating && Math.Abs(currentTimeMS - attackTime) > attackDuration)
                    {
                        currentState = State.celebrating;
                        isCelebrating = false;
                    }
                }


                //Recoil State *********************
                else if (currentState == State.recoil)
                {
                    // Entry runs once: it restarts the animation and plays the hit sound.
                    if (timeLock == false) { timeLock = true; lockTime = currentTimeMS; anim = 0; Sound.Play(Sounds.BossHit); }

                    //This is releasing
                    if (Math.Abs(currentTimeMS - lockTime) > 1000)
                    {
                        // After 1000 ms the boss walks again. Resetting attackTime restarts the
                        // cooldown, so no attack follows at once.
                        currentState = State.moving;
                        timeLock = false;
                        attackTime = currentTimeMS;
                    }
                    // Checked after the release, so an HP of 0 or below always wins and leads to
                    // dying.
                    if (hp <= 0)
                    {
                        currentState = State.dying;
                        attackTime = currentTimeMS;
                        timeLock = false;
                    }
                }
                
                //Celebrating state *********************
                else if (currentState == State.celebrating)
                {
                    // Entry runs once; after 1200 ms of gloating the boss walks again with a fresh
                    // cooldown.
                    if (timeLock == false) { timeLock = true; lockTime = currentTimeMS; anim = 0; Sound.Play(Sounds.BossCackle); }

                    //This is releasing
                    if (Math.Abs(currentTimeMS - lockTime) > 1200)
                    {
                        currentState = State.moving;
                        attackTime = currentTimeMS;
                        timeLock = false;
                    }
                }

                //Dying State *************************
                else if (currentState == State.dying)
                {
                    // startTime is reused as the death timer; after 800 ms the boss becomes dead.
                    // The frame is capped at 15, the last column.
                    if (deathTimeLock == false)
                    {
                        deathTimeLock = true;
                        startTime = currentTimeMS;
                        anim = 0;
                    }
                    if (Math.Abs(currentTimeMS - startTime) > 800)
                    {
                        currentState = State.dead;
                        Sound.Play(Sounds.Pop);
                    }
                    if (anim > 15)
                    {
                        anim = 15;
                    }
                }

                //Dead state *****************************
                else if (currentState == State.dead)
                {
                    // Holds the last frame and raises isDead on every update.
                    anim = 15;
                    isDead = true;
                }
            }
        }
        
        public void RenderBoss(SpriteBatch spriteBatch, Player player)
        {
            // Drawn only within 900 pixels horizontally, and never once dead. It is drawn at twice
            // the frame size, anchored at the bottom-center origin.
            if (Math.Abs(pos.X - player.absPosition.X) < 900)
            {
                Point drawLoc;

                // Screen X is the player's screen X plus the world gap between boss and player.
                drawLoc.X = player.relPosition.X + (pos.X - player.absPosition.X);
                drawLoc.Y = pos.Y;

                if (currentState != State.dead)
                {
                    spriteBatch.Draw(bossTexture,
                    new Rectangle(drawLoc.X, drawLoc.Y, frameWidth * 2, frameHeight * 2),
                        new Rectangle((anim % numOfFrames) * frameWidth, (int)currentState * frameHeight, frameWidth, frameHeight),
                        Color.White, rot, origin, flip, layer);
                } 
            }
        }

        /// <summary>
        /// Tests four corners of the player's box: X plus or minus half of hitBoxSize, with Y at
        /// the feet and hitBoxSize above them. Returns true if any corner lies strictly inside; a
        /// corner exactly on an edge does not count.
        /// </summary>
        public bool IsInHitBox(Player player)
        {
            //lower right
            if ((player.absPosition.X + player.hitBoxSize / 2) > hitBoxPos.X && (player.absPosition.X + player.hitBoxSize / 2) < (hitBoxPos.X + hitBoxSize.X) && player.absPosition.Y < hitBoxPos.Y + hitBoxSize.Y && player.absPosition.Y > hitBoxPos.Y)
            {
                return true;
            }

            //lower left
            if ((player.absPosition.X - player.hitBoxSize / 2) > hitBoxPos.X && (player.absPosition.X - player.hitBoxSize / 2) < (hitBoxPos.X + hitBoxSize.X) && player.absPosition.Y < hitBoxPos.Y + hitBoxSize.Y && player.absPosition.Y > hitBoxPos.Y)
            {
                return true;
            }

            //upper right
            if ((player.absPosition.X + player.hitBoxSize / 2) > hitBoxPos.X && (player.absPosition.X + player.hitBoxSize / 2) < (hitBoxPos.X + hitBoxSize.X) && (player.absPosition.Y - player.hitBoxSize) < hitBoxPos.Y + hitBoxSize.Y && (player.absPosition.Y - player.hitBoxSize )> hitBoxPos.Y)
            {
                return true;
            }

            //upper left
            if ((player.absPosition.X - player.hitBoxSize / 2) > hitBoxPos.X && (player.absPosition.X - player.hitBoxSize / 2) < (hitBoxPos.X + hitBoxSize.X) && (player.absPosition.Y - player.hitBoxSize) < hitBoxPos.Y + hitBoxSize.Y && (player.absPosition.Y - player.hitBoxSize) > hitBoxPos.Y)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Point test with the same strict edges, used for the seed position.
        /// </summary>
        public bool InHitBox(Point objPos)
        {
            if (objPos.X > hitBoxPos.X && objPos.X < (hitBoxPos.X + hitBoxSize.X) && objPos.Y < hitBoxPos.Y + hitBoxSize.Y && objPos.Y > hitBoxPos.Y)
            {
                return true;
            }

            return false;
        }
    }
}

/*
 * Runs a boss enemy as a state machine on its own millisecond clock: it wakes when the player
 * comes within 400 pixels of it, then cycles dash, dash, leap attacks with an idle pause between
 * each. Update handles one state per call, deals contact damage to a player who is not attacking,
 * and takes damage from melee hits or seeds only while idle, passing through a recoil state that
 * can lead to dying and then isDead. Initialize must run before Update or Draw because it derives
 * frame size and hit radius from the texture. Draw picks the sheet row by the current state and
 * the column by the animation counter.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    class OrangeBoss
    {

        public Point pos;
        /// <summary>
        /// A melee hit removes 2 and a seed 1, so three melee hits or six seeds finish the boss.
        /// </summary>
        private int hp;
        private int speed;
        private int hitRadius;

        /// <summary>
        /// Values double as row indices in the sprite sheet, so their order must match the
        /// texture's rows; falling has a row but Update does nothing in it.
        /// </summary>
        public enum State
        {
            idle = 0,
            moving = 1,
            attacking1 = 2,
            attacking2 = 3,
            falling = 4,
            recoil = 5,
            dying = 6
        }

        private Texture2D bossTexture;
        private int anim;
        private int numOfFrames, numOfStates;
        private int frameWidth, frameHeight;

        private float layer;
        private SpriteEffects flip;
        private float rot;
        private Vector2 origin;

        private bool isVisible;
        private bool fightStarted;
        public bool isDead;

        /// <summary>
        /// timeLock marks that a timed state has already stored its start in lockTime; the states
        /// that use it clear it when they leave.
        /// </summary>
        private bool timeLock;
        /// <summary>
        /// Count of attacks started; modulo 3 picks the next attack.
        /// </summary>
        private int attackSequence;

        /// <summary>
        /// Set after contact damage and cleared 1000 ms later, so touching the boss costs the
        /// player at most one hit per second.
        /// </summary>
        private bool noHitPlayer;

        /// <summary>
        /// attackTime marks when the last attack or recoil ended, and attackDuration is the idle
        /// pause before the next attack.
        /// </summary>
        private int currentTime, lastTime, lockTime, attackTime, attackDuration, hitCooldown;

        /// <summary>
        /// Leap parameters: the landing X, the centre of the arc, the ground height at the landing
        /// X, the current arc angle and the point where the leap began.
        /// </summary>
        private int targetDashLocation;
        private int xCenter;
        private int targetYLanding;
        private float attackRot;
        private bool isLanded;
        private Point startPoint;
        private int landTime;

        private State currentState;

        public OrangeBoss(int x, int y)
        {
            pos.X = x;
            pos.Y = y;
            rot = 0.0f;
            hp = 6;
            anim = 0;
            attackDuration = 1000;
            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            // FlipHorizontally is what the dash and leap treat as heading left.
            flip = SpriteEffects.FlipHorizontally;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;
            lockTime = 0;
            speed = 4;
            targetDashLocation = 0;
            isLanded = false;
            attackRot = 0;
            xCenter = 0;
            targetYLanding = 0;
            startPoint = new Point(0, 0);
            noHitPlayer = false;
        }

        public void Initialize(Texture2D tex)
        {
            bossTexture = tex;
            numOfFrames = 8;
            numOfStates = 7;
            // The sheet is 8 frames wide and 7 rows tall, one row per State value; e.g. a
            // 1024-pixel-wide sheet gives 128-pixel frames and a hit radius of 72.
            frameWidth = tex.Width / numOfFrames;
            frameHeight = tex.Height / numOfStates;
            origin.X = frameWidth / 2f;
            origin.Y = frameHeight / 2f;
            hitRadius = frameWidth / 2 + 8;
        }

        public void Update(int time, Player player)
        {
            currentTime += time;
            if ((currentTime - lastTime) > 47)
            {
                anim++;
                lastTime = currentTime;
            }

            // True when the boss is less than 400 pixels ahead of the player or anywhere behind;
            // Update never turns visibility off again, and the music starts once.
            if (pos.X - player.absPosition.X < 400)
            {
                isVisible = true;
                if (!fightStarted)
                {
                    fightStarted = true;
                    Sound.Play(Sounds.Vengence);
                }
            }

            if (isVisible)
            {
                switch (currentState)
                {
                    case State.idle:
                        {
                            // Idle uses a radius 8 pixels larger than the other states, and seeds
                            // are tested against hitRadius - 16, half the frame width here.
                            hitRadius = frameWidth / 2 + 16;
                            // After attackDuration (1000 ms) of idling, remainders 0 and 1 start a
                            // dash and 2 a leap, giving dash, dash, leap repeating.
                            if (currentTime - attackTime > attackDuration)
                            {
                                switch(attackSequence % 3)
                                {
                                    case 0 :
                                        {
                                            currentState = State.attacking1;
                                            attackSequence++;
                                            break;
                                        }
                                    case 1 :
                                        {
                                            currentState = State.attacking1;
                                            attackSequence++;
                                            break;
                                        }
                                    case 2 :
                                        {
                                            currentState = State.attacking2;
                                            attackSequence++;
                                            break;
                                        }
                                    default :
                                        {
                                            currentState = State.attacking1;
                                            attackSequence++;
                                            break;
                                        }
                                }
                            }
                            // A melee hit lands only while idle; it sparks, costs 2 hp and
                            // switches to recoil, so one swing cannot hit again until the boss is
                            // idle again.
                            if (IsInHitRadius(player) && player.isAttacking)
                            {
                                FruitEffects.QueueEffect((int)Level.EffectType.Spark, pos.X, pos.Y, 300, Color.Orange);
                                currentState = State.recoil;
                                hp -= 2;
                            }
                            if (player.seedInFlight)
                            {
                                Vector2 seedPos = new Vector2();
                                seedPos.X = player.seedPos.X;
                                seedPos.Y = player.seedPos.Y;
                                float dist = Vector2.Distance(new Vector2(pos.X, pos.Y), seedPos);
                                if (Math.Abs(dist) < hitRadius - 16)
                                {
                                    FruitEffects.QueueEffect((int)Level.EffectType.Spark, pos.X, pos.Y, 300, Color.Orange);
                                    currentState = State.recoil;
                                    hp--;
                                    player.KillSeed();
                                }
                            }
                            break;
                        }
                    case State.moving:
                        {
                            hitRadius = frameWidth / 2 + 8;
                            // The dash ends once within one base step (speed) of the target; the
                            // boss then turns round, goes idle and restarts the idle timer.
                            if (Math.Abs(pos.X - targetDashLocation) < speed)
                            {
                                if (flip == SpriteEffects.FlipHorizontally)
                                {
                                    flip = SpriteEffects.None;
                                }
                                else 
                                {
                                    flip = SpriteEffects.FlipHorizontally;
                                }
                                currentState = State.idle;
                                attackTime = currentTime;
                            }
                            else 
                            {
                                if (flip == SpriteEffects.FlipHorizontally)
                                {
                                    // Each step is speed plus the difficulty value, e.g. 4 + 2 = 6
                                    // pixels per update at difficulty 2.
                                    pos.X -= (speed + (int)Game1.gameDifficulty);
                                }
                                else
                                {
                                    pos.X += (speed + (int)Game1.gameDifficulty);
                                }
                            }
                            if (IsInHitRadius(player) && !player.isAttacking && !noHitPlayer)
                            {
                                // Dash contact costs a flat 30 HP, while the attack states add 5
                                // per difficulty level.
                                player.CurrentHp -= 30;
                                player.DamagePlayer();
                                noHitPlayer = true;
                                hitCooldown = currentTime;
                            }
                            break;
                        }
                    case State.attacking1:
                        {
                            hitRadius = frameWidth / 2 + 8;
                            if (!timeLock)
                            {
                                timeLock = true;
                                lockTime = currentTime;
                            }
                            // Wind-up: the boss stays put for 1000 ms, then dashes 620 pixels in
                            // the direction it faces.
                            if ((currentTime - lockTime) > 1000)
                            {
                                timeLock = false;
                                currentState = State.moving;
                                if (flip == SpriteEffects.FlipHorizontally)
                                {
                                    targetDashLocation = pos.X - 620;
                                }
                                else
                                {
                                    targetDashLocation = pos.X + 620;
                                }
                            }
                            if (IsInHitRadius(player) && !player.isAttacking && !noHitPlayer)
                            {
                                player.CurrentHp -= (30 + (5 * (int)Game1.gameDifficulty));
                                player.DamagePlayer();
                                noHitPlayer = true;
                                hitCooldown = currentTime;
                            }
                            break;
                        }
                    case State.attacking2:
                        {
                            hitRadius = frameWidth / 2 + 8;
                            // First update of a leap: choose a circle of radius 325 whose centre
                            // lies 325 pixels ahead, so the start point sits on it at angle PI
                            // (heading right) or 0 (heading left).
                            if (!timeLock)
                            {
                                timeLock = true;
                                lockTime = currentTime;
                                anim = 0;
                                startPoint = new Point(pos.X, pos.Y);
                                if (flip == SpriteEffects.None)
                                {
                                    targetDashLocation = pos.X + 620;
                                    xCenter = pos.X + 325;
                                    attackRot = (float)Math.PI;
                                }
                                else
                                {
                                    targetDashLocation = pos.X - 620;
                                    xCenter = pos.X - 325;
                                    attackRot = 0;
                                }
                                targetYLanding = Level.FindGround(targetDashLocation, 500);
                                Sound.Play(Sounds.OrangeRaar);
                            }
                            // Arc steps happen only on updates where the animation tick just set
                            // lastTime to currentTime, so the leap advances 0.1 radians per tick.
                            if (!isLanded && currentTime == lastTime)
                            {
                                if (flip == SpriteEffects.None)
                                {
                                    attackRot += 0.1f;
                                }
                                else
                                {
                                    attackRot -= 0.1f;
                                }
                                // Heading right from x 1000: centre 1325, angle starts at PI
                                // giving x 1000, then grows towards 2PI; sin is negative, so Y
                                // shrinks and the boss rises, then comes back down towards x 1650.
                                pos.X = xCenter + (int)(325 * (Math.Cos(attackRot)));
                                pos.Y = startPoint.Y + (int)(325 * (Math.Sin(attackRot)));
                                // Hold frame 4 of the leap row while airborne.
                                if (anim >= 4)
                                {
                                    anim = 4;
                                }
                            }
                            // Within 16 pixels of the landing X the boss snaps there; it lands
                            // once its Y is less than 16 pixels below the ground height found
                            // there, and any height above it counts.
                            if (!isLanded && (Math.Abs(pos.X - targetDashLocation) < 16))
                            {
                                pos.X = targetDashLocation;
                                if (pos.Y - targetYLanding < 16)
                                {
                                    // Sets Y 32 pixels above the ground line, then a boom, a 400
                                    // ms screen shake and an impact effect.
                                    pos.Y = Level.FindGround(targetDashLocation, 500) - 32;
                                    isLanded = true;
                                    landTime = currentTime;
                                    Sound.Play(Sounds.Boom);
                                    FruitEffects.FrameShake(400);
                                    FruitEffects.QueueEffect((int)Level.EffectType.BossAttack, pos.X, pos.Y, 400);
                                }
                            }
                            // After 250 ms on the ground the boss turns round and goes idle;
                            // clearing isLanded and timeLock lets the next leap set itself up
                            // again.
                            if (isLanded && (currentTime - landTime) > 250)
                            {
                                currentState = State.idle;
                                if (flip == SpriteEffects.None)
                                {
                                    flip = SpriteEffects.FlipHorizontally;
                                }
                                else
                                {
                                    flip = SpriteEffects.None;
                                }
                                isLanded = false;
                                attackTime = currentTime;
                                timeLock = false;
                            }
                            if (IsInHitRadius(player) && !player.isAttacking && !noHitPlayer)
                            {
                                player.CurrentHp -= (30 + (5 * (int)Game1.gameDifficulty));
                                player.DamagePlayer();
                                noHitPlayer = true;
                                hitCooldown = currentTime;
                            }
                            break;
                        }
                        
                    case State.falling :
                        {
                            break;
                        }

                    case State.recoil :
                        {
                            // Entering recoil restarts the animation on its row and plays the hit
                            // sound once.
                            if (!timeLock)
                            {
                                timeLock = true;
                                lockTime = currentTime;
                                anim = 0;
                                Sound.Play(Sounds.OrangeHit);
                            }
                            // After 1000 ms the boss returns to idle, and the full idle pause runs
                            // before the next attack.
                            if(Math.Abs(currentTime - lockTime) > 1000)
                            {
                                currentState = State.idle;
                                timeLock = false;
                                attackTime = currentTime;
                            }

                            // Checked on every recoil update, so a boss at 0 hp or below dies
                            // straight away instead of waiting out the recoil.
                            if (hp <= 0)
                            {
                                currentState = State.dying;
                                attackTime = currentTime;
                                timeLock = false;
                                anim = 0;
                            }
                             
                            break;
                        }
                        
                    case State.dying :
                        {
                            // lockTime still holds when the recoil began, so isDead is set once
                            // more than 400 ms have passed since then.
                            if (currentTime - lockTime > 400)
                            {
                                isDead = true;
                            }
                            break;
                        }
                }
                // One second after the last contact hit, the player can be hurt again.
                if (noHitPlayer)
                {
                    if ((currentTime - hitCooldown) > 1000)
                    {
                        noHitPlayer = false;
                    }

                }
            }

        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            // Drawn only within 900 pixels horizontally of the player, and not at all once isDead
            // is set.
            if ((Math.Abs(pos.X - player.absPosition.X) < 900))
            {
                Point relPos;
                relPos.X = player.relPosition.X + (pos.X - player.absPosition.X);
                relPos.Y = pos.Y;
                if (!isDead)
                {
                    // Source column is anim % 8 and source row the state's number; the origin at
                    // the frame centre makes pos the sprite centre.
                    spriteBatch.Draw(bossTexture, new Rectangle(relPos.X, relPos.Y, frameWidth, frameHeight), new Rectangle(((anim % numOfFrames) * frameWidth), ((int)(currentState) * frameHeight), frameWidth, frameHeight), Color.White, rot, origin, flip, layer);
                }
            }
        }

        /// <summary>
        /// Puts the boss back at (9500, 500), idle and hidden, for a new attempt; attackSequence
        /// keeps its value, so the attack pattern resumes where it stopped.
        /// </summary>
        public void Reset()
        {
            currentState = State.idle;
            pos.X = 9500;
            pos.Y = 500;
            rot = 0.0f;
            hp = 6;
            anim = 0;
            attackDuration = 1000;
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
            timeLock = false;
            isLanded = false;
            hitCooldown = 0;
            speed = 4;
            targetDashLocation = 0;
            xCenter = 0;
            attackRot = 0;
        }

        /// <summary>
        /// Euclidean distance between the player's world position and the boss centre, compared
        /// strictly against the radius the current state last set.
        /// </summary>
        public bool IsInHitRadius(Player player)
        {
            Vector2 playerPos = new Vector2((float)player.absPosition.X, (float)player.absPosition.Y);
            Vector2 enemyPos = new Vector2((float)pos.X, (float)pos.Y);
            float dist = Math.Abs(Vector2.Distance(playerPos, enemyPos));
            if (dist < hitRadius)
            {
                return true;
            }
            return false;
        }
    }
}

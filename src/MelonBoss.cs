/*
 * Runs a ground-standing boss fight that wakes when the player gets within 400 units to its left
 * (or is anywhere to its right), then cycles between an idle state 0, a seed-spitting state 1, a
 * hit-locked state 2 and a dying state 3. Update adds each elapsed time to currentTime, and every
 * timer works by comparing currentTime with a stored start time, so timers only advance while
 * Update is called. Initialize must run before Draw, because it supplies the textures and frame
 * sizes and snaps the boss to the ground. Seeds live in seedList as MelonSeedShot objects that
 * Update moves, tests against the player and removes, and that Draw renders in screen space.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BobbinsQuest
{
    class MelonBoss
    {
        #region Variables
        /// <summary>
        /// World position of the boss's bottom-centre point, because origin is set to the
        /// bottom-centre of a frame.
        /// </summary>
        public Point pos;
        /// <summary>
        /// Each bomb hit removes one point, so six hits defeat the boss.
        /// </summary>
        int hp;
        Point size;
        Point HitBoxPos;
        /// <summary>
        /// Shrinks the 256-wide sprite box by 105 on each side, so the body zone InHitBox uses runs
        /// from pos.X-23 to pos.X+23.
        /// </summary>
        int hitOffset;
        Texture2D bossTexture;
        Texture2D seedTex;
        /// <summary>
        /// Frame counter; the sprite column is anim % numOfFrames.
        /// </summary>
        int anim;
        int numOfFrames;
        int numOfStates;
        int frameWidth;
        int frameHeight;
        float layer;
        SpriteEffects flip;
        float rot;
        Vector2 origin;
        /// <summary>
        /// Picks both the behaviour branch in Update and the sprite row in Draw.
        /// </summary>
        int CurrentState;
        bool isVisible;
        bool fightStarted;
        public bool isDead;
        /// <summary>
        /// While true, touching the boss does no contact damage; it clears 750 after the last
        /// touch.
        /// </summary>
        bool noHitPlayer;
        /// <summary>
        /// Running total of the time values passed to Update; the timer fields below are compared
        /// against it.
        /// </summary>
        int currentTime;
        int lastTime;
        int lockTime;
        int attackTime;
        int attackDuration;
        int hitCooldown;
        int seedTimer;

        List<MelonSeedShot> seedList;

        Random randomNumber;
        int seedAnim;


        #endregion
        #region Constructors
        public MelonBoss(int x, int y)
        {
            randomNumber = new Random();

            pos.X = x;
            pos.Y = y;
            rot = 0.0f;
            hp = 6;
            anim = 0;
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
            noHitPlayer = false;
            HitBoxPos = new Point(x, y);
            size = new Point(256 , 256 );
            hitOffset = 105;

            seedList = new List<MelonSeedShot>();
            seedAnim = 0;
        }
        #endregion
        #region Methods
        public void Initialize(Texture2D tex, Texture2D seed)
        {
            bossTexture = tex;
            seedTex = seed;
            numOfFrames = 4;
            numOfStates = 4;
            frameWidth = tex.Width / numOfFrames;
            frameHeight = tex.Height / numOfStates;
            origin.X = frameWidth / 2f;
            origin.Y = frameHeight;
            pos.Y = Level.FindGround(pos.X, pos.Y);
            HitBoxPos.Y = pos.Y;
        }

        public void Update(int time, Player player)
        {
            currentTime = currentTime + time;
            // Advances both animations once more than 47 has passed since the last step.
            if (currentTime - lastTime > 47)
            {
                anim++;
                seedAnim++;
                lastTime = currentTime;
            }
            //Changes visible/fightStarted
            if (pos.X - player.absPosition.X < 400)
            {
                isVisible = true;
                if (!fightStarted)
                {
                    // Guarded so the sound plays once and the first idle period is timed from
                    // first sight.
                    fightStarted = true;
                    Sound.Play(Sounds.MelonGoAway);
                    attackTime = currentTime;
                }
            }

            if ( isVisible)
            {
                // The states are checked with separate ifs, so a transition made here lets the
                // next state's block run in the same Update.
                if (CurrentState == 0)
                {
                    if (currentTime - attackTime > attackDuration)
                    {
                        CurrentState = 1;
                        attackTime = currentTime;
                    }

                    // Keeps the idle sprite on its first frame.
                    anim = 0;
                    //Damages when bobbin bombs
                    bool playerHit = InHitBox(player);
                    // A player who is attacking while inside the body zone costs the boss one hp
                    // and locks it in state 2; otherwise touching it hurts the player.
                    if (playerHit && player.isAttacking)
                    {
                        hp--;
                        CurrentState = 2;
                        lockTime = currentTime;

                        Sound.Play(Sounds.Squish);
                        Sound.Play(Sounds.MelonHey);
                    }
                    //Damages when bobbin touches
                    else if (playerHit && !player.isAttacking && !noHitPlayer)
                    {
                        // Contact damage grows with difficulty, for example 10 + 5*2 = 20 when the
                        // difficulty casts to 2.
                        player.CurrentHp -= 10 +  5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        noHitPlayer = true;
                        hitCooldown = currentTime;
                    }

                    //Hit with seed
                    if (player.seedInFlight && player.seedPos.X > pos.X - 55 && player.seedPos.X < HitBoxPos.X + 55 &&
                            player.seedPos.Y > pos.Y - size.Y && player.seedPos.Y < pos.Y)
                    {
                        // Player seeds that reach the boss are removed without harming it; the box
                        // spans 55 either side horizontally and the sprite height above the
                        // ground.
                        Sound.Play(Sounds.Tink);
                        player.KillSeed();
                    }

                    if (noHitPlayer)
                    {
                        if (currentTime - hitCooldown > 750) noHitPlayer = false;
                    }
                }                

                if (CurrentState == 1)
                {
                    
                    // The spitting phase lasts 3000, then control returns to idle.
                    if (currentTime - attackTime > 3000)
                    {
                        CurrentState = 0;
                        attackTime = currentTime;
                    }

                    //Shoots Random Seeds
                    if(currentTime - seedTimer > 500)
                    {
                        // Next's upper bound is exclusive, so seedNum is from -174 to 173 and the
                        // heading is π ± about 0.174 rad, aiming left with a small spread; seedNum
                        // 100 gives 3.2416 rad, whose sine is about -0.1, so the seed drifts
                        // toward smaller Y.
                        int seedNum = randomNumber.Next(-174, 174);

                        float seedDirection = (float)Math.PI + (float)seedNum / 1000;
                        // Seeds start 32 left of the boss and 96 above its ground point.
                        seedList.Add(new MelonSeedShot(pos.X - 32, pos.Y - 96, seedDirection));
                        // Spacing shots by more than 500 gives roughly six seeds per 3000 phase.
                        seedTimer = currentTime;
                        Sound.Play(Sounds.Spit);
                    }
                    

                    //Damages when bobbin bombs
                    bool playerHit = InHitBox(player);
                    if (playerHit && player.isAttacking)
                    {
                        hp--;
                        CurrentState = 2;
                        lockTime = currentTime;
                        
                        Sound.Play(Sounds.Squish);
                        Sound.Play(Sounds.MelonHey);
                    }
                    //Damages when bobbin touches
                    else if (playerHit && !player.isAttacking && !noHitPlayer)
                    {
                        player.CurrentHp -= 10 + 5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        noHitPlayer = true;
                        hitCooldown = currentTime;
                    }

                    //Hit with seed
                    if (player.seedInFlight && player.seedPos.X > pos.X - 55 && player.seedPos.X < HitBoxPos.X + 55 &&
                            player.seedPos.Y > pos.Y - size.Y && player.seedPos.Y < pos.Y)
                    {
                        Sound.Play(Sounds.Tink);
                        player.KillSeed();
                    }

                    if (noHitPlayer)
                    {
                        if (currentTime - hitCooldown > 750) noHitPlayer = false;
                    }
                }

                //Hit Locked
                if (CurrentState == 2)
                {
                    // After 750 in the hit pose the boss returns to idle, unless hp has run out,
                    // in which case it enters the dying state.
                    if (currentTime - lockTime > 750)
                    {
                        CurrentState = 0;
                        attackTime = currentTime;

                        if (hp <= 0)
                        {
                            CurrentState = 3;
                            lockTime = currentTime;
                        }
                    }
                }

                if(CurrentState == 3)
                {
                    // Once 500 has passed in state 3, the boss reports itself dead and notifies
                    // the player.
                    if (currentTime - lockTime > 500)
                    {
                        isDead = true;
                        player.NotFatKid();
                    }
                }

                Point sPos;
                // Seeds move only while the boss is visible, 6 units per Update call along their
                // heading, whatever the elapsed time.
                for (int i = 0; i < seedList.Count; i++)
                {
                    bool seedDestroy = false;

                    seedList[i].pos.X = seedList[i].pos.X + 6 * (float)(Math.Cos(seedList[i].heading));
                    seedList[i].pos.Y = seedList[i].pos.Y + 6 * (float)(Math.Sin(seedList[i].heading));
                                        
                    sPos.X = (int)seedList[i].pos.X;
                    sPos.Y = (int)seedList[i].pos.Y;

                    // The seed's rounded position is tested against the player's box.
                    if (SeedInHitBox(sPos, player.absPosition, player.hitBoxSize))
                    {
                        //Damage player
                        player.CurrentHp -= 5 + 2 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        seedDestroy = true;
                    }

                    // Seeds are dropped once they are more than 1600 left of the boss or leave the
                    // 0 to 600 vertical band.
                    if (pos.X - (int)seedList[i].pos.X > 1600 || seedList[i].pos.Y < 0 || seedList[i].pos.Y > 600) seedDestroy = true; //Out of Screen

                    if (seedDestroy)
                    {
                        // Stepping i back keeps the element that shifts into slot i from being
                        // skipped.
                        seedList.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            // Drawing is skipped unless the boss is within 900 units of the player horizontally.
            if(Math.Abs(pos.X - player.absPosition.X) < 900)
            {
                Point drawPos;
                // World X is turned into screen X by offsetting from the player's on-screen
                // position; with the boss at 17515, the player at absolute 17200 and relative 400,
                // this gives 715.
                drawPos.X = player.relPosition.X + (pos.X - player.absPosition.X);
                drawPos.Y = pos.Y;

                // The source row is the state and the column is the animation frame, drawn at 1:1
                // scale and anchored at the bottom centre.
                spriteBatch.Draw(bossTexture, new Rectangle(drawPos.X, drawPos.Y, frameWidth, frameHeight),
                    new Rectangle(((anim % numOfFrames) * frameWidth), CurrentState * frameHeight,
                    frameWidth, frameHeight),
                    Color.White, rot, origin, flip, layer);

                Point sPos;
                for (int i = 0; i < seedList.Count; i++)
                {
                    sPos.X = player.relPosition.X + ((int)seedList[i].pos.X - player.absPosition.X);
                    sPos.Y = (int)seedList[i].pos.Y;
                    // Each 16x16 seed frame from an eight-frame strip is drawn at 32x32, centred
                    // via origin (8,8).
                    spriteBatch.Draw(seedTex, new Rectangle(sPos.X, sPos.Y, 32, 32),
                        new Rectangle(((seedAnim % 8) * 16), 0, 16, 16),
                        Color.White, 0, new Vector2( 8,  8), SpriteEffects.FlipHorizontally, 0.9f);
                }
            }
        }

        /// <summary>
        /// Returns true when the point lies strictly inside a box size wide centred on playerPos.X
        /// that extends size upward from playerPos.Y.
        /// </summary>
        public bool SeedInHitBox(Point seedPos, Point playerPos, int size)
        {
            if (seedPos.X < playerPos.X + (size / 2) && seedPos.X > playerPos.X - (size / 2) &&
                    seedPos.Y < playerPos.Y && seedPos.Y > playerPos.Y - (size))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the fight to its start at fixed world X 17515 on the ground; textures are kept,
        /// so Initialize need not be called again.
        /// </summary>
        public void Reset()
        {
            CurrentState = 0;

            pos.X = 17515;
            pos.Y = Level.FindGround(pos.X, pos.Y);
            rot = 0.0f;
            hp = 6;
            anim = 0;
            attackDuration = 1000;
            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            isVisible = false;
            flip = SpriteEffects.None;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;
            lockTime = 0;
            hitCooldown = 0;
            seedTimer = 0;
            noHitPlayer = false;
            seedList.Clear();
        }

        /// <summary>
        /// Tests the four corners of the player's box (bottom-right, top-right, top-left,
        /// bottom-left) against the body zone pos.X±23 by pos.Y-256 to pos.Y, strict horizontally
        /// and inclusive vertically.
        /// </summary>
        public bool InHitBox(Player player)
        {            
            //Right Hit Box Checks
            if (player.absPosition.X + player.hitBoxSize / 2 > pos.X - (size.X / 2) + hitOffset &&
                player.absPosition.X + player.hitBoxSize / 2 < pos.X + (size.X / 2) - hitOffset &&
                player.absPosition.Y <= pos.Y && player.absPosition.Y >= pos.Y - size.Y) return true;

            //Top Right
            if (player.absPosition.X + player.hitBoxSize / 2 > pos.X - (size.X / 2) + hitOffset && 
                player.absPosition.X + player.hitBoxSize / 2 < pos.X + (size.X / 2) - hitOffset &&
                player.absPosition.Y - player.hitBoxSize <= pos.Y && player.absPosition.Y - player.hitBoxSize >= pos.Y - size.Y) return true;

            //Top Left
            if (player.absPosition.X - player.hitBoxSize / 2 > pos.X - (size.X / 2) + hitOffset &&
                player.absPosition.X - player.hitBoxSize / 2 < pos.X + (size.X / 2) - hitOffset &&
                player.absPosition.Y - player.hitBoxSize <= pos.Y && player.absPosition.Y - player.hitBoxSize >= pos.Y - size.Y) return true;

            //Left Hit Box Checks
            if (player.absPosition.X - player.hitBoxSize / 2 > pos.X - (size.X / 2) + hitOffset &&
                player.absPosition.X - player.hitBoxSize / 2 < pos.X + (size.X / 2) - hitOffset && 
                player.absPosition.Y <= pos.Y && player.absPosition.Y >= pos.Y - size.Y) return true;
           

            // No corner lies inside the body zone.
            return false;
        }        
        #endregion
    }


    #region Shot Class
    /// <summary>
    /// Plain data holder for one boss seed; Update changes its fields in place through seedList.
    /// </summary>
    public class MelonSeedShot
    {
        public Vector2 pos;
        public float heading;        

        public MelonSeedShot(int x, int y, float direction)
        {
            pos.X = x;
            pos.Y = y;
            // Heading in radians, where 0 points toward +X and π points toward -X.
            heading = direction;
        }
    }
    #endregion
}

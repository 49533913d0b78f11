/*
 * Runs one enemy. MoveEnemy handles patrol, ground following and collisions with the player and
 * the player's seed, ChooseAnim advances animation and death timing, and Draw renders the enemy
 * relative to the player's screen position. monsterType picks the behaviour: type 2 stands still,
 * wakes when the player passes it and takes several hits, while other types walk back and forth
 * around their spawn X and die from one seed. MoveEnemy and ChooseAnim share isDying, isHit and
 * currentMoveTime, so both need calling each frame. isDead turns true once the death animation has
 * run past 500.
 */
using System;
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
    public class Enemy
    {
        /// <summary>
        /// Position in level coordinates, used by all movement and collision checks.
        /// </summary>
        public Point absPosition;
        /// <summary>
        /// Screen position, recomputed by Draw from the player's offset; only Y is set in the
        /// constructor.
        /// </summary>
        public Point relPosition;
        /// <summary>
        /// Spawn point; walking types patrol between its X minus range and its X plus range.
        /// </summary>
        private Point origPosition;
        private Vector2 spriteOrig;
        private Vector2 deathOrig;
        private Point spriteSize;
        private SpriteEffects effect;
        private int totalFrames;
        private float layer;
        private int range;
        public int hp;
        public int speed;
        public int monsterType;
        public int anim;
        public int direction;
        /// <summary>
        /// Y after the previous step, used to detect climbs or drops of more than 30 pixels that
        /// turn the enemy around.
        /// </summary>
        public int lastYpos;
        /// <summary>
        /// X at which type 0 last reset its roll tracking in ChooseAnim.
        /// </summary>
        public int lastPos;
        private float rot;
        private double lastMoveTime;
        /// <summary>
        /// Accumulated by ChooseAnim for types 1 and 2; MoveEnemy times the type 2 hit lock against
        /// it.
        /// </summary>
        private double currentMoveTime;
        private bool scorePopped;
        private bool vert;
        public bool isDying;
        public bool isDead;
        /// <summary>
        /// Latches the first ChooseAnim call after isDying is set, so the death setup and pop sound
        /// run once.
        /// </summary>
        private bool timeLock;
        private double timeOfDeath;
        private double currentTime;
        private double totalTime;
        /// <summary>
        /// Width and height of the box CheckProximity tests; the height becomes 256 when type 2
        /// wakes.
        /// </summary>
        private Point hitbox;
        private bool playerProximity;
        private bool isHit;
        private double hitLockTime;
        /// <summary>
        /// Sprite sheet row for living frames; type 2 switches to row 1 while hit-locked.
        /// </summary>
        private int row;
        /// <summary>
        /// Type 2 body area tested against the player's box. It starts 50x128 centred on the spawn
        /// point and becomes 50x256 standing on the base once woken.
        /// </summary>
        private Rectangle pineappleHitBox;

        public Enemy(int x, int y, int monster)
        {
            row = 0;
            hitLockTime = 0;
            isHit = false;
            absPosition.X = x;
            absPosition.Y = y;
            origPosition.X = x;
            origPosition.Y = y;
            relPosition.Y = y;
            lastYpos = y;
            speed = 3;
            monsterType = monster;
            hp = 1;
            spriteOrig.X = 32;
            spriteOrig.Y = 32;
            deathOrig = new Vector2(32, 32);
            layer = .5f;
            effect = SpriteEffects.None;
            anim = 2;
            direction = -1;
            lastPos = absPosition.X;
            currentMoveTime = 0;
            lastMoveTime = 0;
            isDying = false;
            isDead = false;
            timeLock = false;
            scorePopped = false;
            vert = false;
            playerProximity = false;
            hitbox = new Point(100, 100);
            pineappleHitBox = new Rectangle(x-25, y-64, 50, 128);

            // Per-type setup overrides the defaults above. Types 3, 4 and other values set only
            // range, so spriteSize and totalFrames keep their zero defaults.
            switch (monsterType)
            {
                case 0:
                    range = 300;
                    spriteSize.X = 64;
                    spriteSize.Y = 64;
                    spriteOrig.X = 32;
                    spriteOrig.Y = 32;
                    deathOrig.X = 64;
                    deathOrig.Y = 32;
                    totalFrames = 8;
                    break;
                case 1:
                    range = 350;
                    spriteSize.X = 128;
                    spriteSize.Y = 128;
                    spriteOrig.X = 64;
                    spriteOrig.Y = 96;
                    deathOrig.X = 64;
                    deathOrig.Y = 64;
                    totalFrames = 8;
                    break;
                case 2: //Pinapple
                    spriteSize.X = 128;
                    spriteSize.Y = 256;
                    spriteOrig.X = 64;
                    spriteOrig.Y = 256;
                    totalFrames = 8;
                    // With range 0 and hp 4, type 2 never patrols and dies after two return blows
                    // of 2 damage or four seeds.
                    range = 0;
                    hp = 4;
                    vert = false;
                    break;
                case 3:
                    range = 450;
                    break;
                case 4:
                    range = 500;
                    break;
                default:
                    range = 300;
                    break;
            }

        }
        /// <summary>
        /// Per-frame logic that does nothing once isDying is set. Walking types take one
        /// speed-sized step toward the current patrol end, while type 2 checks the player and the
        /// seed against its boxes.
        /// </summary>
        public void MoveEnemy(Player player)
        {
            if (!isDying)
            {
                if (monsterType != 2)
                {
                    // Leftward step: snap to ground, and if Y jumps more than 30 from lastYpos,
                    // undo the X move and turn right. Either way the stored Y ends 24 less than
                    // what Level.FindGround returned.
                    if (absPosition.X > origPosition.X - range && direction == -1)
                    {
                        absPosition.X += speed * direction;
                        absPosition.Y = Level.FindGround(absPosition.X, absPosition.Y);

                        if (Math.Abs(absPosition.Y - lastYpos) > 30)
                        {
                            absPosition.X -= speed * direction;
                            direction = 1;
                            absPosition.Y -= 24;
                            lastYpos = absPosition.Y;

                        }

                        else
                        {
                            absPosition.Y -= 24;
                            lastYpos = absPosition.Y;
                        }

                    }
                    // With spawn X 1000, range 300 and speed 3, the enemy walks left to X 700 and
                    // turns here, then walks right to 1300 and turns at the matching check below.
                    if (absPosition.X <= origPosition.X - range)
                    {

                        direction = 1;
                    }
                    if (absPosition.X < origPosition.X + range && direction == 1)
                    {
                        absPosition.X += speed * direction;
                        // The rightward step adds the 24 back before calling Level.FindGround; the
                        // leftward step does not.
                        absPosition.Y += 24;
                        absPosition.Y = Level.FindGround(absPosition.X, absPosition.Y);

                        if (Math.Abs(absPosition.Y - lastYpos) > 30)
                        {
                            absPosition.X -= speed * direction;
                            direction = -1;
                            absPosition.Y -= 24;
                            lastYpos = absPosition.Y;

                        }

                        else
                        {
                            absPosition.Y -= 24;
                            lastYpos = absPosition.Y;
                        }

                    }
                    if (absPosition.X >= origPosition.X + range)
                    {

                        direction = -1;
                    }

                    // Contact with the army wall position kills this enemy and calls
                    // Army.ExplodeWallUnit. All four conditions must hold, so nothing happens
                    // while Level.armyList is empty.
                    if (Army.WallPosition > 0 && Army.NumInPosition > 0 && Math.Abs(absPosition.X - Army.WallPosition) < 8 && Level.armyList.Count > 0)
                    {
                        this.isDying = true;
                        Army.ExplodeWallUnit();
                    }

                    if (player.seedInFlight == true)
                    {

                        // Type 0 uses a 32 pixel radius around absPosition. Other walking types
                        // use a box reaching half the sprite width to either side, from half the
                        // sprite height above Y down to 24 below it.
                        if (monsterType == 0)
                        {

                            Vector2 seedVec = new Vector2();
                            seedVec.X = player.seedPos.X;
                            seedVec.Y = player.seedPos.Y;

                            float distance = Vector2.Distance(new Vector2() { X = (float)this.absPosition.X, Y = (float)this.absPosition.Y }, seedVec);
                            if (Math.Abs(distance) < 32)
                            {
                                isDying = true;
                                player.KillSeed();
                                FruitEffects.QueueEffect((int)Level.EffectType.Spark, this.absPosition.X, this.absPosition.Y, 240, Color.Orange);
                            }
                        }
                        else
                        {

                            if (Math.Abs(absPosition.X - player.seedPos.X) < spriteSize.X / 2)
                            {

                                if (player.seedPos.Y < (absPosition.Y + 24))
                                {

                                    if (player.seedPos.Y > (absPosition.Y - spriteSize.Y / 2))
                                    {

                                        isDying = true;
                                        player.KillSeed();

                                    }
                                }
                            }

                        }

                    }
                }
                else // Monster type 2
                {
                    // Type 2 never moves in X, but its Y is snapped to ground on every call.
                    absPosition.Y =  Level.FindGround(absPosition.X, absPosition.Y);
                    
                    // Wakes once, the first time the player's X is past this enemy's X. The
                    // proximity box grows to 256 tall and the body box becomes 50x256 standing on
                    // the base.
                    if (!playerProximity && player.absPosition.X > absPosition.X)
                    {
                        playerProximity = true;
                        hitbox.Y = 256;
                        Sound.Play(Sounds.Bink);
                        pineappleHitBox = new Rectangle(absPosition.X - 25, absPosition.Y - 256, 50, 256);
                    }
                    
                    // While hit-locked, type 2 neither hurts the player nor takes damage until the
                    // lock below expires.
                    if (isHit == false)
                    {
                        // Contact hurts the player only when the player is neither attacking nor
                        // already hit. Damage is 5 times the numeric value of
                        // Game1.gameDifficulty.
                        if (InPineappleHitBox(player.absPosition, player.hitBoxSize) && player.isAttacking == false && player.isHit == false)     // Check hitting player
                        {
                            player.CurrentHp -= 5 * (int)Game1.gameDifficulty;
                            player.DamagePlayer();
                        }
                        else
                        {
                            // An attacking player is tested with a box 8 pixels larger, so a
                            // strike lands from slightly farther away than contact damage reaches.
                            // Each blow costs 2 hp, so from 4 hp the first blow hit-locks and the
                            // second kills.
                            if (InPineappleHitBox(player.absPosition, player.hitBoxSize + 8) && player.isAttacking == true)        // Check return blow
                            {
                                if (Level.levelNumber == 2)
                                {
                                    FruitEffects.QueueEffect((int)Level.EffectType.Spark, this.absPosition.X, this.absPosition.Y - 190, 300, Color.Yellow);
                                }
                                else
                                {
                                    FruitEffects.QueueEffect((int)Level.EffectType.Spark, this.absPosition.X, this.absPosition.Y - 190, 300, Color.Gray);
                                }
                                hp -= 2;
                                if (hp <= 0)
                                {
                                    isDying = true;
                                }
                                else
                                {
                                    isHit = true;
                                    // The lock is timed from currentMoveTime, which only
                                    // ChooseAnim advances.
                                    hitLockTime = currentMoveTime;
                                    row = 1;

                                    // A hit before the player has passed also wakes the enemy,
                                    // with the same box changes as on waking.
                                    if (!playerProximity)
                                    {
                                        playerProximity = true;
                                        hitbox.Y = 256;
                                        pineappleHitBox = new Rectangle(absPosition.X - 25, absPosition.Y - 256, 50, 256);
                                        Sound.Play(Sounds.Bink);
                                    }
                                }
                            }
                        }

                        // A seed inside the CheckProximity box costs 1 hp. The seed is consumed
                        // whether or not the enemy dies.
                        if (player.seedInFlight == true && CheckProximity(player.seedPos) == true)
                        {
                            hp--;

                            if (hp <= 0)
                            {
                                isDying = true;
                            }
                            else       // Registered seed hit monster type 2
                            {
                                isHit = true;
                                hitLockTime = currentMoveTime;
                                row = 1;

                                if (!playerProximity)
                                {
                                    playerProximity = true;
                                    hitbox.Y = 256;
                                    pineappleHitBox = new Rectangle(absPosition.X - 25, absPosition.Y - 256, 50, 256);
                                    Sound.Play(Sounds.Bink);
                                }
                            }

                            player.KillSeed();

                        }
                    } 
                    else 
                    { 
                        // Unlock from hit
                        if (currentMoveTime - hitLockTime > 1000)
                        {
                            // After more than 1000 of ChooseAnim time, the lock clears and the
                            // normal sprite row returns.
                            isHit = false;
                            row = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds time to the per-enemy clocks and picks the frame, flip and rotation that Draw uses.
        /// Dying takes precedence over every type's living animation.
        /// </summary>
        public void ChooseAnim(double time)
        {
            if (isDying)
            {
                // First call after death: both death clocks start from currentTime, the frame
                // resets to 0, and the pop sound plays once.
                if (timeLock == false)
                {
                    timeLock = true;
                    timeOfDeath = currentTime;
                    totalTime = currentTime;
                    anim = 0;
                    Sound.Play(Sounds.Pop);
                }

                currentTime += time;

                // 1000 / 30 is integer division giving 33, so a new death frame starts each time
                // more than 33 has passed. Frames stop at 8.
                if (currentTime - timeOfDeath > (1000 / 30))
                {
                    anim++;
                    timeOfDeath = currentTime;

                    if (anim > 8)
                    {
                        anim = 8;
                    }
                }


                // Once more than 500 has accumulated since death began, isDead is set; isDying
                // stays true.
                if (currentTime - totalTime > 500)
                {

                    isDead = true;
                }
            }

            else
            {

                if (monsterType == 0)
                {

                    // Type 0 rolls: rotation changes by 0.1 per call while it is more than 5
                    // pixels past lastPos in its walking direction, and lastPos catches up after
                    // 20. At one 3-pixel step per call it rolls on 5 calls out of 7, the distances
                    // 9 to 21.
                    if (direction == 1 && absPosition.X - lastPos > 5)
                    {

                        rot += .1f;
                    }
                    if (direction == -1 && lastPos - absPosition.X > 5)
                    {

                        rot -= .1f;
                    }

                    // All four cases keep frame 0. The direction alone picks the flip, and walking
                    // left is mirrored.
                    if (direction == 1 && (absPosition.X - lastPos) % 20 < 10)
                    {

                        anim = 0;
                        effect = SpriteEffects.None;
                    }

                    if (direction == 1 && (absPosition.X - lastPos) % 20 >= 10)
                    {

                        anim = 0;
                        effect = SpriteEffects.None;
                    }
                    if (direction == -1 && (lastPos - absPosition.X) % 20 < 10)
                    {

                        anim = 0;
                        effect = SpriteEffects.FlipHorizontally;
                    }

                    if (direction == -1 && (lastPos - absPosition.X) % 20 >= 10)
                    {

                        anim = 0;
                        effect = SpriteEffects.FlipHorizontally;
                    }

                    if (direction == -1 && lastPos - absPosition.X > 20)
                    {

                        lastPos = absPosition.X;
                    }

                    if (direction == 1 && absPosition.X - lastPos > 20)
                    {
                        lastPos = absPosition.X;

                    }
                }

                else if (monsterType == 1)
                {

                    // 1000 / 40 is 25, so type 1 steps through its 8 frames, wrapping to 0, each
                    // time more than 25 has passed.
                    currentMoveTime += time;
                    if (currentMoveTime - lastMoveTime > (1000 / 40))
                    {
                        anim++;
                        lastMoveTime = currentMoveTime;

                        if (anim >= totalFrames)
                        {

                            anim = 0;
                        }

                    }

                    if (direction == 1)
                    {
                        effect = SpriteEffects.None;
                    }
                    if (direction == -1)
                    {
                        effect = SpriteEffects.FlipHorizontally;
                    }
                }
                else if (monsterType == 2)
                {
                    currentMoveTime += time;

                    // Type 2 shows frame 0 until woken, then advances each time more than 47 (1000
                    // / 21) has passed. While hit-locked it loops frames 0 to 7; otherwise it
                    // plays up to frame 7 and holds there.
                    if (playerProximity == false)
                    {
                        anim = 0;
                    }
                    else
                    {
                        if (currentMoveTime - lastMoveTime > (1000 / 21))
                        {
                            anim++;
                            lastMoveTime = currentMoveTime;

                            if (isHit == true)
                            {
                                if (anim >= totalFrames)
                                {
                                    anim = 0;
                                }
                            }
                            else
                            {
                                if (anim >= totalFrames)
                                {
                                    anim = 7;
                                }
                            }

                        }

                    }
                }


            }
        }
        /// <summary>
        /// Draws only when the enemy is less than 800 pixels to the right of the player. Screen X
        /// is the player's screen X plus the world offset, and Y is drawn unchanged.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Player player, SpriteFont font)
        {
            if (absPosition.X - player.absPosition.X < 800)
            {
                relPosition.X = player.relPosition.X + (this.absPosition.X - player.absPosition.X);
                relPosition.Y = this.absPosition.Y;

                if (isDying)
                {
                    // The score text appears once per enemy and is worth 100 plus 25 times the
                    // numeric value of Game1.gameDifficulty, so a value of 2 gives +150.
                    if (scorePopped == false)
                    {
                        int points = 100 + ((int)Game1.gameDifficulty * 25);
                        FloatingText.QueueMessage(this.relPosition.X, this.relPosition.Y - 64, 1500, "+" + points.ToString(), Color.GreenYellow);
                        scorePopped = true;
                    }

                    if (monsterType == 0)
                    {

                        // Type 0's death frames are 128 wide, so the source rectangle below steps
                        // 128 per frame; spriteSize keeps this change afterwards.
                        spriteSize.X = 128;

                    }

                    if (monsterType != 2)
                    {
                        // Death frames for walking types come from row 0 of the given texture,
                        // with deathOrig as the pivot. Type 2 uses the strip starting at Y 512,
                        // two of its 256-tall rows down.
                        spriteBatch.Draw(texture, new Rectangle(relPosition.X, relPosition.Y, spriteSize.X, spriteSize.Y), new Rectangle(anim * spriteSize.X, 0, spriteSize.X, spriteSize.Y), Color.White, rot, deathOrig, effect, layer);
                    }
                    else
                    {
                        spriteBatch.Draw(texture, new Rectangle(relPosition.X, relPosition.Y, spriteSize.X, spriteSize.Y), new Rectangle(anim * spriteSize.X, 512, spriteSize.X, spriteSize.Y), Color.White, rot, spriteOrig, effect, layer);
                    }
                }

                else
                {
                    if (!vert)
                    {
                        // Living frames are picked by anim across and row down; when vert is set,
                        // frames run down column 0 instead.
                        spriteBatch.Draw(texture, new Rectangle(relPosition.X, relPosition.Y, spriteSize.X, spriteSize.Y), new Rectangle(anim * spriteSize.X, row * spriteSize.Y, spriteSize.X, spriteSize.Y), Color.White, rot, spriteOrig, effect, layer);
                    }
                    else
                    {
                        spriteBatch.Draw(texture, new Rectangle(relPosition.X, relPosition.Y, spriteSize.X, spriteSize.Y), new Rectangle(0, anim * spriteSize.Y, spriteSize.X, spriteSize.Y), Color.White, rot, spriteOrig, effect, layer);
                    }
                }
            }
        }

        public Point GetPosition()
        {
            return this.absPosition;
        }

        /// <summary>
        /// True when the point lies strictly inside a box hitbox.X wide, centred on the enemy and
        /// extending hitbox.Y upward from absPosition.Y. With the default 100x100 at (500, 400), X
        /// must be in 451..549 and Y in 301..399.
        /// </summary>
        public bool CheckProximity(Point gameEntity)
        {
            if (gameEntity.X > absPosition.X - hitbox.X / 2)
            {
                if (gameEntity.X < absPosition.X + hitbox.X / 2)
                {
                    if (gameEntity.Y < absPosition.Y)
                    {
                        if (gameEntity.Y > absPosition.Y - hitbox.Y)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a size by size square whose bottom edge is centred on pt and tests it against
        /// pineappleHitBox. For example, pt (300, 500) with size 40 gives a square with its corner
        /// at (280, 460).
        /// </summary>
        public bool InPineappleHitBox(Point pt, int size)
        {
            Rectangle ptRect;

            ptRect = new Rectangle(pt.X - size / 2, pt.Y - size, size, size);

            if (ptRect.Intersects(pineappleHitBox))
            {
                return true;
            }

            return false;
        }

    }
}

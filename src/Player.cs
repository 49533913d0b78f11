/*
 * Runs one player character per frame: reading keyboard and gamepad input, walking over sloped
 * ground, jumping, sword attacks, spitting seeds, eating, taking hits, and the fat, dying and dead
 * end phases. Update is the entry point; it takes the elapsed time since the last call and
 * advances a shared clock. While the player is in control, it calls HandleInput, then the movement
 * and action handlers, then picks playerState, which Draw uses as the sprite-sheet row. Timed
 * actions share one pattern: a lock flag records a start time on the first call, and the action
 * clears itself once enough time has passed. The class reads and writes static state on Level,
 * Game1 and Army, and Initialize must supply the textures before Draw runs.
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

namespace BobbinsQuest
{
    /// <summary>
    /// Holds two positions: absPosition in level coordinates, used for ground probes, enemy
    /// distance and seeds, and relPosition on screen, used for drawing. A horizontal move changes
    /// both, and scrolling then shifts backgroundLocation and pulls relPosition back.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Each value's position in this enum is the sprite-sheet row Draw reads, so the order must
        /// match the sheet. For example, attacking is 2, so its frames start at y = 256.
        /// </summary>
        public enum State
        {
            idle,
            moving,
            attacking,
            jumpAttack,
            falling,
            hit,
            jumping,
            eating,
            fat,
            dying,
            dead
        }

        #region Variables
        // set in constructor
        private Texture2D playerTexture;
        /// <summary>
        /// Horizontal strip of seed frames; Initialize splits it into 8 equal columns.
        /// </summary>
        private Texture2D seedShotTex;
        
        /// <summary>
        /// Horizontal scroll offset of the level. Each scroll step grows it by the same amount
        /// relPosition is pulled back, so it tracks absPosition - relPosition while the player
        /// walks.
        /// </summary>
        private int backgroundLocation;
        /// <summary>
        /// Set by the Home key here, or by R/Start in CheckForReset. Only Reset clears it; the
        /// reset itself is triggered elsewhere.
        /// </summary>
        public bool doReset;
        public Point relPosition;
        public Point absPosition;
        /// <summary>
        /// Absolute position from the previous PlayerMoving call; comparing with it shows whether
        /// the player actually moved this frame.
        /// </summary>
        public Point lastPos;
        /// <summary>
        /// Pixels moved per update when walking; also the push-back distance for walls and blocked
        /// steps.
        /// </summary>
        public int xspeed;
        public int yspeed;
        /// <summary>
        /// Starting value given to yspeed by the constructor and Reset.
        /// </summary>
        public int gravValue = -8;

        /// <summary>
        /// Previous frame's keyboard state. IsKeyHit compares against it, so it must be stored at
        /// the end of each input pass.
        /// </summary>
        KeyboardState lastState;
        KeyboardState currentState;

        GamePadState curGPstate;
        GamePadState lastGPstate;

        
        // sprite sheet variables

        // Animation representing the player
        public int anim;
        /// <summary>
        /// -1 while left is held, 1 while right is held, 0 otherwise; HandleInput sets it.
        /// </summary>
        public int direction;
        /// <summary>
        /// Rotation and anchor point in source-frame pixels. (64, 100) in a 128 frame sits low in
        /// the middle, so tilt pivots near the feet.
        /// </summary>
        public Vector2 origin;
        public SpriteEffects effect;
        /// <summary>
        /// Size of the on-screen destination square. The source frame stays 128, so larger values
        /// scale the sprite up.
        /// </summary>
        public int spriteSize = 128;

        public bool isAttacking;
        public bool isHit;
        /// <summary>
        /// While a hit is active, PlayerHit pushes the player 5 pixels left each update; it is
        /// cleared when the hit ends.
        /// </summary>
        public bool knockback;

        // for animation timer
        private double currentTime;
        /// <summary>
        /// Clock value at the last frame advance.
        /// </summary>
        private double lastTime;
        /// <summary>
        /// Start time of the current timed phase; PlayerHit, PlayerFat and Dying each set it.
        /// </summary>
        private double startTime;
        private double attackStart;
        /// <summary>
        /// True while an attack runs, so the attack's start time and sound are taken only once.
        /// </summary>
        bool timeLocked;

        bool hitLocked;
        /// <summary>
        /// Set on a hit or when eating starts; Cooldown clears it after 750 of accumulated time.
        /// </summary>
        public bool cooldown;
        private double cooldownStart;
        private double cooldownCurrent;

        private int attackFrame;

        public bool isFat;
        bool hasPlayed;

        /// <summary>
        /// Cleared once the player is more than 300 pixels past Army.WallPosition.
        /// </summary>
        public bool formRanks;
        // need vectors to calculate angle tilt
        private Vector2 ground;
        /// <summary>
        /// Rotation in radians passed to Draw.
        /// </summary>
        public float tiltAngle;

        /// <summary>
        /// Ground probes 8 pixels ahead of, 8 behind, and directly under absPosition; Y holds the
        /// ground height found there.
        /// </summary>
        private Point front;
        private Point back;
        private Point center;

        public bool isFalling;

        // jump crap
        public bool isJumping;
        /// <summary>
        /// True while a jump runs, so the jump's start time is recorded only once.
        /// </summary>
        bool jumpTimeLock;
        double jumpTime;

        // Flying through the air
        public bool isTumbling;

        public int CurrentHp;
        public int xp;
        public int MaxHp;
        /// <summary>
        /// Scales MaxHp, spriteSize and hitBoxSize when Reset runs.
        /// </summary>
        public int PlayerLevel;
        public bool isDying;
        public bool isDead;
        bool deathTimeLock;

        /// <summary>
        /// Diameter used for enemy contact in CheckEnemyProximity.
        /// </summary>
        public int hitBoxSize;

        public bool isEating;
        public bool eatTimeLock;
        private double eatTime;

        public int numOfSeeds;
        private double seedStartTime;
        /// <summary>
        /// Spitting pose flag. It lasts up to 300 after launch, and it stops the sword attack from
        /// running meanwhile.
        /// </summary>
        public bool seedAttacking;
        bool seedLock;
        /// <summary>
        /// True while a seed is drawn and moved; it can outlive seedAttacking.
        /// </summary>
        public bool seedInFlight;
        /// <summary>
        /// Seed position in level coordinates; Draw converts X to screen space.
        /// </summary>
        public Point seedPos;
        /// <summary>
        /// Horizontal seed speed per update: 9 to the right or -9 to the left.
        /// </summary>
        int seedVel;
        SpriteEffects seedDir;

        int seedSize = 32;
        Vector2 seedOrigin = new Vector2(0, 0);
        int numSeedFrames;
        /// <summary>
        /// Width of one seed frame; Draw also uses it as the source height, so frames are cut
        /// square.
        /// </summary>
        int seedFrameWidth;
        /// <summary>
        /// Advances with anim but is never wrapped here; Draw takes it modulo numSeedFrames.
        /// </summary>
        int seedAnim;

        /// <summary>
        /// Recomputed at the end of every Update from the flags.
        /// </summary>
        public State playerState;
        #endregion

        #region Constructor
        // constructor
        public Player(int x, int y)
        {
            // initiate positioning
            relPosition.X = x;
            relPosition.Y = y;

            // Both positions start equal, which matches a scroll offset of 0.
            absPosition.X = x;
            absPosition.Y = y;

            // set speeds
            xspeed = 5;
            anim = 0;
            yspeed = gravValue;

            lastPos.X = relPosition.X;
            lastPos.Y = relPosition.Y;

            direction = 1;

            // Pivot near the feet of the 128-pixel frame.
            origin = new Vector2(64, 100);
            effect = SpriteEffects.None;

            isAttacking = false;
            isHit = false;
            currentTime = 0;
            lastTime = 0;
            attackStart = 0;
            timeLocked = false;

            cooldown = false;
            cooldownStart = 0;
            cooldownCurrent = 0;

            isFalling = false;
            jumpTime = 0;
            jumpTimeLock = false;

            deathTimeLock = false;
            eatTimeLock = false;
            isDead = false;
            isDying = false;

            // Level 1 stats; Reset derives these from PlayerLevel instead.
            CurrentHp = 200;
            MaxHp = 200;
            isEating = false;
            xp = 0;

            spriteSize = 128;
            isFat = false;
            hasPlayed = false;
            playerState = State.idle;

            backgroundLocation = 0;

            doReset = false;

            hitBoxSize = 86;
            PlayerLevel = 1;

            isTumbling = false;
            hitLocked = false;

            // Starting seed supply; Reset refills it to the same count.
            numOfSeeds = 10;
            seedAttacking = false;
            seedLock = false;
            seedStartTime = 0;
            seedPos = new Point(0, 0);
            seedVel = 0;
            seedDir = SpriteEffects.None;
            seedInFlight = false;
        }
        #endregion

        #region init, reset and update functions
        /// <summary>
        /// Initializes the main variables
        /// </summary>
        public void Initialize(Texture2D tex, Texture2D seedTex)
        {
            // grab sprite sheet
            playerTexture = tex;
            // seedTex must not be null, because its width is read below to size the frames.
            seedShotTex = seedTex;

            // Centre of the 32-pixel seed, so the seed is drawn centred on seedPos.
            seedOrigin.X = seedSize / 2f;
            seedOrigin.Y = seedSize / 2f;

            numSeedFrames = 8;
            // Example: a strip 256 pixels wide gives 32-pixel frames.
            seedFrameWidth = seedShotTex.Width / numSeedFrames;

            seedAnim = 0;

        }

        /// <summary>
        /// Puts the player back at (200, 500) with the scroll at 0 and clears every action flag. It
        /// keeps PlayerLevel and xp and rebuilds the level-scaled stats from them.
        /// </summary>
        public void Reset()
        {
            relPosition.X = 200;
            relPosition.Y = 500;

            absPosition.X = 200;
            absPosition.Y = 500;

            xspeed = 5;
            anim = 0;
            yspeed = gravValue;

            lastPos.X = relPosition.X;
            lastPos.Y = relPosition.Y;

            direction = 1;

            origin = new Vector2(64, 100);
            effect = SpriteEffects.None;

            isAttacking = false;
            isHit = false;
            currentTime = 0;
            lastTime = 0;
            timeLocked = false;

            cooldown = false;
            cooldownStart = 0;
            cooldownCurrent = 0;

            isFalling = false;
            jumpTime = 0;
            jumpTimeLock = false;

            deathTimeLock = false;
            eatTimeLock = false;
            isDead = false;
            isDying = false;
            isTumbling = false;
            hitLocked = false;

            // Example: at PlayerLevel 3, MaxHp = 250, spriteSize = 144, hitBoxSize = 98, and
            // health is refilled to 250.
            MaxHp = 200 + ((PlayerLevel-1) * 25);
            spriteSize = 128 + ((PlayerLevel - 1) * 8);
            CurrentHp = MaxHp;
            hitBoxSize = 86 + ((PlayerLevel - 1) * 6);

            isEating = false;
            isFat = false;
            hasPlayed = false;
            doReset = false;
            
            backgroundLocation = 0;
            playerState = State.idle;

            numOfSeeds = 10;
            seedAttacking = false;
            seedLock = false;
            seedStartTime = 0;
            seedPos = new Point(0, 0);
            seedInFlight = false;
        }

        // Update the player and advance the sprite animation
        // time is the elapsed time since the last update
        public void Update(double time)
        {
            // Shared clock for every timed action; it only grows, apart from Reset.
            currentTime += time;

            // Advances the frame once the gap exceeds 47. With updates of 16, the clock reads 48
            // on the third update, so the frame changes every third update.
            if (currentTime - lastTime > 47)
            {
                anim++;
                seedAnim++;
                lastTime = currentTime;
                // Keeps anim in 0..7 after the advance.
                if (anim > 7)
                {
                    anim = 0;
                }
            }

            // Normal control runs only when alive, thin, not tumbling and the end event has not
            // failed. Order matters: HandleInput sets the flags first, GroundMovement is skipped
            // mid-jump so the ground snap does not undo the rise, and PlayerMoving then compares
            // the new X with the last one.
            if (!isDying && !isDead && !isFat && !isTumbling && !Game1.EndEventFail)
            {
                HandleInput();

                

                if (!isJumping)
                {
                    GroundMovement();
                }

                PlayerMoving();

                if (isJumping)
                {
                    PlayerJump();
                }

                // Runs while either flag is set, so a launched seed keeps flying after the
                // spitting pose ends.
                if (seedAttacking || seedInFlight)
                {
                    SeedAttack();
                }

                // The attack flag stays set while blocked here, so the attack starts once the hit,
                // eating or spit is over.
                if (isAttacking && !isHit && !isEating && !seedAttacking)
                {
                    Attacking();
                }
                if (isHit )
                {
                    PlayerHit();

                }
                // Eating only advances when no other action or airborne state is active.
                if (isEating && !isAttacking && !isHit && !isJumping && !isFalling && !seedAttacking)
                {
                    PlayerEating();
                }

                if (direction == 0 && !isAttacking && !isEating && !isJumping && !isFalling && !seedAttacking && !isHit)
                {
                   
                    // No input and no action: hold the first frame as a standing pose.
                    anim = 0;
                }

                if (isAttacking && isEating)
                {
                    // Attacking wins when both are set, because eating input is accepted even
                    // mid-attack.
                    isEating = false;
                }

            }
            else if (isTumbling && !isFat && !isDying && !isDead)
            {
                // Tumbling replaces control and ground checks entirely.
                PlayerTumbling();
            }
            else if (!Game1.EndEventFail)
            {
                // Outside normal control: the fat phase waits for reset or continue input, dying
                // runs its timer, and anything else is the dead state.
                if (isFat && !isDying && !isDead)
                {
                    PlayerFat();
                    // Input is read here because HandleInput is not called in this branch.
                    CheckForReset();
                }
                else if (isDying && !isDead)
                {
                    Dying();
                }
                else
                {
                    Dead();
                }
            }

            if (direction == 0)
            {
                playerState = State.idle;
            }

            // set animation state
            if (isDead)
            {
                // Flags are checked in priority order and the first match wins: dead, dying, fat,
                // tumbling, hit, attacking, seed, jumping, falling, eating, moving, idle.
                playerState = State.dead;
                isAttacking = false;
            }
            else if (isDying)
            {
                playerState = State.dying;
            }
            else if (isFat && Level.levelNumber != 4 && Level.levelNumber != 5 && Level.levelNumber != 6)
            {
                // The fat row is used only outside levels 4 to 6; those levels show the idle row
                // instead.
                playerState = State.fat;
            }
            else if (isFat && Level.levelNumber == 4 )
            {
                playerState = State.idle;
            }
            else  if (isFat && Level.levelNumber == 5)
            {
                playerState = State.idle;
            }
            else if (isFat && Level.levelNumber == 6)
            {
                playerState = State.idle;
            } 
            else if (isTumbling)
            {
                playerState = State.hit;
            }
            else if (isHit)
            {
                playerState = State.hit;
            }
            else if (isAttacking)
            {
                playerState = State.attacking;
            }
            else if (seedAttacking)
            {
                // Spitting a seed reuses the jumpAttack sheet row.
                playerState = State.jumpAttack;
            }
            else if (isJumping)
            {
                playerState = State.jumping;
            }
            else if (isFalling)
            {
                playerState = State.falling;
            }
            else if (isEating)
            {
                playerState = State.eating;
            }
            else if (direction != 0)
            {
                playerState = State.moving;
            }
            else
            {
                playerState = State.idle;
            }

            // Fires once the player is more than 300 past a positive wall position. Setting the
            // wall to -1 disables the check until something sets it again.
            if (absPosition.X - Army.WallPosition > 300 && Army.WallPosition > 0)
            {
                formRanks = false;
                Army.WallPosition = -1;
            }

            // Dropping more than 125 below the segment height kills the player. CurrentHp goes to
            // 0, DamagePlayer takes it to -1, then clamps it to 0 and starts dying; this check
            // does not apply while tumbling.
            if (absPosition.Y > Level.SegmentHeight + 125 && !isTumbling)
            {
                CurrentHp = 0;
                DamagePlayer();
            }

        }
        #endregion

        #region draw
        public void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            // Source column is anim % 8 * 128 and row is playerState * 128. For example, moving on
            // frame 3 reads (384, 128). The sprite is drawn at relPosition, scaled to spriteSize,
            // rotated by tiltAngle about origin.
            spriteBatch.Draw(playerTexture, new Rectangle(relPosition.X, relPosition.Y, spriteSize, spriteSize),
                                 new Rectangle(anim % 8 * 128, (int)playerState * 128, 128, 128), Color.White, tiltAngle, origin, this.effect, 0.9f);

            if (seedInFlight)
            {
                // Converts the seed's level X to screen X by its offset from the player. For
                // example, player abs 1000 and rel 400 with the seed at 1100 gives 500. Y is drawn
                // unconverted.
                int realSeedX = relPosition.X + (seedPos.X - absPosition.X);

                spriteBatch.Draw(seedShotTex, new Rectangle(realSeedX, seedPos.Y, seedSize, seedSize),
                                     new Rectangle((seedAnim % numSeedFrames) * seedFrameWidth, 0, seedFrameWidth, seedFrameWidth),
                                     Color.White, 0, seedOrigin, seedDir, 0.9f);
            }

        }
        #endregion

        #region input related functions

        /// <summary>
        /// The first call records the start, restarts the frames and plays the swish. The attack
        /// ends 300 after its start, and Update clears eating while it runs.
        /// </summary>
        public void Attacking()
        {
            if (!timeLocked)
            {
                timeLocked = true;
                attackStart = currentTime;
                anim = 0;
                Sound.Play(Sounds.SwordSwish);
            }

            if (currentTime - attackStart > 300)
            {
                timeLocked = false;
                isAttacking = false;
                anim = 0;
            }

            if (attackFrame > 7)
                attackFrame = 7;

            // Restores the standard pivot in case another action changed it.
            origin.X = 64;
            origin.Y = 100;

        }

        /// <summary>
        /// The first call with seeds left launches a seed 8 right of and 16 above the feet, heading
        /// the way the sprite faces. With no seeds it clears all seed flags. Every call then moves
        /// the seed and checks its end conditions.
        /// </summary>
        public void SeedAttack()
        {
            if (!seedLock)
            {
                if (numOfSeeds > 0)
                {
                    Sound.Play(Sounds.Spit);
                    seedLock = true;
                    seedInFlight = true;
                    seedStartTime = currentTime;

                    // Point is a struct, so this copies the position and the seed moves
                    // independently of the player.
                    seedPos = absPosition;
                    seedPos.X += 8;
                    seedPos.Y -= 16;
                    numOfSeeds--;
                    anim = 0;

                    // Facing comes from the sprite flip, not from direction, so a standing player
                    // still spits the way it last faced.
                    if (effect == SpriteEffects.None)
                    {
                        seedVel = 9;
                        seedDir = SpriteEffects.None;
                    }
                    else
                    {
                        seedVel = -9;
                        seedDir = SpriteEffects.FlipHorizontally;
                    }

                   
                }
                else
                {
                    seedAttacking = false;
                    seedLock = false;
                    seedInFlight = false;
                }
            }
            
            // if the time has passed and we havent hit the freakin' ground
            seedPos.X += seedVel;

            // Probes the ground 21 pixels right of seedPos.X (half the 32 size plus 5).
            int seedGroundX = seedPos.X + (seedSize / 2) + 5;
            int seedGround = Level.FindGround(seedGroundX, seedPos.Y);
            int distanceFromSeed = seedGround - seedPos.Y;
            // A seed within 8 pixels of the ground lands and ends every seed flag.
            if (Math.Abs(distanceFromSeed) < 8)
            {
                seedInFlight = false;
                seedLock = false;
                seedAttacking = false;
            }

            // The seed expires after 2000 or once it is more than 600 pixels from the player. The
            // pose flag is left to the 300 rule below.
            if (currentTime - seedStartTime > 2000 || Math.Abs(absPosition.X - seedPos.X) > 600)
            {
                seedLock = false;
                seedInFlight = false;
            }

            if (currentTime - seedStartTime > 300)
            {
                seedAttacking = false;
            }

            // Holds the last frame of the spit pose.
            if (anim > 7)
                anim = 7;

        }

        /// <summary>
        /// A jump rises 12 pixels per update for 250 after its first call, then hands over to
        /// falling.
        /// </summary>
        public void PlayerJump()
        {
            if (!jumpTimeLock)
            {
                jumpTime = currentTime;
                jumpTimeLock = true;
            }

            if (currentTime - jumpTime > 250)
            {
                isJumping = false;
                jumpTimeLock = false;
                isFalling = true;
            }

            if (isJumping)
            {
                int groundCheckX;
                // Any direction other than 1 probes 32 to the left.
                if (direction == 1)
                {
                    groundCheckX = absPosition.X + (32);
                }
                else
                {
                    groundCheckX = absPosition.X - (32);
                }
                int groundAhead = Level.FindGround(groundCheckX, absPosition.Y);
                int distanceFromGround = absPosition.Y - groundAhead;
                // Y grows downward, so while rising the difference is negative and the jump
                // continues. Ground ahead 32 or more above the feet counts as a wall: the jump
                // stops and the player is pushed back 10 pixels (2 × xspeed of 5).
                if (distanceFromGround < 32)
                {
                    relPosition.Y -= 12;
                    absPosition.Y -= 12;
                    anim = 0;
                }
                else
                {
                    isJumping = false;
                    if(direction == 1)
                    {
                        relPosition.X -= (xspeed * 2);
                        absPosition.X -= (xspeed * 2);
                    }
                    if (direction == -1)
                    {
                        relPosition.X += (xspeed * 2);
                        absPosition.X += (xspeed * 2);
                    }
                    
                }
                
            }
            
        }

        /// <summary>
        /// Samples the ground under, ahead of and behind the player, then either drops the player
        /// or snaps it to the ground and tilts the sprite to the slope.
        /// </summary>
        public void GroundMovement()
        {

            // check ground movement
            front.X = absPosition.X + 8;
            back.X = absPosition.X - 8;
            center.X = absPosition.X;

            // check the two points from the player's center
            // grab coordinates for front, back and center
            if (Level.levelNumber != 5)
            {
                // Level 5 reads the centre height through NewFindGround; the side probes always
                // use FindGround.
                center.Y = Level.FindGround(center.X, absPosition.Y);
            }
            else
            {
                center.Y = Level.NewFindGround(absPosition.X, absPosition.Y);
            }
            front.Y = Level.FindGround(front.X, absPosition.Y);
            
            // Ground more than 6 below the feet on the leading side marks falling.
            if (direction == 1 && (front.Y - absPosition.Y > 6))
            {
                isFalling = true;
            }

            back.Y = Level.FindGround(back.X, absPosition.Y);
            if (direction == -1 && (back.Y - absPosition.Y > 6))
            {
                isFalling = true;
            }
      

            // The centre probe assigns isFalling in both branches, so it decides falling for the
            // rest of this method.
            if (center.Y - absPosition.Y > 6)
            {
                // we are falling
                isFalling = true;
            }
            else
            {
                isFalling = false;
            }

            if (isFalling)
            {
                // may need to change this to make it dynamic with distance
                // to the ground
                absPosition.Y += 6;
                // Falls a fixed 6 pixels per update, with no tilt in the air.
                relPosition.Y += 6;

                tiltAngle = 0;
            }
            else
            {
                // if we are on the ground, calculate angle
                origin.Y = 100;
                // ground.X is always 16, so Normalize never sees a zero vector. Example: front.Y
                // 504 and back.Y 496 give (16, 8), about (0.894, 0.447). The dot product is 0.894
                // and Acos gives about 0.464 rad.
                ground.X = (float)(front.X - back.X);
                ground.Y = (float)(front.Y - back.Y);
                ground.Normalize();
                Vector2 x = new Vector2(1, 0);
                Vector2.Dot(ref ground, ref x, out tiltAngle);
                tiltAngle = (float)Math.Acos(tiltAngle);
                if (direction == 1)
                {
                    // Ground ahead more than 10 above the feet blocks the step: undo one move and
                    // level the sprite. Otherwise the feet snap to the centre ground.
                    if (absPosition.Y - front.Y > 10)
                    {
                        absPosition.X -= xspeed;
                        relPosition.X -= xspeed;
                        tiltAngle = 0;
                    }
                    else
                    {
                        absPosition.Y = center.Y;
                        relPosition.Y = center.Y;
                    }
                }
                if (direction == -1)
                {
                    if (absPosition.Y - back.Y > 10)
                    {
                        absPosition.X += xspeed;
                        relPosition.X += xspeed;
                        tiltAngle = 0;
                    }
                    else
                    {
                        absPosition.Y = center.Y;
                        relPosition.Y = center.Y;
                    }

                }
                else
                {

                    // Runs whenever direction is not -1, so facing right or standing still also
                    // snaps the feet to center.Y.
                    absPosition.Y = center.Y;
                    relPosition.Y = center.Y;
                }

                // Acos returns 0..π with no sign, so the angle is negated when the front is higher
                // than the back.
                if (front.Y < back.Y)
                    tiltAngle *= -1;

                if (isFat)
                {
                    // About a quarter turn, laying the fat sprite on its side.
                    tiltAngle = -1.57f;
                }


            }

        }

        /// <summary>
        /// The sprite flips only when absPosition actually moved in the pressed direction since the
        /// last call. A blocked push that was undone leaves the facing unchanged.
        /// </summary>
        public void PlayerMoving()
        {
            if (direction == 1)
            {
                if (absPosition.X - lastPos.X > 0)
                {
                    this.effect = SpriteEffects.None;
                    origin.X = 64;
                }
            }

            if (direction == -1)
            {
                if (lastPos.X - absPosition.X > 0)
                {
                    this.effect = SpriteEffects.FlipHorizontally;
                    origin.X = 64;
                }
            }

            if (direction == 0)
            {
                origin.X = 64;
            }

            if (anim > 7)
            {
                if (direction == 1 || direction == -1)
                {
                    anim = 0;
                    origin.X = 64;
                }
 
            }


            // Must run after all movement this frame so the next comparison sees the net change.
            lastPos.X = absPosition.X;
        }
        #endregion

        #region damage, jump, death and fat functions
        /// <summary>
        /// The first call cancels eating and attacking, starts cooldown and plays the hit sound.
        /// The hit lasts 500, and contact damage is ignored while it runs.
        /// </summary>
        public void PlayerHit()
        {
            if (!hitLocked)
            {
                isEating = false;
                hitLocked = true;
                startTime = currentTime;
                Sound.Play(Sounds.PlayerHit);
                cooldown = true;
                isAttacking = false;
            }

            if(knockback)
            {
                // Knockback moves 5 left per update and stops moving once X is below 5.
                if (absPosition.X >= 5)
                {
                    absPosition.X -= 5;

                    // In the middle of the level the camera follows, and CorrectBGLoc recomputes
                    // the scroll from absPosition. Near either edge the screen position moves
                    // instead.
                    if(absPosition.X > Level.SegmentWidth / 2 && absPosition.X < (Level.TotalLevelWidth - Level.SegmentWidth / 2))
                    {
                        // homeys are out of the viewable screen
                        CorrectBGLoc();
                    }
                    else if(absPosition.X <= Level.SegmentWidth / 2)
                    {
                        relPosition.X -= 5;
                    }
                    else if(absPosition.X >= (Level.TotalLevelWidth - Level.SegmentWidth / 2))
                    {
                        relPosition.X -= 5;
                    }
                }
            }

            // Clears all hit flags so the next contact can damage again.
            if (Math.Abs(currentTime - startTime) > 500)
            {
                isHit = false;
                hitLocked = false;
                knockback = false;
            }
        }

        /// <summary>
        /// The first call restarts the frames and plays the chomp; eating ends 350 later and the
        /// last frame is held meanwhile.
        /// </summary>
        public void PlayerEating()
        {
            if (!eatTimeLock)
            {
                eatTimeLock = true;
                eatTime = currentTime;
                anim = 0;
                Sound.Play(Sounds.Chomp);

            }

            // workin out
            if (anim > 7)
                anim = 7;

            if (Math.Abs(currentTime - eatTime) > 350)
            {
                
                eatTimeLock = false;
                isEating = false;
            }


        }

        /// <summary>
        /// Drops 5 pixels and rotates -0.1 rad per update; nothing in this method ends the tumble.
        /// </summary>
        public void PlayerTumbling()
        {
            absPosition.Y += 5;
            relPosition.Y += 5;
            tiltAngle -= .1f;
        }

        /// <summary>
        /// Shares deathTimeLock with Dying; the first call records the start and flips the sprite.
        /// </summary>
        public void PlayerFat()
        {
            if(!deathTimeLock)
            {
                startTime = currentTime;
                deathTimeLock = true;
                this.effect = SpriteEffects.FlipHorizontally;
            }

            if (Level.levelNumber != 4 && Level.levelNumber != 5)
            {
                // Levels 4 and 5 keep the current tilt; the others lay the sprite on its side.
                tiltAngle = 1.57f;
            }

            // hasPlayed makes the score bonus apply once per level.
            if(!hasPlayed)
            {
                // play fat sound
                switch (Level.levelNumber)
                {
                    case 1:
                        Sound.Play(Sounds.StomachHurts);
                        // Time bonus is (par - elapsed) × 10, where elapsed is totalRealTime -
                        // startTime + timeBucket. Example: on level 1 with 100 elapsed the bonus
                        // is 600; finishing over par subtracts.
                        Level.CurrentScore += ((160 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        break;
                    case 2:
                        Sound.Play(Sounds.StomachHurts);
                        Level.CurrentScore += ((180 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        break;
                    case 3:
                        Level.CurrentScore += ((200 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        break;
                    case 4:
                        Level.CurrentScore += ((240 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        break;
                    case 5:
                        Level.CurrentScore += ((180 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        break;
                    case 6:
                        Level.CurrentScore += ((300 - (Level.totalRealTime - Level.startTime + Level.timeBucket)) * 10);
                        
                        break;
                }

                // add score
                Level.CurrentScore += Level.MinionsSaved * 100;


                hasPlayed = true;
            }

        }

        /// <summary>
        /// The first call plays the death sounds and restarts the frames. After 400 the player is
        /// dead, and the game-over sound plays once.
        /// </summary>
        public void Dying()
        {
            if (!deathTimeLock)
            {
                isEating = false;
                deathTimeLock = true;
                anim = 0;
                Sound.Play(Sounds.Pop);
                Sound.Play(Sounds.Squish);
                startTime = currentTime;

            }

            // working out
            if (anim > 7)
                anim = 7;

            // delay for animation
            if(Math.Abs(currentTime - startTime) > 400)
            {
                isDead = true;
                anim = 7;

                // Shares hasPlayed with PlayerFat, so each of the two sounds plays at most once
                // until Reset.
                if (!hasPlayed)
                {
                    Sound.Play(Sounds.GameOver);
                    hasPlayed = true;
                }

            }
        }

        /// <summary>
        /// Keeps the dead player from counting as attacking against enemies.
        /// </summary>
        public void Dead()
        {
            anim = 0;
            isAttacking = false;

        }

        // takes in list of enemies and does comparison with player
        // reduces player life, etc.
        public void CheckEnemyProximity(List<Enemy> enemyList)
        {
            // Tests every enemy on each call; any number of them may hit or be killed in the same
            // frame.
            for(int i = 0;i<enemyList.Count;i++)
            {
                Vector2 monsterVec = new Vector2();
                Vector2 player = new Vector2();

                monsterVec.X = enemyList[i].absPosition.X;
                monsterVec.Y = enemyList[i].absPosition.Y;

                player.X = this.absPosition.X;
                // Measures from a point hitBoxSize/2 above the feet, roughly the body's centre.
                player.Y = this.absPosition.Y - (this.hitBoxSize/2);

                float dist = Vector2.Distance(monsterVec, player);
                // Contact radius uses integer division. Example: hitBoxSize 86 gives (86 + 10) / 2
                // = 48.
                if (Math.Abs(dist) < ((this.hitBoxSize + 10) / 2))
                {
                    // contact_
                    if (enemyList[i].monsterType != 2)
                    {
                        // we have a normal monster, calculate proc
                        if(this.isAttacking == true)
                        {
                            // we kill monster
                            enemyList[i].isDying = true;
                        }
                        else if(!enemyList[i].isDying && !isHit)
                        {
                            // reduce player life
                            CurrentHp -= 2 + (int)Game1.gameDifficulty;
                            // Total loss per contact is 2 + difficulty, plus 1 in DamagePlayer.
                            // Example: a difficulty value of 1 costs 4. The isHit guard allows
                            // only one contact per 500-long hit.
                            this.DamagePlayer();

                        }
                    }
                    else
                    {
                        // we have some dumb trex or knight guy, just take life
                        if (!enemyList[i].isDying && !isHit)
                        {
                            // Type 2 monsters can't be killed by the sword and always deal contact
                            // damage.
                            CurrentHp -= 2 + (int)Game1.gameDifficulty;
                            DamagePlayer();
                        }
                    }





                }
            }
        }
        /// <summary>
        /// Starts the hit phase and takes 1 more point. At 0 or below, health is clamped to 0,
        /// dying starts and the hit is dropped.
        /// </summary>
        public void DamagePlayer()
        {
            if (!isHit)
            {
                isHit = true;
            }

            CurrentHp -= 1;
            if(CurrentHp <= 0)
            {
                isDying = true;
                isHit = false;
                CurrentHp = 0;
            }

        }

        /// <summary>
        /// Ends the level with the player laid on its side at double sprite size.
        /// </summary>
        public void FatKid()
        {
            tiltAngle = 1.57f;
            isFat = true;
            anim = 0;
            spriteSize = 256;
            isEating = false;
            Level.levelFinished = true;
        }

        /// <summary>
        /// Marks the level finished and the player fat without changing size or tilt.
        /// </summary>
        public void NotFatKid()
        {
            isFat = true;
            anim = 0;
            Level.levelFinished = true;
        }


        /// <summary>
        /// Time accumulates only while cooldown is set. While it is clear, cooldownStart follows
        /// the running total, so the 750 window counts from when cooldown was last set. Example:
        /// set at total 1000, it clears once the total passes 1750.
        /// </summary>
        public void Cooldown(double time)
        {
            if(cooldown)
            {
                cooldownCurrent += time;
            }
            else
            {
                cooldownStart = cooldownCurrent;
            }

            if(cooldownCurrent - cooldownStart > 750)
            {
                cooldown = false;
            }
        }

        public void HandleInput()
        {
            // store current keystate
            currentState = Keyboard.GetState();
            // Keyboard and gamepad are polled together; presses are compared with the states saved
            // at the end of the last call.
            curGPstate = GamePad.GetState(Game1.playerIndex);

            // pause game
            if (IsKeyHit(Keys.Escape) || IsButtonHit(Buttons.Start))
            {
                Game1.PauseGame();
            }

            // ATTACK
            if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.X))
            {
                // A new attack can't start while one runs or while eating.
                if(!isAttacking && !isEating)
                {

                    isAttacking = true;

                }
            }

            // Jumping requires being neither mid-jump nor falling.
            if (IsKeyHit(Keys.S) || IsKeyHit(Keys.Space) || IsButtonHit(Buttons.A))
            {
                // check if in air or not
                if(!isJumping && !isFalling)
                    isJumping = true;
                // do jump stuff
            }

            if(IsKeyHit(Keys.D) || IsButtonHit(Buttons.RightTrigger))
            {
                if(!seedAttacking && !isEating)
                {
                    seedAttacking = true;
                }
            }

            // CHOMP
            if (IsKeyHit(Keys.Up) || IsButtonHit(Buttons.B) || IsButtonHit(Buttons.DPadUp) || IsThumbUpPressed())
            {
                // Eating starts even mid-attack; Update then cancels it while the attack runs.
                isEating = true;
                cooldown = true;
                
            }

            // reset
            if(IsKeyHit(Keys.Home))
            {
                doReset = true;
            }

            // Left and right are checked while held, not on the press edge, so walking continues
            // every frame.
            if (currentState.IsKeyDown(Keys.Left) || curGPstate.DPad.Left == ButtonState.Pressed || IsThumbLeftPressed())
            {
                direction = -1;
                // At X 0 or less both positions clamp to 0.
                if (absPosition.X > 0)
                {
                    relPosition.X -= xspeed;
                    absPosition.X -= xspeed;
                    // check collision with tree
                    if (Level.levelNumber == 5)
                    {
                        // Level 5 probes 32 pixels to the left at 32, 48 and 64 above the feet; a
                        // probe returning 1 undoes the move.
                        if (Level.SpotCheck(absPosition.X - 32, absPosition.Y - 32) == 1)
                        {
                            relPosition.X += xspeed;
                            absPosition.X += xspeed;
                        }
                        else if (Level.SpotCheck(absPosition.X - 32, absPosition.Y - 48) == 1)
                        {
                            relPosition.X += xspeed;
                            absPosition.X += xspeed;
                        }
                        else if (Level.SpotCheck(absPosition.X - 32, absPosition.Y - 64) == 1)
                        {
                            relPosition.X += xspeed;
                            absPosition.X += xspeed;
                        }
                    }
                }
                else
                {
                    relPosition.X = 0;
                    absPosition.X = 0;
                }


                // While the level is scrolled and the player is left of the screen middle, scroll
                // back instead of moving on screen.
                if (backgroundLocation > 0)
                {
                    if (relPosition.X < Level.SegmentWidth / 2)
                    {
                        backgroundLocation -= xspeed;
                        relPosition.X += xspeed;
                    }
                }
            }
            else if (currentState.IsKeyDown(Keys.Right) ||
                curGPstate.DPad.Right == ButtonState.Pressed || IsThumbRightPressed())
            {
                direction = 1;

                // Past the level width both positions clamp to their last pixel.
                if (absPosition.X < Level.TotalLevelWidth)
                {
                    relPosition.X += xspeed;
                    absPosition.X += xspeed;

                    if (Level.levelNumber == 5)
                    {
                        if (Level.SpotCheck(absPosition.X + 32, absPosition.Y - 32) == 1)
                        {
                            relPosition.X -= xspeed;
                            absPosition.X -= xspeed;
                        }
                        else if (Level.SpotCheck(absPosition.X + 32, absPosition.Y - 48) == 1)
                        {
                            relPosition.X -= xspeed;
                            absPosition.X -= xspeed;
                        }
                        else if (Level.SpotCheck(absPosition.X + 32, absPosition.Y - 64) == 1)
                        {
                            relPosition.X -= xspeed;
                            absPosition.X -= xspeed;
                        }
                    }
                }
                else
                {
                    relPosition.X = Level.SegmentWidth - 1;
                    absPosition.X = Level.TotalLevelWidth - 1;
                }

                // Scrolling stops in the last half screen, so the player walks to the edge on
                // screen there.
                if (absPosition.X < Level.TotalLevelWidth - Level.SegmentWidth/2)
                {
                    if (relPosition.X > Level.SegmentWidth/2)
                    {
                        backgroundLocation += xspeed;
                        relPosition.X -= xspeed;
                    }
                }
            }
            else
            {
                // No horizontal input this frame.
                direction = 0;
                // idle
               
            }
            // store last keystate
            lastState = currentState;
            // Stored last so the next call can detect fresh presses.
            lastGPstate = curGPstate;
        }

        /// <summary>
        /// Input for the fat phase. R or Start resets to level 1 stats, which Reset then rebuilds.
        /// A opens the next comic once the level is finished, and Escape or Back requests exit.
        /// </summary>
        public void CheckForReset()
        {
            currentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (IsKeyHit(Keys.R) || IsButtonHit(Buttons.Start) )
            {
                doReset = true;
                PlayerLevel = 1;
                MaxHp = 200;
                xp = 0;
                hitBoxSize = 86;
            }

            if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
            {
                if (Level.levelFinished == true)
                {
                    Comic.ComicNumber++;
                    Comic.LoadComicResources();
                    Game1.gameStarted = false;
                    Game1.inComic = true;
                }
            }

            // exit game
            if ((IsKeyHit(Keys.Escape)) || IsButtonHit(Buttons.Back))
            {
                Game1.exitGame = true;
            }

            // store last keystate
            lastState = currentState;
            lastGPstate = curGPstate;
        }




        /// <summary>
        /// True only on the frame a held key is let go.
        /// </summary>
        public bool IsKeyReleased(Keys key)
        {
            return currentState.IsKeyUp(key) && lastState.IsKeyDown(key);
        }

        /// <summary>
        /// True only on the first frame of a press, so holding a key triggers once.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            // as long as the key is pressed...
            return currentState.IsKeyDown(key) && lastState.IsKeyUp(key);


        }

        /// <summary>
        /// Any rightward stick value counts; only the dead zone GamePad.GetState applies filters
        /// it.
        /// </summary>
        public bool IsThumbRightPressed()
        {
            if (curGPstate.ThumbSticks.Left.X > 0)
                return true;

            return false;
        }

        public bool IsThumbLeftPressed()
        {
            if (curGPstate.ThumbSticks.Left.X < 0)
                return true;

            return false;
        }

        /// <summary>
        /// Fires once when the stick crosses above 0.25 upward, not while held there.
        /// </summary>
        public bool IsThumbUpPressed()
        {
            if (curGPstate.ThumbSticks.Left.Y > .25f)
            {
                if (lastGPstate.ThumbSticks.Left.Y < .25f)
                    return true;
            }

            return false;
        }


        #endregion

        #region Other / Misc functions
        public int GetBgLoc()
        {
            return backgroundLocation;
        }

        /// <summary>
        /// Centres the camera on the player. Example: SegmentWidth 1280 and absPosition.X 2000 give
        /// 1360.
        /// </summary>
        public void CorrectBGLoc()
        {
            backgroundLocation = absPosition.X - Level.SegmentWidth / 2;
        }

        public void SetBgLoc(int bg)
        {
            backgroundLocation = bg;
        }

        
        /// <summary>
        /// Clears the same three flags a landing seed clears.
        /// </summary>
        public void KillSeed()
        {
            seedInFlight = false;
            seedLock = false;
            seedAttacking = false;
        }

        /// <summary>
        /// True only on the first frame a button goes down.
        /// </summary>
        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
                return true;

            return false;
        }
        #endregion
    }
}

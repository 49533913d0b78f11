/*
 * Runs every enemy kind in the game from a single class, with the integer type code choosing the
 * behaviour. After the constructor, Initialize must be called once with the texture: it sets the
 * sprite size, frame layout, hit points, ground placement and hitboxes for that type. Each frame,
 * Update adds the elapsed time and advances the animation counter, then runs the type's state
 * machine. That machine moves the enemy, damages the player, reacts to melee hits and seeds, and
 * queues new spawns in Level.enemyGenerator. Draw then chooses a sprite sheet cell from the
 * animation counter and CurrentState. Vine enemies form chains through the root and parent ids and
 * the static altTarget, and a chain is torn down together by KillVines.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BobbinsQuest
{
    /// <summary>
    /// Each instance is one enemy, and the fields cover every type, so most types use only some of
    /// them. The CurrentState numbers have a separate meaning for each type, but they always double
    /// as the sprite sheet row, or column for vines, that Draw reads.
    /// </summary>
    public class NewEnemy
    {
        //Universal Enemy Properties
        public static int TotalGrapeMobs = 0;
        /// <summary>
        /// This counter is shared by all instances. Each type 10 enemy takes the current value as
        /// its root id in Initialize and then increments it, so big vines created in order get the
        /// root ids 0, 1, 2, and so on. Nothing in this class resets the counter.
        /// </summary>
        public static int RootCount = 0;
        /// <summary>
        /// This flag is set to true only when a type 12 enemy finishes its death animation. Nothing
        /// in this class clears it.
        /// </summary>
        public static bool MotherVineDown = false;
        /// <summary>
        /// This is the world position. For types whose origin Y equals the sprite height, it is the
        /// bottom centre, that is, the point standing on the ground. Draw shifts X by the player's
        /// scroll offset but uses Y unchanged.
        /// </summary>
        public Point pos;
        /// <summary>
        /// The type code chooses the branch in Initialize, Update, Draw and Suicide. Codes 3
        /// through 13 have branches, and any other code keeps the constructor's defaults.
        /// </summary>
        public int type;
        /// <summary>
        /// This is the pivot passed to SpriteBatch.Draw for both rotation and placement. An origin
        /// with Y equal to the height puts pos at the sprite's bottom edge.
        /// </summary>
        private Vector2 origin;
        /// <summary>
        /// This is the size of the destination rectangle on screen. Type 4 also uses it as its body
        /// box for attack and seed checks.
        /// </summary>
        private Point size;
        private int hp;
        private float rot;
        private int NumOfFrames;
        private int FrameWidth;
        private int FrameHeight;
        private Texture2D myTexture;
        private SpriteEffects flip;
        /// <summary>
        /// This frame counter is advanced by Update roughly every 47 time units. Draw wraps it with
        /// modulo NumOfFrames. Death animations reset it to 0 and treat reaching 7 as the end of
        /// the animation.
        /// </summary>
        private int anim;
        /// <summary>
        /// This flag starts the death sequence. The types differ in how they turn it into isDead,
        /// and KillVines sets it from outside on type 11 enemies.
        /// </summary>
        public bool isDying;
        /// <summary>
        /// This flag marks a finished enemy. No code in this class sets it back to false.
        /// </summary>
        public bool isDead;
        /// <summary>
        /// This flag marks the hit stun, during which types 4, 5 and 6 ignore further damage until
        /// 750 units have passed.
        /// </summary>
        private bool isHit;
        /// <summary>
        /// Only type 4 uses this flag. Its range check at the end of one Update sets the flag, and
        /// the strike resolves in the following Update.
        /// </summary>
        private bool isAttacking;
        /// <summary>
        /// This is the per-type state number. Draw uses it as the sheet row, or as the sheet column
        /// for types 11 and 12, so every state must have art in that position.
        /// </summary>
        private int CurrentState;
        /// <summary>
        /// The time accumulated since this enemy was created. Every timer below is a difference
        /// measured against this value.
        /// </summary>
        private int CurrentTime;
        /// <summary>
        /// The time of the last animation step. Type 13 also compares it with CurrentTime to detect
        /// the update in which anim has just advanced.
        /// </summary>
        private int LastTime;
        /// <summary>
        /// This holds the start time of a death, and types 5, 6, 10, 12 and 13 reuse it as the
        /// start time of a hit stun.
        /// </summary>
        private int DeathTime;
        /// <summary>
        /// Type 4 narrows its attack box by this amount on each side. Types 8 and 9 copy it into
        /// anim on every update, which fixes their frame.
        /// </summary>
        private int hitOffset;
        private int soundTime;
        /// <summary>
        /// This timestamp drives the periodic spawns of type 7 enemies. Type 7 itself uses it for
        /// its flight start, its latch damage ticks and the start of each jump.
        /// </summary>
        private int initTime;
        /// <summary>
        /// This timestamp starts the child spawn delay for vines.
        /// </summary>
        private int generateTime;
        private Random randomNumber;
        /// <summary>
        /// Type 7 uses this flag to mark the rising part of a hop, set at takeoff and cleared after
        /// 191 units.
        /// </summary>
        private bool isJumping;
        /// <summary>
        /// This is the fixed offset from the player at which a latched type 7 sits. It is chosen at
        /// random once, in Initialize.
        /// </summary>
        private Point latchOffset;
        /// <summary>
        /// This flag picks which hop routine type 7 runs. It is decided again only at each takeoff.
        /// </summary>
        private bool GoingRight;




        /// <summary>
        /// This flag is set the first time the player comes within a per-type horizontal distance.
        /// Nothing in this class ever clears it, so an enemy stays active once woken.
        /// </summary>
        private bool PlayerInRange;
        /// <summary>
        /// Type 3 sets this flag once the player has passed to its right. Type 7 sets it when its
        /// flight ends.
        /// </summary>
        private bool FollowPlayer;
        private bool isExploding;
        /// <summary>
        /// For type 3 this holds the start of the 3000-unit follow phase and then the 1000-unit
        /// fuse. Type 4 reuses it as the start time of a hit stun.
        /// </summary>
        private int TimeToExplode;
        /// <summary>
        /// Vine chain id. Every vine segment with the same root belongs to one chain, and KillVines
        /// selects its targets by this id.
        /// </summary>
        public int root;
        /// <summary>
        /// Depth of a vine segment in its chain. It is 0 for a type 10 base and -1 for a type 12
        /// base, and the segments a base queues carry parent + 1 for each level further out.
        /// </summary>
        public int parent;
        /// <summary>
        /// The world point where a vine's one child segment is queued.
        /// </summary>
        private Point childSpawnPoint;
        /// <summary>
        /// Shared by every instance. Vines aim their growth at this point when they are
        /// initialized, and on level 6 every Update overwrites it with the player's position.
        /// </summary>
        private static Point altTarget;
        /// <summary>
        /// This flag limits each vine to queuing a single child segment.
        /// </summary>
        private bool ChildSpawned;

        /// <summary>
        /// Size of the trunk rectangle used by types 10 and 12 for contact and seed hits. Its top
        /// left corner is hitBoxPos.
        /// </summary>
        private Point bigVineHitBoxSize;
        /// <summary>
        /// For types 10 and 12 this is the top left corner of the trunk box. For type 13 it is
        /// instead the centre of the circular melee weak spot.
        /// </summary>
        private Point hitBoxPos;
        /// <summary>
        /// Diameter, before the player level bonus, of type 13's circular melee weak spot.
        /// </summary>
        private int hitBoxSize;
        /// <summary>
        /// Top left corner of type 13's body box, which knocks the player back.
        /// </summary>
        private Point tankBoxPos;
        private Point tankBoxSize;
        /// <summary>
        /// Sets defaults shared by all types. Initialize then overrides whatever each type needs,
        /// so the constructor alone does not leave an enemy ready to draw.
        /// </summary>
        public NewEnemy(int x, int y, int monsterType)
        {
            // Each enemy gets its own generator, which is used for the random direction and
            // offsets of type 7 and the frame choice of type 8.
            randomNumber = new Random();
            this.pos = new Point(x, y);
            this.type = monsterType;
            this.CurrentTime = 0;
            this.LastTime = 0;
            this.size = new Point(128, 128);
            this.origin = new Vector2(32, 32);
            this.rot = 0;
            this.NumOfFrames = 8;
            isDead = false;
            isDying = false;
            this.hp = 1;
            this.CurrentState = 0;
            this.flip = SpriteEffects.FlipHorizontally;
            this.anim = 0;
            FollowPlayer = false;
            PlayerInRange = false;
            isExploding = false;
            this.TimeToExplode = 0;
            this.DeathTime = 0;
            this.isHit = false;
            this.isAttacking = false;
            this.hitOffset = 20;
            this.soundTime = 0;
            this.initTime = 0;
            this.generateTime = 0;
            root = 0;
            parent = 0;
            this.childSpawnPoint = new Point(0, 0);
            this.ChildSpawned = false;
            // The hitbox starts at the spawn point until Initialize or the first Update recomputes
            // it from pos.
            this.hitBoxPos = new Point(x, y);
            this.hitBoxSize = 64;
            this.tankBoxPos = new Point(0, 0);
            this.tankBoxSize = new Point(256, 128);
            this.bigVineHitBoxSize = new Point(60, 185);
            this.GoingRight = false;
        }

        /// <summary>
        /// Must run before the first Update or Draw, because FrameWidth and FrameHeight start at 0
        /// and are set only here. Types that call Level.FindGround move pos.Y onto the ground once
        /// here, and types 4, 5 and 6 keep following it as they walk.
        /// </summary>
        public void Initialize(Texture2D inputTexture)
        {
            this.myTexture = inputTexture;

            switch (this.type)
            {
                case 3: //Grape Mob
                    size.X = 128;
                    size.Y = 128;
                    NumOfFrames = 8;
                    // The sheet is assumed to hold 8 frames across. For example, a 1024-pixel-wide
                    // texture gives 128-pixel square frames.
                    FrameWidth = myTexture.Width / NumOfFrames;
                    FrameHeight = FrameWidth;
                    this.origin.X = size.X / 2;
                    this.origin.Y = size.Y / 2;
                    this.hitOffset = 0;
                    break;
                case 4: //Mango Zombie
                    size.X = 128;
                    size.Y = 128;
                    NumOfFrames = 8;
                    FrameWidth = myTexture.Width / NumOfFrames;
                    FrameHeight = FrameWidth;
                    this.origin.X = size.X / 2;
                    // Placing the origin at the bottom centre makes pos the feet. This is why the
                    // seed box below spans from pos.Y - size.Y up to pos.Y.
                    this.origin.Y = size.Y;
                    this.hp = 5;
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    this.hitOffset = 20;
                    break;
                case 5://Banana Mob
                    size.X = 128;
                    size.Y = 64;
                    NumOfFrames = 8;
                    FrameWidth = myTexture.Width / NumOfFrames;
                    FrameHeight = size.Y;
                    // Centring the origin lets the sprite spin about its middle as rot changes
                    // while it rolls.
                    this.origin.X = FrameWidth / 2;
                    this.origin.Y = FrameHeight / 2;
                    this.hp = 2;
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    this.rot = 0;
                    break;
                case 6:
                    size.X = 128;
                    size.Y = 128;
                    NumOfFrames = 13;
                    FrameWidth = 128;
                    FrameHeight = 128;
                    this.origin.X = size.X / 2;
                    this.origin.Y = size.Y;
                    this.hp = 2;
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    break;
                case 7:
                    size.X = 32;
                    size.Y = 32;
                    NumOfFrames = 8;
                    FrameWidth = 64;
                    FrameHeight = 64;
                    this.origin.X = FrameWidth / 2;
                    this.origin.Y = FrameHeight / 2;
                    this.hp = 1;
                    this.isJumping = false;
                    // Next(0, 2) returns 0 or 1, which picks the flip. The flip sets both the
                    // facing and the side the enemy first flies toward.
                    int direction = randomNumber.Next(0, 2);
                    if(direction == 0)
                    {
                        flip = SpriteEffects.None;
                    }
                    else
                    {
                        flip = SpriteEffects.FlipHorizontally;
                    }
                    // The upper bounds of Next are exclusive, so the X offset lies in -20..19 and
                    // the Y offset in 35..54. The Y offset is later subtracted from the player's
                    // Y, which places the latched enemy above the player's position.
                    this.latchOffset = new Point(randomNumber.Next(-20, 20), 45 + randomNumber.Next(-10, 10));
                    break;
                case 8: //Apple Mine
                    size.X = 64;
                    size.Y = 64;
                    NumOfFrames = 1;
                    FrameWidth = 64;
                    FrameHeight = 64;
                    this.origin.X = FrameWidth / 2;
                    this.origin.Y = FrameHeight / 2;
                    this.hp = 2;
                    // The origin is centred on a 64-pixel frame, so lifting pos by 32 makes the
                    // bottom of the sprite rest on the ground.
                    pos.Y = Level.FindGround(pos.X, pos.Y) - 32; //Set to ground
                    this.rot = 0;
                    // Gives 0 or 1, which Update copies into anim on every call, so this choice
                    // holds for the enemy's whole life.
                    this.hitOffset = randomNumber.Next(0, 2);
                    break;
                case 9: //Pomegranate
                    size.X = 128;
                    size.Y = 128;
                    NumOfFrames = 1;
                    FrameWidth = 128;
                    FrameHeight = 128;
                    this.origin.X = size.X / 2;
                    this.origin.Y = size.Y;
                    this.hp = 1;
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    break;
                case 10: //Big Vine
                    // Takes the next shared root id before advancing the counter, so every type 10
                    // enemy has a distinct root.
                    root = RootCount;
                    RootCount++;
                    // On level 6 the base is sunk 15 pixels lower than the ground.
                    if (Level.levelNumber == 6)
                        pos.Y = Level.FindGround(pos.X, pos.Y) + 15;
                    else
                        pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    Vector2 normPos = new Vector2(pos.X, pos.Y);
                    Vector2 normTarg = new Vector2(altTarget.X, altTarget.Y);
                    Vector2 normVec = Vector2.Normalize(normTarg - normPos);
                    Vector2 posXaxis = new Vector2(1, 0);
                    rot = (-1) * (float)Math.Acos(Vector2.Dot(normVec, posXaxis));
                    // The first child segment is queued 55 pixels left of the base and 115 above
                    // it.
                    childSpawnPoint.X = pos.X - 55;
                    childSpawnPoint.Y = pos.Y  - 115;
                    rot = 0;
                    size.X = 256;
                    size.Y = 256;
                    NumOfFrames = 8;
                    FrameWidth = 256;
                    FrameHeight = 256;
                    this.origin.X = size.X / 2;
                    this.origin.Y = size.Y;
                    this.hp = 2;
                    bigVineHitBoxSize.X = 60;
                    bigVineHitBoxSize.Y = 185;
                    // The trunk box is 60 by 185 pixels. It starts 68 pixels left of pos and
                    // reaches from pos.Y - 185 down to pos.Y, and Update recomputes it the same
                    // way every frame.
                    hitBoxPos.X = pos.X - 68;
                    hitBoxPos.Y = pos.Y - 185;
                    parent = 0;
                    break;
                case 11: //Little vine
                    this.CurrentState = 0;
                    // Takes the angle from this segment to altTarget. Acos only returns values
                    // from 0 to π, so the sign of the vertical component is lost. Taking 2π minus
                    // that angle always gives an angle whose sine is zero or negative, so the
                    // segment points sideways or up. For example, a target straight above or
                    // straight below both give π/2, which becomes 3π/2, straight up.
                    Vector2 normPos2 = new Vector2(pos.X, pos.Y);
                    Vector2 normTarg2 = new Vector2(altTarget.X, altTarget.Y);
                    Vector2 normVec2 = Vector2.Normalize(normTarg2 - normPos2);
                    Vector2 posXaxis2 = new Vector2(1, 0);
                    rot = (float)Math.Acos(Vector2.Dot(normVec2, posXaxis2));
                    rot = (2 * (float)Math.PI) - rot;
                    // The child is queued 100 pixels along that angle. For rot = 3π/2 the result
                    // is roughly (pos.X, pos.Y - 100), because the int cast truncates the
                    // near-zero cosine term to 0.
                    childSpawnPoint.X = (pos.X + (int)(100 * (float)Math.Cos(rot)));
                    childSpawnPoint.Y = (pos.Y + (int)(100 * (float)Math.Sin(rot)));
                    size.X = 114;
                    size.Y = 15;
                    NumOfFrames = 8;
                    FrameWidth = 114;
                    FrameHeight = 15;
                    // With the origin at the left middle, the 114-pixel stem grows from pos along
                    // rot. It overlaps the next segment, which starts 100 pixels out, by 14
                    // pixels.
                    this.origin.X = 0;
                    this.origin.Y = size.Y / 2;
                    this.hp = 1;
                    break;
                case 12: //Big vine right
                    // Uses -1 for both root and parent instead of drawing from RootCount.
                    // KillVines(-1, -1) therefore reaches every type 11 enemy whose root is -1.
                    root = -1;
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    Vector2 normPos3 = new Vector2(pos.X, pos.Y);
                    Vector2 normTarg3 = new Vector2(altTarget.X, altTarget.Y);
                    Vector2 normVec3 = Vector2.Normalize(normTarg3 - normPos3);
                    Vector2 posXaxis3 = new Vector2(1, 0);
                    rot = (-1) * (float)Math.Acos(Vector2.Dot(normVec3, posXaxis3));
                    childSpawnPoint.X = pos.X - 20;
                    childSpawnPoint.Y = pos.Y - 150;
                    // Fixed at -π/2. Draw adds π, so the sprite is drawn at π/2.
                    rot = -(float)Math.PI / 2.0f;
                    // The 300 by 100 frames are drawn at 600 by 200, which is twice the size. The
                    // origin is the frame's top right corner.
                    size.X = 600;
                    size.Y = 200;
                    NumOfFrames = 8;
                    FrameWidth = 300;
                    FrameHeight = 100;
                    this.origin.X = FrameWidth;
                    this.origin.Y = 0;
                    flip = SpriteEffects.None;
                    this.hp = 3;
                    parent = -1;
                    break;
                case 13: //Grape Tank
                    pos.Y = Level.FindGround(pos.X, pos.Y); //Set to ground
                    size.X = 256;
                    size.Y = 256;
                    NumOfFrames = 8;
                    FrameWidth = 256;
                    FrameHeight = 256;
                    this.origin.X = FrameWidth / 2;
                    this.origin.Y = FrameHeight;
                    flip = SpriteEffects.None;
                    this.hp = 3;
                    // The melee weak spot is centred 110 pixels left of pos and 185 above it. The
                    // body box is 205 by 128 pixels and ends at pos.Y.
                    hitBoxPos.X = pos.X - 110;
                    hitBoxPos.Y = pos.Y - 185;
                    hitBoxSize = 45;
                    tankBoxPos.X = pos.X - 75;
                    tankBoxPos.Y = pos.Y - 128;
                    tankBoxSize.X = 205;
                    tankBoxSize.Y = 128;
                    break;
            }
        
        }

        /// <summary>
        /// The value passed in is added to CurrentTime. Every threshold below, such as 47, 750 and
        /// 2500, is measured in those same units. The branches rely on their order inside each
        /// case: later checks in the same update see the state that earlier checks have just set.
        /// </summary>
        public void Update(int time, Player player)
        {
            CurrentTime += time;

            // The counter advances at most one frame per call, and LastTime snaps to the current
            // time, so any excess over 47 is dropped. For example, with 16 added per call, anim
            // steps when the total reaches 48, 96, and so on, which is every third call.
            if (CurrentTime - LastTime > 47)
            {
                anim++;
                LastTime = CurrentTime;
            }
            // altTarget is static, so any enemy updating on level 6 moves the target for every
            // vine initialized afterwards.
            if (Level.levelNumber == 6)
                altTarget = player.absPosition;

            switch (this.type)
            {
                case 3:
                    #region GrapeMob
                    // Following phase: the enemy chases the player until the 3000-unit timer
                    // starts the fuse.
                    if (FollowPlayer && !isExploding)
                    {
                        CurrentState = 2;
                        // Moves 2% of the vertical gap toward a point 32 above the player. The int
                        // cast truncates, so a gap under 50 pixels produces no movement: 49 × 0.02
                        // = 0.98, which becomes 0.
                        pos.Y += (int)((player.absPosition.Y - 32 - pos.Y) * 0.02f);
                        // The ±4 dead zone stops the enemy flipping back and forth when it is
                        // level with the player.
                        if (player.absPosition.X - pos.X > 4)
                        {
                            flip = SpriteEffects.FlipHorizontally;
                            pos.X += 4;
                        }
                        else if (player.absPosition.X - pos.X < -4)
                        {
                            flip = SpriteEffects.None;
                            pos.X -= 4;
                        }
                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);
                        
                        // Contact damage is 1 plus the difficulty. The enemy is then pushed 10
                        // pixels away from the player and 20 pixels up, out of the 110-pixel
                        // contact radius.
                        if (distance < 110 && !player.isHit && !player.isAttacking)
                        {
                            player.CurrentHp -= (1 +(int)Game1.gameDifficulty);
                            player.DamagePlayer();
                            if (player.absPosition.X > pos.X)
                            {
                                pos.X -= 10;
                                pos.Y -= 20;
                            }
                            else
                            {
                                pos.X += 10;
                                pos.Y -= 20;
                            }
                        }
                        else if (distance < 120 && player.isAttacking)
                        {
                            isDead = true;
                            Sound.Play(Sounds.Pop);
                        }
                        // After 3000 units of following, the fuse starts, and TimeToExplode is
                        // restarted to time the fuse.
                        if (CurrentTime - TimeToExplode > 3000)
                        {
                            this.isExploding = true;
                            this.TimeToExplode = CurrentTime;
                        }
                    }
                    // Fuse phase: the enemy chases without a dead zone, and this block stops
                    // running once isDying is set.
                    if (isExploding && !isDying)
                    {
                        CurrentState = 3;
                        pos.Y += (int)(((player.absPosition.Y - 32) - pos.Y) * 0.02f);
                        if (player.absPosition.X > pos.X)
                        {
                            flip = SpriteEffects.FlipHorizontally;
                            pos.X += 4;
                        }
                        else
                        {
                            flip = SpriteEffects.None;
                            pos.X -= 4;
                        }

                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);

                        if (distance < 110 && !player.isAttacking && !player.isHit)
                        {
                            player.CurrentHp -= (1 +(int)Game1.gameDifficulty);
                            player.DamagePlayer();
                            if (player.absPosition.X > pos.X)
                            {
                                pos.X -= 10;
                                pos.Y -= 20;
                            }
                            else
                            {
                                pos.X += 10;
                                pos.Y -= 20;
                            }
                        }
                        else if (distance < 120 && player.isAttacking)
                        {
                            isDead = true;
                        }
                        

                        // The explosion triggers 1000 units after the fuse starts. A player within
                        // 140 takes 30 + 5 × difficulty damage, for example 35 at difficulty 1.
                        if (CurrentTime - TimeToExplode > 1000)
                        {
                            isDying = true;
                            if (distance < 140)
                            {
                                player.CurrentHp -= (30 + (5 * (int)Game1.gameDifficulty));
                                player.DamagePlayer();
                            }
                            DeathTime = CurrentTime;
                            Sound.Play(Sounds.Boom);
                        }
                    }
                    // The explosion animation plays in state 4 for 390 units before the enemy is
                    // marked dead.
                    if (isDying)
                    {
                        CurrentState = 4;
                        if (CurrentTime - DeathTime > 390)
                        {
                            isDead = true;
                        }
                    }

                    // This runs after the phase blocks. The state 1 it sets is shown only until
                    // the following or fuse branch overwrites it on a later update.
                    if (Math.Abs(player.absPosition.X - pos.X) < 100 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 1;
                    }

                    // Following starts as soon as the player is anywhere to the right of the
                    // enemy, however far away, and the 3000-unit timer starts then.
                    if (player.absPosition.X > pos.X && !FollowPlayer)
                    {
                        FollowPlayer = true;
                        this.TimeToExplode = CurrentTime; 
                    }
                    #endregion
                    break;
                case 4://Mango Zombie
                    #region MangoZombie
                    // The enemy wakes when the player is within 400 horizontally, and the sound
                    // plays only this once because PlayerInRange stays true.
                    if (Math.Abs(player.absPosition.X - pos.X) < 400 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                        Sound.Play(Sounds.MangoZombie);
                    }

                    if (CurrentTime - soundTime > 2500)
                    {
                        soundTime = CurrentTime;
                    }

                    // Death ends once anim passes 7. Every branch that sets isDying resets anim to
                    // 0, so the full 8-frame animation plays first.
                    if (isDying)
                    {
                        CurrentState = 3;
                        if (anim > 7)
                        {
                            anim = 7;
                            isDead = true;
                            Sound.Play(Sounds.Pop);
                        }
                    }

                    // Hit stun lasts 750 units from the hit timestamp held in TimeToExplode.
                    if (isHit && !isDying)
                    {
                        CurrentState = 2;
                        if (CurrentTime - TimeToExplode > 750)
                        {
                            isHit = false;
                        }
                    }

                    // isAttacking was set by the range check at the end of an earlier update, so a
                    // strike resolves no sooner than the update after the player enters range.
                    if (isAttacking && !isHit && !isDying)
                    {
                        if (InMangoAttackRange(player))
                        {
                            if (player.isAttacking && !isHit)
                            {
                                CurrentState = 2;
                                isHit = true;
                                hp--;
                                TimeToExplode = CurrentTime;
                                Sound.Play(Sounds.Squish);
                                if (hp <= 0)
                                {
                                    anim = 0;
                                    isDying = true;
                                    Sound.Play(Sounds.Pop);
                                    DeathTime = CurrentTime;
                                }
                            }
                            else if(!player.isHit)
                            {
                                player.CurrentHp -= (20 + (5 * (int)Game1.gameDifficulty));
                                player.DamagePlayer();
                                isAttacking = false;
                                CurrentState = 0;
                            }
                        }

                        //Seed collision
                        if (player.seedInFlight && player.seedPos.X > this.pos.X - this.size.X / 2 && player.seedPos.X < this.pos.X + this.size.X / 2 && player.seedPos.Y > this.pos.Y - this.size.Y && player.seedPos.Y < this.pos.Y)
                        {
                            isHit = true;
                            FruitEffects.QueueEffect((int)Level.EffectType.Spark, player.seedPos.X + 25, player.seedPos.Y, 300, Color.White);
                            player.KillSeed();
                            hp--;
                            Sound.Play(Sounds.Squish);
                            TimeToExplode = CurrentTime;
                            if (hp <= 0)
                            {
                                anim = 0;
                                isDying = true;
                            }
                        }
                    }

                    // In range, the enemy stands still and winds up. Otherwise it walks 1 pixel
                    // per update toward the player and snaps to the ground after each step.
                    // Rightward movement stops once pos.X reaches 8100.
                    if (InMangoAttackRange(player) && !isHit && !isDying)
                    {
                        CurrentState = 1;
                        this.isAttacking = true;
                    }
                    else if (PlayerInRange && !isHit && !isDying)
                    {
                        this.isAttacking = false;
                        CurrentState = 0;
                        if (player.absPosition.X > pos.X && pos.X < 8100)
                        {
                            flip = SpriteEffects.None;
                            pos.X += 1;
                            pos.Y = Level.FindGround(pos.X, pos.Y); //Update to ground
                        }
                        else if (player.absPosition.X < pos.X)
                        {
                            flip = SpriteEffects.FlipHorizontally;
                            pos.X -= 1;
                            pos.Y = Level.FindGround(pos.X, pos.Y); //Update to ground
                        }

                        //Seed collision
                        if (player.seedInFlight && player.seedPos.X > this.pos.X - this.size.X / 2 && player.seedPos.X < this.pos.X + this.size.X / 2 && player.seedPos.Y > this.pos.Y - this.size.Y && player.seedPos.Y < this.pos.Y)
                        {
                            isHit = true;
                            FruitEffects.QueueEffect((int)Level.EffectType.Spark, player.seedPos.X + 25, player.seedPos.Y, 300, Color.White);
                            player.KillSeed();
                            this.hp--;
                            Sound.Play(Sounds.Squish);
                            TimeToExplode = CurrentTime;
                            if (hp <= 0)
                            {
                                anim = 0;
                                isDying = true;
                            }
                        }
                    }
                    #endregion
                    break;
                case 5: //Banana Mob
                    #region BananaMob
                    // The enemy wakes when the player is within 450 horizontally.
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                    }
                    if (PlayerInRange && !isDying && !isHit)
                    {
                        CurrentState = 0;
                        int tempYup;
                        int tempYdown;
                        // Inside the 10-pixel dead zone the enemy does not move, but it can still
                        // hurt the player and take damage.
                        if (Math.Abs(player.absPosition.X - pos.X) < 10)
                        {
                            //do nothing
                        }
                        else if (player.absPosition.X > pos.X)
                        {
                            // Looks 2 pixels ahead and moves only if the ground there is within 40
                            // of pos.Y. Once a step has put pos.Y 32 above the ground value, flat
                            // ground gives a difference of 32, so the step passes only when the
                            // new ground value is between 72 less and 8 more than the old one.
                            tempYdown = Level.FindGround(pos.X + 2, pos.Y);
                            if (Math.Abs(tempYdown - pos.Y) <= 40)
                            {
                                flip = SpriteEffects.None;
                                pos.X += 2;
                                pos.Y = Level.FindGround(pos.X, pos.Y) - 32; //Update to ground
                                // Each 2-pixel step turns the sprite by 0.05 radians, so it spins
                                // while moving.
                                rot += 0.05f;
                            }

                        }
                        else if (player.absPosition.X < pos.X)
                        {
                            tempYup = Level.FindGround(pos.X - 2, pos.Y);
                            if (Math.Abs(tempYup - pos.Y) <= 40)
                            {
                                flip = SpriteEffects.FlipHorizontally;
                                pos.X -= 2;
                                pos.Y = Level.FindGround(pos.X, pos.Y) - 32; //Update to ground
                                rot -= 0.05f;
                            }
                        }

                        // initTime starts at 0 and is not reset on waking, so the first type 7
                        // spawn comes as soon as 2500 units have passed since creation. Later
                        // spawns come every 2500 units. The third vector component is the type
                        // code.
                        if (CurrentTime - initTime > 2500)
                        {
                            Level.enemyGenerator.Add(new Vector3(pos.X, pos.Y - 16, 7));
                            initTime = CurrentTime;
                        }


                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);
                        // There is no cooldown on the enemy's side, so damage repeats on every
                        // update in which the player is close and not already flagged as hit.
                        if (distance < 60 && !player.isAttacking && !player.isHit)
                        {
                            player.CurrentHp -= (5 +(2 * (int)Game1.gameDifficulty)); 
                            player.DamagePlayer();
                        }
                        else if (distance < 64 && player.isAttacking && !isHit)
                        {
                            hp--;
                            if (hp <= 0)
                            {
                                this.isDying = true;
                                this.DeathTime = CurrentTime;
                                anim = 0;
                                Sound.Play(Sounds.Squish);
                            }
                            else
                            {
                                this.DeathTime = CurrentTime;
                                this.isHit = true;
                                Sound.Play(Sounds.Squish);
                            }
                            
                        }

                        // A seed within 32 pixels of pos counts as a hit and is consumed.
                        if(player.seedInFlight)
                        {
                            Vector2 v3 = new Vector2(player.seedPos.X, player.seedPos.Y);
                            float distance2 = Vector2.Distance(v2, v3);
                            if(distance2 < 32)
                            {
                                hp--;
                                isHit = true;
                                DeathTime = CurrentTime;
                                player.KillSeed();
                                Sound.Play(Sounds.Squish);
                                if (hp <= 0)
                                {
                                    isDying = true;
                                    anim = 0;
                                }
                            }
                        }
                    }
                    // Stun and death checks run outside the active block, so a stunned or dying
                    // enemy still finishes its timer and animation.
                    if(isHit && !isDying)
                    {
                        CurrentState = 1;
                        if(CurrentTime - DeathTime > 750)
                        {
                            isHit = false;
                        }
                    }
                    if(isDying)
                    {
                        CurrentState = 2;
                        if(anim > 7)
                        {
                            anim = 7;
                            isDead = true;
                        }
                    }
                    #endregion
                    break;
                case 6: //Rock
                    #region Rock
                    // Same wake range, contact damage and spawning as type 5. The differences are
                    // the smaller ground tolerance, a frame reset while idle and a box-shaped seed
                    // test.
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                    }
                    if (PlayerInRange && !isDying && !isHit)
                    {
                        CurrentState = 0;
                        int tempYup;
                        int tempYdown;
                        // Inside the dead zone, anim is held at 0 so the enemy shows its first
                        // frame while standing still.
                        if (Math.Abs(player.absPosition.X - pos.X) < 10)
                        {
                            anim = 0;
                        }
                        else if (player.absPosition.X > pos.X)
                        {
                            tempYdown = Level.FindGround(pos.X + 2, pos.Y);
                            // pos sits on the ground for this type, so flat ground gives a
                            // difference of 0. A step is taken only if the ground changes by 16 or
                            // less.
                            if (Math.Abs(tempYdown - pos.Y) <= 16)
                            {
                                flip = SpriteEffects.None;
                                pos.X += 2;
                                pos.Y = Level.FindGround(pos.X, pos.Y); //Update to ground
                            }

                        }
                        else if (player.absPosition.X < pos.X)
                        {
                            tempYup = Level.FindGround(pos.X - 2, pos.Y);
                            if (Math.Abs(tempYup - pos.Y) <= 16)
                            {
                                flip = SpriteEffects.FlipHorizontally;
                                pos.X -= 2;
                                pos.Y = Level.FindGround(pos.X, pos.Y); //Update to ground
                            }
                        }

                        if (CurrentTime - initTime > 2500)
                        {
                            Level.enemyGenerator.Add(new Vector3(pos.X, pos.Y - 16, 7));
                            initTime = CurrentTime;
                        }


                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);
                        if (distance < 60 && !player.isAttacking && !player.isHit)
                        {
                            player.CurrentHp -= (5 + (2 * (int)Game1.gameDifficulty));
                            player.DamagePlayer();
                        }
                        else if (distance < 64 && player.isAttacking && !isHit)
                        {
                            hp--;
                            if (hp <= 0)
                            {
                                this.isDying = true;
                                this.DeathTime = CurrentTime;
                                anim = 0;
                                Sound.Play(Sounds.Squish);
                            }
                            else
                            {
                                this.DeathTime = CurrentTime;
                                this.isHit = true;
                                Sound.Play(Sounds.Squish);
                            }

                        }
                        // The seed box is 128 pixels wide around pos.X (half FrameWidth on each
                        // side). Vertically it runs from 64 above pos.Y to 24 below it.
                        if (player.seedInFlight && Math.Abs(pos.X - player.seedPos.X) < FrameWidth / 2 && player.seedPos.Y < pos.Y + 24 && player.seedPos.Y > pos.Y - (FrameHeight / 2))
                        {
                            hp--;
                            isHit = true;
                            player.KillSeed();
                            anim = 0;
                            DeathTime = CurrentTime;
                            if (hp <= 0)
                            {
                                isDying = true;
                            }
                        }
                    }
                    if (isHit && !isDying)
                    {
                        CurrentState = 1;
                        if (CurrentTime - DeathTime > 750)
                        {
                            isHit = false;
                        }
                    }
                    if (isDying)
                    {
                        CurrentState = 2;
                        if (anim > 7)
                        {
                            anim = 7;
                            isDead = true;
                        }
                    }
                    #endregion
                    break;
                case 7: //Spider Legs
                    #region SpiderRings
                    // Flight lasts 500 units from initTime, which is 0 at creation. Each update
                    // moves the enemy 6 pixels to the side and 7 up, toward the left when flip is
                    // None.
                    if (CurrentState == 0) //Flying away
                    {
                        if (flip == SpriteEffects.None)
                        {
                            pos.X -= 6;
                        }
                        else
                        {
                            pos.X += 6;
                        }
                        pos.Y -= 7;
                        if (CurrentTime - initTime > 500)
                        {
                            CurrentState = 2;
                            FollowPlayer = true;
                        }
                    }
                    if (CurrentState == 2) //follow player aka GoingRight/Left
                    {
                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);
                        // A player attacking within 64 kills the enemy. The latch check next
                        // requires the player not to be attacking, so the two checks cannot both
                        // fire.
                        if (distance < 64 && player.isAttacking) //die
                        {
                            CurrentState = 4;
                            isDying = true;
                            DeathTime = CurrentTime;
                            anim = 0;
                            Sound.Play(Sounds.Pop);
                        }

                        // Latching deals one tick of damage at once and restarts initTime, so the
                        // next tick comes 1000 units later.
                        if (distance < 60 && !player.isAttacking) //player is close to the enemy
                        {
                            CurrentState = 3;
                            player.CurrentHp -= (1 + (int)Game1.gameDifficulty);
                            player.DamagePlayer();
                            initTime = CurrentTime;
                        }
                        else if (GoingRight)
                        {
                            RightMobMovement(player);
                        }
                        else
                        {
                            LeftMobMovement(player);
                        }
                        //Collisions
                        if(player.seedInFlight)
                        {
                            Vector2 v3 = new Vector2(player.seedPos.X, player.seedPos.Y);
                            float distanceSeed = Vector2.Distance(v2, v3);
                            // A seed within 24 pixels kills the enemy.
                            if(distanceSeed < 24)
                            {
                                CurrentState = 4;
                                isDying = true;
                                DeathTime = CurrentTime;
                                anim = 0;
                                Sound.Play(Sounds.Pop);
                            }
                        }
                    }
                    // While latched, the enemy rides at the fixed offset from the player and is
                    // tilted 45 degrees toward its facing. Any player attack frees it, because no
                    // distance is checked here.
                    if (CurrentState == 3) //latched
                    {
                        pos.X = player.absPosition.X + latchOffset.X;
                        pos.Y = player.absPosition.Y - latchOffset.Y;
                        if(flip == SpriteEffects.None)
                        {
                            rot = -MathHelper.PiOver4;
                        }
                        else
                        {
                            rot = MathHelper.PiOver4;
                        }
                        if (CurrentTime - initTime > 1000)
                        {
                            player.CurrentHp -= (1 + (int)Game1.gameDifficulty);
                            player.DamagePlayer();
                            initTime = CurrentTime;
                        }
                        if(player.isAttacking)
                        {
                            isDying = true;
                            CurrentState = 4;
                            DeathTime = CurrentTime;
                            anim = 0;
                            Sound.Play(Sounds.Pop);
                        }
                    }
                    if (CurrentState == 4) //death
                    {
                        // The death state lasts 383 units. anim is clamped at 7 so the last frame
                        // holds until then.
                        if ((CurrentTime - DeathTime) > 383)
                        {
                            anim = 7;
                            isDead = true;
                        }
                        if (anim > 7)
                        {
                            anim = 7;
                        }
                    }
                    #endregion
                    break;
                case 8: //Apple Mine
                    #region AppleMine
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                        // Unlike types 5, 6 and 9, the spawn timer restarts on waking, so the
                        // first type 7 spawn comes 2500 units after the player arrives.
                        initTime = CurrentTime;
                    }

                    if (PlayerInRange)
                    {
                        if (CurrentTime - initTime > 2500)
                        {
                            Level.enemyGenerator.Add(new Vector3(pos.X, pos.Y - 16, 7));
                            initTime = CurrentTime;                           
                        }

                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);

                        // One melee hit within 64 or one seed within 32 destroys the mine
                        // outright. This branch never damages the player.
                        if(distance < 64 && player.isAttacking)
                        {
                            Sound.Play(Sounds.Tink);
                            isDead = true;
                        }

                        if(player.seedInFlight)
                        {
                            Vector2 v3 = new Vector2(player.seedPos.X, player.seedPos.Y);
                            float distance2 = Vector2.Distance(v2, v3);
                            if(distance2 < 32)
                            {
                                isDead = true;
                                player.KillSeed();
                                Sound.Play(Sounds.Tink);
                            }
                        }
                    }
                    // Overwrites the animation counter every update, so the frame stays at the
                    // value chosen in Initialize.
                    anim = hitOffset;
                    #endregion
                    break;
                case 9: //Pomegranate
                    #region Pomegranate
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                    }

                    if (PlayerInRange)
                    {
                        if (CurrentTime - initTime > 2500)
                        {
                            Level.enemyGenerator.Add(new Vector3(pos.X, pos.Y - 16, 7));
                            initTime = CurrentTime;
                        }

                        Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y);
                        Vector2 v2 = new Vector2(pos.X, pos.Y);
                        float distance = Vector2.Distance(v1, v2);

                        if (distance < 64 && player.isAttacking)
                        {
                            Sound.Play(Sounds.Tink);
                            isDead = true;
                        }

                        // Seeds are tested against a box 128 wide centred on pos.X, rising
                        // FrameHeight above the feet.
                        if (player.seedInFlight && Math.Abs(pos.X - player.seedPos.X) < FrameWidth / 2 && player.seedPos.Y < pos.Y && player.seedPos.Y > pos.Y - FrameHeight)
                        {
                            Sound.Play(Sounds.Tink);
                            isDead = true;
                            player.KillSeed();
                        }
                    }
                    anim = hitOffset;
                    #endregion
                    break;
                case 10: //Big Vine
                    #region BigVine
                    // Waking records generateTime, which starts the child spawn delay.
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                        generateTime = CurrentTime;
                    }

                    //update hitboxes
                    hitBoxPos.X = pos.X - 68;
                    hitBoxPos.Y = pos.Y - 185;
                        
                    if (PlayerInRange)
                    {
                        if (CurrentState == 3)
                        {
                            if (anim == 7)
                            {
                                CurrentState = 0;
                            }
                        }
                        if (CurrentState == 0) //Normal state
                        {
                            // After 1500 units, exactly one small vine is queued at
                            // childSpawnPoint. A (-1, root, 1) entry follows it, carrying this
                            // chain's root and depth 1.
                            if (CurrentTime - generateTime > 1500 && !ChildSpawned)
                            {
                                Level.enemyGenerator.Add(new Vector3(childSpawnPoint.X, childSpawnPoint.Y, 11)); //small vine
                                Level.enemyGenerator.Add(new Vector3(-1, root, 1)); //parent
                                generateTime = CurrentTime;
                                ChildSpawned = true;
                            }
                            //Generate nut
                            if (CurrentTime - initTime > 4000)
                            {
                                Level.enemyGenerator.Add(new Vector3(pos.X + 25, pos.Y - 100, 7));
                                initTime = CurrentTime;
                            }

                            //player runs into big vines
                            if (PlayerInBigVineHitBox(player.absPosition, player.hitBoxSize) && player.isAttacking)
                            {
                                hp--;
                                if (hp <= 0)
                                {
                                    anim = 0;
                                    DeathTime = CurrentTime;
                                    CurrentState = 2;
                                } else
                                {
                                    CurrentState = 1;   
                                    DeathTime = CurrentTime;
                                }
                            }

                            //Collisions
                            if (player.seedInFlight && player.seedPos.X > hitBoxPos.X && player.seedPos.X < hitBoxPos.X + bigVineHitBoxSize.X
                                && player.seedPos.Y > hitBoxPos.Y && player.seedPos.Y < hitBoxPos.Y + bigVineHitBoxSize.Y)
                            {
                                hp--;
                                CurrentState = 1;
                                DeathTime = CurrentTime;
                                player.KillSeed();
                                if (hp <= 0)
                                {
                                    CurrentState = 2;
                                    anim = 0;
                                }
                            }
                            // Touching the trunk while not attacking knocks the player back and
                            // deals 2 × difficulty damage, which is 0 when that value is 0.
                            if (PlayerInBigVineHitBox(player.absPosition, player.hitBoxSize) && !player.isAttacking && !player.isHit)
                            {
                                player.knockback = true;
                                player.CurrentHp -= (2 * (int)Game1.gameDifficulty);
                                player.DamagePlayer();
                            }
                        }

                        //Hit state
                        if(CurrentState == 1)
                        {
                            if(CurrentTime - DeathTime > 500)
                            {
                                CurrentState = 0;
                            }
                        }
                        //Death State
                        if (CurrentState == 2)
                        {
                            // Death ends on anim == 7. Death starts with anim at 0 and anim rises
                            // one frame at a time, so this check is reached. With parent 0,
                            // KillVines then marks every small vine of this root as dying.
                            if(anim == 7)
                            {
                                isDead = true;
                                KillVines(root, parent);
                            }
                        }
                    }
                    #endregion
                    break;
                case 11: //Small Vine
                    #region SmallVine
                    // Waking resets anim so the growth animation starts from its first frame.
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        this.CurrentState = 0;
                        this.generateTime = CurrentTime;
                        this.anim = 0;
                    }

                    if (PlayerInRange)
                    {
                        if (CurrentState == 0)
                        {
                            // State 0 is growth: after the eighth frame the segment becomes a full
                            // stem in state 1. A kill order from KillVines during growth goes
                            // straight to death.
                            if (anim >= 7)
                            {
                                this.CurrentState = 1;
                            }
                            if (isDying)
                            {
                                CurrentState = 2;
                                DeathTime = CurrentTime;
                                anim = 0;
                            }
                        }
                        if (CurrentState == 1) 
                        {
                            if(this.CurrentTime - generateTime > 1500 && !ChildSpawned)
                            {
                                // The next segment is queued only when DragonBoss reports state 1
                                // or the level is 6. Its entry carries parent + 1, so each new
                                // segment sits one level deeper.
                                if (DragonBoss.GetDragonState() == 1 || Level.levelNumber == 6)
                                {
                                    Level.enemyGenerator.Add(new Vector3(childSpawnPoint.X, childSpawnPoint.Y, 11)); //small vine
                                    Level.enemyGenerator.Add(new Vector3(-1, root, parent + 1)); //parent
                                    generateTime = CurrentTime;
                                    ChildSpawned = true;
                                }
                            } 
                            if (CurrentTime - initTime > 4000)
                            {
                                initTime = CurrentTime;
                            }

                            //Player runs into small vine stem
                            if (PlayerInSmallVineRadius(player.absPosition) && player.isAttacking)
                            {
                                this.CurrentState = 2;
                                DeathTime = CurrentTime;
                                anim = 0;
                            }

                            //Kill vines
                            if(this.isDying)
                            {
                                this.CurrentState = 2;
                                DeathTime = CurrentTime;
                                anim = 0;
                            }
                        }
                        if (CurrentState == 2)
                        {
                            // When this segment's death finishes, KillVines is called with this
                            // segment's own root and depth. It marks every small vine in the chain
                            // at that depth or deeper, including this one. For example, a segment
                            // at depth 2 of root 0 dooms depths 2, 3, 4 and beyond, but not depth
                            // 1.
                            if (anim == 7)
                            {
                                isDead = true;
                                KillVines(root, parent);
                            }
                        }
                    }
                    #endregion
                    break;
                case 12: //Big Vine Right
                    #region VineRight
                    if (Math.Abs(player.absPosition.X - pos.X) < 450 && !PlayerInRange)
                    {
                        PlayerInRange = true;
                        CurrentState = 0;
                        generateTime = CurrentTime;
                    }

                    //update hitboxes
                    hitBoxPos.X = pos.X - 40;
                    hitBoxPos.Y = pos.Y - 185;

                    if (PlayerInRange)
                    {
                        if (CurrentState == 0) //Normal state
                        {
                            // This base waits 3000 units before queuing its one child, twice as
                            // long as type 10.
                            if (CurrentTime - generateTime > 3000 && !ChildSpawned)
                            {
                                Level.enemyGenerator.Add(new Vector3(childSpawnPoint.X, childSpawnPoint.Y, 11)); //small vine
                                Level.enemyGenerator.Add(new Vector3(-1, root, 1)); //parent
                                generateTime = CurrentTime;
                                ChildSpawned = true;
                            }
                            if (CurrentTime - initTime > 4000)
                            {
                                initTime = CurrentTime;
                            }

                            //player runs into big vines
                            if (PlayerInBigVineHitBox(player.absPosition, player.hitBoxSize) && player.isAttacking)
                            {
                                hp--;
                                if (hp <= 0)
                                {
                                    anim = 0;
                                    DeathTime = CurrentTime;
                                    CurrentState = 2;
                                }
                                else
                                {
                                    CurrentState = 1;
                                    DeathTime = CurrentTime;
                                }
                            }

                            //Collisions
                            if (player.seedInFlight && player.seedPos.X > hitBoxPos.X && player.seedPos.X < hitBoxPos.X + bigVineHitBoxSize.X
                                && player.seedPos.Y > hitBoxPos.Y && player.seedPos.Y < hitBoxPos.Y + bigVineHitBoxSize.Y)
                            {
                                Sound.Play(Sounds.Tink);
                                player.KillSeed();
                            }
                            if (PlayerInBigVineHitBox(player.absPosition, player.hitBoxSize) && !player.isAttacking && !player.isHit)
                            {
                                player.knockback = true;
                                player.CurrentHp -= (2 * (int)Game1.gameDifficulty);
                                player.DamagePlayer();
                            }
                        }

                        //Hit state
                        if (CurrentState == 1)
                        {
                            if (CurrentTime - DeathTime > 500)
                            {
                                CurrentState = 0;
                            }
                        }
                        //Death State
                        if (CurrentState == 2)
                        {
                            // Besides killing its chain through root and parent -1, finishing this
                            // death sets the shared MotherVineDown flag.
                            if (anim == 7)
                            {
                                isDead = true;
                                KillVines(root, parent);
                                MotherVineDown = true;
                            }
                        }
                    }
                    #endregion
                    break;


                case 13: //Grape Tank
                    #region GrapeTank
                    // State 0 rolls left 2 pixels per update. All checks here use the hitboxes
                    // from the end of the previous update, so they trail pos by one step.
                    if(CurrentState == 0) //Rolling around
                    {
                        pos.X -= 2;
                        // The values are equal only in an update where anim has just advanced, so
                        // dust is queued about once per animation frame rather than every update.
                        if(CurrentTime == LastTime)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - 60, pos.Y - 15, 1500);
                        }
                        // The tank is removed once it rolls to X 3 or less.
                        if(pos.X <= 3) //Check if level end collides
                        {
                            isDead = true;
                        }

                        //Check if damaged
                        if(InGrapeTankHitRadius(player) && player.isAttacking)
                        {
                            Sound.Play(Sounds.Squish);
                            FruitEffects.QueueEffect((int)Level.EffectType.Spark, hitBoxPos.X, hitBoxPos.Y, 300, Color.Purple);
                            hp--;
                            if (hp <= 0)
                            {
                                CurrentState = 2;
                                DeathTime = CurrentTime;
                                anim = 0;
                            }
                            else
                            {
                                CurrentState = 1;
                                DeathTime = CurrentTime;
                            }
                            
                        }
                        //knockback
                        if (InGrapeTankHitBox(player) && !player.isHit)
                        {
                            player.CurrentHp -= (5 + (2 * (int)Game1.gameDifficulty));
                            player.DamagePlayer();
                            player.knockback = true;
                        }

                        //Seed in flight
                        if (player.seedInFlight)
                        {
                            Vector2 v1 = new Vector2(player.seedPos.X, player.seedPos.Y);
                            // A seed within 32 pixels of the point 90 left of pos and 165 above it
                            // does 2 damage. A 3-hp tank therefore dies to two seed hits.
                            Vector2 v2 = new Vector2(pos.X - 90, pos.Y - 165);
                            float distance = Vector2.Distance(v1, v2);
                            if(distance < 32)
                            {
                                hp -= 2;
                                CurrentState = 1;
                                player.KillSeed();
                                Sound.Play(Sounds.Squish);
                                FruitEffects.QueueEffect((int)Level.EffectType.Spark, player.seedPos.X + 25, player.seedPos.Y, 300, Color.Purple);
                                DeathTime = CurrentTime;
                                if (hp <= 0)
                                {
                                    anim = 0;
                                    CurrentState = 2;
                                }
                            }
                        }
                    }
                    // While stunned the tank stops rolling and ignores hits, but its body still
                    // damages and knocks back the player.
                    if (CurrentState == 1) //Stunned
                    {
                        if(CurrentTime - DeathTime > 750)
                        {
                            CurrentState = 0;
                        }
                        //knockback
                        if (InGrapeTankHitBox(player) && !player.isHit)
                        {
                            player.CurrentHp -= (5 + (2 * (int)Game1.gameDifficulty));
                            player.DamagePlayer();
                            player.knockback = true;
                        }
                    }
                    if(CurrentState == 2) //Death
                    {
                        // Death ends on the update where anim reaches 7, after starting from 0.
                        if(anim == 7)
                        {
                            isDead = true;
                        }
                    }


                    //Update hitboxes
                    this.hitBoxPos.X = pos.X - 110;
                    this.hitBoxPos.Y = pos.Y - 185;
                    this.tankBoxPos.X = pos.X - 60;
                    this.tankBoxPos.Y = pos.Y - 128;
                    #endregion
                    break;
            }



        }
        /// <summary>
        /// Converts the world position to screen space and draws one sheet cell. Types 11 and 12
        /// use a sheet laid out with the axes swapped.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            // Only enemies 900 or more to the right of the player are skipped, with no limit on
            // the left.
            if (pos.X - player.absPosition.X < 900) //at least on screen
            {
                Point drawLoc = new Point();
                // Screen X is the player's screen X plus the world offset. For example, a player
                // at screen 400 and world 2000 puts an enemy at world 2300 on screen at 700. Y is
                // used unchanged.
                drawLoc.X = player.relPosition.X + (pos.X - player.absPosition.X);
                drawLoc.Y = pos.Y;

                if (type != 11 && type != 12) //vines have different rotation systems
                {
                    // The column is the animation frame and the row is CurrentState, all drawn at
                    // layer depth 0.5.
                    spriteBatch.Draw(
                        myTexture,
                        new Rectangle(drawLoc.X,
                            drawLoc.Y,
                            size.X, size.Y),
                        new Rectangle((anim % NumOfFrames) * FrameWidth, CurrentState * FrameHeight, FrameWidth, FrameHeight),
                        Color.White,
                        rot,
                        origin,
                        flip,
                        .5f);
                }
                else
                {
                    // For vines the column is CurrentState and the row is the animation frame.
                    // Type 12 adds π to its stored -π/2, which draws it at π/2.
                    if (type == 12)
                    {
                        spriteBatch.Draw(
                        myTexture,
                        new Rectangle(drawLoc.X,
                            drawLoc.Y,
                            size.X, size.Y),
                        new Rectangle(CurrentState* FrameWidth, (anim % NumOfFrames) * FrameHeight, FrameWidth, FrameHeight),
                        Color.White,
                        rot + (float)(Math.PI),
                        origin,
                        flip,
                        .5f);
                    }
                    else
                    {
                        spriteBatch.Draw(
                        myTexture,
                        new Rectangle(drawLoc.X,
                            drawLoc.Y,
                            size.X, size.Y),
                        new Rectangle(CurrentState* FrameWidth, (anim % NumOfFrames) * FrameHeight, FrameWidth, FrameHeight),
                        Color.White,
                        rot,
                        origin,
                        flip,
                        .5f);
                    }
                }
            }


        }
        /// <summary>
        /// Sets hp directly without touching isDying or the state, so a value of 0 or less takes
        /// effect only at the next hit check that tests hp.
        /// </summary>
        public void SetHp(int newHP)
        {
            this.hp = newHP;
        }

        /// <summary>
        /// Tests the four corners of the player's box against the mango's body box. The player's
        /// box runs from X - hitBoxSize/2 to X + hitBoxSize/2 and from Y - hitBoxSize up to Y. The
        /// mango's box is narrowed by hitOffset on each side: with size 128 and offset 20, it spans
        /// pos.X - 44 to pos.X + 44 (strict) and pos.Y - 128 to pos.Y (inclusive). Only corners are
        /// tested, so a player box wider than that span whose corners all fall outside it does not
        /// count.
        /// </summary>
        public bool InMangoAttackRange(Player player)
        {
            //4 points
            //Right side
            if (player.absPosition.X + player.hitBoxSize / 2 > this.pos.X - this.size.X / 2  + hitOffset && player.absPosition.X + player.hitBoxSize / 2 < this.pos.X + this.size.X / 2 - hitOffset &&
                player.absPosition.Y <= this.pos.Y && player.absPosition.Y >= this.pos.Y - this.size.Y)
            {
                return true;
            }
            if (player.absPosition.X + player.hitBoxSize / 2 > this.pos.X - this.size.X / 2 + hitOffset && player.absPosition.X + player.hitBoxSize / 2 < this.pos.X + this.size.X / 2 - hitOffset &&
                player.absPosition.Y - player.hitBoxSize <= this.pos.Y && player.absPosition.Y - player.hitBoxSize >= this.pos.Y - this.size.Y)
            {
                return true;
            }
            //Left side
            if (player.absPosition.X - player.hitBoxSize / 2 > this.pos.X - this.size.X / 2 + hitOffset && player.absPosition.X - player.hitBoxSize / 2 < this.pos.X + this.size.X / 2 - hitOffset &&
                player.absPosition.Y - player.hitBoxSize <= this.pos.Y && player.absPosition.Y - player.hitBoxSize >= this.pos.Y - this.size.Y)
            {
                return true;
            }
            if (player.absPosition.X - player.hitBoxSize / 2 > this.pos.X - this.size.X / 2 + hitOffset && player.absPosition.X - player.hitBoxSize / 2 < this.pos.X + this.size.X / 2 - hitOffset &&
                player.absPosition.Y <= this.pos.Y && player.absPosition.Y >= this.pos.Y - this.size.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the chain depth, which is 0 for type 10, -1 for type 12, and whatever
        /// SetRootParent last stored for type 11.
        /// </summary>
        public int GetParent()
        {
            return this.parent;
        }

        /// <summary>
        /// Static, so the new target applies to every vine initialized afterwards, whichever
        /// instance it is set through.
        /// </summary>
        public static void SetAltTarget(Point altTarg)
        {
            altTarget = altTarg;
        }
        /// <summary>
        /// Overwrites the chain ids. Initialize does not set them for type 11, so a small vine
        /// keeps root 0 and parent 0 until this is called.
        /// </summary>
        public void SetRootParent(int newRoot, int newParent)
        {
            root = newRoot;
            parent = newParent;
        }

        /// <summary>
        /// Measures from a point 32 above the player's position to the vine's base point pos, not
        /// along the stem. The player counts as in range under 42 pixels.
        /// </summary>
        public bool PlayerInSmallVineRadius(Point playerPos)
        {
            Vector2 v1 = new Vector2(playerPos.X, playerPos.Y - 32); //offset for center of boy
            Vector2 v2 = new Vector2(this.pos.X, this.pos.Y);
            float distance = Vector2.Distance(v1, v2);
            if (distance < 42)
            {
                return true;
            }
            return false;
        }

        public bool PlayerInBigVineHitBox(Point player, int size) //All input is basically abs position stuff
        {
            //the hitbox of the vine trunk
            Rectangle playerRec = new Rectangle(player.X - (size / 2), player.Y - size, size, size);
            Rectangle vineRec = new Rectangle(this.hitBoxPos.X, this.hitBoxPos.Y, this.bigVineHitBoxSize.X, this.bigVineHitBoxSize.Y);
            if(playerRec.Intersects(vineRec))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static, and it scans the whole Level.enemyList. It only sets isDying on type 11 entries
        /// with the matching root and a depth of at least parentIndex. Each of those turns the flag
        /// into its own death animation in Update, and other types are never touched.
        /// </summary>
        public static void KillVines(int killRoot, int parentIndex)
        {
            for (int i = 0; i < Level.enemyList.Count; i++)
            {
                if (Level.enemyList[i].type == 11 && Level.enemyList[i].parent >= parentIndex && Level.enemyList[i].root == killRoot)
                {
                    Level.enemyList[i].isDying = true;
                }
            }
        }

        /// <summary>
        /// Tests the player box's left and right edges against the tank box's X span, then its top
        /// or bottom edge against the Y span. In the Y test the top of the tank box is exclusive
        /// and the bottom is inclusive.
        /// </summary>
        public bool InGrapeTankHitBox(Player player)
        {
            if (player.absPosition.X + player.hitBoxSize /2 > this.tankBoxPos.X && player.absPosition.X + player.hitBoxSize / 2 < this.tankBoxPos.X + this.tankBoxSize.X)
            {
                if (player.absPosition.Y <= this.tankBoxPos.Y + this.tankBoxSize.Y && player.absPosition.Y > this.tankBoxPos.Y)
                {
                    return true;
                }
                else if (player.absPosition.Y - player.hitBoxSize <= this.tankBoxPos.Y + this.tankBoxSize.Y && player.absPosition.Y - player.hitBoxSize > this.tankBoxPos.Y)
                {
                    return true;
                }
            }
            if (player.absPosition.X - player.hitBoxSize / 2 > this.tankBoxPos.X && player.absPosition.X - player.hitBoxSize / 2 < this.tankBoxPos.X + this.tankBoxSize.X)
            {
                if (player.absPosition.Y <= this.tankBoxPos.Y + this.tankBoxSize.Y && player.absPosition.Y > this.tankBoxPos.Y)
                {
                    return true;
                }
                else if (player.absPosition.Y - player.hitBoxSize <= this.tankBoxPos.Y + this.tankBoxSize.Y && player.absPosition.Y - player.hitBoxSize > this.tankBoxPos.Y)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares the distance from the player's centre (half a box above the position) to the
        /// weak spot with a radius that grows with the player's level. Integer division applies: at
        /// PlayerLevel 3, (45 + 6) / 2 = 25.
        /// </summary>
        public bool InGrapeTankHitRadius(Player player)
        {
            //Check balls of whipe radius
            Vector2 v1 = new Vector2(player.absPosition.X, player.absPosition.Y - player.hitBoxSize / 2);
            Vector2 v2 = new Vector2(this.hitBoxPos.X, this.hitBoxPos.Y);
            float distance = Vector2.Distance(v1, v2);
            if (distance < ((hitBoxSize + (2 * player.PlayerLevel)) / 2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the point where this vine queues its child segment, as computed in Initialize.
        /// </summary>
        public Point GetSpawnPoint()
        {
            return childSpawnPoint;
        }

        public float GetRotation()
        {
            return this.rot;
        }

        /// <summary>
        /// Forces each type onto its own death path. For 10 and 13, state 2 with anim reset
        /// finishes on the update where anim reaches 7, and for type 10 only while PlayerInRange is
        /// set. Type 5 is sent to isDying, and type 7 gets its 383-unit death state. Other types
        /// get only state 2, which for type 11 is its death state.
        /// </summary>
        public void Suicide()
        {
            switch(type)
            {
                case 10:
                    CurrentState = 2;
                    anim = 0;
                    break;
                case 13:
                    CurrentState = 2;
                    anim = 0;
                    break;
                case 5:
                    this.isDying = true;
                    this.DeathTime = CurrentTime;
                    anim = 0;
                    break;
                case 7:
                    this.CurrentState = 4;
                    anim = 0;
                    this.DeathTime = CurrentTime;
                    break;
                default:
                    CurrentState = 2;
                    break;
            }
        }

        /// <summary>
        /// One hopping step toward the right. Standing within 4 above the ground value, or below
        /// it, starts a hop. Otherwise the enemy falls 6 pixels and drifts 4 per call. A hop rises
        /// 9 pixels and moves 4 across per call until more than 191 units pass. For example, at 16
        /// units per call that is 12 calls, a rise of 108 pixels.
        /// </summary>
        public void RightMobMovement(Player player)
        {
            flip = SpriteEffects.FlipHorizontally;
            int tempDown = Level.FindGround(pos.X, pos.Y);
            if (!isJumping)
            {
                if (tempDown - pos.Y < 4)
                {
                    pos.X += 5;
                    isJumping = true;
                    initTime = CurrentTime;
                    // The direction for the next cycle is decided only at takeoff, from where the
                    // player is relative to the enemy after its 5-pixel step.
                    if (player.absPosition.X > pos.X)
                    {
                        GoingRight = true;
                    }
                    else
                    {
                        GoingRight = false;
                    }
                }
                else
                {
                    pos.X += 4;
                    pos.Y += 6;
                }

            }
            else
            {
                pos.X += 4;
                pos.Y -= 9;
                if (CurrentTime - initTime > 191) //time for jump
                {
                    isJumping = false;
                }
            }
        }

        /// <summary>
        /// Mirror of RightMobMovement, moving left by the same amounts. It picks the next direction
        /// at takeoff the same way.
        /// </summary>
        public void LeftMobMovement(Player player)
        {
            flip = SpriteEffects.None;
            int tempDown = Level.FindGround(pos.X, pos.Y);
            if (!isJumping)
            {
                if (tempDown - pos.Y < 4)
                {
                    pos.X -= 5;
                    isJumping = true;
                    initTime = CurrentTime;
                    if (player.absPosition.X > pos.X)
                    {
                        GoingRight = true;
                    }
                    else
                    {
                        GoingRight = false;
                    }
                }
                else
                {
                    pos.X -= 4;
                    pos.Y += 6;
                }

            }
            else
            {
                pos.X -= 4;
                pos.Y -= 9;
                if (CurrentTime - initTime > 191) //time for jump
                {
                    isJumping = false;
                }
            }
        }
    }
}

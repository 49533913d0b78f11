/*
 * Drives one follower unit. Before rescue it waits on the ground and cowers or cheers depending on
 * how far away the player is. Once the player comes within 64 pixels it joins and counts toward
 * Level.MinionsSaved. After that, Update runs a per-frame state machine that copies the player's
 * actions, walks after them with jump and fall handling, flees, or stacks into a vertical wall
 * when ranks are formed. The static NumInPosition and WallPosition are shared by every unit, so
 * wall slots and the wall column are common, and ExplodeWallUnit pops the top slot. Init must run
 * before Draw, and Draw reads the positions that Update sets.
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
    public class Army
    {
        /// <summary>
        /// Counts the units standing in the wall. Each arriving unit takes the current value as its
        /// slot and then increments it. The first unit that sees formRanks end resets it to 0.
        /// </summary>
        public static int NumInPosition = 0;
        /// <summary>
        /// World X column of the current wall. It is set when a unit enters the formed state and is
        /// -1 when there is no wall.
        /// </summary>
        public static int WallPosition = -1;
        /// <summary>
        /// currentTime accumulates the time passed to Update. lastTime marks the last animation
        /// step. startTime marks entry into fear.
        /// </summary>
        double currentTime, lastTime, startTime;
        /// <summary>
        /// Screen-relative position. X is derived from the player's screen X each update; Y follows
        /// the ground except while formed.
        /// </summary>
        Point relPos;
        Point absPos;
        /// <summary>
        /// World X the unit walks to while formed, taken from the player's X when the formation
        /// starts.
        /// </summary>
        int targetPos;
        int speed;
        bool inPosition;
        int anim;
        int numOfFrames;
        int frameWidth, frameHeight;
        Vector2 spriteOrig;
        float layer;
        SpriteEffects flip;
        int spriteSize;
        float rot;
        Texture2D armyTexture;
        /// <summary>
        /// Set while fear or formed is running, so the reaction block in Update cannot override the
        /// state until that state releases it.
        /// </summary>
        bool stateLock;
        /// <summary>
        /// Makes the death animation restart from frame 0 only once.
        /// </summary>
        bool deathLock;
        public bool isChillin;
        public bool markForDeletion;
        /// <summary>
        /// Once set, the reaction block is skipped for good, so a dying state stays and the sprite
        /// grows each update.
        /// </summary>
        bool isExploded;

        bool isJumping;
        bool isFalling;

        int unitID;
        /// <summary>
        /// Slot index in the wall, or -1 when the unit is not placed.
        /// </summary>
        int wallPosition;

        Point lastPlayerPos;
        Random rand;
        int randomNumber;
        /// <summary>
        /// randomDirection is the flee direction (-1 or 1). frameCount counts updates between
        /// random re-rolls.
        /// </summary>
        int randomDirection, frameCount;

        /// <summary>
        /// Draw uses the numeric value of each state as the sprite-sheet row, so the order here
        /// matters.
        /// </summary>
        public enum State
        {
            idle,
            moving,
            attacking,
            fear,
            celebrating,
            formed,
            dyingOrange,
            dyingBanana
        }

        public State currentState;

        /// <summary>
        /// Starts the unit unrescued at world (x, y). Speed starts at 3; MaintainSeparation later
        /// keeps it between 1 and 4.
        /// </summary>
        public Army(int x, int y)
        {
            currentTime = 0;
            lastTime = 0;
            currentState = State.idle;
            anim = 0;
            layer = 0.9f;
            flip = SpriteEffects.None;
            spriteOrig = new Vector2(32, 64);
            spriteSize = 64;
            rot = 0f;
            absPos = new Point(x, y);
            relPos = new Point(0, y);
            targetPos = 200;
            lastPlayerPos = new Point(0, 0);
            rand = new Random();
            randomNumber = 0;
            randomDirection = 1;
            frameCount = 0;

            speed = 3;
            
            unitID = 0;
            isChillin = true;

            markForDeletion = false;
            isExploded = false;
            deathLock = false;

            inPosition = false;

            wallPosition = -1;

            isJumping = false;
            isFalling = false;
        }

        /// <summary>
        /// The sheet has 13 columns and frames are square, so frame height equals width. For
        /// example, an 832-pixel-wide texture gives 64x64 frames.
        /// </summary>
        public void Init(Texture2D tex)
        {
            armyTexture = tex;
            numOfFrames = 13;
            frameWidth = armyTexture.Width/numOfFrames;
            frameHeight = frameWidth;
        }

        public void Update(double time, Player player)
        {
            currentTime += time;
            randomNumber = rand.Next(0, 4);

            // Positive when the player is to the right of the unit.
            int distX = player.absPosition.X - absPos.X;

            if (isChillin)
            {
                float dist = 0;
                Vector2 playerPos = new Vector2(player.absPosition.X, player.absPosition.Y);
                Vector2 oldMan = new Vector2(absPos.X, absPos.Y);
                dist = Vector2.Distance(playerPos, oldMan);

                absPos.Y = Level.FindGround(absPos.X, absPos.Y);

                // Rescue happens once. Clearing isChillin sends this same update straight into the
                // follow AI below.
                if (Math.Abs(dist) < 64)
                {
                    isChillin = false;
                    Level.MinionsSaved++;
                    Sound.Play(Sounds.LetsGo);
                }

                // Within 300 pixels it cheers, farther away it cowers. For example, at 200 pixels
                // it celebrates.
                if (Math.Abs(dist) < 300)
                {
                    currentState = State.celebrating;
                }
                else
                {
                    currentState = State.fear;
                }
            }

            if (!isChillin)//Normal AI!
            {
                ////state change block
                if (stateLock == false && isExploded == false) 
                {
                    // Later lines override earlier ones. A player who is both eating and hit makes
                    // the unit fear. isFat replaces the dying state set by isDying. formRanks
                    // overrides anything but a dying state. Being airborne forces moving, so a
                    // jump or fall always finishes.
                    if (distX > 0) { currentState = State.moving; flip = SpriteEffects.None; }
                    if (distX < 0) { currentState = State.moving; flip = SpriteEffects.FlipHorizontally; }

                    if (player.isEating && currentState != State.dyingBanana && currentState != State.dyingOrange) { currentState = State.celebrating; }
                    if (player.isAttacking && currentState != State.dyingBanana && currentState != State.dyingOrange) { currentState = State.attacking; }
                    if (player.isHit && currentState != State.dyingBanana && currentState != State.dyingOrange) { currentState = State.fear; }
                    if (player.isDying) { currentState = State.dyingOrange; }
                    if (player.isFat) { currentState = State.celebrating; }
                    if (player.formRanks && currentState != State.dyingBanana && currentState != State.dyingOrange) { currentState = State.formed; }

                    if (isJumping || isFalling) { currentState = State.moving; }
                }

                //Idle
                if (currentState == State.idle)
                {
                    // Idle lasts only while the unit is within 51 pixels of a player who has not
                    // moved. This block runs before the moving block, so switching here moves the
                    // unit in the same update.
                    if (Math.Abs(distX) > 51)
                    {
                        currentState = State.moving;
                    }

                    if (Math.Abs(player.absPosition.X - lastPlayerPos.X) > 0)//if player moved one pixel
                    {
                        currentState = State.moving;
                    }
                }

                //moving 
                if (currentState == State.moving)
                {
                    // Steps speed pixels toward the player. When the gap is smaller than speed it
                    // can overshoot and step back on the next update.
                    if (player.absPosition.X > absPos.X) { absPos.X+= speed; }
                    if (player.absPosition.X < absPos.X) { absPos.X-= speed; }

                    // Stops under 50 pixels, unless the player moved this update, which keeps it
                    // walking.
                    if (Math.Abs(distX) < 50) { currentState = State.idle; }

                    if (Math.Abs(player.absPosition.X - lastPlayerPos.X) > 0) { currentState = State.moving; }

                    int terrainHeight = Level.FindGround(absPos.X, absPos.Y);

                    // A ground reading at or beyond Level.SegmentHeight starts a jump. A drop of
                    // more than 16 pixels below the unit starts a fall.
                    if(terrainHeight >= Level.SegmentHeight)
                    {
                        isJumping = true;
                    }
                    else if(absPos.Y < terrainHeight && (terrainHeight - absPos.Y) > 16)
                    {
                        isFalling = true;
                    }

                    // Rises 7 pixels per update until the ground below reads under
                    // Level.SegmentHeight, then switches to falling.
                    if(isJumping)
                    {
                        absPos.Y -= 7;
                        anim = 4;

                        if(terrainHeight < Level.SegmentHeight)
                        {
                            isFalling = true;
                            isJumping = false;
                        }
                    }

                    // Drops 7 pixels per update and stops falling once within 32 pixels of the
                    // ground. The snap below then places it exactly on the ground.
                    if(isFalling)
                    {
                        absPos.Y += 7;
                        anim = 4;

                        if(Math.Abs(terrainHeight - absPos.Y) <= 32)
                        {
                            isFalling = false;
                        }
                    }

                    if(isFalling == false && isJumping == false)
                    {
                        absPos.Y = terrainHeight;
                    }

                    // On level 5, a unit that reaches the bottom of the level reappears at Y -32
                    // and falls back in.
                    if (Level.levelNumber == 5 && absPos.Y > Level.TotalLevelHeight - 4)
                    {
                        absPos.Y = -32;
                        isFalling = true;
                    }
                }

                //fear
                if (currentState == State.fear)
                {
                    // Runs once on entry: locks the state and picks a direction. rand.Next(0, 2)
                    // yields 0 or 1, and 0 becomes -1.
                    if (stateLock == false)
                    {
                        stateLock = true;
                        startTime = currentTime;

                        randomDirection = rand.Next(0, 2);

                        if (randomDirection == 0)
                        {
                            randomDirection = -1;
                        }

                        if (randomDirection == 2)
                        {
                            randomDirection = 1;
                        }
                    }

                    //run away
                    absPos.X += (randomDirection * speed);

                    //circumvent pitfalls
                    int ground = Level.FindGround(absPos.X, absPos.Y);
                    // A step that would change height by more than 32 pixels is undone, so the
                    // unit stops at ledges instead of fleeing off them.
                    if (Math.Abs(ground - absPos.Y) > 32)
                    {
                        absPos.X -= (randomDirection * speed);
                    }
                    else
                    {
                        absPos.Y = ground;
                    }

                    if (randomDirection < 0) { flip = SpriteEffects.FlipHorizontally; }
                    else { flip = SpriteEffects.None; }

                    // Fear ends once more than 2000 units of accumulated time have passed since
                    // entry. It then releases the lock and returns to idle.
                    if (currentTime - startTime > 2000)
                    {
                        stateLock = false;
                        currentState = State.idle;
                    }
                    else
                    {
                        currentState = State.fear;
                    }
                }

                if (currentState == State.formed)
                {
                    // Runs once per formation. The wall column is the player's X at that moment,
                    // shared with other code through WallPosition.
                    if (stateLock == false)
                    {
                        stateLock = true;
                        targetPos = player.absPosition.X;
                        WallPosition = targetPos;
                        relPos.Y = absPos.Y;
                        flip = SpriteEffects.None;
                        Sound.Play(Sounds.FormRanks);
                    }

                    // Accepts an X within 2 of targetPos. The 5-wide window is larger than the
                    // maximum speed of 4, so a walking unit cannot step over it.
                    if (absPos.X > (targetPos - 3) && absPos.X < (targetPos + 3)) //margin of error
                    {
                        absPos.X = targetPos;

                        // A slot is taken only once, so slots go 0, 1, 2 in arrival order.
                        if (inPosition == false)
                        {
                            wallPosition = NumInPosition;
                            NumInPosition++;
                            Sound.Play(Sounds.Hup);
                        }

                        // Each slot sits 35 pixels above the one below: slot 0 is on the ground
                        // and slot 2 is 70 pixels up. Even slots face right and odd slots face
                        // left.
                        absPos.Y = Level.FindGround(absPos.X, absPos.Y) - (35 * wallPosition);
                        relPos.Y = absPos.Y;

                        if(wallPosition % 2 == 0)
                        {
                            flip = SpriteEffects.None;
                        }
                        else
                        {
                            flip = SpriteEffects.FlipHorizontally;
                        }
                        inPosition = true;
                    }
                    else if (absPos.X < targetPos)
                    {
                        absPos.X += speed;
                        absPos.Y = Level.FindGround(absPos.X, absPos.Y);
                        relPos.Y = absPos.Y;
                        flip = SpriteEffects.None;
                    }
                    else
                    {
                        absPos.X -= speed;
                        absPos.Y = Level.FindGround(absPos.X, absPos.Y);
                        relPos.Y = absPos.Y;
                        flip = SpriteEffects.FlipHorizontally;
                    }

                    //stop forming ranks
                    if (player.formRanks == false)
                    {
                        stateLock = false;
                        currentState = State.idle;

                        inPosition = false;
                        NumInPosition = 0;
                        wallPosition = -1;
                        WallPosition = -1;
                    }
                }

                //Death logic
                if (currentState == State.dyingOrange || currentState == State.dyingBanana)
                {
                    // Restarts the animation once, so the frame check below waits for the whole
                    // death sequence.
                    if (deathLock == false)
                    {
                        deathLock = true;
                        anim = 0;
                    }

                    if (isExploded == true)
                    {
                        spriteSize += 5;
                    }

                    // After 12 animation steps the unit is flagged through markForDeletion.
                    if (anim >= 12)
                    {
                        markForDeletion = true;
                    }
                }
            }

            // Advances one animation frame whenever more than 47 units of time have passed.
            if (currentTime - lastTime > 47)
            {
                anim++;
                lastTime = currentTime;
            }

            if (markForDeletion == true)
            {
                // A flagged unit holds frame 12, the last column of the 13-frame sheet.
                anim = 12;
            }

            frameCount++;
            randomNumber = rand.Next(0, 10);

            // Every 50 updates outside fear, re-rolls randomDirection to -1, 0 or 1.
            if (frameCount > 50 && currentState != State.fear)
            {
                randomDirection = rand.Next(-1, 2);
                frameCount = 0;
            }

            // When more than 400 pixels behind, the unit runs at the top speed of 4.
            if (Math.Abs(distX) > 400) { speed = 4; }

            // Formed units keep the stacked Y set above; all others follow the ground.
            if (currentState != State.formed)
            {
                relPos.Y = Level.FindGround(absPos.X,absPos.Y);
            }

            // Screen X is the player's screen X plus the world gap. For example, a player at world
            // 1000 drawn at 400 and a unit at world 1100 gives 500.
            relPos.X = player.relPosition.X + (absPos.X - player.absPosition.X);

            // Stored so the next update can tell whether the player moved.
            lastPlayerPos = player.absPosition;
        }
        
        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            // A formed unit still walking to the wall is drawn at relPos from row 1, the moving
            // row.
            if (currentState == State.formed && inPosition == false)
            {
                spriteBatch.Draw(armyTexture,
                new Rectangle(relPos.X, relPos.Y, spriteSize, spriteSize),
                    new Rectangle((anim % numOfFrames) * frameWidth, frameHeight, frameWidth, frameHeight),
                    Color.White, rot, spriteOrig, flip, layer);
            }
            else
            {
                Point drawLoc;
                // Uses the same world-to-screen conversion as relPos.X. The row is the state's
                // numeric value, and the column cycles through the 13 frames.
                drawLoc.X = player.relPosition.X + (absPos.X - player.absPosition.X);
                drawLoc.Y = absPos.Y;
                
                spriteBatch.Draw(armyTexture,
                    new Rectangle(drawLoc.X, drawLoc.Y, spriteSize, spriteSize),
                        new Rectangle((anim % numOfFrames) * frameWidth, (int)currentState * frameHeight, frameWidth, frameHeight),
                        Color.White, rot, spriteOrig, flip, layer);
            }
        }

        public void SetUnitID(int ID)
        {
            unitID = ID;
        }

        /// <summary>
        /// Compares this unit with another unit's ID. The lower ID slows by 1 and the higher speeds
        /// up by 1, clamped to 1..4. For example, unitID 2 against ID 5 at speed 3 drops to 2.
        /// </summary>
        public void MaintainSeparation(int ID)
        {
            if(unitID < ID)
            {
                speed--;
            }
            else
            {
                speed++;
            }

            if(speed < 1)
            {
                speed = 1;
            }

            if(speed > 4)
            {
                speed = 4;
            }
        }

        public Point GetPosition()
        {
            return absPos;
        }

        /// <summary>
        /// Horizontal only: returns true when X is within 49 pixels, whatever the height
        /// difference.
        /// </summary>
        public bool CheckProximity(Point target)
        {
            if(Math.Abs(absPos.X - target.X) < 50)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Costs the player 20 HP, then sets isExploded so the reaction block no longer overrides
        /// the dying state. Type 0 picks the orange death and 1 the banana death; any other type
        /// leaves the state unchanged.
        /// </summary>
        public void ExplodeUnit(Player player, int type)
        {
            player.CurrentHp -= 20;
            player.DamagePlayer();

            isExploded = true;

            //Choose animation
            switch (type)
            {
                case 0:
                    currentState = State.dyingOrange;
                    break;
                case 1:
                    currentState = State.dyingBanana;
                    break;
                default:
                    break;
            }

            Sound.Play(Sounds.Pop);
            Sound.Play(Sounds.Pop);

            // MinionsSaved is never pushed below zero.
            if (Level.MinionsSaved > 0)
            {
                Level.MinionsSaved--;
            }
        }

        /// <summary>
        /// Removes the top of the wall: NumInPosition is decremented and every unit holding that
        /// slot explodes. For example, with slots 0 to 2 filled, the slot-2 unit goes. Does nothing
        /// when there are no units or the wall is empty, and does not change player HP.
        /// </summary>
        public static void ExplodeWallUnit()
        {
            if(Level.armyList.Count > 0 && NumInPosition > 0)
            {
                NumInPosition--;

                for (int i = 0; i < Level.armyList.Count; i++)
                {
                    if (Level.armyList[i].wallPosition == NumInPosition)
                    {
                        Level.armyList[i].isExploded = true;
                        Level.armyList[i].currentState = State.dyingOrange;
                    }
                }
            }
        }
    }
}

/*
 * Runs a boss that wakes when the player comes within 400 world units of it, then moves between
 * three states, each also being its sprite-sheet row. State 0 holds while its tail is caught and
 * moves to 1 as soon as it is not. State 1 flies back to a perch and then sweeps back and forth
 * around the player's X. State 2 pins the boss to the vine, monkey or rope its tail caught, until
 * nothing is caught or the nearest vine reports a parent of 0 or -1. Catching is found by scanning
 * Level.enemyList for entries of types 10, 11 and 12 near tailPos.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BobbinsQuest
{
    class DragonBoss
    {
        /// <summary>
        /// World position of the sprite's bottom centre, since Initialize sets the origin there.
        /// </summary>
        public Point pos;

        Point size;
        Point HitBoxPos;
        Texture2D bossTexture;

        /// <summary>
        /// Frame counter, advanced once per tick of more than 47 time units and wrapped by
        /// numOfFrames in Draw.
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
        int CurrentState = 0;

        /// <summary>
        /// Static copy of CurrentState taken at the start of each Update, so it lags any change
        /// made later in that Update and is shared by all instances.
        /// </summary>
        static int State;
        bool isVisible;
        bool fightStarted;
        public bool isDead;

        System.Random randomNumber = new System.Random();
        float yRot;

        Point perchPoint;
        bool flying;
        /// <summary>
        /// Set by CheckForEntangle and CurrentVine to the position of a vine's anchor entry or of
        /// the caught monkey or rope.
        /// </summary>
        Point dragTarget;
        /// <summary>
        /// Point tested for catching: 30 right of pos when not flipped, 30 left when flipped, and
        /// 65 above the feet; recomputed every Update.
        /// </summary>
        Vector2 tailPos;
        /// <summary>
        /// Position of the caught vine entry; state 2 pins the boss to it.
        /// </summary>
        Point grabPoint;

        int currentTime = 0;
        int lastTime = 0;
        int attackTime = 0;
       
        public DragonBoss(int x, int y)
        {
            pos.X = x;
            pos.Y = y;
            rot = 0;
            anim = 0;
            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            flip = SpriteEffects.None;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;


           

            HitBoxPos = new Point(x, y);
            size = new Point(256, 256);
            // The perch starts 200 left of the spawn X at height 200, the same height the patrol
            // bobs around.
            perchPoint = new Point(x - 200, 200);
            flying = false;
            dragTarget = new Point(0, 0);

            tailPos.X = pos.X + 30;
            tailPos.Y = pos.Y - 60;

            // Matches the X at which Reset places the boss.
            grabPoint = new Point(8600, 300);

        }

        /// <summary>
        /// Splits the texture into 8 frame columns and 3 state rows, so 2048x768 gives 256x256
        /// frames. It sets the origin to the bottom centre so pos marks the feet, then drops the
        /// boss onto the ground.
        /// </summary>
        public void Initialize(Texture2D tex)
        {
            bossTexture = tex;
            numOfFrames = 8;
            numOfStates = 3;
            frameWidth = tex.Width / numOfFrames;
            frameHeight = tex.Height / numOfStates;
            origin.X = (float)frameWidth / 2;
            origin.Y = (float)frameHeight;

            pos.Y = Level.FindGround(pos.X, pos.Y);

            HitBoxPos.Y = pos.Y;
        }

        public void Update(int time, Player player)
        {

 

            currentTime += time;
            State = CurrentState;


            if (flip == SpriteEffects.None)
            {
                tailPos.X = pos.X + 30;
            }
            else
            {
                tailPos.X = pos.X - 30;
            }
            tailPos.Y = pos.Y - 65;
           
            if (currentTime - lastTime > 47)
            {
                anim++;
                lastTime = currentTime;

                
            }

            // The test is one-sided, so any player position right of the boss also counts;
            // visibility then stays on until Reset.
            if (pos.X - player.absPosition.X < 400)
            {
                isVisible = true;
                if (!fightStarted)
                {
                    fightStarted = true;
                    attackTime = currentTime;
                }
            }
            


            if (isVisible)
            {
                // Point 100 right of and 128 above the feet, handed to NewEnemy every visible
                // frame.
                Point enemyDrag = new Point(pos.X + 100, pos.Y - 128);
                NewEnemy.SetAltTarget(enemyDrag);

                // The state blocks are separate ifs, so a change made in one runs the next block
                // in the same Update: going from 0 to 1 also takes a perch step at once.
                if (CurrentState == 0)
                {
                    
                    if (CheckForEntangle() == false)
                    {
                        CurrentState = 1;
                    }

                }

                if (CurrentState == 1)
                {
                    if (!flying)
                    {
                        // Patrolling starts only after ReturnToPerch gets within 10 units of the
                        // perch.
                        if (ReturnToPerch())
                        {
                            flying = true;
                        }
                    }
                    if (flying)
                    {
                        // The patrol centre follows the player. The boss moves 2 per Update and
                        // turns once it is more than 200 past the player on either side.
                        perchPoint.X = player.absPosition.X;
                        if (flip == SpriteEffects.FlipHorizontally)
                        {
                            pos.X += 2;
                            if (pos.X > (perchPoint.X + 200))
                            {
                                flip = SpriteEffects.None;
                            }
                        }
                        else
                        {
                            pos.X -= 2;

                            if (pos.X < (perchPoint.X - 200))
                            {
                                flip = SpriteEffects.FlipHorizontally;
                            }
                        }
                        yRot += 0.1f;
                        // Height bobs between 190 and 210; yRot grows 0.1 per Update, so one full
                        // swing takes about 63 updates.
                        pos.Y = (int)(200 + 10 * Math.Cos(yRot));

                    }

                    

                    if (CheckForEntangle() == true)
                    {
                        CurrentState = 2;
                        flying = false;
                        CurrentVine();
                    }
                }
                if (CurrentState == 2)
                {
                    if (CheckForEntangle() == false)
                    {
                        CurrentState = 1;
                    }
                    else
                    { 
                        // Pinned 25 units to one side of the grab point and 55 above it, with the
                        // tail placed on the grab point itself.
                        if (flip == SpriteEffects.FlipHorizontally)
                        {
                            pos.X = grabPoint.X + 25;
                        }
                        else
                        {
                            pos.X = grabPoint.X - 25;
                        }

                        pos.Y = grabPoint.Y - 55;
                        tailPos.X = grabPoint.X;
                        tailPos.Y = grabPoint.Y;
                    }

                    int vinePower = CurrentVine();

                    // Going back to state 0 does not release the boss by itself, because state 0
                    // only moves on to 1 once CheckForEntangle finds nothing.
                    if (vinePower == -1 || vinePower == 0) //if the vine dies or snaps
                    {
                        CurrentState = 0;
                    }



                }

            }


        }

        public void Draw(SpriteBatch spriteBatch, Player player, SpriteFont font)
        {
            // Drawn only within 900 units horizontally; screen X is the player's screen X plus the
            // world offset between the two.
            if(Math.Abs(pos.X - player.absPosition.X) < 900)
            {

                Point tempPos;


                tempPos.X = player.relPosition.X + (pos.X - player.absPosition.X);
                tempPos.Y = pos.Y;
                if (CurrentState == 0 || CurrentState == 1)
                {
                    spriteBatch.Draw(bossTexture,
                            new Rectangle(tempPos.X, tempPos.Y,
                                          frameWidth, frameHeight),
                              new Rectangle((anim % numOfFrames) * frameWidth, CurrentState * frameHeight,
                                          frameWidth, frameHeight),
                              Color.White, rot, origin, flip, layer);
                }
                else if (CurrentState == 2)
                {
                    spriteBatch.Draw(bossTexture,
                            new Rectangle(tempPos.X, tempPos.Y,
                                          frameWidth, frameHeight),
                              new Rectangle((anim % numOfFrames) * (frameWidth), CurrentState * frameHeight,
                                          frameWidth, frameHeight),
                              Color.White, rot, origin, flip, layer);
                                   
                }

                


            }

        }


        /// <summary>
        /// Returns the boss to its pre-fight state on the ground at X 8600; yRot, grabPoint and
        /// dragTarget keep their values.
        /// </summary>
        public void Reset()
        {

            CurrentState = 0;

            pos.X = 8600;
            pos.Y = Level.FindGround(pos.X, pos.Y);
            rot = 0;
            anim = 0;
            attackTime = 0;
            currentTime = 0;
            fightStarted = false;
            isVisible = false;
            flip = SpriteEffects.None;
            isDead = false;
            isVisible = false;
            lastTime = 0;
            layer = 0.9f;
            perchPoint = new Point(pos.X - 200, 200);
            flying = false;

        }

        /// <summary>
        /// Scans entries in list order and returns at the first catch. A vine (type 11) catches
        /// when its spawn point is under 64 from tailPos. grabPoint then takes its position, and
        /// the code looks for the first entry with the same root value and a parent of -1 if this
        /// piece's root is -1, or 0 otherwise. With no such entry, the vine is passed over. A
        /// monkey (10) or rope (12) catches at under 65 and sets only dragTarget, leaving grabPoint
        /// as it was.
        /// </summary>
        public bool CheckForEntangle()
        {
            for (int i = 0; i < Level.enemyList.Count; i++)
            {
               
                
                if (Level.enemyList[i].type == 11) //if its a vine
                {
                    Point spawnPoint = Level.enemyList[i].GetSpawnPoint();
                    Vector2 spawnPointV = new Vector2(spawnPoint.X, spawnPoint.Y);
                    float length = Vector2.Distance(spawnPointV, tailPos);
                    
                    
                    if (length < 64)
                    {
                        grabPoint = Level.enemyList[i].pos;



                        if (Level.enemyList[i].root == -1) // if its the root node
                        { 
                            for (int k = 0; k < Level.enemyList.Count; k++)
                            {
                                
                                if (Level.enemyList[i].root == Level.enemyList[k].root && Level.enemyList[k].parent == -1)
                                {
                                    dragTarget = Level.enemyList[k].pos;
                                    return true; //if vine we want to return true
                                }
                                
                            }
                          
                              
                        }
                        else
                        {
                            for (int k = 0; k < Level.enemyList.Count; k++)
                            {

                                if (Level.enemyList[i].root == Level.enemyList[k].root && Level.enemyList[k].parent == 0)
                                {

                                    dragTarget = Level.enemyList[k].pos;
                                    return true; //if vine we want to return true
                                }

                            }
                        
                        }
                    }
                }




                if (Level.enemyList[i].type == 10) // if it's a monkey
                {
                    Point spawnPoint = Level.enemyList[i].GetSpawnPoint();
                    Vector2 spawnPointV = new Vector2(spawnPoint.X, spawnPoint.Y);
                    float length = Vector2.Distance(spawnPointV, tailPos);
                    if (length < 65)
                    {
                        dragTarget = Level.enemyList[i].pos;
                        
                        return true;
                    }
                }

                if (Level.enemyList[i].type == 12) // rope
                {
                    Point spawnPoint = Level.enemyList[i].GetSpawnPoint();
                    Vector2 spawnPointV = new Vector2(spawnPoint.X, spawnPoint.Y);
                    float length = Vector2.Distance(spawnPointV, tailPos);

                    if (length < 65)
                    {
                        dragTarget = Level.enemyList[i].pos;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A box test in place of a distance test; the int argument is not read. Together the two
        /// ranges accept an entry whose X is strictly between pos.X - 128 and pos.X + 256 and whose
        /// Y is strictly within 128 above pos.Y. With the boss at X 1000, that is X 873 to 1255.
        /// </summary>
        public bool CheckForEntangle(int old)
        {
            for (int i = 0; i < Level.enemyList.Count; i++)
            {
                if (Level.enemyList[i].type == 11 || Level.enemyList[i].type == 10 || Level.enemyList[i].type == 12) //if its a vine
                {
                    
                    if ((((Level.enemyList[i].pos.X - 128) > (pos.X - 128))&&
                        ((Level.enemyList[i].pos.X - 128) < (pos.X + 128))&&
                        (Level.enemyList[i].pos.Y < pos.Y) &&
                        (Level.enemyList[i].pos.Y > (pos.Y - 128)))
                        )
                    {
                        return true;
                    }
                    else if ((((Level.enemyList[i].pos.X) > (pos.X - 128)) &&
                        ((Level.enemyList[i].pos.X) < (pos.X + 128)) &&
                        (Level.enemyList[i].pos.Y < pos.Y) &&
                        (Level.enemyList[i].pos.Y > (pos.Y - 128)))
                        )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the monkey or vine nearest to pos (not tailPos), ignoring any 10000 or more away,
        /// and returns its GetParent value, or 0 if none qualifies. The second pass then sets
        /// dragTarget to the last entry in list order that shares that root and has a parent of 0
        /// or -1.
        /// </summary>
        public int CurrentVine()
        {


            float vinePriority = 10000; //distance to the nearest vine found so far
            int currentParent = 0;
            int selectedRoot = 0; //stores to prevent vines changing root mid tug


            Vector2 dragon = new Vector2(pos.X, pos.Y);

            for (int i = 0; i < Level.enemyList.Count; i++)
            {
                if (Level.enemyList[i].type == 10 || Level.enemyList[i].type == 11)
                {

                    Vector2 enemy = new Vector2(Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y);
                    float distance = Vector2.Distance(dragon, enemy);

                    if (distance < vinePriority)
                    {
                        vinePriority = distance;
                        currentParent = Level.enemyList[i].GetParent();
                        selectedRoot = Level.enemyList[i].root;
                    }
                }
            }

            // now we need to find the thing in the root
            for (int i = 0; i < Level.enemyList.Count; i++)
            {
                if (Level.enemyList[i].type == 10 || Level.enemyList[i].type == 11)
                {

                    if (Level.enemyList[i].root == selectedRoot)
                    {
                        if (Level.enemyList[i].parent == 0 || Level.enemyList[i].parent == -1)
                        {
                            dragTarget = Level.enemyList[i].pos;
                        }
                    }

                }
            }

            return currentParent;
        }

        public bool ReturnToPerch()
        {
            // Moves a tenth of the remaining distance, truncated toward zero: from 100 away the
            // gaps go 90, 81, 73, 66 and so on. Steps drop to 1 within 19 units, so the 10-unit
            // arrival test is always reached.
            pos.X += (int)(((float)perchPoint.X - pos.X) * 0.1f);
            pos.Y += (int)(((float)perchPoint.Y - pos.Y) * 0.1f);

            if (Math.Abs(pos.X - perchPoint.X) < 10 && Math.Abs(pos.Y - perchPoint.Y) < 10)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Static, so it reports whichever instance ran Update last.
        /// </summary>
        public static int GetDragonState()
        {
            return State;
        }

    }
}

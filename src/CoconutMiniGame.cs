/*
 * Runs a timed hot-potato round in which a coconut bomb is passed among four holders: the player
 * at index 0 and three minions at 1 to 3. Update advances a millisecond clock, the fuse and the
 * frame counters, moves the coconut along a circular arc between holders, and starts the explosion
 * once the fuse has run out while the coconut is held. Draw reads the same ownership and
 * sprite-row state to pick each frame, and it also turns on the score screen after a player
 * explosion. HandleInput throws the coconut from the player on an A press; on the score screen it
 * applies the score and sets gameOver for the caller.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BobbinsQuest
{
    class CoconutMiniGame
    {
        Texture2D CoconutBombTex;
        Texture2D PlayerTex;
        Texture2D MinionTex;
        Texture2D BackgroundTex;

        /// <summary>
        /// Centre of the coconut sprite, because Draw places it with origin orig; it starts in the
        /// player's hands at (135, 500).
        /// </summary>
        Point CoconutPos;
        /// <summary>
        /// Landing point of the coconut in flight; Update snaps CoconutPos to it once it is within
        /// 10 px, or 15 px for the player.
        /// </summary>
        Point TargetPos;
        /// <summary>
        /// Frame counter shared by the player, minion and explosion sprites; it ticks about every
        /// 48 ms, resets to 0 on each pass, and is held at 7 between passes.
        /// </summary>
        int anim;
        int animSpeed;
        float rot;
        int size;
        Vector2 orig;
        int cocoAnim;
        int cocoAnimTime;
        /// <summary>
        /// True while a holder has the coconut and false while it flies; the explosion can only
        /// start while this is true.
        /// </summary>
        bool InPlace;
        /// <summary>
        /// armRot is the current angle on the flight arc and focalX is the X of the arc's centre;
        /// the centre's Y is fixed at 500.
        /// </summary>
        float armRot; int focalX;
        /// <summary>
        /// Arc radius: 100 for a hop to the next minion, 300 for the long throw back to the player.
        /// </summary>
        int armSize;
        bool doneExploding;
        public bool gameOver;
        bool showScore;

        /// <summary>
        /// Index 0 is the player and 1 to 3 are the minions; each transition clears one entry and
        /// sets the next, so only one entry is true at a time.
        /// </summary>
        bool[] CoconutOwner;
        /// <summary>
        /// Sprite-sheet row for each holder, multiplied by 128 px in Draw; a minion's row climbs to
        /// 5 while its explosion plays, and the player's becomes 1 when the coconut blows up on
        /// them.
        /// </summary>
        int[] OwnerState;

        bool explodeCoconut;

        Random randomNumber;

        int CurrentTime;
        int LastTime;
        /// <summary>
        /// Remaining fuse in milliseconds; it keeps falling below zero after the explosion starts.
        /// </summary>
        int ExplodeTime;
        int MinionHoldTime;

        /// <summary>
        /// IsKeyHit and IsButtonHit compare these snapshots, so the last states must be refreshed
        /// once per frame.
        /// </summary>
        KeyboardState CurrentState;
        KeyboardState LastState;
        GamePadState curGPstate;
        GamePadState lastGPstate;

        public CoconutMiniGame()
        {
            CoconutPos = new Point(135, 500);
            TargetPos = new Point(0, 0);
            anim = 0;
            animSpeed = 1;
            gameOver = false;
            showScore = false;
            CurrentTime = 0;
            LastTime = 0;
            CoconutOwner = new bool[4];
            CoconutOwner[0] = true;
            size = 128;
            orig = new Vector2(size/2, size/2);
            OwnerState = new int[4];
            cocoAnim = 0;
            ExplodeTime = 20000;
            InPlace = true;
            MinionHoldTime = 0;
            focalX = 0;
            armRot = 0;
            armSize = 100;
            cocoAnimTime = 0;
            explodeCoconut = false;
            doneExploding = false;
            randomNumber = new Random();
            // Next(1, 4) returns 1, 2 or 3, so the fuse is 15000, 10000 or 5000 ms.
            ExplodeTime = ExplodeTime - 5000*randomNumber.Next(1, 4);
        }

        /// <summary>
        /// A method for loading the object's content.
        /// </summary>
        public void Initialize(Texture2D coconut, Texture2D player, Texture2D minion, Texture2D bg)
        {
            BackgroundTex = bg;
            MinionTex = minion;
            PlayerTex = player;
            CoconutBombTex = coconut;        
        }

        /// <summary>
        /// Allows the object to run logic such as updating the world.
        /// </summary>
        /// <param name="time">The time passed since the last call to Update.</param>
        public void Update(int time)
        {
            CurrentTime += time;
            ExplodeTime -= time;
            // Integer division: 15000 ms left gives 5, so the fuse frame changes every 80 ms;
            // below 3000 ms it gives 0, and the frame changes on every Update.
            animSpeed = ExplodeTime/3000;

            // If the fuse runs out mid-flight, the explosion waits until the coconut lands.
            if (ExplodeTime <= 0 && InPlace && !explodeCoconut)
            {
                explodeCoconut = true;
                anim = 0;
                Sound.Play(Sounds.Boom);
            }

            if(CurrentTime - LastTime > 47)
            {
                anim++;
                LastTime = CurrentTime;
            }

            if (doneExploding)
            {
                anim = 15;
            }

            if (CurrentTime - cocoAnimTime > 16*animSpeed)
            {
                cocoAnim++;
                cocoAnimTime = CurrentTime;
            }

            if (explodeCoconut && InPlace)
            {
                // The player case leaves player at 0, so the minion steps below are skipped and
                // the player's score screen is started from Draw.
                int player = 0;

                if (CoconutOwner[0])
                {
                    OwnerState[0] = 1;
                }
                else if (CoconutOwner[1])
                {
                    player = 1;
                }
                else if (CoconutOwner[2])
                {
                    player = 2;
                }
                else
                {
                    player = 3;
                }


                // Each time a minion's 8-frame strip finishes, it moves to the next sprite row and
                // restarts; from row 0 it takes five strips to reach row 5.
                if(anim > 7 && OwnerState[player] < 5 && player != 0)
                {
                    OwnerState[player]++;
                    anim = 0;
                }

                // Row 5 ends a minion explosion: anim is pinned to the last frame and the victory
                // screen is shown.
                if (OwnerState[player] > 4)
                {
                    doneExploding = true;
                    anim = 15;
                    showScore = true;
                }
            }
            else
            {
                if (CoconutOwner[1])
                {
                    Vector2 targetVec = new Vector2(TargetPos.X, TargetPos.Y);
                    Vector2 coconutVec = new Vector2(CoconutPos.X, CoconutPos.Y);
                    float distance = Vector2.Distance(targetVec, coconutVec);
                    // Within 10 px the coconut is snapped exactly onto the target, its spin is
                    // cleared and the 200 ms hold timer starts.
                    if (!InPlace && distance < 10)
                    {
                        InPlace = true;
                        Sound.Play(Sounds.Woah);
                        rot = 0;
                        CoconutPos.X = TargetPos.X;
                        CoconutPos.Y = TargetPos.Y;
                        MinionHoldTime = CurrentTime;
                    }

                    // Launches from minion 1 at x 335 to minion 2 at x 535 around centre 435 with
                    // radius 100; starting at angle -π puts the first point at (335, 500). The
                    // next branch repeats this one place further along.
                    if (InPlace && CurrentTime - MinionHoldTime > 200)
                    {
                        CoconutOwner[1] = false;
                        CoconutOwner[2] = true;
                        focalX = 435;
                        armRot = (float)-Math.PI;
                        armSize = 100;
                        InPlace = false;
                        TargetPos.X = 535;
                        TargetPos.Y = 500;
                        anim = 0;
                    }
                }

                else if (CoconutOwner[2])
                {
                    Vector2 targetVec = new Vector2(TargetPos.X, TargetPos.Y);
                    Vector2 coconutVec = new Vector2(CoconutPos.X, CoconutPos.Y);
                    float distance = Vector2.Distance(targetVec, coconutVec);
                    if (!InPlace && distance < 10)
                    {
                        InPlace = true;
                        Sound.Play(Sounds.Hey);
                        rot = 0;
                        CoconutPos.X = TargetPos.X;
                        CoconutPos.Y = TargetPos.Y;
                        MinionHoldTime = CurrentTime;
                    }

                    if (InPlace && CurrentTime - MinionHoldTime > 200)
                    {
                        CoconutOwner[2] = false;
                        CoconutOwner[3] = true;
                        focalX = 635;
                        armRot = (float)-Math.PI;
                        armSize = 100;
                        InPlace = false;
                        TargetPos.X = 735;
                        TargetPos.Y = 500;
                        anim = 0;
                    }
                }

                else if (CoconutOwner[3])
                {
                    Vector2 targetVec = new Vector2(TargetPos.X, TargetPos.Y);
                    Vector2 coconutVec = new Vector2(CoconutPos.X, CoconutPos.Y);
                    float distance = Vector2.Distance(targetVec, coconutVec);
                    if (!InPlace && distance < 10)
                    {
                        InPlace = true;
                        Sound.Play(Sounds.NoThanks);
                        rot = 0;
                        CoconutPos.X = TargetPos.X;
                        CoconutPos.Y = TargetPos.Y;
                        MinionHoldTime = CurrentTime;
                    }

                    // The throw back to the player uses radius 300 around x 435, starting at angle
                    // 0, which is (735, 500), and ending near angle -π, which is (135, 500).
                    if (InPlace && CurrentTime - MinionHoldTime > 200)
                    {
                        CoconutOwner[3] = false;
                        CoconutOwner[0] = true;
                        focalX = 435;
                        armRot = 0;
                        armSize = 300;
                        InPlace = false;
                        TargetPos.X = 135;
                        TargetPos.Y = 500;
                        anim = 0;
                    }
                }

                else if (CoconutOwner[0])
                {
                    Vector2 targetVec = new Vector2(TargetPos.X, TargetPos.Y);
                    Vector2 coconutVec = new Vector2(CoconutPos.X, CoconutPos.Y);
                    float distance = Vector2.Distance(targetVec, coconutVec);
                    // The tolerance is wider because each Update moves the coconut about 30 px
                    // along this 300 px arc, three times the step on the short hops.
                    if (!InPlace && distance < 15)
                    {
                        InPlace = true;
                        Sound.Play(Sounds.Uhh);
                        rot = 0;
                        CoconutPos.X = TargetPos.X;
                        CoconutPos.Y = TargetPos.Y;
                        MinionHoldTime = CurrentTime;
                    }

                    if (InPlace)
                    {
                        HandleInput();
                    }
                }

                // Also stores this frame's input as the last state, which the A-press edge check
                // in HandleInput depends on.
                CheckForPause();

                if (anim > 7)
                {
                    anim = 7;
                }
            }

            if (!InPlace)
            {
                rot += .35f;

                // For hops the angle rises from -π toward 0; the throw to the player runs from 0
                // down toward -π.
                if (!CoconutOwner[0])
                {
                   armRot += .1f;
                }
                else
                {
                   armRot += -.1f;
                }

                // Point on the circle around (focalX, 500); sin is negative between -π and 0, so
                // the coconut rises above the holders on screen.
                CoconutPos.X = (int)(focalX + (armSize * (float)Math.Cos(armRot)));
                CoconutPos.Y = (int)(500 + (armSize * (float)Math.Sin(armRot)));
            }

            // The explosion branch never calls CheckForPause, so the last input states are
            // refreshed here to keep each A press a single hit.
            if (showScore)
            {
                HandleInput();
                LastState = CurrentState;
                lastGPstate = curGPstate;
            }
        }

        /// <summary>
        /// Allows the object to render itself.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch used to draw textures.</param>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            //Background
            spriteBatch.Draw(BackgroundTex, new Rectangle(0, 0, 800, 600), Color.White);           

            //The Player!
            if (CoconutOwner[1])
            {
                // The player's throw animation plays whenever minion 1 has the coconut, which is
                // the stretch just after the player's pass.
                spriteBatch.Draw(PlayerTex, new Rectangle(30, 465, 128, 128),
                        new Rectangle((anim % 8) * 128, OwnerState[0] * 128, 128, 128), Color.White);
            }
            else
            {
                spriteBatch.Draw(PlayerTex, new Rectangle(30, 465, 128, 128),
                       new Rectangle(0, OwnerState[0] * 128, 128, 128), Color.White);
            }

            //The Minions!
            for(int i = 1; i < OwnerState.Length; i++)
            {
                // A finished minion sits at row 5; it is drawn with row 4, its last strip, and
                // then set back to 5 so that Update still sees it as finished.
                if (OwnerState[i] > 4)
                {
                    OwnerState[i] = 4;

                    spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                    new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);

                    OwnerState[i]++;
                   
                }
                else if (i == 1)
                {
                    // Minion i animates while the coconut it threw flies to the next holder, or
                    // while its own explosion plays; otherwise it shows frame 0.
                    if (CoconutOwner[i + 1] && !InPlace)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else if (CoconutOwner[i] && explodeCoconut)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                       new Rectangle(0, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                }
                else if (i == 2)
                {
                    if (CoconutOwner[i + 1] && !InPlace)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else if (CoconutOwner[i] && explodeCoconut)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                       new Rectangle(0, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                }
                else if (i == 3)
                {
                    // Minion 3's next holder is the player, so it checks index 0 instead of i + 1.
                    if (CoconutOwner[0] && !InPlace)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else if (CoconutOwner[i] && explodeCoconut)
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                        new Rectangle((anim % 8) * 64, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(MinionTex, new Rectangle(100 + (i * 200), 440, 64, 128),
                       new Rectangle(0, OwnerState[i] * 128, 64, 128), Color.White);
                    }
                }
                   
            }

            //The Coconut!
            if (explodeCoconut && InPlace)
            {
                // The explosion uses row 1 of the coconut sheet; an explosion on a minion draws no
                // coconut.
                if (CoconutOwner[0] && anim < 8)
                {
                    spriteBatch.Draw(CoconutBombTex, new Rectangle(CoconutPos.X, CoconutPos.Y, size, size),
                        new Rectangle((anim % 8) * 128, 128, size, size), Color.White, rot, orig, SpriteEffects.None, .6f);
                }
                else if(CoconutOwner[0])
                {
                    // After the player's eight explosion frames, Draw turns on the score screen,
                    // and that lets Update's HandleInput call accept the continue press.
                    showScore = true;
                }
            }
            else
            {
                spriteBatch.Draw(CoconutBombTex, new Rectangle(CoconutPos.X, CoconutPos.Y, size, size),
                            new Rectangle((cocoAnim % 2) * 128, 0, size, size), Color.White, rot, orig, SpriteEffects.None, .6f);
            }

            //The text!
            if (showScore)
            {
                // The holder decides the outcome: the player means defeat and any minion means
                // victory. Each string is first drawn in black 3 px down and right as a shadow.
                if(CoconutOwner[0])
                {
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(300, 50), Color.YellowGreen);
                    spriteBatch.DrawString(bigFont, "-100 Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, "-100 Points", new Vector2(300, 250), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(300, 50), Color.YellowGreen);
                    spriteBatch.DrawString(bigFont, "+400 Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, "+400 Points", new Vector2(300, 250), Color.White);
                }

                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273, 523), Color.Black);
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270, 520), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);
            }
            else
            {
                spriteBatch.DrawString(font, "Press              to Pass!", new Vector2(273, 53), Color.Black);
                spriteBatch.DrawString(font, "Press              to Pass!", new Vector2(270, 50), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 40, 48, 48), Color.White);
            }
        }

        #region Key/Button Hits
        /// <summary>
        /// Reads fresh input and acts only on a new A press. It does not store the last state
        /// itself; its callers do that.
        /// </summary>
        public void HandleInput()
        {
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
            {
                if (showScore)
                {
                    gameOver = true;

                    // Same test as the message in Draw, so the score change matches the text
                    // shown.
                    if (CoconutOwner[0])
                    {
                        Level.CurrentScore -= 100;
                    }
                    else
                    {
                        Level.CurrentScore += 400;
                    }
                }
                else
                {
                    // Hop from the player at x 135 to minion 1 at x 335 around centre 235 with
                    // radius 100, starting at angle -π.
                    CoconutOwner[0] = false;
                    CoconutOwner[1] = true;
                    armSize = 100;
                    focalX = 235;
                    armRot = (float)-Math.PI;
                    InPlace = false;
                    TargetPos.X = 335;
                    TargetPos.Y = 500;
                    anim = 0;
                }
            }
        }

        public void CheckForPause()
        {
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (IsButtonHit(Buttons.Start) || IsKeyHit(Keys.Escape))
            {
                Game1.PauseGame();
            }

            LastState = CurrentState;
            lastGPstate = curGPstate;
        }

        /// <summary>
        /// True only on the frame the key goes down, not while it is held.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            if (CurrentState.IsKeyDown(key) && LastState.IsKeyUp(key))
            {               
                return true;
            }
            return false;
        }

        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {             
                return true;
            }
            return false;
        }
        #endregion
    }


}

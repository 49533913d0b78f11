/*
 * Runs a cliff-climbing round in which the player walks and jumps up a terrain mask while
 * snowballs and grapes fall from the top, and hits knock the player out of a jump. Initialize must
 * run before Update or Draw, because it builds levelMap from the solid texture's alpha and stands
 * the player on the ground. Each Update advances the clock, spawns falling objects, calls
 * HandleInput, then resolves walking, jumping and falling against levelMap through FindGround.
 * Draw renders everything relative to the camera and is also where BonusScore is recomputed from
 * elapsed time. Reaching the top sets showScore, which freezes play until A is pressed, adding
 * BonusScore to Level.CurrentScore and setting gameOver.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Collections.Generic;

namespace BobbinsQuest
{
    class CliffMiniGame
    {
        /// <summary>
        /// Previous-frame keyboard and gamepad states are saved at the end of HandleInput so that
        /// IsKeyHit and IsButtonHit can detect a press only on the update it begins.
        /// </summary>
        KeyboardState CurrentState, LastState;

        GamePadState curGPstate, lastGPstate;

        Texture2D playerTex;
        Texture2D bgTex;
        Texture2D solidTex;

        Texture2D snowballTex;
        Texture2D grapeTex;

        Random randomNumber;

        bool showScore;

        public bool gameOver;

        /// <summary>
        /// Level-pixel position of the player's feet, used directly as a levelMap index, so X and Y
        /// must stay inside the map whenever it is looked up.
        /// </summary>
        Point pos;

        /// <summary>
        /// Selects the sprite-sheet row, 128 pixels per row: 0 idle, 1 moving, 4 falling, 5 hit, 6
        /// jumping.
        /// </summary>
        int PlayerState;

        SpriteEffects flip;
        bool isJumping, isFalling, isMoving, isHit;

        Camera2D camera;
        /// <summary>
        /// Multiplier from 1 to 4, because Random.Next excludes its upper bound, giving snowball
        /// gaps of 750 to 3000 ms.
        /// </summary>
        int dropTimeSeed;

        List<FallingObject> enemies;
        float enemyRot;

        int BonusScore;
        /// <summary>
        /// CurrentTime is the round clock in ms and only advances while the score screen is hidden;
        /// LastTime marks the last animation tick.
        /// </summary>
        int CurrentTime, LastTime;

        int anim;
        /// <summary>
        /// Each holds the CurrentTime value at which that event last happened.
        /// </summary>
        int HitTime, DropTime, GrapeTime, JumpTime;

        int levelTime;

        /// <summary>
        /// Collision grid indexed [x, y]; 1 is solid rock and 0 is open air.
        /// </summary>
        int[,] levelMap;

        Color[] ColorMap;

        public CliffMiniGame()
        {
            // Only X is kept; Initialize replaces Y with the ground found by scanning from this
            // height.
            pos = new Point(400, 1100);

            isJumping = false; isFalling = false; isMoving = false;

            camera = new Camera2D(400, 400, true, false, 300, 900);

            PlayerState = 0;
            flip = SpriteEffects.None;
            randomNumber = new Random();

            dropTimeSeed = randomNumber.Next(1, 5);
            enemies = new List<FallingObject>();

            enemyRot = 0.0f;
            BonusScore = 5000;
            // Starting at 0 means the first grape appears once CurrentTime first passes the grape
            // interval.
            GrapeTime = 0;
        }

        public void Initialize(Texture2D background, Texture2D player, Texture2D snowball, Texture2D grape, Texture2D solid)
        {
            bgTex = background;
            playerTex = player;

            snowballTex = snowball;
            grapeTex = grape;
            solidTex = solid;

            // The map is sized from the background but filled from the solid texture, read
            // row-major as x + y * width, so both textures need the same dimensions.
            levelMap = new int[bgTex.Width, bgTex.Height];

            ColorMap = new Color[bgTex.Width * bgTex.Height];
            solidTex.GetData<Color>(ColorMap);

            for (int x = 0; x < bgTex.Width; x++)
            {
                for (int y = 0; y < bgTex.Height; y++)
                {
                    // Alpha is a byte from 0 to 255, so any pixel with nonzero alpha counts as
                    // solid.
                    if (ColorMap[x + (y * bgTex.Width)].A > 0.1f)
                    {
                        levelMap[x, y] = 1;
                    }

                    else
                    {
                        levelMap[x, y] = 0;
                    }
                }
            }

            levelTime = 0;
            pos.Y = FindGround();
        }

        public void Update(int time)
        {
            // Stopping the clock on the score screen also freezes the animation counter and the
            // time used for the bonus.
            if (!showScore) { CurrentTime += time; }
            // Advances the shared animation frame roughly every 48 ms; Draw uses it modulo 8.
            if (CurrentTime - LastTime > 47) { anim++; LastTime = CurrentTime; }
            if (!showScore)
            {
                // For example, a seed of 3 drops the next snowball 2250 ms after the previous one.
                if (CurrentTime - DropTime > dropTimeSeed * 750)	// falling object drops every 750ms * random seed
                {
                    // Snowballs, type 0, always fall down the x = 400 column.
                    enemies.Add(new FallingObject(0, 400));
                    dropTimeSeed = randomNumber.Next(1, 5);
                    DropTime = CurrentTime;
                }

                // Grapes come faster and wider with difficulty: at difficulty 2 the gap is 1000 -
                // 500 = 500 ms and the x range is Next(250, 550), giving 250 to 549.
                if (CurrentTime - GrapeTime > (1000 - (250 * (int)Game1.gameDifficulty)))	// grape drops
                {
                    enemies.Add(new FallingObject(1, randomNumber.Next(300 - (25 * (int)Game1.gameDifficulty), 500 + (25 * (int)Game1.gameDifficulty))));
                    GrapeTime = CurrentTime;
                }

                // Getting within 8 pixels of the top of the map ends the round.
                if (pos.Y <= 8) { showScore = true; }

                HandleInput();

                // While walking on the ground, a surface within 4 pixels is snapped to; a surface
                // more than 4 pixels higher is too tall a step; a surface lower still starts a
                // fall. For example, with feet at 500, ground at 490 is a step and ground at 510
                // is a drop.
                if (isMoving && !isJumping && !isFalling)							// if moving
                {
                    int ground = FindGround();
                    if (Math.Abs(pos.Y - ground) <= 4)
                    {
                        pos.Y = ground;
                    }

                    else if (pos.Y - ground > 4)
                    {
                        // With no flip the player faces right, so a step that is too high pushes
                        // them back 4 pixels to the left before re-finding ground.
                        if (flip == SpriteEffects.None)
                        {
                            pos.X -= 4;
                        }

                        else
                        {
                            pos.X += 4;
                        }

                        pos.Y = FindGround();
                    }

                    else
                    {
                        isFalling = true;
                    }
                }

                // A jump rises 9 pixels per update until 300 ms of round time have passed, then
                // turns into a fall.
                if (isJumping)													// if jumping
                {
                    pos.Y -= 9;

                    if (CurrentTime - JumpTime > 300)
                    {
                        isJumping = false;
                        isFalling = true;
                    }

                    int ground = FindGround();
                    // Landing on a ledge mid-jump snaps onto it and ends the jump without falling.
                    if (Math.Abs(pos.Y - ground) <= 4)
                    {
                        pos.Y = ground;
                        isJumping = false;
                    }

                    // Objects are checked only while jumping. isHit is cleared for each object
                    // that misses and stays set at the first one that hits, because the loop
                    // breaks there. The hit sound waits for 500 ms since the last one and is
                    // skipped while already hit.
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (PlayerInRadius(enemies[i].pos, enemies[i].type))
                        {
                            if (!isHit && CurrentTime - HitTime > 500)
                            {
                                Sound.Play(Sounds.PlayerHit);
                                HitTime = CurrentTime;
                            }

                            isHit = true;
                            isFalling = true;
                            break;
                        }
                        isHit = false;
                    }
                }

                // A fall drops 7 pixels per update until within 4 pixels of the ground, and
                // landing clears the jump, fall and hit flags.
                if (isFalling)
                {
                    pos.Y += 7;

                    int ground = FindGround();
                    if (Math.Abs(pos.Y - ground) <= 4)
                    {
                        pos.Y = ground;
                        isJumping = false;
                        isFalling = false;
                        isHit = false;
                    }
                }

                // Later assignments override earlier ones, so hit outranks falling, which outranks
                // jumping, which outranks moving.
                PlayerState = 0;
                if (isMoving) { PlayerState = 1; }
                if (isJumping) { PlayerState = 6; }
                if (isFalling) { PlayerState = 4; }
                if (isHit) { PlayerState = 5; }

                // One shared angle spins all grapes together, while each snowball turns by its own
                // rot.
                enemyRot -= 0.1f;

                for (int i = 0; i < enemies.Count; i++)
                {
                    // Objects fall 8 pixels per update and are removed 64 pixels below the map;
                    // i-- keeps the element shifted into slot i from being skipped.
                    enemies[i].pos.Y += 8;
                    enemies[i].rot += 0.2f;

                    if (enemies[i].pos.Y > bgTex.Height + 64)
                    {
                        enemies.RemoveAt(i);
                        i--;
                    }
                }

                camera.SetFocus(pos);
                camera.Update(time);
            }

            else
            {
                HandleInput();
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            // A level point p is drawn at (400 + p.X - cam.X, 300 + p.Y - cam.Y), so the camera
            // position appears at screen point (400, 300).
            Point CamPos = camera.GetCameraPosition();

            Point gPos; //ground pos

            gPos.X = 400 + (0 - CamPos.X);
            gPos.Y = 300 + (0 - CamPos.Y);

            spriteBatch.Draw(bgTex, new Rectangle(gPos.X, gPos.Y, bgTex.Width, bgTex.Height), Color.White); // draws bg

            Point plPos;

            plPos.X = 400 + (pos.X - CamPos.X);
            plPos.Y = 300 + (pos.Y - CamPos.Y);

            // The source frame is column anim % 8 and row PlayerState of 128-pixel cells; the
            // origin (64, 100) puts pos 64 pixels across and 100 pixels down the frame.
            spriteBatch.Draw(playerTex, new Rectangle(plPos.X, plPos.Y, 128, 128), new Rectangle((anim % 8) * 128, PlayerState * 128, 128, 128),
                        Color.White, 0.0f, new Vector2(64.0f, 100.0f), flip, 0.1f);  //draws player

            for (int i = 0; i < enemies.Count; i++)	// falling objects draw
            {
                Point enemyPos;

                if (enemies[i].type == 0)
                {
                    enemyPos.X = 400 + (enemies[i].pos.X - CamPos.X);
                    enemyPos.Y = 300 + (enemies[i].pos.Y - CamPos.Y);

                    spriteBatch.Draw(snowballTex, new Rectangle(enemyPos.X, enemyPos.Y, 128, 128), null,
                                     Color.White, enemies[i].rot, new Vector2(64.0f, 64.0f), SpriteEffects.None, 0.2f); // draws snowball
                }

                else
                {
                    enemyPos.X = 400 + (enemies[i].pos.X - CamPos.X);
                    enemyPos.Y = 300 + (enemies[i].pos.Y - CamPos.Y);

                    // Grapes are drawn at 32x32, scaled down from 64x64 frames taken from the row
                    // that starts at y = 192 of the grape sheet.
                    spriteBatch.Draw(grapeTex, new Rectangle(enemyPos.X, enemyPos.Y, 32, 32), new Rectangle((anim % 8) * 64, 192, 64, 64),
                                     Color.White, enemyRot, new Vector2(32.0f, 32.0f), SpriteEffects.None, 0.2f); // draws grape
                }
            }

            if (!showScore)
            {
                // The bonus is (30 - seconds) * 100 + 5000, clamped to ±5000: 10 s gives 7000,
                // clamped to 5000; 50 s gives 3000; 80 s gives 0; 130 s or more gives -5000.
                // HandleInput adds whatever value was last computed here.
                levelTime = (int)(CurrentTime / 1000.0f);
                BonusScore = ((30 - (levelTime)) * 100) + 5000;

                if (BonusScore > 5000) { BonusScore = 5000; }
                if (BonusScore < -5000) { BonusScore = -5000; }

                // Each label is drawn first in black, offset by 3 pixels, as a shadow and then in
                // color on top.
                spriteBatch.DrawString(font, "Time: " + levelTime.ToString(), new Vector2(353, 53), Color.Black);
                spriteBatch.DrawString(font, "Time: " + levelTime.ToString(), new Vector2(350, 50), Color.DarkOrange);

                spriteBatch.DrawString(font, "Bonus Points: " + BonusScore.ToString(), new Vector2(53, 53), Color.Black);
                spriteBatch.DrawString(font, "Bonus Points: " + BonusScore.ToString(), new Vector2(50, 50), Color.GreenYellow);
            }

            else
            {
                // Only a negative bonus counts as defeat; a bonus of exactly 0 shows VICTORY.
                if (BonusScore < 0)
                {
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(300, 50), Color.YellowGreen);

                    spriteBatch.DrawString(bigFont, BonusScore.ToString() + " Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, BonusScore.ToString() + " Points", new Vector2(300, 250), Color.White);
                }

                else
                {
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(300, 50), Color.YellowGreen);

                    spriteBatch.DrawString(bigFont, "+" + BonusScore.ToString() + " Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, "+" + BonusScore.ToString() + " Points", new Vector2(300, 250), Color.White);
                }

                // The blank run in the text leaves space for the A button image drawn at (350,
                // 510).
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273, 523), Color.Black);
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270, 520), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);
            }
        }

        public void HandleInput()
        {
            // Both Update branches call this once per update, so the hit checks compare against
            // the previous update's input.
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (showScore)
            {
                // On the score screen, the A key or A button finishes the mini-game and banks the
                // bonus.
                if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
                {
                    gameOver = true;
                    Level.CurrentScore += BonusScore;
                }
            }

            else
            {
                if (IsButtonHit(Buttons.Back) || IsKeyHit(Keys.Escape))
                {
                    Game1.PauseGame();
                }

                if (CurrentState.IsKeyDown(Keys.Left) || curGPstate.IsButtonDown(Buttons.DPadLeft) || IsThumbLeftPressed())  //MOVE LEFT
                {
                    // A left step is 4 pixels, with X kept above 0. It is undone if the point 64
                    // pixels above the feet is solid, or, while airborne, if the feet are inside
                    // rock. Y is clamped to the last row so that this lookup stays in range.
                    if (pos.X > 4)
                    {
                        pos.X -= 4;
                        flip = SpriteEffects.FlipHorizontally;
                        isMoving = true;

                        if (pos.Y - 64 > 0)
                        {

                            if (levelMap[pos.X, pos.Y - 64] == 1)
                            {
                                pos.X += 4;
                            }
                        }

                        if (pos.Y > 0)
                        {
                            if (isJumping || isFalling)										//  check for wall when jumping/falling
                            {
                                if (pos.Y > bgTex.Height - 1) { pos.Y = bgTex.Height - 1; }

                                if (levelMap[pos.X, pos.Y] == 1)
                                {
                                    pos.X += 4;
                                }
                            }
                        }
                    }
                }

                if (CurrentState.IsKeyDown(Keys.Right) || curGPstate.IsButtonDown(Buttons.DPadRight) || IsThumbRightPressed())	//MOVE RIGHT
                {
                    // Mirrors the left move with X kept below 800; a step into rock at body
                    // height, or at the feet while airborne, is undone.
                    if (pos.X < 796)
                    {
                        pos.X += 4;
                        flip = SpriteEffects.None;
                        isMoving = true;

                        if (pos.Y - 64 > 0)
                        {
                            if (levelMap[pos.X, pos.Y - 64] == 1)
                            {
                                pos.X -= 4;
                            }
                        }

                        if (pos.Y > 0)
                        {
                            if (isJumping || isFalling)										//  check for wall when jumping/falling
                            {
                                if (pos.Y > bgTex.Height - 1) { pos.Y = bgTex.Height - 1; }

                                if (levelMap[pos.X, pos.Y] == 1)
                                {
                                    pos.X -= 4;
                                }
                            }
                        }
                    }
                }

                // Moving is cleared only when no arrow key or d-pad direction is held and the
                // stick's X is exactly 0.
                if (CurrentState.IsKeyUp(Keys.Left) && CurrentState.IsKeyUp(Keys.Right) &&
                curGPstate.IsButtonUp(Buttons.DPadRight) && curGPstate.IsButtonUp(Buttons.DPadLeft))					//IF NO DIRECTIONS ARE PRESSED
                {
                    if (curGPstate.ThumbSticks.Left.X == 0) { isMoving = false; } //not moving
                }

                // A jump starts on the first update of S, Space, A or B, and only from the ground.
                if (IsKeyHit(Keys.S) || IsKeyHit(Keys.Space) || IsButtonHit(Buttons.A) || IsButtonHit(Buttons.B))	// JUMP
                {
                    if (isJumping == false && isFalling == false)
                    {
                        isJumping = true;
                        JumpTime = CurrentTime;
                    }
                }

            }
            LastState = CurrentState;
            lastGPstate = curGPstate;
        }

        public bool IsKeyHit(Keys key)
        {
            return (CurrentState.IsKeyDown(key) && LastState.IsKeyUp(key));
        }

        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {
                return true;
            }

            return false;
        }

        public bool IsThumbRightPressed()
        {
            if (curGPstate.ThumbSticks.Left.X > 0)
            {
                return true;
            }

            return false;
        }

        public bool IsThumbLeftPressed()
        {
            if (curGPstate.ThumbSticks.Left.X < 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns -1 when the feet are off the map. Feet inside rock scan upward to the first open
        /// row, which is the surface just above, or 0 if none is open. Feet in air scan downward to
        /// the first solid row, or -1 if there is none. For example, feet at 500 buried in rock
        /// that is open at 495 give 495.
        /// </summary>
        public int FindGround()
        {
            if (pos.Y < 0) { return -1; }
            if (pos.Y > bgTex.Height - 1) { return -1; }

            if (levelMap[pos.X, pos.Y] == 1)
            {
                for (int y = pos.Y - 1; y > 0; y--)
                {
                    if (levelMap[pos.X, y] == 0)
                    {
                        return y;
                    }
                }

                return 0;
            }

            else
            {
                for (int y = pos.Y + 1; y < bgTex.Height; y++)
                {
                    if (levelMap[pos.X, y] == 1)
                    {
                        return y;
                    }
                }
            }
            return -1;
        }

        public bool PlayerInRadius(Point enemyPos, int type) //checks if player is within the distance of enemyPos
        {
            // Distance is measured from a point 64 pixels above the feet to the object's centre: a
            // snowball hits within 110 pixels and a grape within 54.
            Vector2 playerVec = new Vector2(pos.X, pos.Y - 64);
            Vector2 enemyVec = new Vector2(enemyPos.X, enemyPos.Y);

            float distance = Vector2.Distance(playerVec, enemyVec);

            if (type == 0) //snowBall
            {
                if (distance < 110)
                {
                    return true;
                }

                else
                {
                    return false;
                }
            }

            else //grape
            {
                if (distance < 54)
                {
                    return true;
                }

                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// A falling hazard: type 0 is drawn as a snowball and any other type as a grape; it starts at
    /// the top edge (y = 0) at the given x.
    /// </summary>
    class FallingObject
    {
        public Point pos;
        public int type;
        public float rot;
        public int size;

        public FallingObject(int type, int x)
        {
            pos = new Point(x, 0);
            this.type = type;
            rot = 0;
            size = 128;
        }
    }
}

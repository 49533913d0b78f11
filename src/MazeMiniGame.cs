/*
 * Runs a top-down escape round on a 2048 by 800 pixel world. The player starts near the left edge
 * and must reach an exit band on the right edge, past 20 randomly placed trees, while grape
 * enemies wander and give chase. The constructor places the trees (also marking them into the map
 * grid), then the player, then grapes by difficulty. Initialize must supply textures before Draw.
 * Each frame, Update reads input, steers the grapes and decides win or loss, and Draw renders
 * everything relative to the camera. After the result screen, pressing A sets gameOver and changes
 * Level.CurrentScore.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace BobbinsQuest
{
    /// <summary>
    /// Holds all state for one round. Tree, player and grape positions are randomized only in the
    /// constructor, or for trees alone in Restructure.
    /// </summary>
    class MazeMiniGame
    {
        Texture2D grassTex;
        Texture2D treeTex;
        Texture2D playerTex;
        Texture2D grapeTex;
        Texture2D exitTex;

        /// <summary>
        /// World width and height in pixels. These are also the dimensions of the map grid, which
        /// has one cell per pixel.
        /// </summary>
        Point MapSize;//Size for Maze 

        Camera2D camera;

        KeyboardState CurrentState;
        KeyboardState LastState;

        GamePadState curGPstate;
        GamePadState lastGPstate;

        /// <summary>
        /// Running sum of the time values passed to Update. LastTime marks when anim last advanced.
        /// </summary>
        int CurrentTime;
        int LastTime;
        /// <summary>
        /// Advanced at most once per Update, and only when more than 47 time units have passed
        /// since the last step. Movement uses anim % 4 to pulse the player size.
        /// </summary>
        int anim;
        /// <summary>
        /// Reference point for the instruction banner. Because it is 0, the banner hides once
        /// CurrentTime first exceeds 5000.
        /// </summary>
        int InstructTime;
        bool Instruct;
        /// <summary>
        /// Set by InEnemyRadius when a grape comes within 75 pixels. Nothing in this class sets it
        /// back to false.
        /// </summary>
        bool playerCaught;
        /// <summary>
        /// While true, the grapes stop and input only waits for the continue press.
        /// </summary>
        bool showScore;

        bool SoundPlayed;
        /// <summary>
        /// Holds the CurrentTime at which the drone sound last started, not a duration.
        /// </summary>
        int SoundCooldown;

        /// <summary>
        /// Set once the player confirms the result screen, so the caller can end the mini game.
        /// </summary>
        public bool gameOver;

        Random randomNumber;
        /// <summary>
        /// Player centre in world pixels.
        /// </summary>
        Point pos; //player position
        bool PlayerWin;
        /// <summary>
        /// Facing in radians: 0 faces right and PI/2 faces down, because screen Y grows downward.
        /// </summary>
        float playerRot;

        /// <summary>
        /// Drawn width and height of the player. It alternates between 50 and 55 while walking.
        /// </summary>
        int playerSize;
        /// <summary>
        /// Column of the 50 pixel frame taken from the player texture: 0 when idle, 1 after a
        /// successful step.
        /// </summary>
        int playerWalkFrame;

        List<GrapeArmy> grapeList;

        /// <summary>
        /// Centres of the obstacle trees. All collision tests treat each one as a circle of radius
        /// TreeSize / 2.
        /// </summary>
        Point[] orangeTrees;

        /// <summary>
        /// Indexed [x, y]. Only LineOfSight reads it, while movement collision uses tree distances
        /// instead.
        /// </summary>
        int[,] map; // 0 for open space, 1 for wall

        /// <summary>
        /// Sample points from the most recent LineOfSight call, replaced on every call.
        /// </summary>
        Vector2[] plot;

        //numX/Ytrees
        int numXtrees; //number of tress horizontally 
        int numYtrees; // vertically

        //TreeSize
        int TreeSize;
        /// <summary>
        /// Border trees are drawn at 200 pixels and obstacle trees at 225, both wider than the 64
        /// pixel collision radius.
        /// </summary>
        int TreeSizeDrawn;

        /// <summary>
        /// 2048/256+4 = 12 tiles across and 800/256+4 = 7 down, each 256 pixels, so the grass runs
        /// 512 pixels past every map edge.
        /// </summary>
        int XgrassTiles;
        int YgrassTiles;

        /// <summary>
        /// Ten fixed rotation angles. Trees index into it with i % 10, so each tree keeps the same
        /// angle every frame.
        /// </summary>
        float[] randomSelection;
        /// <summary>
        /// True when the player is within 125 pixels of any obstacle tree. Every obstacle tree then
        /// switches to the alternate texture cell.
        /// </summary>
        bool DrawTreeTransparent;
        //Constructor creates Maze game
        public MazeMiniGame()
        {
            playerWalkFrame = 0;
            MapSize = new Point(2048, 800);
            randomNumber = new Random();
            playerCaught = false;
            XgrassTiles = (MapSize.X / 256) + 4;
            YgrassTiles = (MapSize.Y / 256) + 4;
            PlayerWin = false;

            TreeSize = 128;
            TreeSizeDrawn = 200;

            Instruct = true;
            InstructTime = 0;

            // 2048/128 + 1 = 17 border trees along the top and bottom. The vertical count is
            // 800/128 + 1 = 7, since integer division drops the remaining 32.
            numXtrees = MapSize.X / TreeSize;
            numXtrees++;

            numYtrees = MapSize.Y / TreeSize;
            numYtrees++;

            anim = 0;
            CurrentTime = 0;
            LastTime = 0;
            showScore = false;

            gameOver = false;
            orangeTrees = new Point[20];

            // About 1.6 million cells, all 0 until FillMapCircle marks the trees.
            map = new int[MapSize.X, MapSize.Y];


            SoundPlayed = false;
            SoundCooldown = 0;

            //intitialising trees
            for (int i = 0; i < orangeTrees.Length; i++)
            {
                // Next excludes its upper bound, so tree i gets X from (i+1)*100-99 to (i+1)*100.
                // For example, i=0 gives 1..100 and i=19 gives 1901..2000, one tree per 100 pixel
                // column.
                orangeTrees[i].X = ((i + 1) * 100) + randomNumber.Next(-99,1);
                // Even-numbered trees get Y from 75 to 299 and odd ones from 525 to 749,
                // alternating between an upper and a lower band.
                orangeTrees[i].Y = ((i%2) * 450)+ randomNumber.Next(75, 300);
                FillMapCircle(orangeTrees[i], TreeSize/2);
            }

            DrawTreeTransparent = false;

            // The trees must already be placed. The player's Y is redrawn until its centre is at
            // least 89 pixels from every tree centre.
            pos = new Point(75, 75);
            pos.Y = randomNumber.Next(75, MapSize.Y - 75);
            playerSize = 50;
            while (PointWallCollision(pos))
            {
                pos.Y = randomNumber.Next(75, MapSize.Y - 75);
            }
            grapeList = new List<GrapeArmy>();
            // Grapes start at fixed X positions across the middle. The Y of 400 is replaced in the
            // loop below.
            grapeList.Add(new GrapeArmy(700, 400));
            grapeList.Add(new GrapeArmy(1500, 400));

            // Normal adds a grape at 1100, for three in total. Hard adds grapes at 1100 and 1300,
            // for four. Any other difficulty keeps two.
            switch ((int)Game1.gameDifficulty)
            {
                case (int)GameDifficulty.Normal:
                    grapeList.Add(new GrapeArmy(1100, 400));
                    break;
                case (int)GameDifficulty.Hard:
                    grapeList.Add(new GrapeArmy(1100, 400));
                    grapeList.Add(new GrapeArmy(1300, 400));

                    break;
                default:
                    break;
            }

            for (int i = 0; i < grapeList.Count; i++)
            {
                // Uses the same retry rule as the player, so no grape starts inside a tree circle.
                // Distance to the player is not checked.
                grapeList[i].grapePos.Y = randomNumber.Next(75, MapSize.Y - 75);
                while (PointWallCollision(grapeList[i].grapePos))
                {
                    grapeList[i].grapePos.Y = randomNumber.Next(75, MapSize.Y - 75);
                }
            }

            // Starts the camera on the player. Update refocuses it every frame.
            camera = new Camera2D(pos.X, pos.Y, false, false, 0, 2048);
            camera.SetFocus(pos);

            randomSelection = new float[10];
            for (int j = 0; j < randomSelection.Length; j++)
            {
                // Next(10, 600) / 100f yields angles from 0.10 to 5.99 radians.
                randomSelection[j] = (randomNumber.Next(10, 600) / 100f);
            }
        }
        /// <summary>
        /// Only stores the textures. They must be set before the first Draw.
        /// </summary>
        public void Initialize(Texture2D grass, Texture2D tree,
                                Texture2D player, Texture2D grape, Texture2D exit)
        {
            grassTex = grass;
            treeTex = tree;
            playerTex = player;
            grapeTex = grape;
            exitTex = exit;
        }

        /// <summary>
        /// Order per frame: timers, input, tree transparency, grape AI, result checks, then the
        /// camera. Input runs first, so the grapes react to the player's position after this
        /// frame's step.
        /// </summary>
        public void Update(int time)
        {
            //Frame timer and game time for animation and draws
            CurrentTime += time;
            // For example, with time 16 per call the sums are 16, 32 and 48. The third call passes
            // 47, so anim advances and LastTime becomes 48.
            if (CurrentTime - LastTime > 47)
            {
                anim++;
                LastTime = CurrentTime;
            }

            if (CurrentTime - InstructTime > 5000 && Instruct )
            {
                Instruct = false;
            }

            HandleInput();// player movement


            // Computed here so Draw only reads the flag.
            DrawTreeTransparent = TreeTransparent();//semi transparent tree
            
            // Once the result shows, the grapes freeze, but input and the camera keep running.
            if (!showScore)
            {
                for (int i = 0; i < grapeList.Count; i++)
                {
                    // grapeRot only spins the sprite. Movement follows grapeHeading.
                    grapeList[i].grapeRot += .2f;


                    // determine if the Player is in the grape visibility cone
                    grapeList[i].PlayerInLoS = LineOfSight(pos, grapeList[i].grapePos);
                    grapeList[i].PlayerSpotted = InViewCone(grapeList[i]);

                    //Determine if grape is in range to destroy player
                    if (InEnemyRadius(grapeList[i]))
                        grapeList[i].PlayerSpotted = true;

                    //if targeted and in visible line of sight 
                    if (grapeList[i].PlayerSpotted && grapeList[i].PlayerInLoS)
                    {
                        // SoundPlayed resets whenever any grape is not chasing. With several
                        // grapes, the 3000 unit gap since SoundCooldown is what limits repeats.
                        if (!SoundPlayed && (CurrentTime - SoundCooldown) > 3000)
                        {
                            Sound.Play(Sounds.GrapeDrone);
                            SoundPlayed = true;
                            SoundCooldown = CurrentTime;
                        }
                        ChasePlayer(grapeList[i]);
                    }
                    else
                    {
                        if (SoundPlayed)
                        {
                            SoundPlayed = false;
                        }

                        //if it's time to choose a "wander target"
                        if (FindWanderTarget(grapeList[i]))
                        {
                            MoveTowardsTarget(grapeList[i]);
                        }
                    }
                }

                // The exit check runs after the caught check, so reaching the exit in the same
                // frame as being caught counts as a win.
                if (playerCaught)
                {
                    showScore = true;
                    PlayerWin = false;
                }

                if (PlayerInExit())
                {
                    showScore = true;
                    PlayerWin = true;
                }
            }

                // The camera keeps following the player during the result screen.
                camera.SetFocus(pos);
                camera.Update(time);
            

            
        }

        /// <summary>
        /// Every world point is drawn at 400 + (world − camera) and 300 + (world − camera), so the
        /// camera position lands at screen point (400, 300). The order is grass, exit, player,
        /// grapes, obstacle trees, border trees, then text.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {

            Point grassPos;
            Point playerPos;
            Point treePos;
            Point exitPos;
            

            Point cameraPos;
            cameraPos = camera.GetCameraPosition();

            //DRAW GRASS FIRST


            for (int i = 0; i < XgrassTiles; i++)
            {
                for (int j = 0; j < YgrassTiles; j++)
                {
                    // Tile i starts at world X i*256−512, so the 12 tiles cover −512 to 2560.
                    grassPos.X = (400 + ((i) * 256 - 512 - cameraPos.X));
                    grassPos.Y = (300 + ((j) * 256 - 512 - cameraPos.Y));
                    spriteBatch.Draw(grassTex, new Rectangle(grassPos.X, grassPos.Y, 256, 256), Color.White);
                }
            }

            // A 64 by 128 sprite at world (1984, 384), covering the same band that PlayerInExit
            // tests.
            exitPos.X = (400 + (1984 - cameraPos.X));
            exitPos.Y = (300 + (384 - cameraPos.Y));
            spriteBatch.Draw(exitTex, new Rectangle(exitPos.X, exitPos.Y, 64, 128), Color.White);
            



            playerPos.X = (400 + (pos.X - cameraPos.X));
            playerPos.Y = (300 + (pos.Y - cameraPos.Y));
            // The origin (25, 25) is the centre of the 50 by 50 source frame. The sprite is
            // therefore centred on pos and rotates about it.
            spriteBatch.Draw(playerTex, new Rectangle(playerPos.X, playerPos.Y, playerSize, playerSize),
                new Rectangle(playerWalkFrame* 50,0,50,50), Color.Yellow, playerRot, new Vector2(25, 25), SpriteEffects.None, .7f);


            for (int i = 0; i < grapeList.Count; i++)
            {
                // playerPos is reused here as scratch for each grape's screen position. Grapes
                // scale a 50 pixel frame up to 75.
                playerPos.X = (400 + (grapeList[i].grapePos.X - cameraPos.X));
                playerPos.Y = (300 + (grapeList[i].grapePos.Y - cameraPos.Y));
                spriteBatch.Draw(grapeTex, new Rectangle(playerPos.X, playerPos.Y, 75, 75),
                    new Rectangle(0, 0, 50, 50), Color.White, grapeList[i].grapeRot, new Vector2(25, 25), SpriteEffects.None, .7f);
            }

            for (int i = 0; i < orangeTrees.Length; i++)
            {
                treePos.X = (400 + (orangeTrees[i].X - cameraPos.X));
                treePos.Y = (300 + (orangeTrees[i].Y - cameraPos.Y));
                if (DrawTreeTransparent)
                {
                    // The transparent look comes from the second 128 pixel cell of the tree
                    // texture. The origin (64, 64) centres the tree on its collision point.
                    spriteBatch.Draw(treeTex, new Rectangle(treePos.X, treePos.Y, TreeSizeDrawn + 25, TreeSizeDrawn + 25),
                                        new Rectangle(128, 0, 128, 128), Color.White, randomSelection[i % 10], new Vector2(64, 64), SpriteEffects.None, .8f);

                }
                else
                {
                    spriteBatch.Draw(treeTex, new Rectangle(treePos.X, treePos.Y, TreeSizeDrawn + 25, TreeSizeDrawn + 25),
                                        new Rectangle(0, 0, 128, 128), Color.White, randomSelection[i % 10], new Vector2(64, 64), SpriteEffects.None, .8f);
                }
            }

            DrawDecorativeTrees(spriteBatch);

            if (showScore)
            {
                if (PlayerWin == false)
                {
                    // Each line is drawn twice, first in black offset 3 pixels down and right, as
                    // a shadow.
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(300, 50), Color.YellowGreen);
                    spriteBatch.DrawString(bigFont, "-500 Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, "-500 Points", new Vector2(300, 250), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(303, 53), Color.Black);
                    spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(300, 50), Color.YellowGreen);
                    spriteBatch.DrawString(bigFont, "+1000 Points", new Vector2(303, 253), Color.Black);
                    spriteBatch.DrawString(bigFont, "+1000 Points", new Vector2(300, 250), Color.White);
                }

                // The blank gap in the text leaves room for the button image drawn at (350, 510).
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273, 523), Color.Black);
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270, 520), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);
            }
            else
            {
                if(Instruct)
                {
                    
                    // The gap leaves room for the d-pad image drawn at (315, 40).
                    spriteBatch.DrawString(font, "Use              to Find the Exit!", new Vector2(262, 52), Color.Black);
                    spriteBatch.DrawString(font, "Use              to Find the Exit!", new Vector2(260, 50), Color.White);
                    spriteBatch.Draw(Game1.dpadTex, new Rectangle(315, 40, 48, 48), Color.White);
                }
            }

            
        }

        /// <summary>
        /// Reads the current keyboard and pad states, acts on them, and stores them as the previous
        /// states at the end. IsKeyHit and IsButtonHit compare against the prior call, so that
        /// store must run on every call. In play, the four direction blocks move the player first.
        /// The rotation checks then run in order, each overriding the last, with the diagonals
        /// last. Holding up and right therefore gives −PI/4, and facing updates even when a step is
        /// blocked.
        /// </summary>
        public void HandleInput()
        {
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (showScore)
            {

                // Only the press edge counts, so holding A applies the score once per press.
                if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
                {
                    gameOver = true;

                    // A win adds 1000 and a loss subtracts 500, matching the text shown in Draw.
                    if (PlayerWin == true)
                        Level.CurrentScore += 1000;
                    else
                        Level.CurrentScore -= 500;
                }
            }
            else
            {
                // Reset to idle every frame. Only a step that is not blocked sets it back to 1.
                playerWalkFrame = 0;
                if (IsButtonHit(Buttons.Start) || IsKeyHit(Keys.Escape))
                {
                    Game1.PauseGame();
                }

            
                /*Move Left*/
                if (CurrentState.IsKeyDown(Keys.Left) ||
                   curGPstate.IsButtonDown(Buttons.DPadLeft) || IsThumbLeftPressed())
                {

                    // Steps 4 pixels per frame, and only while X is above 4, so X stays positive.
                    // For example, 6 becomes 2, and after that X is left unchanged.
                    if (pos.X > 4)
                    { pos.X -= 4; }
                    if (pos.X <= 0)
                        pos.X = 4;
                    // Tests the new position against the tree circles. On a hit the step is
                    // undone, leaving pos and the idle frame as they were.
                    if (WallCollision())
                        pos.X += 4; //move back if collision 
                    else
                    {
                        playerWalkFrame = 1;
                        // anim % 4 of 2 or 3 gives 55 and 0 or 1 gives 50, so the player pulses
                        // every two anim steps.
                        if (anim % 4 > 1)
                            playerSize = 55;
                        else
                            playerSize = 50;
                        
                    }
                }

                /*Move Right*/
                if (CurrentState.IsKeyDown(Keys.Right) ||
                  curGPstate.IsButtonDown(Buttons.DPadRight) || IsThumbRightPressed())
                {

                    // Keeps X below 2048, so it stays a valid map column.
                    if (pos.X < MapSize.X - 4)
                    { pos.X += 4; }
                    if (pos.X >= MapSize.X)
                        pos.X = MapSize.X - 4;

                    if (WallCollision())
                        pos.X -= 4; //move back if collision 
                    else
                    {
                        playerWalkFrame = 1;
                        if (anim % 4 > 1)
                            playerSize = 55;
                        else
                            playerSize = 50;

                    }
                }


                /*Move Up*/
                if (CurrentState.IsKeyDown(Keys.Up) ||
                  curGPstate.IsButtonDown(Buttons.DPadUp) || IsThumbUpPressed())
                {

                    // Mirrors the left move on the Y axis: Y only decreases while above 4.
                    if (pos.Y > 4)
                    { pos.Y -= 4; }
                    if (pos.Y <= 0)
                        pos.Y = 4;

                    if (WallCollision())
                        pos.Y += 4; //move back if collision 
                    else
                    {
                        playerWalkFrame = 1;
                        if (anim % 4 > 1)
                            playerSize = 55;
                        else
                            playerSize = 50;

                    }
                }



                /*Move Down*/
                if (CurrentState.IsKeyDown(Keys.Down) ||
                    curGPstate.IsButtonDown(Buttons.DPadDown) || IsThumbDownPressed())
                {

                    // Keeps Y below 800. Holding two directions moves on both axes, about 5.66
                    // pixels diagonally.
                    if (pos.Y < MapSize.Y - 4)
                    { pos.Y += 4; }
                    if (pos.Y >= MapSize.Y)
                        pos.Y = MapSize.Y - 4;

                    if (WallCollision())
                        pos.Y -= 4; //move back if collision 
                    else
                    {
                        playerWalkFrame = 1;
                        if (anim % 4 > 1)
                            playerSize = 55;
                        else
                            playerSize = 50;

                    }
                }

                /* Rotate Player Down */
                if (CurrentState.IsKeyDown(Keys.Down) ||
                     curGPstate.IsButtonDown(Buttons.DPadDown) ||
                      curGPstate.ThumbSticks.Left.Y < 0)
                    playerRot = (float)(Math.PI / 2);


                /* Rotate Player Up */
                if (CurrentState.IsKeyDown(Keys.Up) ||
                     curGPstate.IsButtonDown(Buttons.DPadUp) ||
                      curGPstate.ThumbSticks.Left.Y > 0)
                    playerRot = -(float)(Math.PI / 2);

                /*Rotate Player Left*/
                if (CurrentState.IsKeyDown(Keys.Left) ||
                     curGPstate.IsButtonDown(Buttons.DPadLeft) ||
                      curGPstate.ThumbSticks.Left.X < 0)
                    playerRot = (float)Math.PI;


                /*Rotate Player Right*/
                if (CurrentState.IsKeyDown(Keys.Right) ||
                     curGPstate.IsButtonDown(Buttons.DPadRight) ||
                      curGPstate.ThumbSticks.Left.X > 0)
                    playerRot = 0;

                /*Rotate Player Right UP*/
                if ((CurrentState.IsKeyDown(Keys.Right) &&
                     CurrentState.IsKeyDown(Keys.Up)) ||
                     (curGPstate.IsButtonDown(Buttons.DPadUp) &&
                     curGPstate.IsButtonDown(Buttons.DPadRight)) ||
                      (curGPstate.ThumbSticks.Left.Y > 0 &&
                      curGPstate.ThumbSticks.Left.X > 0))
                    playerRot = -(float)(Math.PI / 4);

                /*Rotate Player Right Down*/
                if ((CurrentState.IsKeyDown(Keys.Right) &&
                     CurrentState.IsKeyDown(Keys.Down)) ||
                     (curGPstate.IsButtonDown(Buttons.DPadDown) &&
                     curGPstate.IsButtonDown(Buttons.DPadRight)) ||
                      (curGPstate.ThumbSticks.Left.X > 0 &&
                      curGPstate.ThumbSticks.Left.Y < 0))
                    playerRot = (float)(Math.PI / 4);

                /*Rotate Player Left UP*/
                if ((CurrentState.IsKeyDown(Keys.Left) &&
                     CurrentState.IsKeyDown(Keys.Up)) ||
                     (curGPstate.IsButtonDown(Buttons.DPadUp) &&
                     curGPstate.IsButtonDown(Buttons.DPadLeft)) ||
                      (curGPstate.ThumbSticks.Left.X < 0 &&
                      curGPstate.ThumbSticks.Left.Y > 0))
                    playerRot = 5 * (float)(Math.PI / 4);

                /*Rotate Player Left Down*/
                if ((CurrentState.IsKeyDown(Keys.Left) &&
                     CurrentState.IsKeyDown(Keys.Down)) ||
                     (curGPstate.IsButtonDown(Buttons.DPadDown) &&
                     curGPstate.IsButtonDown(Buttons.DPadLeft)) ||
                      (curGPstate.ThumbSticks.Left.X < 0 &&
                      curGPstate.ThumbSticks.Left.Y < 0))
                    playerRot = 3 * (float)(Math.PI / 4);

            }


            // Saved for edge detection in the next call.
            LastState = CurrentState;
            lastGPstate = curGPstate;


        }

        /// <summary>
        /// True only on the first call where the key is down after being up.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            return (CurrentState.IsKeyDown(key) &&
                    LastState.IsKeyUp(key));
        }

        public bool IsButtonHit(Buttons button)
        {
            // The same press-edge rule as IsKeyHit, applied to the gamepad state.
            if (curGPstate.IsButtonDown(button) &&
                        lastGPstate.IsButtonUp(button))
                return true;

            return false;
        }

        public bool IsThumbRightPressed()
        {
            // Any positive stick X counts as right. The rotation checks use the same sign tests.
            if (curGPstate.ThumbSticks.Left.X > 0)
            { return true; }

            return false;
        }

        public bool IsThumbLeftPressed()
        {
            if (curGPstate.ThumbSticks.Left.X < 0)
            { return true; }

            return false;
        }

        public bool IsThumbUpPressed()
        {
            if (curGPstate.ThumbSticks.Left.Y > 0)
            { return true; }

            return false;
        }

        public bool IsThumbDownPressed()
        {
            if (curGPstate.ThumbSticks.Left.Y < 0)
            { return true; }

            return false;
        }
        public bool PlayerInExit()
        {
            // Bounds are exclusive: X above 1984 and Y strictly between 384 and 512.
            if (pos.X > 1984 && (pos.Y < 512 && pos.Y > 384))
            {
                return true;
            }
            return false;
        }
        //collides with trees only 
        public bool WallCollision()
        {
            // The player is treated as a circle of 25 around pos. A hit means being closer than 25
            // + 64 = 89 pixels to a tree centre. Map edges and the grid are not consulted.
            for (int i = 0; i < orangeTrees.Length; i++)
            {
                Vector2 pbubble = new Vector2(pos.X, pos.Y);
                Vector2 tbubble = new Vector2(orangeTrees[i].X, orangeTrees[i].Y);
                float dist = Vector2.Distance(pbubble, tbubble);
                if (dist < 25f + (TreeSize / 2))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The same 89 pixel test for any point. It is used for spawn placement and for the grape
        /// wander feeler.
        /// </summary>
        public bool PointWallCollision(Point ptPos)
        {
            for (int i = 0; i < orangeTrees.Length; i++)
            {
                Vector2 pbubble = new Vector2(ptPos.X, ptPos.Y);
                Vector2 tbubble = new Vector2(orangeTrees[i].X, orangeTrees[i].Y);
                float dist = Vector2.Distance(pbubble, tbubble);
                if (dist < 25f + TreeSize / 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the drawn size, so the limit is 25 + 100 = 125 pixels from any tree centre.
        /// </summary>
        public bool TreeTransparent()
        {
            for (int i = 0; i < orangeTrees.Length; i++)
            {
                Vector2 pbubble = new Vector2(pos.X, pos.Y);
                Vector2 tbubble = new Vector2(orangeTrees[i].X, orangeTrees[i].Y);
                float dist = Vector2.Distance(pbubble, tbubble);
                if (dist < 25f + TreeSizeDrawn / 2)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Clears the grid and re-rolls the trees with slightly different bands: even trees get Y
        /// 75..349 and odd trees 475..749. It does not move or recheck the player or the grapes.
        /// </summary>
        public void Restructure()
        {
            // The clear is needed because FillMapCircle only ever sets cells to 1.
            for (int i = 0; i < MapSize.X; i++)
            {
                for (int j = 0; j < MapSize.Y; j++)
                {
                    map[i, j] = 0;
                }
            }


            //intitialising trees
            for (int i = 0; i < orangeTrees.Length; i++)
            {
                orangeTrees[i].X = ((i + 1) * 100) + randomNumber.Next(-99, 1);
                orangeTrees[i].Y = ((i % 2) * 400) + randomNumber.Next(75, 350);
                FillMapCircle(orangeTrees[i], TreeSize / 2);
            }
        }

        //RADIUS LOOP
        //scanning each box in a square to determine if that point is inside the radius
        //if we find that point then it gets a 1 but will continue looping through every pointin the square.
        public void FillMapCircle(Point ptPos, int radius)
        {
            // Scans the square from centre−r to centre+r−1 on each axis and marks cells at
            // distance r or less. Cells outside the map are skipped. With r = 64, that is 128 ×
            // 128 = 16384 cells checked per tree.
            Vector2 center = new Vector2(ptPos.X, ptPos.Y);

            for (int i = ptPos.X - radius; i < ptPos.X + radius; i++)
            {
                if (i >= 0 && i < MapSize.X)
                {
                    for (int j = ptPos.Y - radius; j < ptPos.Y + radius; j++)
                    {
                        if (j >= 0 && j < MapSize.Y)
                        {
                            Vector2 arenaBlock = new Vector2(i, j);
                            float dist = Vector2.Distance(center, arenaBlock);

                            if (dist <= radius)
                            {
                                map[i, j] = 1;
                            }
                        }
                    }
                }
            }
        }
        //ESSENTIALLY A RAY TRACING METHOD
        //Vector Math to scan a straight line from player and grape to determine if interrupted.
        public bool LineOfSight(Point end, Point start)
        {
            // Update passes the player as end and the grape as start. It steps 0.1 pixel at a time
            // from start toward end, with the sample count being distance × 10 truncated. For
            // example, 300 pixels gives 3000 samples, stopping just short of the end. If both
            // points coincide, the count is 0 and the result is true.
            Vector2 endVect2D = new Vector2(end.X, end.Y);
            Vector2 startVect2D = new Vector2(start.X, start.Y);

            Vector2 plotDirection = endVect2D - startVect2D;
            plotDirection = Vector2.Normalize(plotDirection);

            float LoSDist = Vector2.Distance(endVect2D, startVect2D);

            int arraysize = (int)(LoSDist * 10);
            plot = new Vector2[arraysize];
            for (int i = 0; i < arraysize; ++i)
            {
                Vector2 point = (.1f * i) * plotDirection + startVect2D;

                // Truncating to int picks the map cell that contains the sample.
                int X = (int)point.X;
                int Y = (int)point.Y;
                //Record the point
                plot[i] = point;
                // A sample at or past the right or bottom edge ends the trace as blocked.
                if (X >= MapSize.X)
                    return false;
                if (Y >= MapSize.Y)
                    return false;

                if (map[X, Y] == 1)
                    return false;

            }
            return true;
        }
        //The grape cannot target a point outside of it's view cone.
        //So the grape makes imaginary circle and determines the next "wander target".
        //This means the grape cannot go out of bounds
        public bool FindWanderTarget(GrapeArmy grape)
        {


            // The feeler sits 50 pixels ahead along the heading. Negating the heading makes angles
            // counterclockwise on screen, since Y grows downward. For example, heading PI/2 puts
            // the feeler 50 pixels up.
            grape.grapeFeeler.X = (int)(grape.grapePos.X + 50f * (float)Math.Cos(-grape.grapeHeading));
            grape.grapeFeeler.Y = (int)(grape.grapePos.Y + 50f * (float)Math.Sin(-grape.grapeHeading));

            bool outofboundsX = false, outofboundsY = false;

            //if the feeler.X is within boundaries
            if (grape.grapeFeeler.X >= 0 && grape.grapeFeeler.X < MapSize.X)
            {
                //and the feeler.Y is within boundaries
                if (grape.grapeFeeler.Y >= 0 && grape.grapeFeeler.Y < MapSize.Y)
                {
                    // With a clear feeler the heading stays unchanged and the caller moves the
                    // grape.
                    if (!PointWallCollision(grape.grapeFeeler))
                    {
                        return true;
                    }
                }
                else
                {
                    outofboundsY = true;
                }
            }
            else
            {
                outofboundsX = true;

            }



            // Off the map the grape turns 135 degrees. For example, heading 0 at the right edge
            // becomes 3*PI/4, pointing up and left. The heading is never wrapped here, so it can
            // grow past 2*PI.
            if (outofboundsX)
            {
                grape.grapeHeading += (float)(3 * Math.PI / 4);
            }
            else if (outofboundsY)
            {
                grape.grapeHeading += (float)(3 * Math.PI / 4);
            }
            else
            {
                // With the feeler inside a tree circle, the grape turns clockwise on screen by
                // 0.05 radian per frame and stays in place until the feeler is clear.
                grape.grapeHeading -= .05f;
            }


            return false;
        }
        /*makes the enemy wander in a circle*/
        public void MoveTowardsTarget(GrapeArmy grape)
        {
            // Speed 3, truncated toward zero on each axis. Heading PI/4 gives steps of 2 and −2,
            // since 3 × 0.707 is 2.12. Heading 0.3 gives Y = int(−0.887) = 0, so the grape moves
            // straight right.
            grape.grapeSpeed = 3;
            grape.grapePos.X += (int)(grape.grapeSpeed * (float)Math.Cos(-grape.grapeHeading));
            grape.grapePos.Y += (int)(grape.grapeSpeed * (float)Math.Sin(-grape.grapeHeading));
        }
        /* when the player is seen the robot rotates to the player using vector math.*/
        public void ChasePlayer(GrapeArmy grape)
        {
            Vector2 playerPos = new Vector2(pos.X, pos.Y);
            Vector2 grapePos = new Vector2(grape.grapePos.X, grape.grapePos.Y);

            Vector2 playerMinusEnemy = playerPos - grapePos;

            playerMinusEnemy = Vector2.Normalize(playerMinusEnemy);
            float angle;
            Vector2 vect2d = new Vector2(1, 0);
            // Acos against (1, 0) gives the angle from +X in 0..PI without telling the side. When
            // the player is below the grape, 2*PI − angle gives the counterclockwise-on-screen
            // heading. For example, a player directly below gives PI/2, which becomes 3*PI/2, and
            // the grape moves +Y.
            angle = (float)(Math.Acos(Vector2.Dot(playerMinusEnemy, vect2d)));

            if (pos.Y > grape.grapePos.Y)
            {
                angle = Math.Abs(2 * (float)Math.PI - angle);
            }


            // Overwriting the heading means that once sight is lost, wandering continues in the
            // chase direction. Chasing grapes move 5 per axis step, more than the player's 4, and
            // this path does not test trees.
            grape.grapeHeading = angle;
            grape.grapeSpeed = 5;


            grape.grapePos.X += (int)(grape.grapeSpeed * (float)Math.Cos(-grape.grapeHeading));
            grape.grapePos.Y += (int)(grape.grapeSpeed * (float)Math.Sin(-grape.grapeHeading));


        }
        
        /*field of view cone where the direction of the robot is the center line and the viewdelta its the angle
        that changes the width of the cone.
        floating point inaccuracies was an issue that was resolved by multiplying 2pi with the int header.
        */
        public bool InViewCone(GrapeArmy grape)
        {
            Vector2 playerPos = new Vector2(pos.X, pos.Y);
            Vector2 enemyPos = new Vector2(grape.grapePos.X, grape.grapePos.Y);

            Vector2 playerMinusEnemy = playerPos - enemyPos;
            playerMinusEnemy = Vector2.Normalize(playerMinusEnemy);
            float angle;
            Vector2 vect2d = new Vector2(1, 0);
            // Uses the same side-corrected angle to the player as ChasePlayer, so it can be
            // compared with the heading.
            angle = (float)(Math.Acos(Vector2.Dot(playerMinusEnemy, vect2d)));

            if (pos.Y > grape.grapePos.Y)
            {
                angle = Math.Abs(2 * (float)Math.PI - angle);
            }

            // Truncating division removes whole turns, and a negative remainder is shifted up by
            // 2*PI. For example, heading 7.0 becomes 0.717, and heading −1.0 becomes 5.283.
            int howmanyrotations = (int)(grape.grapeHeading / (2 * (float)Math.PI));
            float correctrotation = (grape.grapeHeading - howmanyrotations * 2 * (float)Math.PI);
            if (correctrotation < 0)
            {
                correctrotation = 2 * (float)Math.PI + correctrotation;
            }

            // WrapAngle maps the difference into −PI..PI. A player at 0.1 against heading 6.2
            // therefore differs by about 0.18, not 6.1. The cone spans grapeViewDelta on each side
            // of the heading.
            if (Math.Abs(MathHelper.WrapAngle(angle - correctrotation)) < grape.grapeViewDelta)
            {
                return true;
            }

            return false;
        }
        /*Bubble method comparing player and grape position to the result of their distance.
        Close to death from the grape that resolves to a game over screen.*/
        public bool InEnemyRadius(GrapeArmy grape)
        {
            Vector2 playerPos = new Vector2(pos.X, pos.Y);
            Vector2 grapePos = new Vector2(grape.grapePos.X, grape.grapePos.Y);

            // Being within 75 pixels marks the player caught whatever the facing or line of sight.
            // Within 125 it only reports the grape as close.
            float length = Vector2.Distance(playerPos, grapePos);
            if (length < 75)
            {
                playerCaught = true;
            }
            if (length < 125)
                return true;

            return false;
        }
        //draws the trees along the borders of the map.
        public void DrawDecorativeTrees(SpriteBatch spriteBatch)
        {
            Point cameraPos;
            // Draws a ring of border trees, 200 pixels wide and centred by the (64, 64) origin.
            // The top row sits at world Y −64 and the bottom row at Y 800. The left column sits at
            // world X −64 and the right column at X 2048.
            cameraPos = camera.GetCameraPosition();
            Point drawTreePos;

            for (int i = 0; i < numXtrees; i++)
            {
                // Top and bottom trees are spaced 128 apart, starting at world X −64, so 17 of
                // them reach 1984.
                drawTreePos.X = 400 + ((i * TreeSize) - cameraPos.X - TreeSize / 2);
                drawTreePos.Y = 300 + (0 - cameraPos.Y - TreeSize / 2);
                spriteBatch.Draw(treeTex, new Rectangle(drawTreePos.X, drawTreePos.Y, TreeSizeDrawn, TreeSizeDrawn),
                                            new Rectangle(0, 0, 128, 128), Color.White, randomSelection[i%10], new Vector2(64, 64), SpriteEffects.None, .5f);
                drawTreePos.Y = 300 + (MapSize.Y - cameraPos.Y);
                spriteBatch.Draw(treeTex, new Rectangle(drawTreePos.X, drawTreePos.Y, TreeSizeDrawn, TreeSizeDrawn),
                                            new Rectangle(0, 0, 128, 128), Color.White, randomSelection[i%10], new Vector2(64, 64), SpriteEffects.None, .5f);
            }

            for (int i = 0; i < numYtrees; i++)
            {
                drawTreePos.X = 400 + (0 - cameraPos.X - TreeSize / 2);
                drawTreePos.Y = 300 + ((i * TreeSize) - cameraPos.Y - TreeSize / 2);
                spriteBatch.Draw(treeTex, new Rectangle(drawTreePos.X, drawTreePos.Y, TreeSizeDrawn, TreeSizeDrawn),
                                            new Rectangle(0, 0, 128, 128), Color.White, randomSelection[i % 10], new Vector2(64, 64), SpriteEffects.None, .5f);
                drawTreePos.X = 400 + (MapSize.X - cameraPos.X);

                // Right-column tree 4 would be centred at world Y 4*128 − 64 = 448, inside the
                // exit band 384..512. Skipping it leaves an opening where the exit is drawn.
                if (i != 4)
                    spriteBatch.Draw(treeTex, new Rectangle(drawTreePos.X, drawTreePos.Y, TreeSizeDrawn, TreeSizeDrawn),
                                            new Rectangle(0, 0, 128, 128), Color.White, randomSelection[i % 10], new Vector2(64, 64), SpriteEffects.None, .5f);
            }
        }
    }
}

/*
 * Two special-ability pieces share this file. SeedMortar is a strike that descends diagonally from
 * above the level with a cloud of seeds. When it reaches the ground, it clears every enemy, shakes
 * the frame and spreads dust outward, and an optional melon then drops at the same spot.
 * DefendMiniGame is a self-contained screen. The player aims with up and down and spits RapidSeed
 * shots at a grape tank moving left, while a fruit army marches right; the outcome adds or removes
 * score once A is pressed on the result screen. Both classes expect Update before Draw each frame,
 * and DefendMiniGame also needs Initialize before its first Draw.
 */
namespace BobbinsQuest
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;


    class SeedMortar
    {
        /// <summary>
        /// Textures are kept, not loaded, here; the constructor receives them already built.
        /// </summary>
        Texture2D seedTex;
        Texture2D melonTex;
        Point pos;
        float rot;
        int seedcount;
        /// <summary>
        /// Becomes true on the update where the mortar point reaches the ground, and stops the
        /// diagonal movement and the one-time impact effects.
        /// </summary>
        bool HasShot;
        int CurrentTime;
        int LastTime;
        Random randomNumber;
        List<Shots> seeds;
        int anim;
        /// <summary>
        /// Half-width of the dust band spreading left and right from the impact point; it grows by
        /// 20 on each update after impact.
        /// </summary>
        int growDusties;
        /// <summary>
        /// Enables both the melon drop in Update and the melon drawing in Draw.
        /// </summary>
        bool melonFall;
        float melonRot;
        Point melonPos;
        bool melonImpacted;

        /// <summary>
        /// The strike starts 32 pixels above the top at world X x and heads down-right at 45
        /// degrees.
        /// </summary>
        public SeedMortar(int x, Texture2D seed, bool melonToo, Texture2D melon)
        {
            randomNumber = new Random();
            pos.X = x;
            pos.Y = -32;
            rot = (float)Math.PI * 0.25f; // Seeds fly down at a 45 degree angle. 
            seedcount = 50;
            HasShot = false;
            CurrentTime = 0;
            LastTime = 0;
            seeds = new List<Shots>();
            seedTex = seed;
            anim = 0;
            melonFall = melonToo;
            melonTex = melon;
            melonRot = 0;
            melonImpacted = false;

            for(int i = 0; i < seedcount; i++)
            {
                // Random.Next excludes its upper bound, so with pos.Y at -32 each seed starts at X
                // in x-40..x+39 and Y in -112..-23, all above the visible area.
                seeds.Add(new Shots(pos.X + randomNumber.Next(-40, 40), pos.Y + randomNumber.Next(-80, 10)));
            }

            growDusties = 0;

            // The melon starts 256 above the top at the mortar's starting X, so it drops on that
            // column rather than where the mortar lands.
            melonPos = new Point(pos.X, -256);
        }

        /// <summary>
        /// Only the flags and the dust radius are cleared; pos, melonPos, the seed list and the
        /// animation counter keep their current values.
        /// </summary>
        public void Reset()
        {
            melonFall = false;
            melonImpacted = false;
            HasShot = false;
            growDusties = 0;
        }

        /// <summary>
        /// anim advances once per gap of more than 47 accumulated time units, so the seed sprite
        /// frame changes at a fixed pace regardless of call rate.
        /// </summary>
        public void Update(int time)
        {
            CurrentTime += time;

            if (CurrentTime - LastTime > 47)
            {
                anim++;
                LastTime = CurrentTime;
            }

            if(!HasShot)
            {
                // 10 * cos(pi/4) is about 7.07 and truncates to 7, so the mortar moves 7 right and
                // 7 down per update.
                pos.X += (int)(10 * Math.Cos(rot));
                pos.Y += (int)(10 * Math.Sin(rot));
                // Impact counts once the mortar is within 8 pixels of the height Level.FindGround
                // reports for its column.
                if(Math.Abs(Level.FindGround(pos.X, pos.Y) - pos.Y) < 8)
                {
                    // Setting HasShot first means the sound, the enemy suicides and the shake
                    // happen on exactly one update.
                    HasShot = true;
                    Sound.Play(Sounds.Boom);
                    for(int i = 0; i < Level.enemyList.Count; i++)
                    {
                        Level.enemyList[i].Suicide();
                    }
                    FruitEffects.FrameShake(1 * 60000);
                }
            }


            // A separate check, not an else, so the impact update already starts the dust spread
            // and the melon fall.
            if (HasShot)
            {
                if (melonFall && !melonImpacted)
                {
                    // The melon only starts falling after the mortar has landed, 6 pixels per
                    // update, until it is within 8 pixels of the ground.
                    melonPos.Y += 6;
                    if (Math.Abs(Level.FindGround(melonPos.X, melonPos.Y) - melonPos.Y) < 8)
                    {
                        Sound.Play(Sounds.Boom);
                        melonImpacted = true;
                    }
                }

                // The band keeps growing until either side would leave the level; for an impact at
                // X 300 it stops once growDusties reaches 300, even if the right side still has
                // room.
                if(pos.X + growDusties < Level.TotalLevelWidth && pos.X - growDusties > 0)
                {
                    // Six rows of dust, from 10 above to 40 below the impact point, on both the
                    // left and right edge of the band.
                    for(int i = -1; i < 5; i++)
                    {
                        FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X + growDusties + randomNumber.Next(-10, 10), pos.Y + (i*10), 1 * 60000);
                        FruitEffects.QueueEffect((int)Level.EffectType.Dust, pos.X - growDusties + randomNumber.Next(-10, 10), pos.Y + (i*10), 1 * 60000);
                    }
                    growDusties += 20;
                }
            }

            // Seeds share the mortar's 7-by-7 step and each leaves a dust trail offset 20 left and
            // 50 up.
            for(int i = 0; i < seeds.Count; i++)
            {
                seeds[i].pos.X += (int)(10 * Math.Cos(rot));
                seeds[i].pos.Y += (int)(10 * Math.Sin(rot));
                FruitEffects.QueueEffect((int)Level.EffectType.Dust, seeds[i].pos.X - 20, seeds[i].pos.Y - 50, 1000);
                // A landing seed leaves a 3 by 3 grid of dust puffs 20 pixels apart and is
                // removed; i-- keeps the next seed from being skipped.
                if (Math.Abs(Level.FindGround(seeds[i].pos.X, seeds[i].pos.Y) - seeds[i].pos.Y) < 8)
                {
                    for (int a = -1; a < 2; a++)
                    {
                        for (int b = -1; b < 2; b++)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, seeds[i].pos.X + (a*20), seeds[i].pos.Y + (b*20), 1000 * 2);
                        }
                    }
                    seeds.RemoveAt(i);
                    i--;
                }
            }

        }

        /// <summary>
        /// World X is turned into screen X by offsetting from the player's screen position; Y is
        /// used unchanged, so there is no vertical scrolling.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            Point drawPosition;

            for(int i = 0; i < seeds.Count; i++)
            {
                drawPosition.X = player.relPosition.X + (seeds[i].pos.X - player.absPosition.X);
                drawPosition.Y = seeds[i].pos.Y;
                // 16 by 16 frames from an 8-frame strip are drawn at 32 by 32, rotated by the
                // flight angle around the frame centre.
                spriteBatch.Draw(seedTex, new Rectangle(drawPosition.X, drawPosition.Y, 32, 32), new Rectangle((anim % 8) * 16, 0, 16, 16), Color.White, rot, new Vector2(8, 8), SpriteEffects.None, 0.9f);
            }

            // The melon is drawn whenever the drop is enabled, including before the mortar lands,
            // while it still sits offscreen.
            if(melonFall)
            {
                drawPosition.X = player.relPosition.X + (melonPos.X - player.absPosition.X);
                drawPosition.Y = melonPos.Y;
                // The origin (128, 230) puts melonPos at the bottom centre of the sprite, 26
                // pixels above the frame's lower edge, so the ground test matches where the melon
                // visibly rests.
                spriteBatch.Draw(melonTex, new Rectangle(drawPosition.X, drawPosition.Y, 256, 256), new Rectangle(0, 0, 256, 256), Color.White, melonRot, new Vector2(128, 256 - 26), SpriteEffects.FlipHorizontally, 0.9f);
            }
        }
    }

    /// <summary>
    /// pos is a public field of a class, so SeedMortar can change pos.X and pos.Y in place through
    /// the list element.
    /// </summary>
    class Shots
    {
        public Point pos;
        public bool hit;

        public Shots(int x, int y)
        {
            this.pos.X = x;
            this.pos.Y = y;
            hit = false;
        }
    }

    class DefendMiniGame
    {
        KeyboardState CurrentState, LastState;
        GamePadState curGPstate, lastGPstate;

        bool showScore;
        public bool gameOver;
        bool playerWin;

        Texture2D playerTex, appleArmyTex, bananaTex, grapeTankTex, orangeTex, seedTex;
        Texture2D bgTex;

        int CurrentTime, LastTime;
        int anim;
        float rot;
        int playerAnim;
        /// <summary>
        /// Row of the player sprite sheet; 0 is idle and 3 is the spitting row set by CreateSeed.
        /// </summary>
        int PlayerState;
        /// <summary>
        /// Thirty aim-guide points 5 pixels apart, refilled by CalcSeedTrajectory each update.
        /// </summary>
        Vector2[] seedTrajectory;

        List<RapidSeed> seedList;

        Point grapeTankPos;
        /// <summary>
        /// Row of the grape tank sheet: 0 moving, 1 hit, 2 dying.
        /// </summary>
        int grapeTankState;

        /// <summary>
        /// True while the tank is within 150 pixels of the army, which pushes the army back.
        /// </summary>
        bool IsSlowed;

        int grapeAnim;
        bool IsDead;

        /// <summary>
        /// Drawn width and height of the tank; it also selects the hitbox in SeedHeadCollision, so
        /// only 196, 220 and 256 are meaningful.
        /// </summary>
        int size;

        Random randomNumber;
        int hp;

        bool isHit;
        int hitTime;

        Point armyPos;
        float orangeRot;

        /// <summary>
        /// The tank starts at X 850, right of the 800-wide background, and the army at X 50.
        /// </summary>
        public DefendMiniGame()
        {
            CurrentTime = 0;
            LastTime = 0;

            IsSlowed = false;

            rot = 0;

            grapeTankPos = new Point(850, 400);
            grapeTankState = 0;

            anim = 0;

            armyPos = new Point(50, 400);
            orangeRot = 0;

            gameOver = false;
            showScore = false;
            playerWin = false;

            seedTrajectory = new Vector2[30];

            grapeAnim = 0;
            IsDead = false;

            playerAnim = 0;
            PlayerState = 0;

            size = 256;

            randomNumber = new Random();
            hp = 2;

            hitTime = 0;
            isHit = false;

            seedList = new List<RapidSeed>();
        }

        // Centralized Init because too many args. 
        public void Initialize(Texture2D player, Texture2D seed, Texture2D bg, Texture2D grape, Texture2D orange, Texture2D banana, Texture2D army)
        {
            // Draw uses every texture stored here, so this runs before the first Draw.
            playerTex = player;
            seedTex = seed;
            bgTex = bg;

            grapeTankTex = grape;
            orangeTex = orange;
            bananaTex = banana;
            appleArmyTex = army;
        }

        public void Update(int time)
        {
            CurrentTime += time;

            // Input is read even on the result screen, which is the only way gameOver gets set;
            // everything else below freezes once showScore is true.
            HandleInput();

            if (!showScore)
            {
                if (CurrentTime - LastTime > 47)
                {
                    anim++;
                    grapeAnim++;
                    playerAnim++;
                    LastTime = CurrentTime;
                }

                // The spit animation returns to the idle row after 7 animation ticks.
                if (PlayerState == 3 && playerAnim >= 7) { PlayerState = 0; }

                if (IsSlowed)
                {
                    // While slowed, the army moves back 1 + difficulty per update and the orange
                    // spins backward; otherwise it advances 2. At difficulty 1 the tank moves 2
                    // per update either way, unless it is dying.
                    armyPos.X -= 1 + (int)Game1.gameDifficulty;
                    orangeRot -= 0.05f;
                    if (!IsDead) { grapeTankPos.X -= 1 + (int)Game1.gameDifficulty; }
                }
                else
                {
                    armyPos.X += 2;
                    orangeRot += 0.1f;
                    if (!IsDead) { grapeTankPos.X -= 1 + (int)Game1.gameDifficulty; }
                }

                for (int i = 0; i < seedList.Count; i++)
                {
                    // The aim range keeps cos non-negative, so seeds never move left; at rot 1.47
                    // the X step truncates to 0 and the seed falls straight until Y passes 400.
                    seedList[i].pos.X += (int)(10 * Math.Cos(seedList[i].rot));
                    seedList[i].pos.Y += (int)(10 * Math.Sin(seedList[i].rot));
                    if (seedList[i].pos.X > 900 || seedList[i].pos.Y > 400 || seedList[i].pos.Y < 0)
                    {
                        seedList.RemoveAt(i);
                        i--;
                    }
                }

                // A dead tank waits for 7 animation ticks of its death row, then respawns further
                // right the higher the difficulty, with a random size and hp.
                if (IsDead && grapeAnim >= 7)
                {
                    grapeTankPos.X = 1000 + (50 * (int)Game1.gameDifficulty);
                    IsDead = false;
                    grapeTankState = 0;
                    int enemySized = randomNumber.Next(0, 3);
                    switch (enemySized)
                    {
                        case 0: //Large 256, 2 Hits
                            size = 256;
                            hp = 2;
                            break;
                        case 1: //Small 196, 1 Hit
                            size = 196;
                            hp = 1;
                            break;
                        case 2: //Heavy 220, 1 or 2 Hits
                            size = 220;
                            // Next(1, 3) yields 1 or 2.
                            hp = randomNumber.Next(1, 3);
                            break;
                        default: //Default to normal but probably won't get here. 
                            size = 256;
                            hp = 2;
                            break;
                    }

                }

                // The hit flash lasts more than 500 time units; during it, seeds pass through
                // because the collision loop requires !isHit.
                if (isHit && CurrentTime - hitTime > 500)
                {
                    isHit = false;
                    grapeTankState = 0;
                }

                for (int i = 0; i < seedList.Count; i++)
                {
                    if (SeedHeadCollision(seedList[i].pos) && !IsDead && !isHit)
                    {
                        seedList.RemoveAt(i);
                        i--;
                        grapeAnim = 0;
                        grapeTankState = 1;
                        isHit = true;
                        hitTime = CurrentTime;
                        hp--;
                        Sound.Play(Sounds.Squish);

                        // isHit is cleared on death so the 500-unit timer cannot later reset
                        // grapeTankState from the dying row back to 0.
                        if (hp <= 0)
                        {
                            IsDead = true;
                            grapeAnim = 0;
                            grapeTankState = 2;
                            isHit = false;
                        }
                    }
                }



                // Computed after movement, so the slowdown takes effect on the next update.
                if (grapeTankPos.X - armyPos.X < 150)
                {
                    IsSlowed = true;
                }
                else
                {
                    IsSlowed = false;
                }

                if (armyPos.X >= 790)
                {
                    playerWin = true;
                    showScore = true;
                }

                // Checked after the win test, so if both the army and the tank reach their lines
                // on one update, the result is a defeat.
                if (grapeTankPos.X <= 50)
                {
                    playerWin = false;
                    showScore = true;
                }

                // The guide follows the angle changed by HandleInput earlier in this update.
                CalcSeedTrajectory();
            }


        }
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            // The screen is drawn at fixed 800 by 600 coordinates and does not use a camera.
            spriteBatch.Draw(bgTex, new Rectangle(0, 0, 800, 600), Color.White);

            //Player Drawing 
            spriteBatch.Draw(playerTex, new Rectangle(195, 175, 128, 128), new Rectangle((playerAnim % 8) * 128, PlayerState * 128, 128, 128), Color.White, 0.0f, new Vector2(64, 64), SpriteEffects.None, 0.9f);

            // Grape Tank Drawing
            spriteBatch.Draw(grapeTankTex, new Rectangle(grapeTankPos.X, grapeTankPos.Y, size, size), new Rectangle((grapeAnim % 8) * 256, grapeTankState * 256, 256, 256), Color.White, 0.0f, new Vector2(128, 256), SpriteEffects.None, 0.8f);

            // SeedRound Drawing
            for (int i = 0; i < seedList.Count; i++)
            {
                // Seeds use layer depth 0.2, unlike the 0.8 and 0.9 used by the other sprites.
                spriteBatch.Draw(seedTex, new Rectangle(seedList[i].pos.X, seedList[i].pos.Y, 32, 32), new Rectangle((anim % 8) * 16, 0, 16, 16), Color.White, seedList[i].rot, new Vector2(8, 8), SpriteEffects.None, 0.2f);
            }

            //Army Dude Drawing 

            spriteBatch.Draw(orangeTex, new Rectangle(armyPos.X - 16, armyPos.Y - 28, 64, 64), new Rectangle(0, 0, 64, 64), Color.White, orangeRot, new Vector2(32, 32), SpriteEffects.None, 0.9f);
            // The banana uses a 13-frame strip, while the apples use row 1 of an 8-frame sheet;
            // all are placed relative to armyPos, so the group moves as one.
            spriteBatch.Draw(bananaTex, new Rectangle(armyPos.X + 16, armyPos.Y, 128, 128), new Rectangle(((anim) % 13) * 128, 0, 128, 128), Color.White, 0.0f, new Vector2(64, 128), SpriteEffects.None, 0.9f);
            spriteBatch.Draw(appleArmyTex, new Rectangle(armyPos.X + 32, armyPos.Y, 64, 64), new Rectangle(((anim) % 8) * 64, 64, 64, 64), Color.White, 0.0f, new Vector2(32, 64), SpriteEffects.None, 0.9f);
            spriteBatch.Draw(appleArmyTex, new Rectangle(armyPos.X, armyPos.Y, 64, 64), new Rectangle(((anim) % 8) * 64, 64, 64, 64), Color.White, 0.0f, new Vector2(32, 64), SpriteEffects.None, 0.9f);

            if (!showScore)
            {
                // Each text is drawn twice, black 3 pixels down-right first, to give a drop
                // shadow; the gap in the fire prompt leaves room for the button icon drawn at
                // (130, 70).
                spriteBatch.DrawString(font, "Use D-Pad Up and Down to Aim!", new Vector2(53, 33), Color.Black);
                spriteBatch.DrawString(font, "Use D-Pad Up and Down to Aim!", new Vector2(50, 30), Color.White);

                spriteBatch.DrawString(font, "Press               to Fire!", new Vector2(53, 83), Color.Black);
                spriteBatch.DrawString(font, "Press               to Fire!", new Vector2(50, 80), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(130, 70, 48, 48), Color.White);
            }
            else
            {
                // The point amounts shown here match the values HandleInput applies to
                // Level.CurrentScore.
                if (!playerWin)
                {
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

                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273, 523), Color.Black);
                spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270, 520), Color.White);
                spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);

            }


            // Point i lies 5 * (i + 1) pixels from the spawn, so starting at index 10 draws the
            // guide from 55 to 150 pixels out, clear of the player sprite.
            for (int i = 10; i < seedTrajectory.Length; i++)
            {
                spriteBatch.Draw(Game1.debugTexture, new Rectangle((int)seedTrajectory[i].X, (int)seedTrajectory[i].Y, 3, 3), Color.Red);
            }
        }

        /// <summary>
        /// The previous keyboard and pad states are saved at the end, so the hit checks in between
        /// compare this call with the last one.
        /// </summary>
        public void HandleInput()
        {
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (showScore)
            {
                if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
                {
                    //Reward/remove score
                    gameOver = true;
                    if (playerWin)
                    {
                        Level.CurrentScore += 1000;
                    }
                    else
                    {
                        Level.CurrentScore -= 500;
                    }
                }
            }
            else
            {
                if (IsButtonHit(Buttons.Start) || IsKeyHit(Keys.Escape))
                {
                    Game1.PauseGame();
                }

                if ((CurrentState.IsKeyDown(Keys.Up) || curGPstate.IsButtonDown(Buttons.DPadUp) || IsThumbUpPressed()))
                {
                    // The angle is held between about -0.66 and 1.47 radians in 0.01 steps per
                    // update; screen Y grows downward, so negative angles aim upward.
                    if (rot > -0.66f) { rot -= 0.01f; }
                }

                if ((CurrentState.IsKeyDown(Keys.Down) || curGPstate.IsButtonDown(Buttons.DPadDown) || IsThumbDownPressed()))
                {
                    if (rot < 1.47f) { rot += 0.01f; }
                }


                if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
                {
                    // CreateSeed resets playerAnim, so a new shot needs at least 7 animation
                    // ticks, more than 7 * 47 time units, after the previous one.
                    if (playerAnim > 6)
                    {
                        CreateSeed();
                    }
                }
            }


            LastState = CurrentState;
            lastGPstate = curGPstate;
        }

        /// <summary>
        /// True only on the first call where the key is down after being up.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            return CurrentState.IsKeyDown(key) && LastState.IsKeyUp(key);
        }

        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// Any positive left-stick Y counts as up, with no threshold of its own.
        /// </summary>
        public bool IsThumbUpPressed()
        {
            if (curGPstate.ThumbSticks.Left.Y > 0)
            {
                return true;
            }
            else { return false; }
        }

        public bool IsThumbDownPressed()
        {
            if (curGPstate.ThumbSticks.Left.Y < 0) { return true; }
            else { return false; }
        }

        /// <summary>
        /// Each point steps 5 pixels along rot from (195, 175), the same spawn CreateSeed uses, so
        /// the guide is the straight path a seed will take.
        /// </summary>
        public void CalcSeedTrajectory()
        {
            Vector2 currentPosition = new Vector2(195, 175);

            for (int i = 0; i < seedTrajectory.Length; i++)
            {
                seedTrajectory[i].X = currentPosition.X + (5 * (float)Math.Cos(rot));
                seedTrajectory[i].Y = currentPosition.Y + (5 * (float)Math.Sin(rot));
                currentPosition = seedTrajectory[i];
            }
        }

        /// <summary>
        /// Switching to the spit row and zeroing playerAnim both starts the animation and restarts
        /// the fire cooldown.
        /// </summary>
        public void CreateSeed()
        {
            PlayerState = 3;
            playerAnim = 0;
            Sound.Play(Sounds.Spit);
            seedList.Add(new RapidSeed(195, 175, rot));

        }

        public bool SeedHeadCollision(Point seedPt)
        {
            // The hitbox centre is offset from the tank's bottom-centre anchor, with a smaller
            // offset for smaller sizes.
            Vector2 hitboxPt = new Vector2(grapeTankPos.X - 90, grapeTankPos.Y - 165);
            Vector2 seedHead = new Vector2(seedPt.X, seedPt.Y);

            switch (size)
            {
                case 196:
                    hitboxPt = new Vector2(grapeTankPos.X - 66, grapeTankPos.Y - 126);
                    break;

                case 220:
                    hitboxPt = new Vector2(grapeTankPos.X - 76, grapeTankPos.Y - 142);
                    break;

                case 256:
                    hitboxPt = new Vector2(grapeTankPos.X - 90, grapeTankPos.Y - 165);
                    break;

                default:
                    hitboxPt = new Vector2(grapeTankPos.X - 90, grapeTankPos.Y - 165);
                    break;
            }

            // For a 256 tank at (600, 400) the centre is (510, 235); a seed at (520, 250) is about
            // 18 away, under the radius 32, so it hits.
            float dist = Vector2.Distance(seedHead, hitboxPt);

            // The radii are 16, 24 and 32 for sizes 196, 220 and 256; any other size falls through
            // and returns false.
            switch (size)
            {
                case 220:
                    if (dist < 24)
                    {
                        return true;
                    }
                    break;

                case 196:
                    if(dist < 16)
                    {
                        return true;
                    }
                    break;

                case 256:
                    if (dist < 32)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }
    }
    /// <summary>
    /// Position and fixed flight angle of one minigame shot; pos is a field, so Update moves it in
    /// place.
    /// </summary>
    public class RapidSeed
    {
        public Point pos;
        public float rot;

        public RapidSeed(int x, int y, float r)
        {
            this.pos = new Point(x, y);
            this.rot = r;
        }
    }

}

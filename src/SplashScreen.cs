/*
 * Runs the title screen. Each Update reads the keyboard and all four gamepads and applies menu
 * input through Game1's static fields: difficulty, chosen pad, comic start and exit. It then eases
 * a cursor toward the row for the current difficulty and advances the animation timers. Draw
 * layers the background, scrolling clouds, title, cursor, difficulty icon and flashing prompts,
 * with an optional controls overlay on top. Initialize must supply the textures before Update or
 * Draw runs, and ClearSplashScreen releases them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BobbinsQuest
{
    class SplashScreen
    {
        /// <summary>
        /// Current and previous keyboard snapshots. IsKeyHit compares them, so lastState has to be
        /// stored at the end of each Update.
        /// </summary>
        KeyboardState keyState, lastState;
        /// <summary>
        /// Per-pad snapshots for PlayerIndex One to Four, indexed 0 to 3.
        /// </summary>
        GamePadState[] curGPstates, lastGPstates;
        int currentTime;
        int lastTime;
        int anim;
        int flashAnim;
        int flashTime;
        int cursorAnim;
        int cursorFrames;
        int cursorWidth, cursorHeight;
        int animRow;
        /// <summary>
        /// Source X offset into the cloud texture, advanced once per animation tick to scroll it.
        /// </summary>
        int cloudLoc;
        Texture2D splashTex, titleTex, cursorTex, pointTex, cloudTex, controlTex;
        /// <summary>
        /// pointLoc places the difficulty icon, while cursorLoc eases toward cursorTargetLoc.
        /// </summary>
        Point pointLoc, cursorLoc, cursorTargetLoc;
        bool ShowControls;

        public SplashScreen()
        {
            anim = 0;
            cursorAnim = 0;
            cursorFrames = 13;
            cloudLoc = 0;
            currentTime = 0;
            lastTime = 0;
            cursorLoc = new Point(845 - 260, 50);
            pointLoc = new Point(521, 50);
            ShowControls = false;

            flashAnim = 0;
            flashTime = 0;

            curGPstates = new GamePadState[4];
            lastGPstates = new GamePadState[4];

        }

        /// <summary>
        /// Disposes four of the textures given to Initialize and drops the pointTex reference. It
        /// therefore needs Initialize to have run, and Draw would use disposed textures after it.
        /// </summary>
        public void ClearSplashScreen()
        {
            cloudTex.Dispose();
            cursorTex.Dispose();
            splashTex.Dispose();
            controlTex.Dispose();
            pointTex = null;
        }

        public void Initialize(Texture2D tex, Texture2D cursor, Texture2D point, Texture2D cloud, Texture2D title, Texture2D control)
        {

            splashTex = tex;
            titleTex = title;
            cursorTex = cursor;
            pointTex = point;
            cloudTex = cloud;
            cursorWidth = cursorTex.Width;
            // The cursor texture holds 13 frames stacked vertically, so one frame's height is the
            // texture height divided by cursorFrames.
            cursorHeight = cursorTex.Height / cursorFrames;
            controlTex = control;
        }

        /// <summary>
        /// The new keyboard state is read before HandleInput and saved as lastState after it, so a
        /// held key counts as hit only on its first frame.
        /// </summary>
        public void Update(int time)
        {
            currentTime += time;
            keyState = Keyboard.GetState();

            HandleInput();

            // Each difficulty maps to a menu row: a cursor target Y, an icon Y and an icon sprite
            // row.
            if (Game1.gameDifficulty == GameDifficulty.Easy)
            {
                cursorTargetLoc.Y = 28;
                pointLoc.Y = 21;
                animRow = 4;

            }
            else if (Game1.gameDifficulty == GameDifficulty.Normal)
            {
                cursorTargetLoc.Y = 113;
                pointLoc.Y = 106;
                animRow = 0;
            }
            else
            {
                cursorTargetLoc.Y = 195;
                pointLoc.Y = 188;
                animRow = 3;
            }

            // 1000 / 21 is 47, so this tick runs when more than 47 has passed. The cursor closes
            // 35% of its gap per tick, so from 50 toward 113 it goes to 72, then 86. Moving toward
            // a larger Y, it stops up to 2 pixels short because smaller steps truncate to 0.
            if (currentTime - lastTime > (1000 / 21))
            {

                if (cursorTargetLoc.Y > cursorLoc.Y)
                {
                    cursorLoc.Y = (int)(cursorLoc.Y + ((cursorTargetLoc.Y - cursorLoc.Y) * .35f));
                }
                else
                {
                    cursorLoc.Y = (int)(cursorLoc.Y - ((cursorLoc.Y - cursorTargetLoc.Y) * .35f));
                }

                lastTime = currentTime;

                anim++;
                cursorAnim++;

                // Icon frames loop from 0 to 12; cursor frames also loop from 0 to 12, since
                // cursorFrames is 13.
                if (anim > 12)
                {
                    anim = 0;
                }

                if (cursorAnim >= cursorFrames)
                {
                    cursorAnim = 0;
                }

                cloudLoc++;
            }

            // The start prompt changes colour each time more than 511 has passed, through
            // flashAnim parity in Draw.
            if (currentTime - flashTime > 511)
            {
                flashAnim++;
                flashTime = currentTime;
            }

            lastState = keyState;
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {

            // Everything is drawn to a fixed 800x600 area. The cloud layer shows an 800x600 window
            // of its texture starting cloudLoc pixels in, which makes it scroll.
            spriteBatch.Draw(splashTex, new Rectangle(0, 0, 800, 600), Color.White);
            spriteBatch.Draw(cloudTex, new Rectangle(0, 0, 800, 600), new Rectangle(cloudLoc, 0, 800, 600), Color.White);
            spriteBatch.Draw(titleTex, new Rectangle(0, 0, 800, 600), Color.White);
            spriteBatch.Draw(cursorTex, new Rectangle(cursorLoc.X, cursorLoc.Y, cursorWidth, cursorHeight), new Rectangle(0, cursorAnim * cursorHeight, cursorWidth, cursorHeight), Color.White);
            spriteBatch.Draw(pointTex, new Rectangle(pointLoc.X, pointLoc.Y, 64, 64), new Rectangle(anim * 64, (animRow * 64), 64, 64), Color.White);
            // Each label is drawn twice, with a black copy offset 3 pixels below as a shadow. The
            // spaces in the prompts leave room for the button icons drawn over them.
            spriteBatch.DrawString(font, "Controls", new Vector2(43, 463), Color.Black);
            spriteBatch.DrawString(font, "Controls", new Vector2(40, 460), Color.White);
            spriteBatch.Draw(Game1.yButtonTex, new Rectangle(55, 500, 64, 64), Color.White);
            spriteBatch.DrawString(font, "Press               to Start!", new Vector2(285 - 2, 513), Color.Black);
            if (flashAnim % 2 == 0)
            {
                spriteBatch.DrawString(font, "Press               to Start!", new Vector2(283 - 3, 510), Color.White);
            }
            else
            {
                spriteBatch.DrawString(font, "Press               to Start!", new Vector2(283 - 3, 510), Color.GreenYellow);
            }

            spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 500, 64, 64), Color.White);

            // The controls overlay is drawn last so it covers the menu; HandleInput toggles it.
            if (ShowControls)
            {
                spriteBatch.Draw(controlTex, new Rectangle(0, 0, 800, 600), Color.White);
                spriteBatch.DrawString(font, "Press               to Return", new Vector2(43, 553), Color.Black);
                spriteBatch.DrawString(font, "Press               to Return", new Vector2(40, 550), Color.YellowGreen);
                spriteBatch.Draw(Game1.yButtonTex, new Rectangle(40+70, 518+12, 64, 64), Color.White);
            }

        }

        public void HandleInput()
        {
            // Refreshes all four pad states. The copy into lastGPstates happens at the end, so
            // every IsButtonHit in between sees this frame's presses.
            for (int i = 0; i < curGPstates.Length; i++)
            {
                switch (i)
                {
                    case 0: curGPstates[i] = GamePad.GetState(PlayerIndex.One);
                        break;
                    case 1: curGPstates[i] = GamePad.GetState(PlayerIndex.Two);
                        break;
                    case 2: curGPstates[i] = GamePad.GetState(PlayerIndex.Three);
                        break;
                    case 3: curGPstates[i] = GamePad.GetState(PlayerIndex.Four);
                        break;
                    default:
                        break;
                }
            }
            
            // The two checks run in this order so that one press moves one step. From Normal, the
            // first check sets Easy and the second no longer matches, while Hard moves only to
            // Normal.
            if (IsKeyHit(Keys.Up) || IsButtonHit(0, Buttons.DPadUp) || IsButtonHit(1, Buttons.DPadUp) || IsButtonHit(2, Buttons.DPadUp) || IsButtonHit(3, Buttons.DPadUp))
            {
                if (Game1.gameDifficulty == GameDifficulty.Normal)
                    Game1.gameDifficulty = GameDifficulty.Easy;

                if (Game1.gameDifficulty == GameDifficulty.Hard)
                    Game1.gameDifficulty = GameDifficulty.Normal;
            }
            
            if (IsButtonHit(0, Buttons.Back) || IsButtonHit(1, Buttons.Back) || IsButtonHit(2, Buttons.Back) || IsButtonHit(3, Buttons.Back))
            {
                Game1.exitGame = true;
            }
            
            // The same single-step order works downward: Normal goes to Hard, and Easy goes to
            // Normal.
            if (IsKeyHit(Keys.Down) || IsButtonHit(0, Buttons.DPadDown) || IsButtonHit(1, Buttons.DPadDown) || IsButtonHit(2, Buttons.DPadDown) || IsButtonHit(3, Buttons.DPadDown))
            {
                if (Game1.gameDifficulty == GameDifficulty.Normal)
                    Game1.gameDifficulty = GameDifficulty.Hard;

                if (Game1.gameDifficulty == GameDifficulty.Easy)
                    Game1.gameDifficulty = GameDifficulty.Normal;
            }
            
            // Enter starts the comic without changing Game1.playerIndex.
            if (IsKeyHit(Keys.Enter))
            {
                Game1.inComic = true;
            }
            
            // A or Start on a pad records that pad as the player. If several pads press in the
            // same frame, the last match, the highest index, wins.
            if (IsButtonHit(0, Buttons.A) || IsButtonHit(0, Buttons.Start))
            {
                Game1.playerIndex = PlayerIndex.One;
                Game1.inComic = true;
            }
            
            if (IsButtonHit(1, Buttons.A) || IsButtonHit(1, Buttons.Start))
            {
                Game1.playerIndex = PlayerIndex.Two;
                Game1.inComic = true;
            }
            if (IsButtonHit(2, Buttons.A) || IsButtonHit(2, Buttons.Start))
            {
                Game1.playerIndex = PlayerIndex.Three;
                Game1.inComic = true;
            }
            if (IsButtonHit(3, Buttons.A) || IsButtonHit(3, Buttons.Start))
            {
                Game1.playerIndex = PlayerIndex.Four;
                Game1.inComic = true;
            }

            // The A key or Y on any pad toggles the controls overlay on or off.
            if (IsKeyHit(Keys.A) || IsButtonHit(0, Buttons.Y) || IsButtonHit(1, Buttons.Y) || IsButtonHit(2, Buttons.Y) || IsButtonHit(3, Buttons.Y))
            {
                if (ShowControls) 
                {
                    ShowControls = false;
                }
                else
                {
                    ShowControls = true;
                }
            }
            
            for (int i = 0; i < curGPstates.Length; i++)
            {
                lastGPstates[i] = curGPstates[i];
            }

        }

        /// <summary>
        /// True only on the frame a key goes from down to up, using the snapshots Update stores.
        /// </summary>
        public bool IsKeyReleased(Keys key)
        {
            return keyState.IsKeyUp(key) && lastState.IsKeyDown(key);
        }
        public bool IsKeyHit(Keys key)
        {
            return keyState.IsKeyDown(key) && lastState.IsKeyUp(key);
        }

        /// <summary>
        /// True only on the frame the button goes from up to down on pad index 0 to 3.
        /// </summary>
        public bool IsButtonHit(int index, Buttons button)
        {

            if (((curGPstates[index].IsButtonDown(button)) && (lastGPstates[index].IsButtonUp(button))))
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

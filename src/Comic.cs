#region File Description
//-----------------------------------------------------------------------------
// Comic.cs
//
// Supports playing the comics for bobbins quest
//-----------------------------------------------------------------------------
#endregion
#region Using Statements

using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BobbinsQuest
{
    /// <summary>
    /// Plays one comic page at a time. LoadComicResources resets all playback state, then reads the
    /// page image and its script of timed speech bubbles. Update advances the clock, drops expired
    /// bubbles and scrolls the page, and Draw renders it. When the bubble list is empty, Draw shows
    /// a loading message and arms a flag, and the following Update sets ComicFinished. Initialize
    /// must run first, because loading uses the ContentManager it stores.
    /// </summary>
    public static class Comic
    {
        /// <summary>
        /// One scripted speech bubble. timeStart is the clock value at which it appears, and
        /// timeEnd is a duration counted from timeStart: start 2000 with end 3000 keeps it until
        /// the clock reaches 5000.
        /// </summary>
        public struct TalkBubble
        {
            public Point pos;
            public bool leftOrRight;
            public int timeStart;
            public int timeEnd;
            public Texture2D bubbleTex;
        }

        static int CurrentTime = 0;
        static Texture2D ComicBGtexture;
        public static Texture2D CurrentComicTexture;
        public static List<TalkBubble> DialogQueue;
        public static bool ComicFinished;


        
        static string ComicScriptFileName;
        static GraphicsDevice graphicsRef;
        static ContentManager Content;


        public static int ComicNumber = 1;
        /// <summary>
        /// Rows scrolled into the comic texture. Draw uses it as the top of the source rectangle
        /// and also shifts every bubble up by it, so bubbles move with the page.
        /// </summary>
        static int yMarker = 0;

        static int prescrollTime = 12000; //time to let the user view whole comic before scrolling
        static int scrollTime = 0; //time for next scroll
        static int scrollSpeed = 1; //1 pixel a frame
        /// <summary>
        /// Set by Draw once it has drawn the loading text, so ComicFinished is only raised after
        /// that text has been on screen for a frame.
        /// </summary>
        static bool loadingScreenEnable;

        /// <summary>
        /// Cleared on each load so the first Update copies the current pad state into lastGPstate;
        /// a button already held when the comic starts then does not count as a press.
        /// </summary>
        static bool initControls;




        static KeyboardState CurrentState;
        static KeyboardState LastState;

        static GamePadState curGPstate;
        static GamePadState lastGPstate;

        public static void Initialize(GraphicsDevice graphicsDevice, ContentManager content)
        {
            graphicsRef = graphicsDevice;
            Content = content;

            loadingScreenEnable = false;

            curGPstate = GamePad.GetState(Game1.playerIndex);
            lastGPstate = curGPstate;
        }

        public static void LoadComicResources()
        {
            scrollSpeed = 1;
            prescrollTime = 12000;
            scrollTime = 0;

            yMarker = 0;

            DialogQueue = new List<TalkBubble>();
           
            CurrentTime = 0;

            ComicFinished = false;

            loadingScreenEnable = false;

            ComicBGtexture = Content.Load<Texture2D>(".\\Comics\\CloudBackground");


            CurrentComicTexture = Content.Load<Texture2D>(".\\Comics\\Comic" + ComicNumber.ToString());


           





            // Script format: the first line is scrollSpeed,prescrollTime and each later line is
            // x,y,side,timeStart,duration. Convert.ToInt32 throws on a field that is not a number.
            ComicScriptFileName = (".\\Comics\\ComicScript" + ComicNumber.ToString() + ".cms");

            using (StreamReader sr = new StreamReader(TitleContainer.OpenStream(ComicScriptFileName)))
            {
                string line = null;

                line = sr.ReadLine();
                string[] data = line.Split(',');

                scrollSpeed = Convert.ToInt32(data[0]);
                prescrollTime = Convert.ToInt32(data[1]);

                while ((line = sr.ReadLine()) != null)
                {
                    string[] data2 = line.Split(',');

                    TalkBubble tb = new TalkBubble();
                    // The 50 matches the x offset at which Draw places the comic.
                    tb.pos.X = Convert.ToInt32(data2[0]) + 50; //because the comics get offset right
                    tb.pos.Y = Convert.ToInt32(data2[1]);
                    // Any nonzero side value selects the right-anchored layout.
                    int leftright = Convert.ToInt32(data2[2]);
                    if (leftright == 0)
                    {
                        tb.leftOrRight = false;
                    }
                    else
                    {
                        tb.leftOrRight = true;
                    }
                    tb.timeStart = Convert.ToInt32(data2[3]);
                    tb.timeEnd = Convert.ToInt32(data2[4]);
                    
                    
                    // Bubble textures are numbered by script line starting at 1, so the third
                    // bubble line loads Comic{n}Bubble3.
                    int numOfMsgs = DialogQueue.Count + 1;
                    tb.bubbleTex = Content.Load<Texture2D>(".\\Comics\\Comic" + ComicNumber.ToString() + "Bubble" + numOfMsgs.ToString());


                    DialogQueue.Add(tb);

                }

            }

            initControls = false;
            
        }

        public static void Update(int time)
        {

            CurrentTime += time;

            if (!initControls)
            {
                curGPstate = GamePad.GetState(Game1.playerIndex);
                lastGPstate = curGPstate;
                initControls = true; //this would fail if controller doesn't set its self to zero
            }

            HandleInput();

            if (DialogQueue.Count != 0)
            {
                // Decrementing i after RemoveAt revisits the slot that the next bubble shifted
                // into.
                for (int i = 0; i < DialogQueue.Count; i++)
                {
                    if (CurrentTime - DialogQueue[i].timeStart >= DialogQueue[i].timeEnd)
                    {
                        DialogQueue.RemoveAt(i);
                        i--;
                    }
                }
            }

            if (DialogQueue.Count == 0 && loadingScreenEnable == true)
            {
                ComicFinished = true;
            }

            // After the prescroll delay, scrolls one step of scrollSpeed at most once per 48 or
            // more time units. yMarker stops once it reaches 333 or more; with scrollSpeed 2 it
            // ends at 334.
            if (CurrentTime > prescrollTime && (CurrentTime - scrollTime) > 47)
            {
                if (yMarker < 333)
                {
                    yMarker += scrollSpeed;
                }

                scrollTime = CurrentTime;
            }

        }

        public static void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            spriteBatch.Draw(ComicBGtexture, new Rectangle(0, 0, 800, 600), Color.White);

            // The full texture width is stretched into a 700-wide area at x 50, and a 600-row
            // window starting at yMarker fills the height.
            spriteBatch.Draw(CurrentComicTexture,
                new Rectangle(50, 0, 700, 600), new Rectangle(0, yMarker, CurrentComicTexture.Width, 600),
                Color.White);



            


            for (int i = 0; i < DialogQueue.Count; i++)
            {
                // Bubbles are queued at load time but stay hidden until their start time.
                if (CurrentTime >= DialogQueue[i].timeStart)
                {
                    // The destination size equals the texture size, so the origin acts as an
                    // anchor: right bubbles put pos at their bottom-right corner, left ones at
                    // their bottom-left.
                    if (DialogQueue[i].leftOrRight)
                    {
                        spriteBatch.Draw(DialogQueue[i].bubbleTex,
                                    new Rectangle(DialogQueue[i].pos.X, DialogQueue[i].pos.Y - yMarker, DialogQueue[i].bubbleTex.Width, DialogQueue[i].bubbleTex.Height),
                        new Rectangle(0, 0, DialogQueue[i].bubbleTex.Width, DialogQueue[i].bubbleTex.Height),
                        Color.White, 0, new Vector2(DialogQueue[i].bubbleTex.Width, DialogQueue[i].bubbleTex.Height), SpriteEffects.None, 0.1f);
                    }
                    else
                    {
                        spriteBatch.Draw(DialogQueue[i].bubbleTex,
                                        new Rectangle(DialogQueue[i].pos.X, DialogQueue[i].pos.Y - yMarker, DialogQueue[i].bubbleTex.Width, DialogQueue[i].bubbleTex.Height),
                        new Rectangle(0, 0, DialogQueue[i].bubbleTex.Width, DialogQueue[i].bubbleTex.Height),
                        Color.White, 0, new Vector2(0, DialogQueue[i].bubbleTex.Height), SpriteEffects.None, 0.1f);
                    }

                }
            }

            

            

            // A black copy offset by 3 pixels gives a shadow under the white text; the gap in the
            // string leaves room for the button icon drawn at x 110.
            spriteBatch.DrawString(font, "Press            to Skip", new Vector2(43, 543), Color.Black);
            spriteBatch.DrawString(font, "Press            to Skip", new Vector2(40, 540), Color.White);

            spriteBatch.Draw(Game1.aButtonTex,
                    new Rectangle(110,530, 48, 48), Color.White);


            // An empty queue, whether from expiry or a skip, shows the loading text and arms the
            // finish flag for the next Update.
            if (DialogQueue.Count == 0)
            {
                spriteBatch.DrawString(font, "LOADING...", new Vector2(353, 303), Color.Black);
                spriteBatch.DrawString(font, "LOADING...", new Vector2(350, 300), Color.GreenYellow);
                loadingScreenEnable = true;

            }


        }

        public static void HandleInput()
        {
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);
            // The keyboard test fires when S is released and the pad test when A is pressed.
            // Either one clears every bubble, which leads to the loading screen and finish.
            if (IsKeyHit(Keys.S) || IsButtonHit(Buttons.A))
            {
                for(int i = (DialogQueue.Count-1); i >= 0; i--)
                {
                    DialogQueue.RemoveAt(i);
                }
            }

            // Saved after the test so the next call compares against this frame.
            LastState = CurrentState;
            lastGPstate = curGPstate;
        }

        public static bool IsKeyHit(Keys key)
        {
            return CurrentState.IsKeyUp(key) && LastState.IsKeyDown(key);
        }

        public static bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {
                return true;
            }
            return false;
        }
    }
}

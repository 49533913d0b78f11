/*
 * Shows the end-of-game table of ten high scores and places the player's Level.CurrentScore in it.
 * The first Update opens the storage device selector, and the GetDevice callback records the
 * answer. Later Updates then either load, insert and save the table on the chosen device, or, with
 * no device, fill the table with placeholders and insert the score without saving. Draw renders
 * the table with the player's row flashing, and HandleInput sets gameOver on a fresh A or Start
 * press once the score is placed. Initialize must run before Update and Draw so the textures and
 * pad states are set.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using System.IO;

namespace BobbinsQuest
{
    /// <summary>
    /// One row of the table, a name and a score, both public and changed in place when rows shift.
    /// </summary>
    public class HighScoreEntry
    {
        public string name;
        public int score;

        public HighScoreEntry(string playerName, int playerScore)
        {
            this.name = playerName;
            this.score = playerScore;
        }
    }


    class HighScores
    {
        Texture2D bgTex;
        Texture2D armyTex;
        Texture2D highScorePlateTex;

        /// <summary>
        /// Running total of the time values passed to Update; LastTime and FlashTime hold that
        /// total at the last animation step and at the last flash toggle.
        /// </summary>
        int CurrentTime;
        int LastTime;
        int FlashTime;
        /// <summary>
        /// Frame counter for the army sprite; Draw uses anim % 8 to pick one of eight 64-pixel
        /// frames.
        /// </summary>
        int anim;
        bool Flash;

        /// <summary>
        /// Becomes true when the player presses A or Start after the score is placed; this class
        /// never clears it.
        /// </summary>
        public bool gameOver;
        bool showDeviceChooseOnce;
        /// <summary>
        /// Set by GetDevice whenever the selector returns, even if no device was picked, so Update
        /// can tell a pending selector from a declined one.
        /// </summary>
        bool deviceChosen;
        /// <summary>
        /// Row of the player's score in highScoreList; it is -1 when AdjustHighScore found no
        /// place, and then Draw highlights no row.
        /// </summary>
        int playerScoreIndex;
        bool InTextEntering;
        /// <summary>
        /// Once true, the score is not inserted again, Draw highlights playerScoreIndex and
        /// HandleInput accepts the continue press.
        /// </summary>
        bool scoreEntered;
        string playerName;

        HighScoreEntry[] highScoreList;
        KeyboardState CurrentState;
        KeyboardState LastState;
        GamePadState curGPstate;
        GamePadState lastGPstate;
        StorageContainer fileContainer;
        StorageDevice storageDevice;
        TextInput scoreInput;
        /// <summary>
        /// True after the table is loaded or replaced by placeholders; the insert-and-save step
        /// waits for it.
        /// </summary>
        bool dataloaded;

        public HighScores()
        {
            scoreEntered = false;
            anim = 0;
            CurrentTime = 0;
            LastTime = 0;
            gameOver = false;
            // Ten blank entries with score 0, so Draw and the comparisons never meet a null and
            // any positive score beats them.
            highScoreList = new HighScoreEntry[10];

            for (int i = 0; i < highScoreList.Length; i++)
                highScoreList[i] = new HighScoreEntry(" ", 0);

            showDeviceChooseOnce = false;
            playerScoreIndex = 0;
            Flash = false;
            FlashTime = 0;
            InTextEntering = false;
            dataloaded = false;
        }

        public void Initialize(Texture2D bg, Texture2D army, Texture2D hsplate)
        {
            bgTex = bg;
            armyTex = army;

            highScorePlateTex = hsplate;

            // Both pad states start equal, so a button already held when the screen opens does not
            // count as a new press.
            lastGPstate = GamePad.GetState(Game1.playerIndex);
            curGPstate = GamePad.GetState(Game1.playerIndex);
        }

        public void Update(int time)
        {
            CurrentTime += time;

            // anim advances at most once per call, when more than 47 time units have passed since
            // the last step, so even a large time value moves it by only one frame.
            if ((CurrentTime - LastTime) > 47)
            {
                anim++;
                LastTime = CurrentTime;
            }

            // Flash flips each time more than 255 units pass, which drives the colour swap of the
            // highlighted row.
            if ((CurrentTime - FlashTime) > 255)
            {
                if (Flash)
                    Flash = false;
                else
                    Flash = true;

                FlashTime = CurrentTime;
            }

            // If we havent let the user select a device already
            if (!showDeviceChooseOnce)
            {
                // save off our object
                object state = new object();

                // async the select and show the window
                Guide.BeginShowStorageDeviceSelector(GetDevice, state);

                // store that we showed the window
                showDeviceChooseOnce = true;
            }

            // User Does not want to sign/use a device
            if ((storageDevice == null) && (deviceChosen))
            {
                // With no device nothing is loaded or saved; setting scoreEntered here also keeps
                // the save block below from running.
                dataloaded = true; // data is loaded, aka. did nothing
                scoreEntered = true;

                // Generate placeholder scores for the whole table
                for (int i = 0; i < highScoreList.Length; i++)
                    highScoreList[i] = new HighScoreEntry("Bobbin", 100000 - (i * 10000));

                try
                {
                    // Any exception from the gamer lookup falls back to Guest.
                    playerName = Gamer.SignedInGamers[Game1.playerIndex].Gamertag;
                }
                catch
                {
                    playerName = "Guest";
                }

                // This branch runs on every Update while no device is chosen, but the placeholders
                // are rebuilt first, so each pass gives the same table. Example: placeholders run
                // 100000, 90000 down to 10000, and a score of 85000 lands at index 2.
                playerScoreIndex = AdjustHighScore(Level.CurrentScore, playerName);
            }



            // Load scores if there is a device.
            if ((storageDevice != null) && (dataloaded == false))
            {
                // Loading must come before the insert below, so the score is placed into the
                // stored table rather than the blank one.
                LoadHighScore();
                dataloaded = true;
            }

            // No score has been saved for this session.
            if ((scoreEntered == false) && (dataloaded))
            {
                // The signed-in list is read only when it is non-empty; otherwise, or if the
                // lookup throws, the name is Guest.
                if (Gamer.SignedInGamers.Count > 0)
                {
                    // set the name of the player
                    try
                    {
                        playerName = Gamer.SignedInGamers[Game1.playerIndex].Gamertag;
                    }
                    catch
                    {
                        playerName = "Guest";
                    }
                }
                else
                {
                    playerName = "Guest";
                }

                // Insert comes before save, so the file holds the table with the player's score
                // already in it.
                playerScoreIndex = AdjustHighScore(Level.CurrentScore, playerName);
                SaveHighscore();

                // dont let the player enter again!
                scoreEntered = true;
            }

            HandleInput();
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            // Draw background
            spriteBatch.Draw(bgTex, new Rectangle(0, 0, 800, 600), Color.White);
            // Each string is drawn twice: first in black 3 pixels down and right as a shadow, then
            // in its visible colour on top.
            spriteBatch.DrawString(bigFont, "High Scores", new Vector2(103, 83), Color.Black);
            spriteBatch.DrawString(bigFont, "High Scores", new Vector2(100, 80), Color.White);

            for (int i = 0; i < highScoreList.Length; i++)
            {
                // A row is drawn in white unless it is the player's row and the score has been
                // placed. Rows are 35 pixels apart from y=150, so the tenth sits at y=465.
                if ((i != playerScoreIndex) || (scoreEntered == false))
                {
                    spriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(103, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(100, 150 + (i * 35)), Color.White);

                    spriteBatch.DrawString(font, highScoreList[i].name, new Vector2(153, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, highScoreList[i].name, new Vector2(150, 150 + (i * 35)), Color.White);

                    spriteBatch.DrawString(font, highScoreList[i].score.ToString(), new Vector2(403, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, highScoreList[i].score.ToString(), new Vector2(400, 150 + (i * 35)), Color.White);
                }
                else
                {
                    // The player's row alternates between GreenYellow and Orange as Flash toggles
                    // in Update.
                    Color c = Color.GreenYellow;

                    if (Flash == false)
                        c = Color.Orange;

                    spriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(103, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(100, 150 + (i * 35)), c);

                    spriteBatch.DrawString(font, highScoreList[i].name, new Vector2(153, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, highScoreList[i].name, new Vector2(150, 150 + (i * 35)), c);

                    spriteBatch.DrawString(font, highScoreList[i].score.ToString(), new Vector2(403, 153 + (i * 35)), Color.Black);
                    spriteBatch.DrawString(font, highScoreList[i].score.ToString(), new Vector2(400, 150 + (i * 35)), c);

                    // The source frame starts at x = (anim % 8) * 64 on the strip's top row, so
                    // anim 11 gives x=192; origin (32,32) centres the 64x64 sprite on (60, row y),
                    // left of the rank number.
                    spriteBatch.Draw(armyTex, new Rectangle(60, 150 + (i * 35), 64, 64), new Rectangle((anim % 8) * 64, 0, 64, 64), Color.White, 0.0f, new Vector2(32, 32), SpriteEffects.None, 0.9f);

                }
            }

            spriteBatch.DrawString(font, "Press A to continue. ", new Vector2(303, 553), Color.Black);
            spriteBatch.DrawString(font, "Press A to continue. ", new Vector2(300, 550), Color.White);

            if (InTextEntering == true)
            {
                scoreInput.Draw(spriteBatch, font);
            }
        }

        public void HandleInput()
        {
            // States are read first and saved as the last states at the end, so IsKeyHit and
            // IsButtonHit report a press only on the call where it begins.
            CurrentState = Keyboard.GetState();
            curGPstate = GamePad.GetState(Game1.playerIndex);

            if (scoreEntered)
            {
                // Keyboard A, pad A or Start ends the screen, but only after the score is placed.
                if (IsKeyHit(Keys.A) || (IsButtonHit(Buttons.A)) || (IsButtonHit(Buttons.Start)))
                {
                    this.gameOver = true;
                }
            }

            LastState = CurrentState;
            lastGPstate = curGPstate;
        }

        /// <summary>
        /// Callback for the guide's keyboard input: it takes the typed name (Anonymous if none came
        /// back), inserts Level.CurrentScore at the first row it equals or beats, and writes the
        /// table through StoreHighScores.
        /// </summary>
        private void GetText(IAsyncResult result)
        {
            string txt = Guide.EndShowKeyboardInput(result);

            scoreEntered = true;


            if (txt == null)
                playerName = "Anonymous";
            else
                playerName = txt;

            // Adjust our High scores
            for (int i = 0; i < highScoreList.Length; i++)
            {
                if (Level.CurrentScore >= highScoreList[i].score)
                {


                    // Every row below i moves down one, copying from the bottom up so nothing is
                    // overwritten before it moves, and the old last row is lost. Example: with
                    // scores 500, 400, 300, a new 400 goes to index 1 and the old 400 drops to
                    // index 2.
                    for (int j = highScoreList.Length - 1; j > i; j--)
                    {
                        highScoreList[j].name = highScoreList[j - 1].name;
                        highScoreList[j].score = highScoreList[j - 1].score;
                    }

                    highScoreList[i].name = playerName;
                    highScoreList[i].score = Level.CurrentScore;

                    playerScoreIndex = i;
                    break;
                }
            }

            StoreHighScores();
        }

        /// <summary>
        /// Selector callback: storageDevice is null when the player picked nothing, and
        /// deviceChosen records that the selector answered either way.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            // when the user has clicked elsewhere and selected a device,
            // save off the device
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            deviceChosen = true;
        }

        /// <summary>
        /// True only when the key is down now and was up in the previous HandleInput pass; while
        /// the key stays held it returns false.
        /// </summary>
        public bool IsKeyHit(Keys key)
        {
            if (CurrentState.IsKeyDown(key) && LastState.IsKeyUp(key))
            {
                return true;
            }
            return (false);
        }

        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {
                return true;
            }
            return (false);
        }

        /// <summary>
        /// Writes one "name,score" line per row to BobbinSaves.sav in fileContainer's folder,
        /// replacing earlier contents; it uses fileContainer, not the container SaveHighscore
        /// opens.
        /// </summary>
        public void StoreHighScores()
        {
            string filename = System.IO.Path.Combine(this.fileContainer.Path, "BobbinSaves.sav");

            FileInfo scores = new FileInfo(filename);
            // Clears attributes such as read-only before the file is rewritten.
            scores.Attributes = FileAttributes.Normal;
            StreamWriter writer = scores.CreateText();

            for (int i = 0; i < highScoreList.Length; i++)
            {
                writer.WriteLine(highScoreList[i].name + "," + highScoreList[i].score.ToString());
            }
            writer.Close();
        }

        /// <summary>
        /// Writes the table to highscores.txt in the BobbinsQuest container as one "name,score"
        /// line per row, the format LoadHighScore reads back; without a device it does nothing.
        /// </summary>
        private void SaveHighscore()
        {
            if (storageDevice != null)
            {
                //Open a storage container 

                StorageContainer container = storageDevice.OpenContainer("BobbinsQuest");

                //Combine the path and file name 

                string filename = System.IO.Path.Combine(container.Path, "highscores.txt");

                //Open the file, creating it if necessary 

                StreamWriter writer = new StreamWriter(filename);

                //write my high score object to the file 

                for (int i = 0; i < highScoreList.Length; i++)
                {
                    writer.WriteLine(highScoreList[i].name + "," + highScoreList[i].score.ToString());
                }

                //Close the file 

                writer.Flush();
                writer.Close();

                //Dispose the container, to commit the change 

                container.Dispose();

            }
        }

        /// <summary>
        /// Reads ten "name,score" lines from highscores.txt into the existing entries; if the file
        /// is absent it writes the current table instead, which on first use is ten blank entries
        /// scored 0.
        /// </summary>
        private void LoadHighScore()
        {
            if (storageDevice != null)
            {

                // Open a storage container 
                StorageContainer container = storageDevice.OpenContainer("BobbinsQuest");
                // Get the path of the save game 
                string filename = Path.Combine(container.Path, "highscores.txt");

                if (File.Exists(filename))
                {
                    // Open the file 
                    StreamReader reader = new StreamReader(filename);

                    for (int i = 0; i < highScoreList.Length; i++)
                    {
                        // Each line splits at commas into the name and the score; the score part
                        // goes through Convert.ToInt32, so it must be digits.
                        string[] elements = reader.ReadLine().Split(',');
                        highScoreList[i].score = Convert.ToInt32(elements[1]);
                        highScoreList[i].name = elements[0];
                    }

                    reader.Close();
                }
                else  // Create file with default settings! 
                {
                    StreamWriter writer = new StreamWriter(filename);

                    //write my high score object to the file 

                    for (int i = 0; i < highScoreList.Length; i++)
                    {
                        writer.WriteLine(highScoreList[i].name + "," + highScoreList[i].score.ToString());
                    }

                    //Close the file 

                    writer.Flush();
                    writer.Close();
                }

                //Dispose the container, to commit the change 
                container.Dispose();
            }
        }

        /// <summary>
        /// Inserts the score by carrying it down the list: at each row the carried entry is swapped
        /// in if it is strictly greater, and the displaced row becomes the carried one, so lower
        /// rows shift down and the last drops off. It returns the first row changed, or -1.
        /// Example: with placeholders 100000 to 10000, a score of 85000 swaps in at index 2 and
        /// carries 80000 onward until 10000 falls off, returning 2. A score equal to a row lands
        /// below it.
        /// </summary>
        private int AdjustHighScore(int score, string name)
        {
            string playerName = name;
            int playerScore = score;
            bool scoreFound = false;
            int insertLocation = -1;

            for (int i = 0; i < highScoreList.Length; i++)
            {
                if (playerScore > highScoreList[i].score)
                {
                    int move = highScoreList[i].score;
                    string tmp = highScoreList[i].name;

                    highScoreList[i].score = playerScore;
                    highScoreList[i].name = playerName;
                    playerScore = move;
                    playerName = tmp;

                    if (scoreFound == false)
                    {
                        scoreFound = true;
                        // Only the first swap holds the player's entry; later swaps move the
                        // displaced entries.
                        insertLocation = i;
                    }
                }
            }

            return (insertLocation);
        }
    }
}

/*
 * Runs an on-screen name entry box driven by the keyboard and the game pad. Each Update reads the
 * keyboard, appends characters for newly pressed keys through the KeyConvert table, removes one
 * character on Backspace and ends entry on Enter or pad A. Draw shows the box while entry is open
 * and a greeting once it ends. Callers poll Finished and read the result with GetText.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace BobbinsQuest
{
    class TextInput
    {
        private Texture2D boxTexture;
        private string title;
        private string message;
        private Point pos;
        private Point textBoxPos;
        private bool InputDone;


        // Key mapping... D'oh... Thanks Microsoft.
        public string[,] KeyConvert = new string[,] {

            {"D1","1"},
            {"D2","2"},
            {"D3","3"},
            {"D4","4"},
            {"D5","5"},
            {"D6","6"},
            {"D7","7"},
            {"D8","8"},
            {"D9","9"},
            {"D0","0"},
            {"NumPad1","1"},
            {"NumPad2","2"},
            {"NumPad3","3"},
            {"NumPad4","4"},
            {"NumPad5","5"},
            {"NumPad6","6"},
            {"NumPad7","7"},
            {"NumPad8","8"},
            {"NumPad9","9"},
            {"NumPad0","0"},
            {"Space"," "},
            {"A","a"},
            {"B","b"},
            {"C","c"},
            {"D","d"},
            {"E","e"},
            {"F","f"},
            {"G","g"},
            {"H","h"},
            {"I","i"},
            {"J","j"},
            {"K","k"},
            {"L","l"},
            {"M","m"},
            {"N","n"},
            {"O","o"},
            {"P","p"},
            {"Q","q"},
            {"R","r"},
            {"S","s"},
            {"T","t"},
            {"U","u"},
            {"V","v"},
            {"W","w"},
            {"X","x"},
            {"Y","y"},
            {"Z","z"}

        };


        private Keys[] keymap; // gets the pressed keys
        private string name; // converts this to a string
        private int maxLength; // max allowed lenth of name.
        private KeyboardState ks; // keyboard state
        private KeyboardState last_ks; // last keyboard state
        private GamePadState curGPstate;
        private GamePadState lastGPstate;

        /// <summary>
        /// The name starts as bobbin, so eight more characters fit under the limit of 14. Both pad
        /// states start equal, so a held A does not end entry at once.
        /// </summary>
        public TextInput(string boxTitle, string boxMessage, Texture2D boxArt, int x, int y)
        {
            name = "bobbin";
            maxLength = 14;
            pos = new Point(x, y);
            title = boxTitle;
            message = boxMessage;
            boxTexture = boxArt;
            textBoxPos = new Point(pos.X + 50, pos.Y + 130);
            InputDone = false;
            lastGPstate = GamePad.GetState(Game1.playerIndex);
            curGPstate = GamePad.GetState(Game1.playerIndex);
        }

        public void Update(int time)
        {
            if (!InputDone)
            {
                ks = Keyboard.GetState(); // initializes the keyboard
                curGPstate = GamePad.GetState(Game1.playerIndex);

                // Backspace runs before typing, so pressing it together with a letter removes the
                // old last character and then adds the letter.
                if (ks.IsKeyDown(Keys.Back) && last_ks.IsKeyUp(Keys.Back) && name.Length > 0)
                {
                    name = name.Substring(0, name.Length - 1);
                }

                // Entry can end on the same frame that keys are typed; those keys are still
                // appended below.
                if ((ks.IsKeyDown(Keys.Enter) && last_ks.IsKeyUp(Keys.Enter)) || IsButtonHit(Buttons.A))
                {
                    InputDone = true;
                }

                if (name.Length < maxLength)
                {
                    keymap = ks.GetPressedKeys(); // get all keys currently pressed

                    foreach (Keys key in keymap)
                    {
                        // Linear search of the table: the first matching row is used, and then the
                        // search stops for that key.
                        for (int i = 0; i < 47; i++)
                        {
                            // The length check repeats here, so several new keys in one frame
                            // cannot pass 14; at 13 characters only the first is added. A key held
                            // since the previous frame is skipped, but before the first Update
                            // last_ks has no keys down, so keys already held then do count.
                            if (key.ToString() == KeyConvert[i, 0] && last_ks.IsKeyUp(key) && name.Length < maxLength)
                            {
                                name += (KeyConvert[i, 1]);
                                break;
                            }
                        }
                    }
                }

                // Saved only while entry is open; after InputDone, Update reads nothing.
                last_ks = ks;

                lastGPstate = curGPstate; // store last GP state
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            if (!InputDone)
            {
                // Draw shading texture
                spriteBatch.Draw(Game1.shadingTexture, new Rectangle(0, 0, 800, 600), Color.White);
                // The box is 270x200 at pos; the name sits at textBoxPos, 50 right and 130 down
                // from it, with a 2-pixel shadow.
                spriteBatch.Draw(boxTexture, new Rectangle(pos.X, pos.Y, 270, 200), Color.White); // draw our text entry bg
                spriteBatch.DrawString(font, title, new Vector2(pos.X + 20, pos.Y + 20), Color.Black);
                spriteBatch.DrawString(font, message, new Vector2(pos.X + 20, pos.Y + 60), Color.Black);
                spriteBatch.DrawString(font, name, new Vector2(textBoxPos.X + 7, textBoxPos.Y + 7), Color.Black);
                spriteBatch.DrawString(font, name, new Vector2(textBoxPos.X + 5, textBoxPos.Y + 5), Color.YellowGreen);
            }
            else
            {
                // After entry ends, the box is replaced by the greeting near the centre of the
                // screen.
                spriteBatch.DrawString(font, "Yay for " + name, new Vector2(352, 252), Color.Black);
                spriteBatch.DrawString(font, "Yay for " + name, new Vector2(350, 250), Color.Red);
            }
        }

        public bool Finished()
        {
            if (InputDone)
                return true;

            return false;
        }

        public string GetText()
        {
            return name;
        }

        public bool IsButtonHit(Buttons button)
        {
            if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
            {
                return true;
            }
            return (false);
        }
    }
}

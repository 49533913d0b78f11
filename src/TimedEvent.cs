/*
 * Counts down a fixed number of seconds after a two-second intro caption, drawing the caption
 * first and then the remaining whole seconds. Update accumulates elapsed milliseconds, and the
 * count freezes while Game1.EndEventFail is set. The intro and the countdown share this one clock,
 * so the intro's two seconds come out of the total. Callers poll IsEventComplete and GetTimeLeft.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BobbinsQuest
{
    class TimedEvent
    {
        int totalSeconds;
        int CurrentTime;

        int LastTime;
        bool TimeIsUp;
        bool EventStarted;
        int InitTime;

        string InitText;
        string InitSubText;

        public TimedEvent(int timeSeconds, string text, string subtext)
        {
            totalSeconds = timeSeconds;
            InitSubText = subtext;
            InitText = text;
            
            CurrentTime = 0;
            LastTime = 0;
            TimeIsUp = false;
            EventStarted = false;
            InitTime = 0;
        }

        /// <summary>
        /// Allows the object to run logic such as updating the world.
        /// </summary>
        /// <param name="time">The time passed since the last call to Update.</param>
        public void Update(int time)
        {
            if(!Game1.EndEventFail)
            {
                CurrentTime += time;
            }

            if (!EventStarted)
            {
                // InitTime stays 0, so the intro ends once more than 2000 ms have accumulated.
                if (CurrentTime - InitTime > 2000)
                {
                    EventStarted = true;
                }
            }
            else
            {
                // Whole seconds are truncated: with 30 seconds set, time is up at 30000 ms.
                if(CurrentTime/1000 >= totalSeconds)
                {
                    TimeIsUp = true;
                }

                LastTime = CurrentTime / 1000;
            }
        }

        /// <summary>
        /// Allows the object to render itself.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch used to draw textures.</param>
        public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
        {
            if (!EventStarted)
            {
                spriteBatch.DrawString(bigFont, InitText, new Vector2(273, 103), Color.Black);
                spriteBatch.DrawString(bigFont, InitText, new Vector2(270, 100), Color.GreenYellow);

                if(InitSubText != null)
                {
                    spriteBatch.DrawString(font, InitSubText, new Vector2(273, 173), Color.Black);
                    spriteBatch.DrawString(font, InitSubText, new Vector2(270, 170), Color.Red);
                }
            }
            else if (EventStarted && !TimeIsUp)
            {
                // At 2500 ms into a 30-second event this shows 28, since the intro counts against
                // the total.
                int time = totalSeconds - CurrentTime / 1000;

                spriteBatch.DrawString(bigFont, time.ToString(), new Vector2(373, 103), Color.Black);
                spriteBatch.DrawString(bigFont, time.ToString(), new Vector2(370, 100), Color.Red);
            }
        }

        public bool IsEventComplete()
        {
            return TimeIsUp;
        }

        public int GetTimeLeft()
        {
            // Keeps falling after time is up, because CurrentTime still grows: 31 s into a
            // 30-second event gives -1.
            int time = totalSeconds - CurrentTime / 1000;

            return time;
        }
    }
}

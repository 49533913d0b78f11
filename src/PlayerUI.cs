/*
 * Draws the in-game HUD: vertical health and experience bars with their plates, the hp/max text,
 * the score, the elapsed time and the seed count. Game code pushes values in through the Set
 * methods, Update turns hp and influence into bar lengths, and Render draws everything.
 * LoadContent must come first because Update and Render read BarTexture's size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BobbinsQuest
{
    class PlayerUI
    {
        int hp;
        int seeds;
        int maxHP;
        int XpBar; // how many sub segments
        int score;
        /// <summary>
        /// Right-hand anchor of the bars; with X at 800, the health bar sits at x=660 and the
        /// experience bar at x=740.
        /// </summary>
        Point UIloc;
        Vector2 scoreLoc;
        Vector2 scoreShadow;
        Vector2 timeLoc;
        Vector2 timeShadow;
        Vector2 seedLoc;
        Vector2 seedShadow;
        Texture2D BarTexture;
        Texture2D HealthPlate;
        Texture2D ExpPlate;

        float HPpercent;
        int barLength;
        int XpBarLen;


        public PlayerUI()
        {
            XpBar = 0;  // init the XBP bar to zero
            XpBarLen = 0; // length of the visible xp bar.
            UIloc = new Point(800, 30);
            scoreLoc = new Vector2(50, 50);
            scoreShadow.X = scoreLoc.X + 2;
            scoreShadow.Y = scoreLoc.Y + 2;
            timeLoc = new Vector2(230, 50);
            timeShadow.X = timeLoc.X + 2;
            timeShadow.Y = timeLoc.Y + 2;
            hp = 200;
            maxHP = 200;
            score = 0;
            HPpercent = 1.0f;
            seeds = 0;
            seedLoc = new Vector2(380, 50);
            seedShadow = new Vector2(380, 50);
            // Each shadow sits 2 pixels down and right of its text.
            seedShadow.X += 2;
            seedShadow.Y += 2;
            BarTexture = null;
            HealthPlate = null;
        }

        public void LoadContent(ContentManager Content, Texture2D barBG)
        {
            // store the texture
            BarTexture = barBG;
            HealthPlate = Content.Load<Texture2D>(@".\Textures\HealthPlate");
            ExpPlate = Content.Load<Texture2D>(@".\Textures\ExpPlate");

            // get the height
            barLength = BarTexture.Height;
        }

        public void SetScore(int points)
        {
            // save off the score
            score = points;
        }

        public void SetHP(int hitpoints)
        {
            hp = hitpoints;
        }

        public void SetMaxHP(int maxhp)
        {
            maxHP = maxhp;
        }

        public void SetInfluence(int newVal)
        {
            XpBar = newVal;
        }

        public void SetSeeds(int numSeeds)
        {
            seeds = numSeeds;
        }

        public void Update()
        {
            // Example: hp 150 of 200 gives 0.75, and with a 140-pixel-tall texture the bar is 105
            // pixels.
            HPpercent = (float)hp / (float)maxHP;

            // get the height for the HP bar.
            barLength = (int)(HPpercent * BarTexture.Height);

            XpBarLen = XpBar * 14; // because each bubble is 10 px high + 4 px gap = 14
            if (XpBarLen > 140) // Clamp at full bar height
                XpBarLen = 140;
        }

        /// <summary>
        /// Bars fill upward: each top edge moves down by the unused part of the bar, and the health
        /// bar is drawn 10 pixels shorter than barLength but never below 0 in height.
        /// </summary>
        public void Render(SpriteBatch spriteBatch, SpriteFont font)
        {
            // hp bar bg
            spriteBatch.Draw(BarTexture, new Rectangle(UIloc.X - 140, UIloc.Y, 10, 140), new Rectangle(0, 0, 10, 140), Color.Red);
            // hp bar
            spriteBatch.Draw(BarTexture, new Rectangle(UIloc.X - 140, UIloc.Y + (BarTexture.Height - barLength), 10, System.Math.Max(barLength - 10, 0)), new Rectangle(0, 0, 10, 140), Color.GreenYellow);

            // xp bar bg
            spriteBatch.Draw(BarTexture, new Rectangle(UIloc.X - 60, UIloc.Y, 10, 140), new Rectangle(0, 0, 10, 140), Color.White);
            // xp bar
            spriteBatch.Draw(BarTexture, new Rectangle(UIloc.X - 60, UIloc.Y + (BarTexture.Height - 10 - XpBarLen), 10, XpBarLen), new Rectangle(0, 0, 10, 140), Color.Orange);


            // The plates are drawn at their natural size beside the bars.
            spriteBatch.Draw(HealthPlate, new Rectangle(630, 0, HealthPlate.Width, HealthPlate.Height), new Rectangle(0, 0, HealthPlate.Width, HealthPlate.Height), Color.White);

            spriteBatch.Draw(ExpPlate, new Rectangle(710, 0, ExpPlate.Width, ExpPlate.Height), new Rectangle(0, 0, ExpPlate.Width, ExpPlate.Height), Color.White);

            // Current and maximum hp are shown as "hp/max", for example "150/200".
            spriteBatch.DrawString(font, hp.ToString() + "/" + maxHP.ToString(), new Vector2(623, 183), Color.Black);
            spriteBatch.DrawString(font, hp.ToString() + "/" + maxHP.ToString(), new Vector2(620, 180), Color.GreenYellow);

            // Drawing stuffs around here.
            spriteBatch.DrawString(font, "Score: " + score.ToString(), scoreShadow, Color.Black);
            spriteBatch.DrawString(font, "Score: " + score.ToString(), scoreLoc, Color.Yellow);

            // While playing, the time shown is the time since Level.startTime plus the banked
            // timeBucket; while paused only timeBucket shows. Example: startTime 1000,
            // totalRealTime 1600 and timeBucket 300 show 900.
            int fakeTime = 0;
            if (!Game1.GamePaused)
                fakeTime = Level.totalRealTime - Level.startTime + Level.timeBucket;
            else
                fakeTime = Level.timeBucket;

            spriteBatch.DrawString(font, "Time: " + fakeTime.ToString(), timeShadow, Color.Black);
            spriteBatch.DrawString(font, "Time: " + fakeTime.ToString(), timeLoc, Color.DarkOrange);

            spriteBatch.DrawString(font, "Seeds x " + seeds.ToString(), seedShadow, Color.Black);
            spriteBatch.DrawString(font, "Seeds x " + seeds.ToString(), seedLoc, Color.GreenYellow);
        }

    }
}

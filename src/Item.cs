/*
 * Represents one collectable or trigger placed in the level, built from an integer type code that
 * selects its size, sprite frame, tilt range and pickup radius. UpdateItem, called with elapsed
 * milliseconds, drives the wobble and animation counters, drops coconuts onto the ground and
 * checks the player: trigger types start the mini-game when the player passes their X, while food
 * is eaten after the player stays in eating mode near it for over 100 ms, healing and granting xp.
 * DrawItem converts the world location to screen coordinates relative to the player and stores
 * that screen spot, which the floating "+1xp" text later uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    public class Item
    {
        /// <summary>
        /// Values match the integer passed to the constructor by position, starting at 0 for
        /// orangeSlice.
        /// </summary>
        public enum Items
        {
            orangeSlice,
            bananaChip,
            orangeJuice,
            appleSauce,
            bananaSplit,
            modeChange,
            modeChange2,
            Coconut,
            MangoSlice,
            modeChange3
        }

        private Items type;
        private int itemSize;
        /// <summary>
        /// loc is the world position; relLoc is the screen position last worked out by DrawItem,
        /// which stays (810, 610) until the first draw.
        /// </summary>
        private Point loc;
        private Point relLoc;
        private float tiltAngle;
        private Texture2D tex;
        private int frame;
        private Vector2 spriteOrig;
        public bool isEaten;
        /// <summary>
        /// Millisecond clocks: currentTime accumulates UpdateItem's elapsed time, lastTime marks
        /// the last tilt step and startTime when the current eating attempt began.
        /// </summary>
        private double currentTime, lastTime, startTime;
        /// <summary>
        /// Set while an eating attempt is being timed, so startTime is recorded once per attempt.
        /// </summary>
        private bool timeLock;
        private int tiltDir;
        private SpriteEffects effect;
        private float layer;
        /// <summary>
        /// Tilt swings between plus and minus this many radians; 0 holds the item upright.
        /// </summary>
        private float rotLimit;
        /// <summary>
        /// animModeChange loops the 8-frame trigger animation; normalAnim drives the juice
        /// animation and stops on its last frame when maxAnim is non-zero.
        /// </summary>
        private int animModeChange;
        private double animModeTime;
        private int normalAnim;
        private double normalAnimTime;
        private int maxAnim;
        /// <summary>
        /// Distance in world pixels within which the player can eat the item.
        /// </summary>
        private float eatRadius;

        public Item(int Type, Texture2D Tex, int x, int y)
        {
            type = (Items)Type;
            loc.X = x;
            loc.Y = y;
            // Defaults first; the switch below overrides only what each type needs, so appleSauce,
            // which has no case, keeps them all, including frame 0 and rotLimit 0.
            relLoc = new Point(810, 610);
            isEaten = false;
            currentTime = 0.0f;
            lastTime = 0.0f;
            startTime = 0.0f;
            tiltDir = 1;
            spriteOrig = new Vector2(32, 32);
            effect = SpriteEffects.None;
            layer = 0.9f;
            timeLock = false;
            itemSize = 64;
            animModeChange = 0;
            animModeTime = 0.0f;
            normalAnim = 0;
            normalAnimTime = 0.0f;
            maxAnim = 0;
            eatRadius = 60;

            tex = Tex;
            switch (type)
            {
                case Items.orangeSlice:
                    {
                        frame = 0;
                        itemSize = 48;
                        rotLimit = 0.8f;
                        // The 128 by 128 source frame is scaled to itemSize, and (64, 64) is the
                        // centre of that source frame, so the item tilts about its middle.
                        spriteOrig = new Vector2(64, 64);
                        break;
                    }
                case Items.orangeJuice:
                    {
                        normalAnim = 0;
                        rotLimit = 0.0f;
                        itemSize = 256;
                        // The juice sheet uses square frames as wide as the texture is tall, with
                        // the origin at the centre of one frame.
                        spriteOrig = new Vector2(tex.Height / 2f, tex.Height / 2f);
                        // Eight frames played once: UpdateItem holds normalAnim at 7 so the last
                        // frame stays.
                        maxAnim = 8;
                        eatRadius = 120;
                        break;
                    }
                case Items.bananaChip:
                    {
                        frame = 1;
                        itemSize = 48;
                        spriteOrig = new Vector2(64, 64);
                        rotLimit = 3;
                        break;
                    }
                case Items.bananaSplit:
                    {
                        frame = 2;
                        itemSize = 200;
                        spriteOrig = new Vector2(64, 64);
                        rotLimit = 0;
                        break;
                    }
                case Items.modeChange:
                    {
                        // A radius this small is in practice never reached, so trigger items do
                        // not go through the eating path; they fire on the X crossing instead.
                        eatRadius = 0.001f;
                        break;
                    }
                case Items.modeChange2:
                    {
                        eatRadius = 0.001f;
                        break;
                    }
                case Items.Coconut:
                    {
                        frame = 4;
                        rotLimit = 0.5f;
                        itemSize = 80;
                        spriteOrig = new Vector2(64, 64);
                        break;

                    }
                case Items.MangoSlice:
                    {
                        frame = 3;
                        itemSize = 64;
                        rotLimit = 0.5f;
                        spriteOrig = new Vector2(64, 64);
                        break;
                    }
                case Items.modeChange3:
                    {
                        eatRadius = 0.001f;
                        break;
                    }

            }
        }
        public void UpdateItem(double time, Player player)
        {
            currentTime += time;
            // Tilt step: once more than 25 ms have accumulated, move 0.05 radians in the current
            // direction.
            if ((currentTime - lastTime) > 25)
            {
                tiltAngle += 0.05f * tiltDir;
                lastTime = currentTime;
            }
            if ((currentTime - animModeTime) > 47)
            {
                animModeChange++;
                animModeTime = currentTime;
            }
            if ((currentTime - normalAnimTime) > 47)
            {
                normalAnim++;
                normalAnimTime = currentTime;
                // With maxAnim 8, normalAnim counts 0 to 7 and then stays at 7; maxAnim 0 means no
                // clamp.
                if ((maxAnim != 0) && (normalAnim > (maxAnim - 1)))
                {
                    normalAnim = maxAnim - 1;
                }
            }
            // Direction flips only after the angle passes the limit, so it overshoots by up to one
            // step: with rotLimit 0.8 the angle turns back at about 0.85.
            if (tiltAngle > rotLimit)
            {
                tiltDir = -1;
            }
            if (tiltAngle < rotLimit * -1)
            {
                tiltDir = 1;
            }
            // Forces an upright item whatever the swing logic above did.
            if (rotLimit == 0)
            {
                tiltAngle = 0;
            }

            if (type == Items.Coconut)
            {
                // Coconuts fall 4 pixels per update until they reach the ground height for their
                // column, and snap to it if they end up past it.
                int ground = Level.FindGround(loc.X, loc.Y);
                if (loc.Y < ground)
                {
                    loc.Y += 4;
                }
                else if (loc.Y > ground)
                {
                    loc.Y = ground;
                }
            }

            Vector2 itemPos = new Vector2();
            Vector2 playerPos = new Vector2();

            itemPos.X = loc.X;
            itemPos.Y = loc.Y;
            playerPos.X = player.absPosition.X;
            playerPos.Y = player.absPosition.Y;
            float dist = Vector2.Distance(itemPos, playerPos);

            // The three trigger types fire as soon as the player's world X reaches the item's X,
            // whatever the vertical distance, and flag the item as eaten.
            if (type == Items.modeChange2)
            {
                if (player.absPosition.X >= loc.X)
                {
                    Game1.doMiniGame = true;
                    isEaten = true;
                }
            }
            if (type == Items.modeChange3)
            {
                if (player.absPosition.X >= loc.X)
                {
                    Game1.doMiniGame = true;
                    isEaten = true;
                }
            }
            if (type == Items.modeChange)
            {
                if (player.absPosition.X >= loc.X)
                {
                    Game1.doMiniGame = true;
                    isEaten = true;
                }
            }
            // The first update with the player eating in range records the start time; a later
            // such update more than 100 ms after it completes the meal. timeLock stays set until a
            // meal completes, so an earlier start time still counts after the player pauses or
            // steps away.
            if (Math.Abs(dist) < eatRadius)
            {
                if (player.isEating)
                {
                    if (!timeLock)
                    {
                        timeLock = true;
                        startTime = currentTime;
                    }
                    else
                    {
                        if ((currentTime - startTime) > 100)
                        {
                            isEaten = true;
                            // Heal falls with difficulty: 20 HP at difficulty 0, 10 at difficulty
                            // 2; then capped at MaxHp.
                            player.CurrentHp += 20 - ((int)Game1.gameDifficulty * 5);
                            if (player.CurrentHp > player.MaxHp)
                            {
                                player.CurrentHp = player.MaxHp;
                            }
                            switch (type)
                            {
                                case Items.orangeSlice:
                                    {
                                        player.xp++;
                                        Sound.Play(Sounds.EatOrange);
                                        FloatingText.QueueMessage(relLoc.X, relLoc.Y - 64, 1000, "+1xp", Color.Yellow);
                                        break;
                                    }
                                case Items.bananaChip:
                                    {
                                        player.xp++;
                                        Sound.Play(Sounds.EatBanana);
                                        FloatingText.QueueMessage(relLoc.X, relLoc.Y - 64, 1000, "+1xp", Color.Yellow);
                                        break;
                                    }
                                case Items.orangeJuice:
                                    {
                                        // Juice and banana split call player.FatKid instead of
                                        // giving xp.
                                        player.FatKid();
                                        break;
                                    }
                                case Items.appleSauce:
                                    {
                                        player.xp++;
                                        break;
                                    }
                                case Items.bananaSplit:
                                    {
                                        player.FatKid();
                                        break;
                                    }
                                case Items.Coconut:
                                    {
                                        // Eating a coconut also starts the mini-game.
                                        Game1.doMiniGame = true;
                                        player.xp++;
                                        FloatingText.QueueMessage(relLoc.X, relLoc.Y - 64, 1000, "+1xp", Color.Yellow);
                                        break;
                                    }
                                case Items.MangoSlice:
                                    {
                                        player.xp++;
                                        Sound.Play(Sounds.EatOrange);
                                        FloatingText.QueueMessage(relLoc.X, relLoc.Y - 64, 1000, "+1xp", Color.Yellow);
                                        // Mango heals 15 more on top of the base amount; the cap
                                        // below brings HP back to MaxHp if needed.
                                        player.CurrentHp += 15;
                                        break;
                                    }
                            }
                            // xp never ends a meal above 10.
                            if (player.xp > 10)
                            {
                                player.xp = 10;
                            }
                            if (player.CurrentHp > player.MaxHp)
                            {
                                player.CurrentHp = player.MaxHp;
                            }
                            // Re-arms the timer for the next attempt; the item itself stays
                            // flagged by isEaten.
                            timeLock = false;
                        }
                    }
                }
            }
        

        }

        public void DrawItem(SpriteBatch spriteBatch, Player player)
        {
            // Only items within 800 world pixels horizontally of the player are drawn, and relLoc
            // is refreshed only for them.
            if (Math.Abs(loc.X - player.absPosition.X) < 800)
            {
                // Screen X is the player's screen X plus the item's world offset from the player;
                // screen Y equals world Y apart from the per-type lifts below.
                relLoc.X = player.relPosition.X + (loc.X - player.absPosition.X);
                relLoc.Y = loc.Y;
                if (type == Items.bananaSplit)
                {
                    relLoc.Y = loc.Y - 100;
                }
                if (type == Items.modeChange)
                {
                    // Trigger sprite: 64 by 128 frames looping through 8, lifted by itemSize / 2 +
                    // 16, which is 48 pixels at the default size 64. The modeChange2 branch below
                    // draws nothing, so that trigger is invisible but still fires.
                    spriteBatch.Draw(tex, new Rectangle(relLoc.X, relLoc.Y - (itemSize / 2 +16), 64, 128), new Rectangle((animModeChange % 8) * 64, 0, 64, 128), Color.White, 0, spriteOrig, effect, layer);
                }
                else if (type == Items.modeChange2)
                {
                }
                else if (type == Items.modeChange3)
                {
                    spriteBatch.Draw(tex, new Rectangle(relLoc.X, relLoc.Y - (itemSize / 2 +16), 64, 128), new Rectangle((animModeChange % 8) * 64, 0, 64, 128), Color.White, 0, spriteOrig, effect, layer);
                }
                else if(type == Items.orangeJuice)
                {
                    // Juice is raised by a quarter of its 256 size, 64 pixels, and takes frames as
                    // wide as its texture is tall.
                    relLoc.Y = loc.Y - (itemSize / 4);
                    spriteBatch.Draw(tex, new Rectangle(relLoc.X, relLoc.Y , itemSize, itemSize), new Rectangle((normalAnim % 8) * tex.Height, 0, tex.Height, tex.Height), Color.White, 0, spriteOrig, effect, layer);
                }
                else
                {
                    if (type == Items.Coconut)
                    {
                        relLoc.Y = loc.Y - 32;
                    }
                    if (type == Items.MangoSlice)
                    {
                        relLoc.Y = loc.Y - 48;
                    }
                    if (type == Items.bananaChip)
                    {
                        // Banana chips get the 16-pixel lift only on levels 4 and 5.
                        if ((Level.levelNumber == 4) || (Level.levelNumber == 5))
                        {
                            relLoc.Y = loc.Y - 16;
                        }
                    }
                    // Other food takes one 128 by 128 column, chosen by frame, from a shared
                    // sheet, scaled to itemSize and rotated by the current tilt.
                    spriteBatch.Draw(tex, new Rectangle(relLoc.X, relLoc.Y, itemSize, itemSize), new Rectangle(frame * 128, 0, 128, 128), Color.White, tiltAngle, spriteOrig, effect, layer);
                }
            }
        }
    }
}

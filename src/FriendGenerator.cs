/*
 * Spawns batches of three kinds of walking fruit companions at the left edge of the level and
 * moves them along the ground until they leave it. Update advances a shared animation counter and
 * spin angle, adds a batch of five every few seconds, then steps each companion two pixels and
 * re-snaps it to the ground through Level.FindGround. Draw turns each world position into a screen
 * position relative to the player and picks a sprite sheet by type. Retreat turns the whole group
 * around: spawning stops, movement reverses to the left and the sprites are mirrored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    class FriendGenerator
    {
        /// <summary>
        /// One companion: a world position whose Y is kept on the ground line, and a type from 0 to
        /// 2 that picks its sprite in Draw.
        /// </summary>
        public class Friend
        {
            public Point pos;
            public int type;

            public Friend(int x, int y, int otype)
            {
                pos.X = x;
                // Y becomes the ground height found for this column from the given starting
                // height, so callers can pass a rough value such as 400.
                pos.Y = Level.FindGround(pos.X, y);
                type = otype;
            }
        }

        private Random randomNumber;
        private List<Friend> friends;
        private Texture2D appleTex, bananaTex, orangeTex;

        /// <summary>
        /// rot is the spin angle, used only when drawing type 1; anim is the frame counter for the
        /// animated sheets.
        /// </summary>
        private float rot;
        private int anim;
        private SpriteEffects flip;
        /// <summary>
        /// Set only by Retreat and never cleared here, so the retreat is one-way.
        /// </summary>
        private bool ReverseFlow;
        private int CurrentTime, LastTime;
        /// <summary>
        /// GenTime is when the last batch spawned; GenSeed is the wait before the next batch, in
        /// seconds.
        /// </summary>
        private int GenTime, GenSeed;

        public FriendGenerator(Texture2D apple, Texture2D banana, Texture2D orange)
        {
            friends = new List<Friend>();
            randomNumber = new Random();
            rot = 0.0f;
            anim = 0;
            flip = SpriteEffects.None;
            ReverseFlow = false;
            GenSeed = 1;
            GenTime = 0;

            appleTex = apple;
            orangeTex = orange;
            bananaTex = banana;
         }

        public void Update(int time)
        {
            CurrentTime += time;
            // Animation tick: once more than 47 ms have accumulated since the last tick, advance
            // the frame and turn the orange one step, forward or back depending on direction.
            if ((CurrentTime - LastTime) > 47)
            {
                anim++;
                if (!ReverseFlow)
                {
                    rot += 0.25f;
                }
                else
                {
                    rot -= 0.25f;
                }
                LastTime = CurrentTime;
            }

            if (!ReverseFlow)
            {
                // With GenSeed 1 at start, the first batch appears once more than 1000 ms have
                // passed; after that the wait is re-rolled each batch.
                if ((CurrentTime - GenTime) > (GenSeed* 1000))
                {
                    // Five companions in a row at x 0, 16, 32, 48 and 64; Next(0, 3) yields 0, 1
                    // or 2, a random type for each.
                    friends.Add(new Friend(0, 400, randomNumber.Next(0, 3)));
                    friends.Add(new Friend(16, 400, randomNumber.Next(0, 3)));
                    friends.Add(new Friend(32, 400, randomNumber.Next(0, 3)));
                    friends.Add(new Friend(48, 400, randomNumber.Next(0, 3)));
                    friends.Add(new Friend(64, 400, randomNumber.Next(0, 3)));
                    // Next's upper bound is exclusive, so the next wait is 2, 3, 4 or 5 seconds.
                    GenSeed = randomNumber.Next(2, 6);
                    GenTime = CurrentTime;
                }
                // All three types move the same way: two pixels right per Update call, so speed
                // follows the update rate rather than elapsed time.
                for (int b = 0; b < friends.Count; b++)
                {
                    switch (friends[b].type)
                    {
                        case 0:
                            {
                                friends[b].pos.X += 2; 
                                if (friends[b].pos.X >= Level.TotalLevelWidth)
                                {
                                    // RemoveAt shifts later companions down one index; b-- makes
                                    // the loop revisit this index so the next one is not skipped.
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                        case 1:
                            {
                                friends[b].pos.X += 2;
                                if (friends[b].pos.X >= Level.TotalLevelWidth)
                                {
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                        case 2:
                            {
                                friends[b].pos.X += 2;
                                if (friends[b].pos.X >= Level.TotalLevelWidth)
                                {
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                    }
                }
            }
            else
            {
                // Mirror of the loop above for the retreat: two pixels left per call, removed once
                // X reaches 0 or less.
                for (int b = 0; b < friends.Count; b++)
                {
                    switch (friends[b].type)
                    {
                        case 0:
                            {
                                friends[b].pos.X -= 2;
                                if (friends[b].pos.X <= 0)
                                {
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                        case 1:
                            {
                                friends[b].pos.X -= 2;
                                if (friends[b].pos.X <= 0)
                                {
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                        case 2:
                            {
                                friends[b].pos.X -= 2;
                                if (friends[b].pos.X <= 0)
                                {
                                    friends.RemoveAt(b);
                                    b--;
                                }
                                else
                                {
                                    friends[b].pos.Y = Level.FindGround(friends[b].pos.X, friends[b].pos.Y);
                                }
                                break;
                            }
                    }
                }
            }


        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            Point relPos;
            for (int b = 0; b < friends.Count; b++)
            {
                // Screen X is the player's screen X plus the companion's world offset from the
                // player; Y is used unchanged.
                relPos.X = player.relPosition.X + (friends[b].pos.X - player.absPosition.X);
                relPos.Y = friends[b].pos.Y;
                switch (friends[b].type)
                {
                    case 0:
                        {
                            // Apple: 64 by 64 frames from the second row, cycling through 8;
                            // origin (32, 64) is the bottom centre, so the position marks its
                            // feet.
                            spriteBatch.Draw(appleTex, new Rectangle(relPos.X, relPos.Y, 64, 64), new Rectangle((anim % 8) * 64, 64, 64, 64), Color.White, 0, new Vector2(32, 64), flip, 0.9f);
                            break;
                        }
                    case 1:
                        {
                            // Orange: one fixed frame spun by rot about its centre (32, 32), drawn
                            // 30 pixels higher so it sits on the ground line.
                            spriteBatch.Draw(orangeTex, new Rectangle(relPos.X, relPos.Y - 30, 64, 64), new Rectangle(0, 0, 64, 64), Color.White, rot, new Vector2(32, 32),flip, 0.9f);
                            break;
                        }
                    case 2:
                        {
                            // Banana: 128 by 128 frames cycling through 8 across the first row,
                            // origin at the bottom centre.
                            spriteBatch.Draw(bananaTex, new Rectangle(relPos.X, relPos.Y, 128, 128), new Rectangle((anim % 8) * 128, 0, 128, 128), Color.White, 0, new Vector2(64, 128), flip, 0.9f);
                            break;
                        }
                }
                
            }
            
        }

        /// <summary>
        /// Affects companions already alive as well as stopping new batches.
        /// </summary>
        public void Retreat()
        {
            ReverseFlow = true;
            flip = SpriteEffects.FlipHorizontally;
        }
    }
}

/*
 * Runs a rain of falling seeds. Every 3000 time units, while the player is left of X 16200, one
 * seed starts just above the top of each level segment except the first, at a random X inside it.
 * A seed moves 3 left and 6 down per Update until it reaches the ground or the player's hit box.
 * It then explodes, emits widening rows of dust on animation ticks, and is removed 300 time units
 * later, or sooner if it leaves the level. Draw converts world X to screen X around the player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    class SeedRain
    {
        List<MelonSeed> seedList;
        int CurrentTime = 0;
        int LastTime = 0;
        int seedTime = 0;
        Texture2D seedTex;

        int anim = 0;

        System.Random randomNumber;


        /// <summary>
        /// Fixed rotation in radians applied to every seed sprite.
        /// </summary>
        float seedRot = 2.1561944f;


        public SeedRain()
        {
            randomNumber = new System.Random();
            seedList = new List<MelonSeed>();
        }

        public void Initialize(Texture2D seed)
        {
            seedTex = seed;
        }

        public void Update(int time, Player player)
        {
            CurrentTime += time;

            // Later in this Update, CurrentTime equals LastTime only when this tick fired, which
            // paces the trail and explosion dust at the animation rate.
            if (CurrentTime - LastTime > 47)
            {
                anim++;
                LastTime = CurrentTime;


            }

            for (int i = 0; i < seedList.Count; i++)
            {
                if (seedList[i].pos.X < 0 || seedList[i].pos.Y > Level.SegmentHeight || seedList[i].pos.X > Level.TotalLevelWidth)
                {
                    seedList.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < seedList.Count; i++)
            {
                if (!seedList[i].isExploding)
                {
                    int landProx = Level.FindGround(seedList[i].pos.X, seedList[i].pos.Y);

                    // The 16-unit window around the ground is wider than the 6-unit fall step.
                    if (Math.Abs(seedList[i].pos.Y - landProx) < 8)
                    {
                        seedList[i].isExploding = true;
                        seedList[i].explodeTime = CurrentTime;

                        // Sound and effect play only when the landing is within 450 of the player.
                        if(Math.Abs(player.absPosition.X - seedList[i].pos.X) < 450)
                        {
                            Sound.Play(Sounds.Boom);
                            FruitEffects.QueueEffect((int)Level.EffectType.BossAttack, seedList[i].pos.X, seedList[i].pos.Y -32 , 250);
                        }


                    }
                    else if (SeedInHitBox(seedList[i].pos, player.absPosition, player.hitBoxSize))
                    {
                        // Damage grows with difficulty: 10 plus 5 per level, so a difficulty value
                        // of 2 costs 20 HP.
                        player.CurrentHp -= 10 + 5 * (int)Game1.gameDifficulty;
                        player.DamagePlayer();
                        seedList[i].isExploding = true;
                        seedList[i].explodeTime = CurrentTime;
                        Sound.Play(Sounds.Boom);
                        FruitEffects.QueueEffect((int)Level.EffectType.BossAttack, seedList[i].pos.X, seedList[i].pos.Y - 32, 200);
                    }
                    else
                    {
                        seedList[i].pos.X -= 3;
                        seedList[i].pos.Y += 6;
                        if (CurrentTime == LastTime)
                        {
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, seedList[i].pos.X + 12, seedList[i].pos.Y - 32, 250);
                        }
                    }
                }
                else //after it has exploded
                {

                    

                    if (CurrentTime == LastTime)
                    {
                        int sideOffset = 0;
                        // Dust k sits 5 times k squared right of the row start, because sideOffset
                        // grows by 5 each pass. Each tick adds one dust and moves the row up 15
                        // and its start 15 right. The first tick gives one dust 15 above the seed;
                        // the second gives two dusts 30 above, at +15 and +20.
                        for (int k = 0; k < seedList[i].yDusties; k++)
                        {
                           
                            FruitEffects.QueueEffect((int)Level.EffectType.Dust, seedList[i].pos.X - seedList[i].xOffset + (k * sideOffset), seedList[i].pos.Y - (seedList[i].yDusties * 15), 400);
                            sideOffset +=5;
                        }
                        seedList[i].yDusties++;
                        seedList[i].xOffset -= 15;
                    }


                    if (CurrentTime - seedList[i].explodeTime > 300)
                    {
                        seedList.RemoveAt(i);
                        i--;
                    }
                }
            }



            // Starting i at 1 means segment 0 never gets a seed; a spawn Y of -16 puts seeds just
            // above the top edge.
            if (player.absPosition.X < 16200 && (CurrentTime - seedTime > 3000))
            {

                for (int i = 1; i < Level.foreground.Length; i++)
                {
                    seedList.Add(new MelonSeed((i * Level.SegmentWidth) + randomNumber.Next(0, Level.SegmentWidth), - 16 ) );
                }
                seedTime = CurrentTime;
            }



        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            for (int i = 0; i < seedList.Count; i++)
            {
                if (Math.Abs(player.absPosition.X - seedList[i].pos.X) < 800)
                {
                    Point tempPos;
                    tempPos.X = player.relPosition.X + (seedList[i].pos.X - player.absPosition.X);
                    tempPos.Y = seedList[i].pos.Y;

                    // Frames are 16x16 cells in a strip of eight, drawn at 32x32 and rotated about
                    // the cell centre.
                    spriteBatch.Draw(seedTex,
                    new Rectangle(tempPos.X, tempPos.Y,
                                               32, 32),
                                               new Rectangle((anim % 8) * 16, 0, 16, 16),
                                               Color.White, seedRot, new Vector2(8, 8), SpriteEffects.None, 0.9f);


                }
            }

        }

        /// <summary>
        /// Strict box centred on the player's X, size wide and size tall above the feet. A player
        /// at (500,400) with size 64 catches X 469 to 531 and Y 337 to 399.
        /// </summary>
        public bool SeedInHitBox(Point seedPos, Point playerPos, int size)
        {
            //if the seed is between the players feet and head
            if (seedPos.X < playerPos.X + size / 2 &&
                seedPos.X > playerPos.X - size / 2 &&
                seedPos.Y < playerPos.Y &&
                seedPos.Y > playerPos.Y - size)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A class rather than a struct, so setting fields through seedList[i] changes the stored seed.
    /// </summary>
    class MelonSeed
    {
        public Point pos;
        public bool isExploding;
        public int explodeTime;
        public int yDusties;
        public int xOffset;

        public MelonSeed(int x, int y)
        {
            pos = new Point(x, y);
            isExploding = false;
            explodeTime = 0;
            // Starts at 1 so the first explosion tick emits one dust.
            yDusties = 1;
            xOffset = 0;
        }
    }
}

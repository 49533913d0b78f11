using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace BobbinsQuest
{
    /// <summary>
    /// A static registry of sprite sheet effects, a queue of timed instances drawn at world
    /// positions, and a screen shake counter.
    /// </summary>
    public static class FruitEffects
    {
        /// <summary>
        /// One registered effect sheet. Its frames are laid out in a single row, or in a single
        /// column when isVert is set.
        /// </summary>
        public struct EffectInfo
        {
            public int numOfFrames;
            public Texture2D texture;
            public int frameWidth;
            public int frameHeight;
            public Vector2 origin;
            public bool isVert;
            public bool stretch;
            public bool renderAnyway;
        }

        /// <summary>
        /// One queued instance. effect is an index into effectList, and startTime is measured in
        /// this class's own clock.
        /// </summary>
        public struct GameEffect
        {
            public int duration;
            public int startTime;
            public int x, y;
            public int effect;
            public Color tint;
        }

       static int anim;
       static int currentTime;
       static int lastTime;

       static float layer;
       static float rot;

       /// <summary>
       /// A public offset that cycles 0, 4, 8 on each update while a shake runs, and is 0
       /// otherwise.
       /// </summary>
       public static int frameShake = 0;
       static bool frameLock = false;
       static int shakeTime = 0;
       static int shakeDuration = 0;

       public static List<EffectInfo> effectList;
       public static List<GameEffect> gameEffectList;

       /// <summary>
       /// Initialize any member variable here
       /// </summary>
       public static void Initialize()
       {
           effectList = new List<EffectInfo>();
           gameEffectList = new List<GameEffect>();

           currentTime = 0;
           lastTime = 0;
           layer = .9f;
           rot = 0;
       }

       /// <summary>
       /// Add a new effect here
       /// </summary>
       /// <param name="tex">The texture of the effect spritesheet</param>
       /// <param name="numFrames">The number of frames in the effect (this is the number of animations)</param>
       /// <param name="vert">Set this to true if the effect should be drawn vertical</param>
       /// <param name="makeStretched">Set this to true if it should be stretched</param>
       /// <param name="renderAnyway">Should it be drawn anyway (even if off screen)</param>
       public static void AddEffect(Texture2D tex, int numFrames, bool vert, bool makeStretched, bool renderAnyway)
       {
           EffectInfo EF = new EffectInfo();

           EF.texture = tex;
           EF.numOfFrames = numFrames;

           // Frame size is the sheet size divided by numFrames: a 512 px wide sheet with 4 frames
           // gives 128 px frames. numFrames must be positive; 0 throws DivideByZeroException.
           if (!vert)
           {
               EF.frameWidth = EF.texture.Width / EF.numOfFrames;
               EF.frameHeight = EF.texture.Height;
           }
           else
           {
               EF.frameWidth = EF.texture.Width;
               EF.frameHeight = EF.texture.Height / EF.numOfFrames;
           }

           EF.stretch = makeStretched;
           EF.renderAnyway = renderAnyway;
           // This is the centre of one frame, so unstretched effects are centred on their queued
           // position and rotate about it.
           EF.origin = new Vector2(EF.frameWidth / 2f, EF.frameHeight / 2f);
           EF.isVert = vert;

           // An effect's number for QueueEffect is its index here, so effects must be added in a
           // fixed order.
           effectList.Add(EF);
       }

       /// <summary>
       /// Clear effect list, Don't call this unless you are actually doing a level reset
       /// </summary>
       public static void ClearEffectList()
       {
           //Clear the list
           for (int i = effectList.Count - 1; i >= 0; i--)
           {
               effectList.RemoveAt(i);
           }

           for (int i = gameEffectList.Count - 1; i >= 0; i--)
           {
               gameEffectList.RemoveAt(i);
           }

           // The shake state is reset too, so a shake started before the reset does not carry
           // over.
           shakeTime = 0;
           frameLock = false;
           frameShake = 0;
       }

       /// <summary>
       /// Queues up an effect to be drawn 
       /// </summary>
       /// <param name="effectNumber">The number of the effect (in the order it was added)</param>
       /// <param name="x">The X position of wherever it should be rendered</param>
       /// <param name="y">The Y position of wherever it should be rendered</param>
       /// <param name="duration">The duration of the effect</param>
       public static void QueueEffect(int effectNumber, int x, int y, int duration)
       {
           GameEffect gameEffect = new GameEffect();

           gameEffect.duration = duration;
           gameEffect.x = x;
           gameEffect.y = y;
           gameEffect.effect = effectNumber;
           // Uses the clock as of the last Update, not the moment of queueing.
           gameEffect.startTime = currentTime;
           gameEffect.tint = Color.White;

           gameEffectList.Add(gameEffect);
       }

       /// <summary>
       /// Queues up an effect to be drawn 
       /// </summary>
       /// <param name="effectNumber">The number of the effect (in the order it was added)</param>
       /// <param name="x">The X position of wherever it should be rendered</param>
       /// <param name="y">The Y position of wherever it should be rendered</param>
       /// <param name="duration">The duration of the effect</param>
       /// <param name="tintColor">The color tint if any</param>
       public static void QueueEffect(int effectNumber, int x, int y, int duration, Color tintColor)
       {
           GameEffect gameEffect = new GameEffect();

           gameEffect.duration = duration;
           gameEffect.x = x;
           gameEffect.y = y;
           gameEffect.effect = effectNumber;
           gameEffect.startTime = currentTime;
           gameEffect.tint = tintColor;

           gameEffectList.Add(gameEffect);
       }

       /// <summary>
       /// Clears the effect queue -- Only call this between levels or character deaths etc..
       /// </summary>
       public static void ClearEffectQueue()
       {
           for (int i = gameEffectList.Count - 1; i >= 0; i--)
           {
               gameEffectList.RemoveAt(i);
           }
       }

       /// <summary>
       /// Updates the game effect, called in the main loop.
       /// </summary>
       /// <param name="time">The time passed since the last call to Update.</param>
       public static void Update(int time)
       {
           currentTime += time;

           // Advances one shared frame counter roughly every 48 ms, so all effects step together.
           if (Math.Abs(currentTime - lastTime) > 47)
           {
               anim++;
               lastTime = currentTime;
           }

           //Remove effect if time is up
           for (int i = 0; i < gameEffectList.Count; i++)
           {
               // An effect expires once its elapsed time exceeds its duration, so a duration of 0
               // still lasts until the next Update that adds time.
               if (currentTime - gameEffectList[i].startTime > gameEffectList[i].duration)
               {
                   gameEffectList.RemoveAt(i);
                   // Revisits this index because RemoveAt shifts the following effect into it.
                   i--;
               }
           }

           // Ending the shake before the cycle below leaves the offset at 0 once the shake is
           // over.
           if (frameLock && currentTime - shakeTime > shakeDuration)
           {
               frameLock = false;
               shakeDuration = 0;
               frameShake = 0;
           }

           if (frameLock)
           {
               if (frameShake == 0)
               {
                   frameShake = 4;
               }
               else if (frameShake == 4)
               {
                   frameShake = 8;
               }
               else
               {
                   frameShake = 0;
               }
           }
       }

       /// <summary>
       /// Draws all any on-going effects, called in the main draw send player as param
       /// </summary>
       /// <param name="spriteBatch">The SpriteBatch used to draw textures.</param>
       public static void Draw(SpriteBatch spriteBatch, Player player)
       {
           int i;
           Point pos = new Point();

           //Draw any ongoing effects
           //Effects+Animation

           for (i = 0; i < gameEffectList.Count; i++)
           {
               // Skips effects more than 900 px from the player horizontally, unless renderAnyway
               // is set.
               if (Math.Abs(gameEffectList[i].x - player.absPosition.X) < 900 || effectList[gameEffectList[i].effect].renderAnyway)
               {
                   // Converts world x to screen x: the player's screen position plus the effect's
                   // world offset from the player. y is used unchanged.
                   pos.X = (player.relPosition.X + (gameEffectList[i].x - player.absPosition.X));
                   if (player.direction == 0)
                   {
                       pos.X = pos.X - 5;
                   }
                   if (player.direction == -1)
                   {
                       pos.X = pos.X - 10;
                   }

                   pos.Y = gameEffectList[i].y;

                   // renderAnyway effects take x and y as screen coordinates, ignoring the
                   // player's position.
                   if (effectList[gameEffectList[i].effect].renderAnyway)
                   {
                       pos.X = gameEffectList[i].x;
                       pos.Y = gameEffectList[i].y;
                   }

                   if (effectList[gameEffectList[i].effect].isVert)
                   {
                       
                       if (effectList[gameEffectList[i].effect].stretch)
                       {
                           // Stretched effects are drawn at ten times the frame size.
                           spriteBatch.Draw(effectList[gameEffectList[i].effect].texture, new Rectangle(pos.X, pos.Y,
                               10 * effectList[gameEffectList[i].effect].frameWidth, 10 * effectList[gameEffectList[i].effect].frameHeight),
                           new Rectangle(0, (anim % effectList[gameEffectList[i].effect].numOfFrames) * effectList[gameEffectList[i].effect].frameHeight,
                           effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           gameEffectList[i].tint, rot, effectList[gameEffectList[i].effect].origin, SpriteEffects.None, layer);
                       }
                       else
                       {
                           spriteBatch.Draw(effectList[gameEffectList[i].effect].texture, new Rectangle(pos.X, pos.Y,
                               effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           new Rectangle(0, (anim % effectList[gameEffectList[i].effect].numOfFrames) * effectList[gameEffectList[i].effect].frameHeight,
                           effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           gameEffectList[i].tint, rot, effectList[gameEffectList[i].effect].origin, SpriteEffects.None, layer);
                       }
                   }
                   else
                   {
                       if (effectList[gameEffectList[i].effect].stretch)
                       {
                           spriteBatch.Draw(effectList[gameEffectList[i].effect].texture, new Rectangle(pos.X, pos.Y,
                               10 * effectList[gameEffectList[i].effect].frameWidth, 10 * effectList[gameEffectList[i].effect].frameHeight),
                           new Rectangle((anim % effectList[gameEffectList[i].effect].numOfFrames) * effectList[gameEffectList[i].effect].frameWidth, 0,
                           effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           gameEffectList[i].tint, rot, effectList[gameEffectList[i].effect].origin, SpriteEffects.None, layer);
                       }
                       else
                       {
                           spriteBatch.Draw(effectList[gameEffectList[i].effect].texture, new Rectangle(pos.X, pos.Y,
                               effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           new Rectangle((anim % effectList[gameEffectList[i].effect].numOfFrames) * effectList[gameEffectList[i].effect].frameWidth, 0,
                           effectList[gameEffectList[i].effect].frameWidth, effectList[gameEffectList[i].effect].frameHeight),
                           gameEffectList[i].tint, rot, effectList[gameEffectList[i].effect].origin, SpriteEffects.None, layer);
                       }
                   }
               }
           }
       }

       public static void FrameShake(int duration)
       {
           // A new shake is ignored while one is running; it neither restarts nor extends the
           // current shake.
           if (!frameLock)
           {
               frameLock = true;
               shakeTime = currentTime;
               shakeDuration = duration;
           }
       }

    }
}

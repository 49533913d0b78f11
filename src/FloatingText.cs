/*
 * Keeps short-lived text popups. QueueMessage stamps each message with the running clock. Update
 * advances the clock, lifts every message one pixel and drops those past their duration. Draw
 * writes each message at its given position minus the lift, with no camera conversion. Initialize
 * must run first because it creates the list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    public static class FloatingText
    {
        struct FloatingMSG
        {
            public Point pos;
            public int floatingTextLevel;
            public string message;
            public int duration;
            public int startTime;
            public Color color;
        }

        static List<FloatingMSG> msgList;
        static int currentTime;

        public static void Initialize()
        {
            msgList = new List<FloatingMSG>();
        }
        public static void Update(int time)
        {
            currentTime += time;
            // FloatingMSG is a struct and the list indexer returns a copy, so the copy is changed
            // and written back.
            for (int i = 0; i < msgList.Count; i++)
            {
                FloatingMSG tempMSG = msgList[i];
                tempMSG.floatingTextLevel++;
                msgList[i] = tempMSG;
                // A message queued at 5000 with duration 1000 is removed on the first Update where
                // the clock passes 6000.
                if (currentTime - msgList[i].startTime > msgList[i].duration)
                {
                    msgList.RemoveAt(i);
                    i--;
                }
            }
        }
        public static void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            for (int i = 0; i < msgList.Count; i++)
            {
                spriteBatch.DrawString(font, msgList[i].message, new Vector2(msgList[i].pos.X, msgList[i].pos.Y - msgList[i].floatingTextLevel), msgList[i].color);
            
            }
        }

        public static void QueueMessage(int x, int y, int duration, string msg, Color color)
        {
            FloatingMSG tempMSG = new FloatingMSG();

            tempMSG.pos.X = x;
            tempMSG.pos.Y = y;
            tempMSG.floatingTextLevel = 0;
            tempMSG.message = msg;
            tempMSG.color = color;
            tempMSG.duration = duration;
            tempMSG.startTime = currentTime;

            msgList.Add(tempMSG);
        }
    }
}

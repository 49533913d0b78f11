using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Linq;

namespace BobbinsQuest
{
    public static class Level
    {        
        static bool levelLoaded = false;
        public static bool levelFinished = false;
        public static int CurrentScore = 0;
        #region Level Vars

        public static int MiniGameCount = 1;

        // indices of the effects that Game1.LoadEffects registers, in its order
        public enum EffectType { BossAttack, Wind, Dust, Spark }

        public static int levelNumber;
        static string lvlFileName;
        public static List<Enemy> monsterList;
        public static List<NewEnemy> enemyList;
        public static List<Vector3> enemyGenerator;
        public static List<Item> itemList;
        public static List<Army> armyList;

        public static int MinionsSaved;
        public static int TotalMinions;

        // Levels
        public static int LevelSegments;
        public static int SegmentWidth = 800;
        public static int SegmentHeight = 600;
        public static int TotalLevelWidth;
        public static int TotalLevelHeight;

        public static Texture2D[] foreground;
        public static Texture2D[] solidMap;
        public static Texture2D[] midgroundMap;
        public static int[,] levelMap;

        #endregion

        #region Time Vars
        public static int totalRealTime;
        public static int startTime;
        public static int timeBucket;
        #endregion

        static Color[] ColorMap;
        /// <summary>
        /// Builds the level numbered levelNumber from its .lvl file and textures, and must run
        /// before any ground lookup, since those read levelMap and the sizes set here.
        /// </summary>
        public static void Initialize(ContentManager content)
        {
            MinionsSaved = 0;

            // total playing time

            startTime = totalRealTime;
            timeBucket = 0;


            // Reset the level
            if (levelLoaded)
            {
                for (int i = 0; i < monsterList.Count; i++)
                    monsterList.RemoveAt(i);

                for (int i = 0; i < armyList.Count; i++)
                    armyList.RemoveAt(i);

                for (int i = 0; i < itemList.Count; i++)
                    itemList.RemoveAt(i);
            }

            // Project the data
            monsterList = new List<Enemy>();
            itemList = new List<Item>();
            armyList = new List<Army>();
            enemyList = new List<NewEnemy>();
            enemyGenerator = new List<Vector3>();
            LoadLvlFile();
            // Everything below uses the segment count and sizes that LoadLvlFile has just read
            // from the file, so this must stay after that call.
            TotalMinions = armyList.Count;
            TotalLevelWidth = LevelSegments * SegmentWidth;
            TotalLevelHeight = SegmentHeight;

            // Data handling to read levels
            ColorMap = new Color[SegmentWidth * SegmentHeight];
            foreground = new Texture2D[LevelSegments];
            solidMap = new Texture2D[LevelSegments];
            // One midground texture covers two segments, rounded up plus one. For example, 5
            // segments load Middle00 to Middle02.
            midgroundMap = new Texture2D[LevelSegments / 2 + 1];
            // Each segment's collision grid is stored row by row, so pixel (px, py) is at px + py
            // * SegmentWidth.
            levelMap = new int[LevelSegments, SegmentWidth * SegmentHeight];

            // Load the levels
            for (int x = 0; x < LevelSegments; x++)
            {
                {
                    string folder = ".\\Textures\\Level" + levelNumber + "\\" + "Section0" + x;
                    foreground[x] = content.Load<Texture2D>(folder);
                }
                {
                    string folder = ".\\Textures\\Level" + levelNumber + "\\" + "Solid0" + x;
                    solidMap[x] = content.Load<Texture2D>(folder);

                    // Level Data Handling
                    solidMap[x].GetData<Color>(ColorMap);
                    for (int i = 0; i < ColorMap.Length; i++)
                    {
                        // A is a byte, so any alpha of 1 or more marks the pixel as solid (1).
                        // Only fully transparent pixels are empty (0).
                        if (ColorMap[i].A > 0.1f)
                            levelMap[x, i] = 1;
                        else
                            levelMap[x, i] = 0;
                    }
                }
            }

            // Midground textures
            for (int x = 0; x < midgroundMap.Length; x++)
            {
                string folder = ".\\Textures\\Level" + levelNumber + "\\" + "Middle0" + x;
                midgroundMap[x] = content.Load<Texture2D>(folder);
            }

            levelLoaded = true;
            levelFinished = false;
        }

        /// <summary>
        /// The first line is "segments,width,height". Every later line is "type,x,y" and needs
        /// three integer fields, or Convert throws. Types with no case are ignored.
        /// </summary>
        public static void LoadLvlFile()
        {
            lvlFileName = ".\\LevelData\\Level" + levelNumber + ".lvl";
            using (StreamReader reader = new StreamReader(TitleContainer.OpenStream(lvlFileName)))
            {
                string line = null;

                line = reader.ReadLine();
                string[] data = line.Split(',');

                // These overwrite the default 800x600 segment size for the rest of the level.
                LevelSegments = Convert.ToInt32(data[0]);
                SegmentWidth = Convert.ToInt32(data[1]);
                SegmentHeight = Convert.ToInt32(data[2]);

                string[] unitData;
                int type;
                Point position;

                while ((line = reader.ReadLine()) != null)
                {
                    unitData = line.Split(',');
                    type = Convert.ToInt32(unitData[0]);
                    position = new Point(Convert.ToInt32(unitData[1]), Convert.ToInt32(unitData[2]));

                    switch (type)
                    {
                        case 0: // enemy 1
                            monsterList.Add(new Enemy(position.X, position.Y, type));
                            break;
                        case 1: // enemy 2
                            monsterList.Add(new Enemy(position.X, position.Y, type));
                            break;
                        case 2: // army
                            armyList.Add(new Army(position.X, position.Y));
                            break;
                        case 3: // boss
                            // The boss is stored as Enemy type 2, not as its file type 3.
                            monsterList.Add(new Enemy(position.X, position.Y, 2));
                            break;
                        case 4: // enemy 3
                            // File types 4 to 14 become NewEnemy with the file type minus one.
                            enemyList.Add(new NewEnemy(position.X, position.Y, 3));
                            break;
                        case 5: // enemy 4
                            enemyList.Add(new NewEnemy(position.X, position.Y, 4)); 
                            break;
                        case 6: // enemy 5
                            enemyList.Add(new NewEnemy(position.X, position.Y, 5));
                            break;
                        case 7: // enemy 6
                            enemyList.Add(new NewEnemy(position.X, position.Y, 6));
                            break;
                        case 8: // enemy 7
                            enemyList.Add(new NewEnemy(position.X, position.Y, 7));
                            break;
                        case 9: // enemy 8
                            enemyList.Add(new NewEnemy(position.X, position.Y, 8));
                            break;
                        case 10: // enemy 9
                            enemyList.Add(new NewEnemy(position.X, position.Y, 9));
                            break;

                        case 11: // enemy 10
                            enemyList.Add(new NewEnemy(position.X, position.Y, 10));
                            break;
                        case 12: // enemy 11
                            enemyList.Add(new NewEnemy(position.X, position.Y, 11));
                            break;
                        case 13: // enemy 12
                            enemyList.Add(new NewEnemy(position.X, position.Y, 12));
                            break;
                        case 14: // enemy 13
                            enemyList.Add(new NewEnemy(position.X, position.Y, 13));
                            break;

                        // Power up items
                        case 99:
                            // Right now this is for the minigame
                            itemList.Add(new Item(5, Game1.miniGameTexture, position.X, position.Y));
                            break;

                        case 98:
                            // Right now this is for the minigame
                            itemList.Add(new Item(6, Game1.miniGameTexture, position.X, position.Y));

                            break;

                        case 97: 
                            // Marker for Minigame 6
                            itemList.Add(new Item(9, Game1.MG6MarkerTex, position.X, position.Y));
                            break;

                        // what follows are unused cases
                        case 15:
                            break;
                        case 16:
                            break;
                        case 17:
                            break;
                        case 18:
                            break;
                        case 19:
                            break;
                        case 20:
                            break;
                        case 21:
                            break;
                        case 22:
                            break;
                        case 23:
                            break;
                    }
                }
            }
        }

        #region Reset
        public static void Reset(ContentManager content)
        {
            Initialize(content);
        }
        #endregion

        #region Find Min Y Ground
        /// <summary>
        /// Returns the ground row for a world point. It returns -1 past the last segment and
        /// SegmentHeight + 128 when no surface is found in the column.
        /// </summary>
        public static int FindGround(int x, int y)
        {
            int ground = 0;
            // Integer division truncates toward zero, so x from -1 to -799 still lands in segment
            // 0 with a negative posx. For example, with width 800, x = 1650 gives segment 2 and
            // posx 50.
            int levelx = x / SegmentWidth;
            int posx = x % SegmentWidth;
            int posy = y;

            if (posy >= SegmentHeight)
                posy = SegmentHeight - 1;
            if (posy < 0)
                posy = 1;

            if (levelx >= LevelSegments)
                return -1;

            // Taking the map position of the entity
            if (posx < 0)
                posx = SegmentWidth + posx;
            if (posx > SegmentWidth)
                posx -= SegmentWidth;

            int pos = posx + posy * SegmentWidth;   // The map index
            
            // Searching for the ground
            if (levelMap[levelx, pos] > 0) // Inside
            {
                // From inside solid ground, walks up one row at a time and returns the row just
                // below the first empty cell.
                for (int i = pos; i > 0; i -= SegmentWidth)
                {
                    if (levelMap[levelx, i] <= 0)
                    {
                        ground = i / SegmentWidth + 1;
                        return ground;
                    }
                }
            }
            else // Outside
            {
                // From open space, walks down and returns one row below the first solid cell.
                for (int i = pos; i < SegmentHeight * SegmentWidth; i += SegmentWidth)
                {
                    if (levelMap[levelx, i] > 0)
                    {
                        ground = i / SegmentWidth + 1;
                        return ground;
                    }
                }
            }

            ground = SegmentHeight + 128;
            return ground;
        }
        #endregion
        #region New Find Ground
        /// <summary>
        /// Find the minimum Y of the ground (for level)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int NewFindGround(int x, int y)
        {
            int posx = x;

            if (y < 0)              // if Y is less than 0, just say it is 0
                y = 0;

            if (posx < 0)
                posx = 0;

            // TotalLevelHeight + 128 is the shared "no ground" result, which places the caller
            // below the visible level.
            if (y >= TotalLevelHeight)  
                return TotalLevelHeight + 128; // they are below the level now

            // Solid the map indexs
            int levelX = posx / SegmentWidth;     // section of the level
            int posXX = posx % SegmentWidth;      // section of the section

            int map = posXX + y * SegmentWidth; // map index

            // Check to see if they are starting inside or outside.

            if(levelMap[levelX,map] == 1)
            {
                // This means they are starting inside
                // we need to look up first

                for (int i = y - 1; i > 0; i--)
                {
                    map = posXX + i * SegmentWidth;
                    if (levelMap[levelX, map] == 0)
                    {
                        // i is empty, so i + 1 is the topmost solid row above the starting point.
                        return i + 1; // This is their minium Y
                    }
                }
                return 0; // resting at top
            }

            // Outside 
            // look down from the current position
            for (int i = y+1; i < TotalLevelHeight; i++)
            {
                map = posXX + i * SegmentWidth;
                if (levelMap[levelX, map] == 1)
                {
                    return i; // This is their minium Y
                }

            }

            return TotalLevelHeight + 128; // That came out from no where. Hide the thing.
        }
        #endregion
        #region Spot Check
        /// <summary>
        /// Returns the levelMap value at a world point, 1 for solid and 0 for empty. Any point
        /// outside the level counts as empty.
        /// </summary>
        public static int SpotCheck(int x, int y)
        {
            if (x < 0)
                return 0;
            if(y<0)
                return 0;

            if (x > TotalLevelWidth-1)
                return 0;
            if(y>TotalLevelHeight-1)
                return 0;

            int levelX = x / SegmentWidth;     // section of the level
            int posXX = x % SegmentWidth;      // section of the section

            int map = posXX + y * SegmentWidth; // map index

            return levelMap[levelX, map];
        }
        #endregion
    }
}

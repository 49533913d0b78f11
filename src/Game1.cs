/*
 * Runs the whole game as one XNA Game subclass that picks one of four modes each frame: the title
 * menu, a comic, a mini-game or high-score screen, or a scrolling level. Update chooses the mode
 * from the static flags gameStarted, inComic and inMiniGame and steps that mode's objects. Draw
 * renders the same mode from the state Update left behind, including the parallax slice values.
 * Reset loads a level's content, player and boss after a comic ends or when a restart is
 * requested, and StartMiniGame builds the current level's mini-game. State is shared through
 * statics of Level, Comic, FruitEffects and this class, and PauseGame and ResumeGame bank level
 * time around pauses.
 */
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BobbinsQuest
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // separate management classes
        Boss bananaBoss = new Boss(12400, 500);
        /// <summary>
        /// These level objects are created once per game instance and reused for its whole life.
        /// Reset (or LoadEffects, for the trebuchet) calls their Initialize with freshly loaded
        /// textures when their level loads, so a restart reuses the same object rather than
        /// building a new one.
        /// </summary>
        OrangeBoss orangeBoss = new OrangeBoss(9500, 500);
        PineappleBoss pineappleBoss = new PineappleBoss(900, 500);
        MelonBoss melonBoss = new MelonBoss(17515, 500);
        /// <summary>
        /// The trebuchet is updated and drawn only on level 2, but LoadEffects hands it its arm and
        /// basket textures on every level load.
        /// </summary>
        Catapult trebuchet = new Catapult(1337, 345);
        DragonBoss dragonBoss = new DragonBoss(8600, 300);
        /// <summary>
        /// Seed rain is only stepped and drawn on level 4, whose Reset branch gives it the seed
        /// texture.
        /// </summary>
        SeedRain seedRain = new SeedRain();

        // xbox controller textures
        public static Texture2D aButtonTex;
        /// <summary>
        /// The controller button images are public statics so any class can draw button prompts.
        /// LoadGamePadTextures refills them in LoadMenu and at the start of every Reset, which both
        /// run after Content.Unload has released the previous copies.
        /// </summary>
        public static Texture2D xButtonTex;
        public static Texture2D rtButtonTex;
        public static Texture2D ltButtonTex;
        public static Texture2D startButtonTex;
        public static Texture2D yButtonTex;
        public static Texture2D bButtonTex;
        public static Texture2D backButtonTex;
        public static Texture2D thumbTex;
        public static Texture2D dpadTex;

        //Powerup/Difficulty Info
        public static GameDifficulty gameDifficulty;

        //Pausing related data
        KeyboardState curPausedKeys;
        /// <summary>
        /// These are the keyboard and pad snapshots shared by HandlePausedInput and
        /// HandleCheatInput. The last-state pair is written at the end of each of those calls, and
        /// IsButtonHit compares against it to detect a fresh press.
        /// </summary>
        KeyboardState lastPausedKeys;
        GamePadState curPauseGP;
        GamePadState lastPauseGP;

        //Veteran Unit Tracking
        public static List<int> veteranUnitList;

        /// <summary>
        /// The mini-game marker textures are loaded at the top of every Reset and kept public
        /// static so level code elsewhere can draw them.
        /// </summary>
        public static Texture2D miniGameTexture;
        public static Texture2D MG6MarkerTex;

        /// <summary>
        /// This is the song last handed to MediaPlayer; the menu, the comic branch and the level 3
        /// and level 6 loads replace it.
        /// </summary>
        Song currentSong;

        // Transition Stuff
        float totalGameTimeMS;
        /// <summary>
        /// totalGameTimeMS is the running sum of frame milliseconds. transAnimTime holds the total
        /// at the last zoom step, and transPercent grows from 0 until it reaches 0.95. At that
        /// point transitioned lets the mini-game itself update and draw. Every mini-game exit
        /// zeroes transPercent and clears transitioned, so the next mini-game plays the zoom again.
        /// </summary>
        float transAnimTime = 0;
        float transPercent = 0;
        bool transitioned = false;

        // TankGen
        float TankGenTime;

        // Background related vars.
        int CurrentBGframe;
        /// <summary>
        /// Foreground slice state: the frame index under the screen's left edge, the frame after
        /// it, and the offsets and widths of the two pieces that together fill one screen width.
        /// Update recomputes them every unpaused level frame and Draw only reads them.
        /// </summary>
        int NextBGframe;
        int CurrentStartPoint;
        int CurrentEndPoint;
        int NextStartPoint;
        int NextEndPoint;

        /// <summary>
        /// Midground slice state works like the foreground pair but is computed from half the
        /// scroll distance, so the midground scrolls at half speed.
        /// </summary>
        int CurMidFrame;
        int NextMidFrame;
        int midFrame1start;
        int midFrame1end;
        int midFrame2start;
        int midFrame2end;
        int midTex1start;
        int midTex1end;
        int midTex2start;
        int midTex2end;

        // Debug variables
        bool Debug = false;
        /// <summary>
        /// These mode flags are public static, so other classes read or set them. GamePaused stops
        /// level and mini-game updates, doMiniGame asks for StartMiniGame at the end of the next
        /// level frame, and inMiniGame selects the mini-game branch of Update and Draw.
        /// </summary>
        public static bool GamePaused = false;
        public static bool doMiniGame = false;
        public static bool inMiniGame = false;
        /// <summary>
        /// trialEnded is set while level 3 runs in trial mode. noSignIn swaps the pause panel for
        /// the trial-ended box and limits input to exiting. doSignInOnce and doMarketTwice record
        /// how far the level 3 marketplace prompts have got.
        /// </summary>
        bool trialEnded = false;
        bool noSignIn = false;
        bool doSignInOnce = false;
        bool doMarketTwice = false;

        GraphicsDeviceManager graphics;

        //SpriteBatch does all of the drawing, created in LoadContent() call.
        SpriteBatch spriteBatch;

        // Text
        // banner stuff
        SpriteFont gameFont;
        /// <summary>
        /// The fonts are reloaded by LoadMenu and by the Reset branches for levels 1 to 6, because
        /// Content.Unload releases them along with every other asset.
        /// </summary>
        SpriteFont bigFont;

        // UI
        PlayerUI fruitUI;

        // Dummy minigames
        RTSminigame minigame;
        /// <summary>
        /// There is one field per mini-game type. StartMiniGame builds each one for its level, and
        /// Update sets it back to null once its gameOver flag is raised. friendGen exists only
        /// after level 6 has been loaded.
        /// </summary>
        FlyingMiniGame minigame2;
        CoconutMiniGame minigame3;
        MazeMiniGame minigame4;
        CliffMiniGame minigame5;
        DefendMiniGame minigame6;
        FriendGenerator friendGen;
        // Mini-boss: Mr Seedy!
        SeedMortar seedMort;
        /// <summary>
        /// SeedMortarHO makes sure only one SeedMortar is built per level 6 run; the level 6 branch
        /// of Reset clears it together with seedMort.
        /// </summary>
        bool SeedMortarHO = false;
        // Highscore screen
        HighScores highScoreScreen;

        //Textures for everyone and their brother

        SpriteBatch mainSpriteBatch;
        /// <summary>
        /// Reset fills these texture fields level by level. A level that doesn't load a texture
        /// leaves the field holding whatever it held before, so code that draws a texture should
        /// only run on levels whose Reset branch loads it.
        /// </summary>
        Texture2D aPlayer;
        Texture2D seedShot;
        Texture2D orangeTex;
        Texture2D orangeDeathTex;
        Texture2D bananaTex;
        Texture2D bananaDeathTex;
        Texture2D bananaCannonTex;
        Texture2D skyTexture;
        Texture2D bossTex;
        Texture2D orangeBossTex;
        Texture2D orangeCopterTex;
        Texture2D itemTextures;
        Texture2D armyTexture;
        Texture2D menuTexture;
        Texture2D menuBGTexture;
        Texture2D cursorTexture;
        Texture2D cloudTexture;
        Texture2D targ;
        Texture2D appleCannon;
        Texture2D orangeBossDeathTex;
        Texture2D impactEffectTex;
        Texture2D windEffectTex;
        Texture2D cloudMGTex;
        Texture2D basketTex;
        Texture2D armTex;
        Texture2D pineappleTex;
        Texture2D pineCannonTex;
        Texture2D controlTexture;

        /// <summary>
        /// SingleBarTexture is only loaded by the level 2 branch, which passes it to the flying
        /// mini-game.
        /// </summary>
        Texture2D SingleBarTexture;
        Texture2D BarBGTexture;

        /// <summary>
        /// debugTexture is stretched and tinted to make the plain grey boxes behind the pause,
        /// game-over and trial-ended panels, as well as the red debug marker.
        /// </summary>
        public static Texture2D debugTexture;

        Texture2D CoconutTexture;
        Texture2D MangoTexture;
        Texture2D PineappleBossTexture;
        Texture2D DustTexture;
        Texture2D GreyTexture;
        Texture2D SplashTexture;

        Texture2D MG3CoconutTexture;
        Texture2D MG3MinionTexture;
        Texture2D MG3PlayerTexture;
        Texture2D MG3BGTexture;
        Texture2D MG1_Instructions;
        Texture2D TransitionTexture;

        // Level 6 Textures
        Texture2D WatermelonTexture;
        Texture2D OrangeZombieTexture;
        Texture2D BananaZombieTexture;
        Texture2D GrapeTexture;

        // MiniGame 4 Textures
        Texture2D MG4_Apple;
        Texture2D MG4_Grapes;
        Texture2D MG4_TreeTop;
        Texture2D MG4_Grass;
        Texture2D MG4_Exit;

        // Ice-Powerup Textures
        Texture2D FrozenOrangeTexture;
        Texture2D FrozenBananaTexture;

        // Dragon Boss Texture
        Texture2D DragonBossTexture;
        Texture2D BigVineTexture;
        Texture2D SmallVineTexture;
        Texture2D MotherVineTexture;

        // Cliff texture
        Texture2D snowballTexture;
        Texture2D cliffTexture;
        Texture2D cliffSolidTex;
        Texture2D grapeTankTexture;

        // Defend Texture
        Texture2D MG6_bgTex;

        // HighScore texture
        Texture2D HighScorePlateTex;

        // Shading Textures
        public static Texture2D shadingTexture;

        // misc
        public int bgLocation = 0;
        Point skyData;
        Vector2 textLoc;

        // menustuff
        SplashScreen menuScreen;
        /// <summary>
        /// gameStarted is true only while a level is being played; the menu, comic and mini-game
        /// branches all run with it false. Update tests inComic and inMiniGame before reaching the
        /// level branch, while Draw tests gameStarted first.
        /// </summary>
        public static bool gameStarted = false;
        /// <summary>
        /// The local doReset is raised while Reset runs for a request from the player object, and
        /// Reset sets it back to false when it finishes. itemAdded limits boss item drops to one
        /// per level load.
        /// </summary>
        bool doReset = false;
        bool itemAdded = false;
        bool MG5_done = false; // if the player left the version of the 5th mini game
        /// <summary>
        /// Level6EventDone becomes true when the level 6 timed defence starts. From then on tanks
        /// spawn and the event counts down, until the level 6 branch of Reset clears it.
        /// </summary>
        bool Level6EventDone = false;
        /// <summary>
        /// LockScreenScroll is set once level 1's player nears the right end; after that the camera
        /// stays pinned to the last screen until the level 1 branch of Reset releases it.
        /// </summary>
        bool LockScreenScroll = false;
        /// <summary>
        /// exitGame is checked at the top of every Update, so any class can end the game by setting
        /// it.
        /// </summary>
        public static bool exitGame = false;
        public static bool inComic = false;

        /// <summary>
        /// itemBuffer is scratch storage for the item being dropped. Each drop creates a new Item
        /// before adding it to Level.itemList, so reusing the field never makes two drops share one
        /// item.
        /// </summary>
        Item itemBuffer;

        /// <summary>
        /// level6event exists only once Level6EventDone is true, and both Update and Draw check
        /// that flag before using it. EndEventFail marks a lost level 6 event and brings up the
        /// same game-over panel and restart input as the player's death.
        /// </summary>
        TimedEvent level6event;
        public static bool EndEventFail = false;

        /// <summary>
        /// MusicOn stops the comic branch from reloading and restarting its song every frame.
        /// LoadMenu and Reset clear it so that the next comic can start its music again.
        /// </summary>
        bool MusicOn = false;
        public static Cue LevelMusic;

        /// <summary>
        /// One player object lives for the whole game; Reset and the menu path re-initialize it and
        /// reset its stats rather than replacing it. playerIndex picks the controller read by the
        /// pause and cheat input.
        /// </summary>
        Player player;
        public static PlayerIndex playerIndex = PlayerIndex.One;

        /// <summary>
        /// Constructor for the game stuffs
        /// </summary>
        public Game1()
        {
            // The GamerServicesComponent is registered here because the Guide, sign-in and
            // presence calls later in this class need gamer services running.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));

            // this makes it easier to move the screen size around.
            graphics.PreferredBackBufferWidth = Level.SegmentWidth;
            // Sizing the back buffer to one level segment makes a segment exactly one visible
            // screen. The slice math in Update and every panel offset in Draw are written against
            // that size.
            graphics.PreferredBackBufferHeight = Level.SegmentHeight;
            this.Window.Title = "Bobbin's Quest";

            gameDifficulty = GameDifficulty.Normal;

            menuScreen = new SplashScreen();
            textLoc = new Vector2(150, 50);
            fruitUI = new PlayerUI();

            CurrentBGframe = 0;
            NextBGframe = 1;

            CurrentStartPoint = 0;
            // These starting slice values show the first segment from its left edge until Update
            // computes real scroll offsets.
            CurrentEndPoint = Level.SegmentWidth-1;
            NextStartPoint = 0;
            NextEndPoint = 0;

            midFrame1end = Level.SegmentWidth-1;
            midTex2end = 0;

            CurMidFrame = 0;
            NextMidFrame = 1;

            gameStarted = false;
            doReset = false;
            itemAdded = false;
            MusicOn = false;

            player = new Player(200, 530);

            veteranUnitList = new List<int>();

            transAnimTime = 0;
            transPercent = 0;
            transitioned = false;
            totalGameTimeMS = 0;
            trialEnded = false;
            noSignIn = false;
            doSignInOnce = false;
            doMarketTwice = false;
            playerIndex = PlayerIndex.One; // guide will force this to change
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The static helpers are set up before base.Initialize, which is what calls
            // LoadContent. That way FloatingText, FruitEffects and Sound are ready before LoadMenu
            // and any later Reset use them.
            FloatingText.Initialize();
            FruitEffects.Initialize();
            Sound.Initialize(); // needed for new sounds
            MediaPlayer.Volume = 0.2f; // messed up when Level 1 was beaten.
            MediaPlayer.IsRepeating = true; // also messed up when returning to the menu.
            base.Initialize();
        }

        //Tutorial says Content staff dwells here
        // Imports all textures to be used in a game
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            //Maybe threw off the sprite manager, and we only need one einyway.
            mainSpriteBatch = new SpriteBatch(graphics.GraphicsDevice);

            //Load Menu stuff
            LoadMenu();

            // Play begins at level 1, and the comic for the current Comic.ComicNumber has its
            // resources loaded here, before any level content.
            Level.levelNumber = 1;

            Comic.Initialize(graphics.GraphicsDevice, Content);
            Comic.LoadComicResources();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Milliseconds is only the whole-millisecond part of the frame time, so a 16.7 ms
            // frame adds 16. This running total drives the transition zoom and the level 6 tank
            // timer.
            totalGameTimeMS += gameTime.ElapsedGameTime.Milliseconds;
            Sound.Update();

            // exitGame may be raised by other classes, and checking it first ends the game before
            // any mode updates.
            if (exitGame)
            {
                Exit();
            }

            // always check for guide extra pausage
            // but not during minigame 7 since this input layer would assit input trying to sign in.
            if (Guide.IsVisible && !GamePaused && !(inMiniGame && Level.levelNumber == 7))
            {
                    // Opening the guide overlay pauses the game once, because the GamePaused test
                    // stops this from repeating while the guide stays visible. The level 7 screen
                    // is excluded so that input there reaches the sign-in overlay without this
                    // pause layer in the way.
                    PauseGame();
            }

            // The modes are tested in this order: the menu when nothing is started, then a comic,
            // then a mini-game. Level play is whatever remains, which only happens with
            // gameStarted set.
            if (!gameStarted && !inMiniGame && !inComic)
            {
                // Cheat input is only polled on the menu, and it can jump straight into a comic.
                HandleCheatInput();
                menuScreen.Update(gameTime.ElapsedGameTime.Milliseconds);
            }
            else if (inComic)
            {
                // MusicOn gates both song starts, so each song is loaded and started on the first
                // frame of its comic only. Comic 1 starts the level 1 song and comic 8 starts the
                // credits song.
                if (!MusicOn && Comic.ComicNumber == 1)
                {
                    MusicOn = true;
                    currentSong = Content.Load<Song>(@"Audio\Level1");
                    MediaPlayer.Play(currentSong);
                }

                if (!MusicOn && Comic.ComicNumber == 8)
                {
                    MusicOn = true;
                    currentSong = Content.Load<Song>(@"Audio\Credits");
                    MediaPlayer.Play(currentSong);
                }

                Comic.Update(gameTime.ElapsedGameTime.Milliseconds);

                // When a comic ends, the next step depends on level and comic number. An
                // unfinished level 1 starts level 1. Level 5 after comic 6 chains to comic 7, and
                // level 6 after comic 8 chains to comic 9. Level 6 after comic 9 moves to level
                // 7's high-score screen. Anything else loads the level through Reset. For example,
                // the menu cheat sets level 6 and comic 7, which falls to the last branch and
                // loads level 6 unchanged.
                if (Comic.ComicFinished)
                {
                    if (Level.levelNumber == 1 && !Level.levelFinished)
                    {
                        // Content.Unload releases the comic's assets together with everything
                        // else, which is why Reset reloads every texture and font the level uses.
                        // startTime is stamped afterwards so the level clock starts now.
                        Content.Unload();
                        inComic = false;
                        gameStarted = true;
                        Reset();
                        Level.startTime = (int)gameTime.TotalGameTime.TotalSeconds;
                    }
                    else if (Level.levelNumber == 5 && Comic.ComicNumber == 6)
                    {
                        // Chained comics keep inComic set and only swap resources, so the next
                        // frame carries on in the comic branch.
                        Comic.ComicNumber++;
                        Comic.LoadComicResources();
                        inComic = true;
                    }
                    else if (Level.levelNumber == 6 && Comic.ComicNumber == 8)
                    {
                        Comic.ComicNumber++;
                        Comic.LoadComicResources();
                        inComic = true;
                    }
                    else if (Level.levelNumber == 6 && Comic.ComicNumber == 9)
                    {
                        // Level 7 has no level play. Setting the number and calling StartMiniGame
                        // directly builds the high-score screen, and clearing inComic hands the
                        // next frame to the mini-game branch.
                        Level.levelNumber = 7;
                        doMiniGame = true;
                        StartMiniGame();
                        inComic = false;
                    }
                    else
                    {
                        Content.Unload();
                        inComic = false;
                        gameStarted = true;
                        Reset();
                        Level.startTime = (int)gameTime.TotalGameTime.TotalSeconds;
                    }
                }
            }
            else if (inMiniGame)
            {
                // Until the transition zoom completes, the mini-game is neither updated nor
                // paused; only the zoom advances.
                if (transitioned)
                {
                    if (!GamePaused)
                    {
                        // Each level number has its own mini-game. When one raises gameOver, its
                        // object is dropped and the mini-game flags are cleared. gameStarted is
                        // set so play returns to the level, and transitioned and transPercent are
                        // rearmed for the next zoom.
                        switch (Level.levelNumber)
                        {
                            case 1:
                                minigame.Update(gameTime.ElapsedGameTime.Milliseconds);
                                if (minigame.gameOver)
                                {
                                    minigame = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;
                                }
                                break;
                            case 2:
                                minigame2.Update(gameTime.ElapsedGameTime.Milliseconds);
                                if (minigame2.gameOver)
                                {
                                    minigame2 = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;
                                }
                                break;
                            case 3:
                                minigame3.Update(gameTime.ElapsedGameTime.Milliseconds);

                                if (minigame3.gameOver)
                                {
                                    minigame3 = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;
                                }
                                break;
                            case 4:
                                minigame4.Update(gameTime.ElapsedGameTime.Milliseconds);

                                if (minigame4.gameOver)
                                {
                                    minigame4 = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;

                                    // Level 4 hosts several maze runs. MiniGameCount says which
                                    // run just ended and places the player past it before counting
                                    // up. Starting from the 1 that level 4's Reset sets, the runs
                                    // end with the player at X 10950, 13145 and 15415 in turn.
                                    // Each time the player is dropped onto the ground by
                                    // FindGround and the scroll is realigned by CorrectBGLoc.
                                    if (Level.MiniGameCount == 1)
                                    {
                                        player.absPosition.X = 10950;
                                        player.absPosition.Y = Level.FindGround(player.absPosition.X, player.absPosition.Y);
                                        player.CorrectBGLoc();
                                    }
                                    else if (Level.MiniGameCount == 2)
                                    {
                                        player.absPosition.X = 13145;
                                        player.absPosition.Y = Level.FindGround(player.absPosition.X, player.absPosition.Y);
                                        player.relPosition.Y = Level.FindGround(player.absPosition.X, player.absPosition.Y); // hack
                                        player.CorrectBGLoc();
                                    }
                                    else if (Level.MiniGameCount == 3)
                                    {
                                        player.absPosition.X = 15415;
                                        player.absPosition.Y = Level.FindGround(player.absPosition.X, player.absPosition.Y);
                                        player.CorrectBGLoc();
                                    }

                                    Level.MiniGameCount++;
                                }
                                break;

                            case 5:
                                minigame5.Update(gameTime.ElapsedGameTime.Milliseconds);

                                if (minigame5.gameOver)
                                {
                                    minigame5 = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;
                                    // After the cliff mini-game the player is put at X 3310, with
                                    // the ground searched from Y 200. That X lies inside the 2960
                                    // to 3380 trigger span checked in the level 5 branch below, so
                                    // only MG5_done keeps the mini-game from starting again.
                                    player.absPosition.X = 3310;
                                    player.absPosition.Y = Level.FindGround(player.absPosition.X, 200);
                                    player.CorrectBGLoc();
                                }
                                break;

                            case 6:
                                minigame6.Update(gameTime.ElapsedGameTime.Milliseconds);
                                if (minigame6.gameOver)
                                {
                                    minigame6 = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    gameStarted = true;
                                    transitioned = false;
                                    transPercent = 0;
                                }
                                break;

                            case 7:
                                // Level 7's high-score screen ends the run. All content is
                                // released, the menu is loaded, and the player stats, effects,
                                // comic number, score and veteran list go back to new-game values.
                                // The level number is set to 0 here, whereas the pause menu's
                                // return sets it to 1.
                                highScoreScreen.Update(gameTime.ElapsedGameTime.Milliseconds);
                                if (highScoreScreen.gameOver)
                                {
                                    highScoreScreen = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    Content.Unload();
                                    LoadMenu();
                                    Level.levelNumber = 0;
                                    player.PlayerLevel = 1;
                                    player.MaxHp = 200;
                                    player.CurrentHp = 200;
                                    player.hitBoxSize = 86;
                                    FruitEffects.ClearEffectList();
                                    Comic.ComicNumber = 1;
                                    Comic.LoadComicResources();
                                    Level.CurrentScore = 0;
                                    veteranUnitList = new List<int>();
                                }
                                break;

                            default:
                                // Any other level number also shows the high-score screen. On exit
                                // it returns to the menu with level and comic number 1, but
                                // without the player, score and veteran resets of case 7.
                                highScoreScreen.Update(gameTime.ElapsedGameTime.Milliseconds);
                                if (highScoreScreen.gameOver)
                                {
                                    highScoreScreen = null;
                                    inMiniGame = false;
                                    doMiniGame = false;
                                    Content.Unload();
                                    LoadMenu();
                                    Level.levelNumber = 1;
                                    Comic.ComicNumber = 1;
                                }
                                break;
                        }
                        // Effects keep animating under the mini-game while it is unpaused;
                        // FloatingText is not stepped in this mode.
                        FruitEffects.Update(gameTime.ElapsedGameTime.Milliseconds);
                    }
                    else
                    {
                        // While paused, input goes to the pause menu instead of the mini-game.
                        HandlePausedInput(gameTime);
                    }
                }
                else
                {
                    // Once more than 47 ms of game time have passed since the last step, the zoom
                    // grows by one percent. With 16 ms frames a step lands every third frame (48
                    // ms), so reaching 0.95 takes about 95 steps, roughly four and a half seconds.
                    if(totalGameTimeMS - transAnimTime > 47)
                    {
                        transAnimTime = totalGameTimeMS;
                        transPercent += 0.01f;
                        
                        if (transPercent >= 0.95f)
                            transitioned = true;
                    }
                }
            }
            else // not in mini-game
            {
                if (!GamePaused)
                {
                    // A reset requested through the player object, by death restart or otherwise,
                    // reloads the level through Reset before anything else moves this frame.
                    if (player.doReset && !doReset)
                    {
                        doReset = true;
                        Reset();
                    }

                    // The foreground scrolls at full speed. The frame index is the scroll divided
                    // by the segment width, and the left piece starts at the remainder. With a
                    // segment width of 1000 and bgLocation 2300, frame 2 is drawn from texture x
                    // 300 for 700 pixels, and frame 3 fills the last 300 pixels from its own left
                    // edge. The next index wraps to 0 past the last segment.
                    bgLocation = player.GetBgLoc();

                    CurrentBGframe = bgLocation / Level.SegmentWidth;
                    NextBGframe = CurrentBGframe + 1;
                    if (NextBGframe >= Level.LevelSegments)
                        NextBGframe = 0;

                    CurrentStartPoint = bgLocation % Level.SegmentWidth;
                    CurrentEndPoint = Level.SegmentWidth - CurrentStartPoint;
                    NextStartPoint = 0;
                    NextEndPoint = CurrentStartPoint;

                    // The midground uses half the scroll, taken modulo two segment widths so the
                    // offset stays below one width. With width 1000 and bgLocation 2300, (2300 %
                    // 2000) / 2 is 150, and CurMidFrame is 2300 / 2000 = 1. Frame 1 is drawn from
                    // texture x 150 across the first 850 screen pixels, and frame 2 from texture x
                    // 0 across the last 150. NextMidFrame is not wrapped, so midgroundMap needs an
                    // entry one past every current index.
                    midFrame1start = 0;
                    midFrame1end = Level.SegmentWidth - ((bgLocation % (Level.SegmentWidth*2))/2);
                    midTex1start = (bgLocation % (Level.SegmentWidth*2))/2;
                    midTex1end = Level.SegmentWidth - midTex1start;

                    midFrame2start = midFrame1end;
                    midFrame2end = Level.SegmentWidth - midFrame2start;
                    midTex2start = 0;
                    midTex2end = (bgLocation % (Level.SegmentWidth*2))/2;

                    CurMidFrame = bgLocation / (Level.SegmentWidth * 2);
                    NextMidFrame = CurMidFrame + 1;

                    // Level-specific props step before the player, the army and the bosses each
                    // frame.
                    if(Level.levelNumber == 2)
                        trebuchet.Update(gameTime.ElapsedGameTime.Milliseconds, player);
                    if (Level.levelNumber == 4)
                        seedRain.Update(gameTime.ElapsedGameTime.Milliseconds, player);

                    player.Update(gameTime.ElapsedGameTime.Milliseconds);
                    player.CheckEnemyProximity(Level.monsterList);
                    player.Cooldown(gameTime.ElapsedGameTime.Milliseconds);

                    // Army units update against the player and are dropped from the list as soon
                    // as they mark themselves for deletion.
                    for (int i = 0; i < Level.armyList.Count; i++)
                    {
                        Level.armyList[i].Update(gameTime.ElapsedGameTime.Milliseconds, player);

                        if (Level.armyList[i].markForDeletion)
                            Level.armyList.RemoveAt(i);

                    }

                    // Every ordered pair of units is checked: unit j is told to keep apart from
                    // unit i whenever it is close to i's position, so this work grows with the
                    // square of the army size.
                    for (int i = 0; i < Level.armyList.Count; i++)
                    {
                        Point a = Level.armyList[i].GetPosition();
                        for (int j = 0; j < Level.armyList.Count; j++)
                        {
                            if (j != i && Level.armyList[j].CheckProximity(a))
                            {
                                Level.armyList[j].MaintainSeparation(i);
                            }
                        }
                    }

                    // IDs are reassigned to match current list positions, since the removals above
                    // shift later units down.
                    for (int i = 0; i < Level.armyList.Count; i++)
                    {
                        Level.armyList[i].SetUnitID(i);
                    }

                    // Only the current level's boss updates. Levels 1 and 2 drop an item when
                    // their boss dies, once per level load because of itemAdded. Level 6 has no
                    // boss here; its event runs in the level-specific switch further down.
                    switch (Level.levelNumber)
                    {
                        case 1:
                            orangeBoss.Update(gameTime.ElapsedGameTime.Milliseconds, player);

                            if (orangeBoss.isDead && !itemAdded)
                            {
                                itemAdded = true;
                                itemBuffer = new Item(2, orangeBossDeathTex, orangeBoss.pos.X, orangeBoss.pos.Y);
                                Level.itemList.Add(itemBuffer);
                            }
                            break;
                        case 2:
                            // ElapsedGameTime.Seconds is the whole-second part of the frame time,
                            // which is 0 for any frame shorter than a second.
                            bananaBoss.UpdateBoss(gameTime.ElapsedGameTime.Milliseconds, gameTime.ElapsedGameTime.Seconds, player);

                            if (bananaBoss.isDead && !itemAdded)
                            {
                                itemAdded = true;
                                itemBuffer = new Item(4, itemTextures, bananaBoss.pos.X, bananaBoss.pos.Y);
                                Level.itemList.Add(itemBuffer);
                            }
                            break;

                        case 3:
                            pineappleBoss.Update(gameTime.ElapsedGameTime.Milliseconds, player);
                            break;

                        case 4:
                            melonBoss.Update(gameTime.ElapsedGameTime.Milliseconds, player);
                            break;
                        case 5:
                            dragonBoss.Update(gameTime.ElapsedGameTime.Milliseconds, player);
                            break;
                        case 6:
                            // events are handled independent from the other update elements
                            break;
                    }

                    // A dead monster adds score, drops a fruit item by type and is then removed.
                    // Type 0 drops item 0, type 1 drops item 1, and other types drop nothing. A
                    // kill is worth 100 plus 25 per step of the difficulty's integer value, so a
                    // value of 2 gives 150.
                    for (int i = 0; i < Level.monsterList.Count; i++)
                    {
                        if (Level.monsterList[i].isDead)
                        {
                            Level.CurrentScore += 100 + ((int)gameDifficulty * 25);
                            switch (Level.monsterList[i].monsterType)
                            {
                                case 0:
                                    itemBuffer = new Item(0, itemTextures, Level.monsterList[i].absPosition.X, Level.monsterList[i].absPosition.Y);
                                    Level.itemList.Add(itemBuffer);
                                    break;
                                case 1:
                                    itemBuffer = new Item(1, itemTextures, Level.monsterList[i].absPosition.X, Level.monsterList[i].absPosition.Y);
                                    Level.itemList.Add(itemBuffer);
                                    break;
                            }
                            Level.monsterList.RemoveAt(i);
                        }
                    }

                    // A dead enemy from the newer list scores the same as a monster and shows a
                    // floating number at its screen position, unless the level 6 event has failed.
                    // Its type then decides any follow-up before it is removed.
                    for (int i = 0; i < Level.enemyList.Count; i++)
                    {
                        if (Level.enemyList[i].isDead)
                        {
                            if (!EndEventFail)
                            {
                                // award EXP for killing a monster regardless if it was add previously
                                Level.CurrentScore += 100 + ((int)gameDifficulty * 25);
                                int xp = 100 + ((int)gameDifficulty * 25);
                                // floataing text

                                Point temp = new Point();
                                // Screen X is the player's screen X plus the enemy's world
                                // distance from the player. For example, a player at world 5000
                                // drawn at 400 and an enemy at world 5300 give 700. The text
                                // appears 64 pixels above the enemy and lasts 1500 ms.
                                temp.X = player.relPosition.X + (Level.enemyList[i].pos.X - player.absPosition.X);
                                temp.Y = Level.enemyList[i].pos.Y - 64;

                                FloatingText.QueueMessage(temp.X, temp.Y, 1500, "+" + xp.ToString(), Color.GreenYellow);
                            }
                            // item generator.
                            switch (Level.enemyList[i].type)
                            {
                                case 3: // coconut
                                    // A coconut leaves its item only if it was not in its dying
                                    // state when it was found dead.
                                    if (!Level.enemyList[i].isDying)
                                    {
                                        itemBuffer = new Item(7, itemTextures, Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y);
                                        Level.itemList.Add(itemBuffer);
                                    }
                                    break;
                                case 4: // mango
                                    itemBuffer = new Item(8, itemTextures, Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y);
                                    Level.itemList.Add(itemBuffer);
                                    break;
                                case 5: // orange zombie
                                    itemBuffer = new Item(0, itemTextures, Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y);
                                    Level.itemList.Add(itemBuffer);
                                    break;
                                case 6: // banana zombie
                                    itemBuffer = new Item(1, itemTextures, Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y);
                                    Level.itemList.Add(itemBuffer);
                                    break;
                                case 7: // grape's damage has to be factored in on death, or else the army kills them off too quickly
                                    // A grape death lowers the shared grape count, which the
                                    // spawner below keeps under 50.
                                    NewEnemy.TotalGrapeMobs--;
                                    break;
                                case 8: // frozen orange zombie
                                    // A frozen zombie that dies is replaced by the matching normal
                                    // zombie at the same spot with 3 HP: type 8 becomes type 5 and
                                    // type 9 becomes type 6. The new enemy is appended, so it is
                                    // set up through the last index of the list.
                                    Level.enemyList.Add(new NewEnemy(Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y, 5));
                                    Level.enemyList[Level.enemyList.Count-1].Initialize(OrangeZombieTexture);
                                    Level.enemyList[Level.enemyList.Count - 1].SetHp(3);
                                    break;
                                case 9: // frozen banana zombie
                                    Level.enemyList.Add(new NewEnemy(Level.enemyList[i].pos.X, Level.enemyList[i].pos.Y, 6));
                                    Level.enemyList[Level.enemyList.Count - 1].Initialize(BananaZombieTexture);
                                    Level.enemyList[Level.enemyList.Count - 1].SetHp(3);
                                    break;
                            }
                            Level.enemyList.RemoveAt(i);
                        }
                    }

                    // Enemies and monsters move only after the dead ones have been cleared out
                    // above.
                    for (int i = 0; i < Level.enemyList.Count; i++)
                    {
                        Level.enemyList[i].Update(gameTime.ElapsedGameTime.Milliseconds, player);
                    }

                    for (int i = 0; i < Level.monsterList.Count; i++)
                    {
                        Level.monsterList[i].MoveEnemy(player);
                        Level.monsterList[i].ChooseAnim(gameTime.ElapsedGameTime.Milliseconds);
                    }

                    //clear the remaining enemies if the level is completed
                    if (Level.levelFinished && Level.enemyList.Count > 0)
                    {
                        // Once the level is done, every remaining enemy is removed, walking back
                        // from the end so that RemoveAt never shifts an entry that is still to be
                        // visited.
                        for (int i = Level.enemyList.Count - 1; i >= 0; i--)
                        {
                            Level.enemyList.RemoveAt(i);
                        }
                    }

                    // Items update against the player and are removed once eaten.
                    for (int i = 0; i < Level.itemList.Count; i++)
                    {
                        Level.itemList[i].UpdateItem(gameTime.ElapsedGameTime.Milliseconds, player);
                        if (Level.itemList[i].isEaten)
                        {
                            Level.itemList.RemoveAt(i);
                        }
                    }

                    // Ten XP gains a level. Max and current HP rise by 25, XP restarts at 0, and
                    // the sprite and hit box grow by 8 and 6. The text is queued twice: the black
                    // copy sits 3 pixels right and below the red one to act as its shadow.
                    if (player.xp >= 10)
                    {
                        player.MaxHp += 25;
                        player.CurrentHp += 25;
                        player.xp = 0;
                        player.PlayerLevel++;
                        player.spriteSize += 8;
                        player.hitBoxSize += 6;
                        FloatingText.QueueMessage(player.relPosition.X - 27, player.relPosition.Y - 87, 1000, "Level Up!", Color.Black);
                        FloatingText.QueueMessage(player.relPosition.X - 30, player.relPosition.Y - 90, 1000, "Level Up!", Color.Red);
                    }

                    FruitEffects.Update(gameTime.ElapsedGameTime.Milliseconds);
                    FloatingText.Update(gameTime.ElapsedGameTime.Milliseconds);

                    // The HUD is given fresh HP, XP, score and seed values every frame before its
                    // own Update runs.
                    fruitUI.SetHP(player.CurrentHp);
                    fruitUI.SetMaxHP(player.MaxHp);
                    fruitUI.SetInfluence(player.xp);
                    fruitUI.SetScore(Level.CurrentScore);
                    fruitUI.SetSeeds(player.numOfSeeds);
                    fruitUI.Update();

                    // totalRealTime follows the clock only while the level is unfinished, so the
                    // level time freezes at completion. PauseGame banks totalRealTime minus
                    // startTime.
                    if (!Level.levelFinished)
                    {
                        Level.totalRealTime = (int)gameTime.TotalGameTime.TotalSeconds;
                    }

                    // This if statement exists so that mid game generation can occur.
                    if (Level.enemyGenerator.Count > 0)
                    {
                        // Queued spawns are read in order, and size always points one past the
                        // newest enemy. An entry with positive X spawns an enemy of type Z at (X,
                        // Y). An entry with X of 0 or less instead passes its Y and Z to
                        // SetRootParent on the newest enemy, so such entries must follow a spawn
                        // or an existing enemy. Types not listed spawn nothing.
                        int size = Level.enemyList.Count;
                        for (int i = 0; i < Level.enemyGenerator.Count; i++)
                        {
                            if (Level.enemyGenerator[i].X > 0)
                            {
                                switch ((int)Level.enemyGenerator[i].Z)
                                {
                                    case 7: // grapes
                                        // Grape spawns are skipped while 50 or more grapes are
                                        // alive; the count falls again as grapes die.
                                        if (NewEnemy.TotalGrapeMobs < 50)
                                        {
                                            Level.enemyList.Add(new NewEnemy((int)Level.enemyGenerator[i].X, (int)Level.enemyGenerator[i].Y, (int)Level.enemyGenerator[i].Z));
                                            Level.enemyList[size].Initialize(GrapeTexture);
                                            size++;
                                            NewEnemy.TotalGrapeMobs++;
                                        }
                                        break;
                                    case 10: // big vine
                                        Level.enemyList.Add(new NewEnemy((int)Level.enemyGenerator[i].X, (int)Level.enemyGenerator[i].Y, (int)Level.enemyGenerator[i].Z));
                                        Level.enemyList[size].Initialize(BigVineTexture);
                                        size++;
                                        break;
                                    case 11: // small vine
                                        Level.enemyList.Add(new NewEnemy((int)Level.enemyGenerator[i].X, (int)Level.enemyGenerator[i].Y, (int)Level.enemyGenerator[i].Z));
                                        Level.enemyList[size].Initialize(SmallVineTexture);
                                        size++;
                                        break;
                                    case 13: // grape tank
                                        Level.enemyList.Add(new NewEnemy((int)Level.enemyGenerator[i].X, (int)Level.enemyGenerator[i].Y, (int)Level.enemyGenerator[i].Z));
                                        Level.enemyList[size].Initialize(grapeTankTexture);
                                        size++;
                                        break;
                                }
                            }
                            else
                            {
                                Level.enemyList[size - 1].SetRootParent((int)Level.enemyGenerator[i].Y, (int)Level.enemyGenerator[i].Z);
                            }
                        }

                        // The whole queue is cleared after one pass, so each entry is handled at
                        // most once, including grape entries skipped by the cap.
                        for (int i = Level.enemyGenerator.Count - 1; i >= 0; i--)
                        {
                            Level.enemyGenerator.RemoveAt(i);
                        }
                    }

                    // Level specific stuffs
                    switch (Level.levelNumber)
                    {
                        case 1:
                            // Once the player gets within half a screen of level 1's end, the
                            // camera locks for good. The player can't go left of the last screen,
                            // the scroll is held at the last screen, and the player's screen X is
                            // derived from world X. With a total width of 12000 and a segment
                            // width of 1000, the lock triggers at 11500, and a player at 11600 is
                            // drawn at 600.
                            if (player.absPosition.X >= Level.TotalLevelWidth - Level.SegmentWidth / 2 && !LockScreenScroll)
                            {
                                LockScreenScroll = true;
                            }

                            if (LockScreenScroll)
                            {
                                if (player.absPosition.X < Level.TotalLevelWidth - Level.SegmentWidth)
                                {
                                    player.absPosition.X = Level.TotalLevelWidth - Level.SegmentWidth;
                                }

                                bgLocation = Level.TotalLevelWidth - Level.SegmentWidth;
                                player.SetBgLoc(bgLocation);
                                player.relPosition.X = Level.SegmentWidth - (Level.TotalLevelWidth - player.absPosition.X);
                            }
                            break;
                        case 3:
                            // In trial mode level 3 ends the trial. The first frame with the guide
                            // closed pauses and opens the marketplace, falling back to the sign-in
                            // guide if that throws. Once the guide closes again, the marketplace
                            // is retried, and a second throw sets doMarketTwice. Any other frame
                            // simply holds the pause.
                            if (Guide.IsTrialMode)
                            {
                                trialEnded = true;

                                if (!Guide.IsVisible && !doSignInOnce)
                                {
                                    PauseGame();
                                    try
                                    {
                                        Guide.ShowMarketplace(playerIndex);
                                        doSignInOnce = true;
                                    }
                                    catch
                                    {
                                        Guide.ShowSignIn(2, true);
                                        doSignInOnce = true;
                                    }
                                }
                                else if (!Guide.IsVisible && doSignInOnce && !doMarketTwice)
                                {
                                    // this is a bit of an ODD recursive trick, but shortly after showing sign in you call sign-in again it works kosher.
                                    try
                                    {
                                        Guide.ShowMarketplace(playerIndex);
                                    }
                                    catch
                                    {
                                        doMarketTwice = true;
                                    }
                                }
                                else
                                {
                                    GamePaused = true;
                                }
                            }
                            else
                            {
                                trialEnded = false;
                            }

                            // If the game is still in trial after both attempts, noSignIn switches
                            // the pause panel to the trial-ended box, whose only input exits.
                            // Leaving trial mode with the guide closed clears it again.
                            if (!Guide.IsVisible && Guide.IsTrialMode && doSignInOnce && doMarketTwice)
                            {
                                noSignIn = true;
                            }
                            else if(!Guide.IsTrialMode && !Guide.IsVisible && noSignIn)
                            {
                                noSignIn = false;
                            }
                            break;
                        case 5:
                            // Level 5's cliff mini-game starts once, when the player is between X
                            // 2960 and 3380 and below Y 650. MG5_done, cleared by level 5's Reset,
                            // stops a second run.
                            if (player.absPosition.X < 3380 && player.absPosition.X > 2960 && !MG5_done && player.absPosition.Y > 650)
                            {
                                doMiniGame = true;
                                MG5_done = true;
                            }

                            // NotFatKid runs on every frame where the dragon is in state 1 and the
                            // mother vine is down.
                            int dragState = DragonBoss.GetDragonState();
                            if (dragState == 1 && NewEnemy.MotherVineDown) // if the mother vine is dead, the player loses Fat
                            {
                                player.NotFatKid();
                            }

                            break;
                        case 6:
                            friendGen.Update(gameTime.ElapsedGameTime.Milliseconds);
                            // update the alt target chosing method for the army so they don't target bobbin if in a dumb place
                            NewEnemy.SetAltTarget(player.absPosition);

                            // Passing X 7000 starts the level 6 defence once. The timer is 60
                            // seconds plus 15 per step of the difficulty's integer value, so a
                            // value of 2 gives 90 seconds. The allied generator is told to retreat
                            // at the same moment.
                            if (player.absPosition.X > 7000 && !Level6EventDone)
                            {
                                int timer = 60 + (15 * (int)gameDifficulty);

                                level6event = new TimedEvent(timer, "Hold the line!", "Prepare to destroy the bridge!");
                                Level6EventDone = true;
                                friendGen.Retreat();
                            }

                            if (Level6EventDone)
                            {
                                // A grape tank spawns at the start of the last screen, at Y 400,
                                // whenever 5 seconds of total game time have passed since the last
                                // one. TankGenTime starts at 0, so the first tank normally appears
                                // on the event's first frame.
                                if(totalGameTimeMS - TankGenTime > 5000)
                                {
                                    Level.enemyList.Add(new NewEnemy(Level.TotalLevelWidth - Level.SegmentWidth, 400, 13));

                                    Level.enemyList[Level.enemyList.Count - 1].Initialize(grapeTankTexture);
                                    TankGenTime = totalGameTimeMS;
                                }

                                level6event.Update(gameTime.ElapsedGameTime.Milliseconds);

                                // Any tank reaching X 500 or less fails the event; EndEventFail
                                // then stays set until the level 6 branch of Reset clears it.
                                for(int i = 0; i < Level.enemyList.Count; i++)
                                {
                                    if(Level.enemyList[i].type == 13 && Level.enemyList[i].pos.X <= 500)
                                    {
                                        EndEventFail = true;
                                    }
                                }

                                // open the fire hose more, but only when the player is within the area.
                                if ( level6event.GetTimeLeft() < 3 && !EndEventFail && !player.isDead)
                                {
                                    // In the event's last three seconds, while it is neither
                                    // failed nor lost to death, one SeedMortar is built 400 pixels
                                    // left of the player. It is updated every frame while those
                                    // conditions hold.
                                    if (!SeedMortarHO)
                                    {
                                        seedMort = new SeedMortar(player.absPosition.X - 400, seedShot, true, WatermelonTexture);
                                        SeedMortarHO = true;
                                    }
                                    seedMort.Update(gameTime.ElapsedGameTime.Milliseconds);
                                }

                                // Getting through the timer without a failure runs NotFatKid,
                                // while the player's death at any point during the event fails it.
                                if (level6event.IsEventComplete() && !EndEventFail && !player.isDead)
                                {
                                    player.NotFatKid();
                                }

                                if (player.isDead)
                                {
                                    EndEventFail = true;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // A mini-game requested by this frame's updates starts only after the rest of
                    // the level has moved.
                    if (doMiniGame) // check for triggering a mini game.
                    {
                        StartMiniGame();
                    }

                    // The game-over panel takes pause input without setting GamePaused, so the
                    // level keeps updating behind it. A restarts the level, B returns to the menu
                    // and Back quits.
                    if (player.isDead || EndEventFail) // reset level
                    {
                        HandlePausedInput(gameTime);
                    }
                }
                else // game paused, enable input
                {
                    // While paused only the panel input is read and nothing in the level moves.
                    HandlePausedInput(gameTime);
                }
            }
                
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Draw follows the same modes as Update but tests gameStarted first. The batch uses
            // deferred sorting and mirrored addressing on both axes, so within a level the call
            // order is the layering from back to front. That order is sky, midground, props,
            // foreground, player, army, items, boss, enemies, effects, text, then panels.
            graphics.GraphicsDevice.Clear(Color.Black);

            /*
             * 50% sure the current code solved the weird texture seam between frames on the fat
             * runs.
             */
            mainSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, new SamplerState { AddressU = TextureAddressMode.Mirror, AddressV = TextureAddressMode.Mirror });

            if (gameStarted)
            {
                // draw sky always
                mainSpriteBatch.Draw(skyTexture, new Rectangle(0,0,Level.SegmentWidth,Level.SegmentHeight), new Rectangle(0, 0, Level.SegmentWidth, Level.SegmentHeight), Color.White);
                // draw curr mid-ground frame
                mainSpriteBatch.Draw(Level.midgroundMap[CurMidFrame], new Rectangle(midFrame1start, 0, midFrame1end, Level.SegmentHeight), new Rectangle(midTex1start, 0, midTex1end, Level.SegmentHeight), Color.White);
                // overlay next mid-ground frame
                mainSpriteBatch.Draw(Level.midgroundMap[NextMidFrame], new Rectangle(midFrame2start, 0, midFrame2end, Level.SegmentHeight), new Rectangle(midTex2start, 0, midTex2end, Level.SegmentHeight), Color.White);

                // if level is the catapult level, then render the trebuchet.
                if(Level.levelNumber == 2)
                    trebuchet.Draw(mainSpriteBatch, player);

                if(Level.levelNumber == 4)
                    seedRain.Draw(mainSpriteBatch, player);

                // draw foreground parallaxed
                mainSpriteBatch.Draw(Level.foreground[CurrentBGframe], new Rectangle(0, FruitEffects.frameShake, CurrentEndPoint, Level.SegmentHeight), new Rectangle(CurrentStartPoint, 0, CurrentEndPoint, Level.SegmentHeight), Color.White);
                // The two foreground pieces use the slice values from Update: the current frame's
                // right part at the left of the screen and the next frame's left part after it.
                // Both are shifted down by FruitEffects.frameShake, which shakes only this layer.
                mainSpriteBatch.Draw(Level.foreground[NextBGframe], new Rectangle(CurrentEndPoint, FruitEffects.frameShake, NextEndPoint, Level.SegmentHeight), new Rectangle(NextStartPoint, 0, NextEndPoint, Level.SegmentHeight), Color.White);
                

                // Player's rendering call
                player.Draw(mainSpriteBatch, gameFont);

                // Army's rendering call
                for (int i = 0; i < Level.armyList.Count; i++)
                {
                    Level.armyList[i].Draw(mainSpriteBatch, player);
                }

                // Item's Rendering call
                for (int i = 0; i < Level.itemList.Count; i++)
                {
                    Level.itemList[i].DrawItem(mainSpriteBatch, player);
                }

                // Boss rendering call
                switch (Level.levelNumber)
                {
                    case 1:
                        orangeBoss.Draw(mainSpriteBatch, player);
                        break;
                    case 2:
                        bananaBoss.RenderBoss(mainSpriteBatch, player);
                        break;
                    case 3:
                        pineappleBoss.Draw(mainSpriteBatch, player);
                        break;
                    case 4:
                        melonBoss.Draw(mainSpriteBatch, player);
                        break;
                    case 5:
                        dragonBoss.Draw(mainSpriteBatch, player, gameFont);
                        break;
                    case 6:
                        friendGen.Draw(mainSpriteBatch, player);
                        if(seedMort != null)
                            seedMort.Draw(mainSpriteBatch, player);
                        break;
                    default:
                        break;
                }

                // Common Enemy Rendering call
                for (int i = 0; i < Level.monsterList.Count; i++)
                {
                    // Monsters pick their texture by type and by dying state; type 2 has no
                    // separate death texture.
                    if (Level.monsterList[i].monsterType == 0)
                    {
                        if (Level.monsterList[i].isDying)
                            Level.monsterList[i].Draw(mainSpriteBatch, orangeDeathTex, player, gameFont);
                        else
                            Level.monsterList[i].Draw(mainSpriteBatch, orangeTex, player, gameFont);
                    }
                    else if (Level.monsterList[i].monsterType == 1)
                    {
                        if(Level.monsterList[i].isDying)
                            Level.monsterList[i].Draw(mainSpriteBatch, bananaDeathTex, player, gameFont);
                        else
                            Level.monsterList[i].Draw(mainSpriteBatch, bananaTex, player, gameFont);
                    }
                    else if (Level.monsterList[i].monsterType == 2)
                    {
                        Level.monsterList[i].Draw(mainSpriteBatch, pineappleTex, player, gameFont);
                    }

                }

                // Newer enemies were handed their textures through Initialize, so drawing them
                // needs only the batch and the player.
                for (int i = 0; i < Level.enemyList.Count; i++)
                {
                    Level.enemyList[i].Draw(mainSpriteBatch, player);
                }

                FruitEffects.Draw(mainSpriteBatch, player);

                // On the completed-level panel each string is drawn twice, first in black 3 pixels
                // right and below as a shadow, then in colour. The A button image is placed in the
                // blank gap of the Press line.
                if (Level.levelFinished)
                {
                    mainSpriteBatch.DrawString(bigFont, "Level " + Level.levelNumber + " Completed!", new Vector2((Level.SegmentWidth / 4) + 3, (Level.SegmentHeight / 6) + 3), Color.Black);
                    mainSpriteBatch.DrawString(bigFont, "Level " + Level.levelNumber + " Completed!", new Vector2((Level.SegmentWidth / 4), (Level.SegmentHeight / 6)), Color.YellowGreen);

                    mainSpriteBatch.DrawString(gameFont, "Total Score:  " + Level.CurrentScore, new Vector2((Level.SegmentWidth / 4), (Level.SegmentHeight / 3)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, "Total Score:  " + Level.CurrentScore, new Vector2((Level.SegmentWidth / 4), (Level.SegmentHeight / 3)), Color.White);

                    mainSpriteBatch.DrawString(gameFont, "Minions Saved:  " + Level.MinionsSaved + "/" + Level.TotalMinions + " x 100pts", new Vector2((Level.SegmentWidth / 4), (Level.SegmentHeight / 3 + 50)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, "Minions Saved:  " + Level.MinionsSaved + "/" + Level.TotalMinions + " x 100pts", new Vector2((Level.SegmentWidth / 4), (Level.SegmentHeight / 3 + 50)), Color.White);
                    mainSpriteBatch.DrawString(gameFont, "Press               to continue. ", new Vector2((Level.SegmentWidth / 4 + 73), (Level.SegmentHeight / 3 + 323)), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, "Press               to continue. ", new Vector2((Level.SegmentWidth / 4 + 70), (Level.SegmentHeight / 3 + 320)), Color.White);
                    mainSpriteBatch.Draw(aButtonTex, new Rectangle((Level.SegmentWidth / 4 + 150), (Level.SegmentHeight / 3 + 310), 48, 48), Color.White);
                }

                // Debug starts false and nothing in this class changes it, so this overlay of
                // player marker, world position and music state only shows when its initializer is
                // edited.
                if (Debug)
                {
                    mainSpriteBatch.Draw(debugTexture, new Rectangle(player.relPosition.X, player.relPosition.Y, 10, 10), Color.Red);

                    string temp = "Location: (" + player.absPosition.X + "),(" + player.absPosition.Y + ")";
                    textLoc.X = 100;
                    textLoc.Y = 150;

                    mainSpriteBatch.DrawString(gameFont, temp, textLoc, Color.Crimson);

                    textLoc.Y = 300;
                    textLoc.X = 400;
                    mainSpriteBatch.DrawString(gameFont, MediaPlayer.Volume.ToString() + "\n" + MediaPlayer.PlayPosition.Seconds.ToString(), textLoc, Color.Crimson);
                }

                FloatingText.Draw(mainSpriteBatch, gameFont);

                // level6event is only drawn after Level6EventDone has created it.
                if (Level.levelNumber == 6 && Level6EventDone)
                {
                    level6event.Draw(mainSpriteBatch, gameFont, bigFont);
                }


                // The HUD is hidden while the completed-level panel is showing.
                if (!Level.levelFinished)
                {
                    fruitUI.Render(mainSpriteBatch, gameFont);
                }

                // The game-over and pause panels share one layout: a grey box, a shadowed title
                // and three shadowed lines. Their A, B and Back icons match the choices in
                // HandlePausedInput.
                if (player.isDead || EndEventFail)
                {
                    mainSpriteBatch.Draw(debugTexture, new Rectangle(Level.SegmentWidth / 4 + 65, Level.SegmentHeight / 3 - 15, 280, 250), Color.DarkGray);

                    mainSpriteBatch.DrawString(bigFont, "Game Over!", new Vector2((Level.SegmentWidth / 4) + 83, (Level.SegmentHeight / 3) + 3), Color.Black);
                    mainSpriteBatch.DrawString(bigFont, "Game Over!", new Vector2(((Level.SegmentWidth / 4) + 80), (Level.SegmentHeight / 3)), Color.White);

                    mainSpriteBatch.DrawString(gameFont, " Restart Level", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 73)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Restart Level", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 70)), Color.GreenYellow);
                    mainSpriteBatch.Draw(aButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 65), 40, 40), Color.White);


                    mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 128)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 125)), Color.Yellow);
                    mainSpriteBatch.Draw(bButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 120), 40, 40), Color.White);

                    mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 183)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 180)), Color.Orange);
                    mainSpriteBatch.Draw(backButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 175), 48, 48), Color.White);

                }

                // Once noSignIn is set, the trial-ended box replaces the pause panel.
                if(GamePaused && !noSignIn)
                {
                    mainSpriteBatch.Draw(debugTexture, new Rectangle(Level.SegmentWidth / 4 + 65, Level.SegmentHeight / 3 - 15, 250, 250), Color.DarkGray);
                    
                    mainSpriteBatch.DrawString(bigFont, "Paused", new Vector2((Level.SegmentWidth / 4)+83, (Level.SegmentHeight / 3) + 3), Color.Black);
                    mainSpriteBatch.DrawString(bigFont, "Paused", new Vector2((Level.SegmentWidth / 4)+80, (Level.SegmentHeight / 3)), Color.White);

                    mainSpriteBatch.DrawString(gameFont, " Resume Game", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 73)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Resume Game", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 70)), Color.GreenYellow);
                    mainSpriteBatch.Draw(aButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 65), 40, 40), Color.White);


                    mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 128)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 125)), Color.Yellow);
                    mainSpriteBatch.Draw(bButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 120), 40, 40), Color.White);

                    mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 183)) + new Vector2(3, 3), Color.Black);
                    mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 180)), Color.Orange);
                    mainSpriteBatch.Draw(backButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 175), 48, 48), Color.White);

                }
                else if(GamePaused && noSignIn)
                {
                    DrawTrialEndedBox();
                }
            }
            else if (inMiniGame)
            {
                // In mini-game mode the sky is stretched over the whole window, and then either
                // the mini-game or the transition zoom is drawn over it.
                mainSpriteBatch.Draw(skyTexture, new Rectangle(0, 0, Window.ClientBounds.Width, Window.ClientBounds.Height), new Rectangle(0, 0, Level.SegmentWidth, Level.SegmentHeight), Color.White);
                if (transitioned)
                {
                    FruitEffects.Draw(mainSpriteBatch, player);
                    switch (Level.levelNumber)
                    {

                        case 1:
                            minigame.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 2:
                            minigame2.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 3:
                            minigame3.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 4:
                            minigame4.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 5:
                            minigame5.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 6:
                            minigame6.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        case 7:
                            highScoreScreen.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                        default:
                            highScoreScreen.Draw(mainSpriteBatch, gameFont, bigFont);
                            break;
                    }

                    if (GamePaused)
                    {
                        mainSpriteBatch.Draw(debugTexture, new Rectangle(Level.SegmentWidth / 4 + 65, Level.SegmentHeight / 3 - 15, 250, 250), Color.DarkGray);

                        mainSpriteBatch.DrawString(bigFont, "Paused", new Vector2((Level.SegmentWidth / 4) + 83, (Level.SegmentHeight / 3) + 3), Color.Black);
                        mainSpriteBatch.DrawString(bigFont, "Paused", new Vector2((Level.SegmentWidth / 4) + 80, (Level.SegmentHeight / 3)), Color.White);

                        mainSpriteBatch.DrawString(gameFont, " Resume Game", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 73)) + new Vector2(3, 3), Color.Black);
                        mainSpriteBatch.DrawString(gameFont, " Resume Game", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 70)), Color.GreenYellow);
                        mainSpriteBatch.Draw(aButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 65), 40, 40), Color.White);


                        mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 128)) + new Vector2(3, 3), Color.Black);
                        mainSpriteBatch.DrawString(gameFont, " Main Menu", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 125)), Color.Yellow);
                        mainSpriteBatch.Draw(bButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 120), 40, 40), Color.White);

                        mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 138), (Level.SegmentHeight / 3 + 183)) + new Vector2(3, 3), Color.Black);
                        mainSpriteBatch.DrawString(gameFont, " Quit", new Vector2((Level.SegmentWidth / 4 + 135), (Level.SegmentHeight / 3 + 180)), Color.Orange);
                        mainSpriteBatch.Draw(backButtonTex, new Rectangle((Level.SegmentWidth / 4 + 80), (Level.SegmentHeight / 3 + 175), 48, 48), Color.White);
                    }
                }
                else
                {
                    // The zoom image grows from the screen centre. At transPercent p it is (1 + p)
                    // times the texture size, with its top-left at half the screen times (1 - p).
                    // At p = 0.5 on a 1000-wide screen, the left edge is at 250 and the image is
                    // one and a half times its width.
                    mainSpriteBatch.Draw(TransitionTexture, new Rectangle(Level.SegmentWidth / 2 - (int)(((Level.SegmentWidth / 2f)) * transPercent),
                                                                          Level.SegmentHeight / 2 - (int)(((Level.SegmentHeight / 2f)) * transPercent),
                        (int)((1f + transPercent) * TransitionTexture.Width),
                        (int)((1f + transPercent) * TransitionTexture.Height)), Color.White);
                }

            }
            else if (inComic)
            {
                Comic.Draw(mainSpriteBatch, gameFont);
            }
            else// show Splashscreen
            {
                menuScreen.Draw(mainSpriteBatch, gameFont);
            }

            mainSpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Meant for initialization of all NEW level data (reset/initialize method).
        /// </summary>
        public void Reset()
        {
            // initiate a new level
            if (Level.levelFinished)
            {
                // A finished level advances the number, so this call loads the next level; a
                // restart with the level unfinished reloads the same one.
                Level.levelNumber++;
            }

            // Reset runs both right after Content.Unload (when a comic ends) and for in-level
            // restarts, so every branch reloads all the assets its level draws. Repeated loads of
            // the same asset name are answered from the content manager's cache. The per-level
            // loads are followed by a common reset of player, enemies, army and scroll.
            miniGameTexture = Content.Load<Texture2D>(@".\Textures\MGmarker1");
            MG6MarkerTex = Content.Load<Texture2D>(@".\Textures\MGMarker6");
            shadingTexture = Content.Load<Texture2D>(@".\Textures\shading");

            Level.Reset(Content);
            // The button icons are reloaded here for the same reason as the level textures: a
            // preceding Content.Unload releases them.
            LoadGamePadTextures();
            MusicOn = false;

            switch (Level.levelNumber)
            { 
                    // initiate level textures/data
                case 1:
                    // Level 1 begins a fresh run. The end-of-level camera lock is released, the
                    // veteran list is emptied and the mini-game counter restarts at 1.
                    LockScreenScroll = false;
                    veteranUnitList = new List<int>();

                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");

                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");
                    Level.MiniGameCount = 1;
                    MG1_Instructions = Content.Load<Texture2D>(@".\Textures\MG1_Instruct");
                    targ = Content.Load<Texture2D>(@".\Textures\target");
                    appleCannon = Content.Load<Texture2D>(@".\Textures\AppleCannon");

                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);

                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDrop");
                    skyData = new Point(skyTexture.Width, skyTexture.Height);
                    aPlayer = Content.Load<Texture2D>(@".\Textures\Player");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    // player.Initialize runs on every level load with that level's sprite. Level 3
                    // uses the alternate B textures for the player, sky, army and plant.
                    player.Initialize(aPlayer, seedShot);
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");
                    orangeTex = Content.Load<Texture2D>(@".\Textures\Orange");
                    orangeDeathTex = Content.Load<Texture2D>(@".\Textures\OrangeDeath");
                    bananaTex = Content.Load<Texture2D>(@".\Textures\Banana");
                    bananaDeathTex = Content.Load<Texture2D>(@".\Textures\BananaDeath");
                    orangeBossTex = Content.Load<Texture2D>(@".\Textures\OrangeBoss");
                    // Each boss gets its textures and is then reset, whether the level is new or
                    // being restarted.
                    orangeBoss.Initialize(orangeBossTex);
                    orangeBossDeathTex = Content.Load<Texture2D>(@".\Textures\OrangeBossDeath");
                    orangeBoss.Reset();
                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");

                    LoadEffects();

                    // Each signed-in gamer's rich presence is set to the co-op level mode, with
                    // the level number as its value; the branches for levels 2 to 6 do the same.
                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 1;
                    }
                    break;
                case 2:
                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");
                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");

                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);

                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDrop");
                    skyData = new Point(skyTexture.Width, skyTexture.Height);
                    aPlayer = Content.Load<Texture2D>(@".\Textures\Player");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    player.Initialize(aPlayer, seedShot);
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");
                    orangeTex = Content.Load<Texture2D>(@".\Textures\Orange");
                    orangeDeathTex = Content.Load<Texture2D>(@".\Textures\OrangeDeath");
                    bananaTex = Content.Load<Texture2D>(@".\Textures\Banana");
                    bananaDeathTex = Content.Load<Texture2D>(@".\Textures\BananaDeath");
                    pineappleTex = Content.Load<Texture2D>(@".\Textures\PineapplePlant");
                    orangeCopterTex = Content.Load<Texture2D>(@".\Textures\OrangeCopter");
                    bananaCannonTex = Content.Load<Texture2D>(@".\Textures\CannonShot");
                    pineCannonTex = Content.Load<Texture2D>(@".\Textures\CannonShotPineapple");
                    cloudMGTex = Content.Load<Texture2D>(@".\Textures\CloudsMG");
                    SingleBarTexture = Content.Load<Texture2D>(@".\Textures\SingleBar");

                    bossTex = Content.Load<Texture2D>(@".\Textures\Boss");
                    bananaBoss.Initialize(bossTex);
                    bananaBoss.Reset();
                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");

                    LoadEffects();

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 2;
                    }
                    break;
                case 3:
                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");
                    MG3BGTexture = Content.Load<Texture2D>(@".\Textures\MiniGame3_BG");
                    MG3CoconutTexture = Content.Load<Texture2D>(@".\Textures\MiniGame3_Coconut");
                    MG3MinionTexture = Content.Load<Texture2D>(@".\Textures\MiniGame3_Minions");
                    MG3PlayerTexture = Content.Load<Texture2D>(@".\Textures\MiniGame3_Player");
                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");

                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);

                    aPlayer = Content.Load<Texture2D>(@".\Textures\PlayerB");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    player.Initialize(aPlayer, seedShot);
                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDropB");
                    pineappleTex = Content.Load<Texture2D>(@".\Textures\PineapplePlantB");
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMYB");

                    CoconutTexture = Content.Load<Texture2D>(@".\Textures\CoconutBomb");
                    MangoTexture = Content.Load<Texture2D>(@".\Textures\Mango");
                    PineappleBossTexture = Content.Load<Texture2D>(@".\Textures\PineappleBoss");
                    GreyTexture = Content.Load<Texture2D>(@".\Textures\GreyRectangle");
                    pineappleBoss.Initialize(PineappleBossTexture, GreyTexture);
                    pineappleBoss.Reset();
                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");

                    LoadEffects();

                    // Only the level 3 and level 6 branches change the song. Other levels keep
                    // whatever is playing, such as the level 1 song started by comic 1.
                    currentSong = Content.Load<Song>(@"Audio\Level3");
                    MediaPlayer.Play(currentSong);

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 3;
                    }
                    break;
                case 4:
                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");
                    MG4_Apple = Content.Load<Texture2D>(@".\Textures\MG4_Apple");
                    MG4_Grapes = Content.Load<Texture2D>(@".\Textures\MG4_Grapes");
                    MG4_Grass = Content.Load<Texture2D>(@".\Textures\MG4_Grass");
                    MG4_TreeTop = Content.Load<Texture2D>(@".\Textures\MG4_TreeTop");
                    MG4_Exit = Content.Load<Texture2D>(@".\Textures\EXIT");
                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");
                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);

                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDrop");
                    skyData = new Point(skyTexture.Width, skyTexture.Height);
                    aPlayer = Content.Load<Texture2D>(@".\Textures\Player");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    player.Initialize(aPlayer, seedShot);
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");

                    // Seed rain shares the player's seed texture.
                    seedRain.Initialize(seedShot);

                    OrangeZombieTexture = Content.Load<Texture2D>(@".\Textures\OrangeZombie");
                    BananaZombieTexture = Content.Load<Texture2D>(@".\Textures\BananaZombie");
                    GrapeTexture = Content.Load<Texture2D>(@".\Textures\Grape");
                    WatermelonTexture = Content.Load<Texture2D>(@".\Textures\Watermelon");

                    melonBoss.Initialize(WatermelonTexture, seedShot);
                    Level.MiniGameCount = 1;
                    melonBoss.Reset();

                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");

                    LoadEffects();

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 4;
                    }
                    break;

                case 5:
                    MG5_done = false; // set up for a new run
                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDropC");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");
                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");
                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);
                    skyData = new Point(skyTexture.Width, skyTexture.Height);
                    aPlayer = Content.Load<Texture2D>(@".\Textures\Player");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    player.Initialize(aPlayer, seedShot);
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");
                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");
                    FrozenBananaTexture = Content.Load<Texture2D>(@".\Textures\FrozenBanana");
                    FrozenOrangeTexture = Content.Load<Texture2D>(@".\Textures\FrozenOrange");
                    GrapeTexture = Content.Load<Texture2D>(@".\Textures\Grape");
                    OrangeZombieTexture = Content.Load<Texture2D>(@".\Textures\OrangeZombie");
                    BananaZombieTexture = Content.Load<Texture2D>(@".\Textures\BananaZombie");
                    BigVineTexture = Content.Load<Texture2D>(@".\Textures\BigVine");
                    SmallVineTexture = Content.Load<Texture2D>(@".\Textures\SmallVine");
                    DragonBossTexture = Content.Load<Texture2D>(@".\Textures\DragonFruit");
                    MotherVineTexture = Content.Load<Texture2D>(@".\Textures\MotherVine");
                    snowballTexture = Content.Load<Texture2D>(@".\Textures\Snowball");
                    cliffTexture = Content.Load<Texture2D>(@".\Textures\Cliffs");
                    cliffSolidTex = Content.Load<Texture2D>(@".\Textures\CliffsSolidMap");
                    // The dragon boss is only initialized here, with no separate reset call.
                    dragonBoss.Initialize(DragonBossTexture);

                    LoadEffects();

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 5;
                    }
                    break;
                case 6:
                    SeedMortarHO = false; // Seed Mortar Has Occured
                    Level6EventDone = false;
                    seedMort = null;
                    Level6EventDone = false;
                    level6event = null;
                    // EndEventFail is static, so clearing it here keeps a failed event from
                    // bringing up the game-over panel again on the retry.
                    EndEventFail = false;

                    debugTexture = Content.Load<Texture2D>(@".\Textures\debugMarker");
                    skyTexture = Content.Load<Texture2D>(@".\Textures\SkyDropD");
                    gameFont = Content.Load<SpriteFont>("Arial");
                    bigFont = Content.Load<SpriteFont>("BigImpact");
                    TransitionTexture = Content.Load<Texture2D>(@".\Textures\TransitionPose");
                    BarBGTexture = Content.Load<Texture2D>(@".\Textures\BarBG");
                    fruitUI.LoadContent(Content, BarBGTexture);
                    skyData = new Point(skyTexture.Width, skyTexture.Height);
                    aPlayer = Content.Load<Texture2D>(@".\Textures\Player");
                    seedShot = Content.Load<Texture2D>(@".\Textures\APPLESEED");
                    player.Initialize(aPlayer, seedShot);
                    armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");
                    itemTextures = Content.Load<Texture2D>(@".\Textures\ITEMS");
                    grapeTankTexture = Content.Load<Texture2D>(@".\Textures\GrapeTank");
                    MG6_bgTex = Content.Load<Texture2D>(@".\Textures\MG6_Bg");

                    orangeTex = Content.Load<Texture2D>(@".\Textures\Orange");
                    bananaTex = Content.Load<Texture2D>(@".\Textures\Banana");
                    OrangeZombieTexture = Content.Load<Texture2D>(@".\Textures\OrangeZombie");
                    BananaZombieTexture = Content.Load<Texture2D>(@".\Textures\BananaZombie");
                    GrapeTexture = Content.Load<Texture2D>(@".\Textures\Grape");
                    BigVineTexture = Content.Load<Texture2D>(@".\Textures\BigVine");
                    SmallVineTexture = Content.Load<Texture2D>(@".\Textures\SmallVine");
                    WatermelonTexture = Content.Load<Texture2D>(@".\Textures\Watermelon");
                    HighScorePlateTex = Content.Load<Texture2D>(@".\Textures\HighScorePlate");

                    // A new FriendGenerator is built on every level 6 load, replacing the previous
                    // one with fresh allies.
                    friendGen = new FriendGenerator(armyTexture, bananaTex, orangeTex);

                    LoadEffects();

                    currentSong = Content.Load<Song>(@"Audio\Level6");
                    MediaPlayer.Play(currentSong);

                    foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.CoOpLevel;
                        gamer.Presence.PresenceValue = 6;
                    }
                    break;

                case 7:
                    // Level 7 only needs the high-score plate; the sky and army textures it uses
                    // come from the previous level load.
                    HighScorePlateTex = Content.Load<Texture2D>(@".\Textures\HighScorePlate");
                    break;

                default:
                    break;
            }

            //kill the user's fat if dead or killed by first boss
            if (player.isDead || !player.isFat)
            {
                // Score carries across levels only for a living player who is still fat; death or
                // a lost fat state sets it to 0.
                Level.CurrentScore = 0;
            }
            // The score check above reads isDead and isFat before player.Reset runs.
            player.Reset();

            // reset enemy AI
            for (int i = 0; i < Level.enemyList.Count; i++)
            {
                // Enemies placed by Level.Reset get their textures by type here. Types without a
                // case, such as 0 to 2, are left untouched.
                switch (Level.enemyList[i].type)
                {
                    case 3: // coconut
                        Level.enemyList[i].Initialize(CoconutTexture);
                        break;
                    case 4: // mango
                        Level.enemyList[i].Initialize(MangoTexture);
                        break;
                    case 5: // orange zombie
                        Level.enemyList[i].Initialize(OrangeZombieTexture);
                        break;
                    case 6: // banana zombie
                        Level.enemyList[i].Initialize(BananaZombieTexture);
                        break;
                    case 7: // grape
                        Level.enemyList[i].Initialize(GrapeTexture);
                        break;
                    case 8: // frozen orange zombie
                        Level.enemyList[i].Initialize(FrozenOrangeTexture);
                        break;
                    case 9: // frozen banana zombie
                        Level.enemyList[i].Initialize(FrozenBananaTexture);
                        break;
                    case 10: // big vine
                        Level.enemyList[i].Initialize(BigVineTexture);
                        break;
                    case 11: // small vine
                        Level.enemyList[i].Initialize(SmallVineTexture);
                        break;
                    case 12: // mother vine
                        Level.enemyList[i].Initialize(MotherVineTexture);
                        break;
                    case 13: // tank
                        Level.enemyList[i].Initialize(grapeTankTexture);
                        break;
                    default:
                        // do nothing
                        break;
                }
            }
            // These NewEnemy counters are static and shared by every enemy, so they restart at 0
            // for the new level and grape spawning begins well under its cap of 50.
            NewEnemy.RootCount = 0;
            NewEnemy.TotalGrapeMobs = 0;

            // reset army AI
            for (int i = 0; i < Level.armyList.Count; i++)
            {
                // Each army unit is re-initialized with the level's army texture and given its
                // list index as ID.
                Level.armyList[i].Init(armyTexture);
                Level.armyList[i].SetUnitID(i);
            }

            //reset background values
            bgLocation = 0;

            // The slice values go back to the first segment so Draw has sane values before the
            // first level Update recomputes them.
            CurrentBGframe = 0;
            NextBGframe = 1;

            CurrentStartPoint = 0;
            CurrentEndPoint = Level.SegmentWidth - 1;
            NextStartPoint = 0;
            NextEndPoint = 0;

            midFrame1end = Level.SegmentWidth - 1;
            midTex2end = 0;

            CurMidFrame = 0;
            NextMidFrame = 1;

            //reset bools for items and boss
            doReset = false;
            // Clearing itemAdded lets the next boss death drop its item.
            itemAdded = false;

            //reset music;
            MusicOn = false;
        }

        // Creates a specified minigame based on currentLevel
        /// <summary>
        /// This is for multi use and is called by update under a specified circumstance.
        /// </summary>
        public void StartMiniGame()
        {
            // StartMiniGame switches play to the current level's mini-game. The zoom plays first,
            // because transitioned starts false and every mini-game exit sets it false again.
            inMiniGame = true; //set flag, used by update and draw function to check if special rendering is needed

            doMiniGame = false; //reset value to false so that it can trigger again when it's time
            gameStarted = false; // also use the special rendering

            // initialize specific minigames
            switch (Level.levelNumber)
            {
                case 1:
                    // Each case builds a fresh mini-game from textures the level's Reset branch
                    // loaded and plays an intro sound; Update drops the object once gameOver is
                    // set. The mini-game must therefore belong to the level that is currently
                    // loaded.
                    minigame = new RTSminigame();
                    minigame.Initialize(armyTexture, orangeTex, targ, seedShot, appleCannon, Content, 0, MG1_Instructions);

                    // start intro sound for the minigame
                    Sound.Play(Sounds.Charge);

                    break;

                case 2:
                    minigame2 = new FlyingMiniGame();
                    minigame2.Initialize(aPlayer, bananaCannonTex, pineCannonTex, orangeCopterTex, cloudMGTex, SingleBarTexture, BarBGTexture, seedShot, windEffectTex);

                    // turn the music up!
                    Sound.Play(Sounds.WoahFall);
                    break;

                case 3:
                    minigame3 = new CoconutMiniGame();
                    minigame3.Initialize(MG3CoconutTexture, MG3PlayerTexture, MG3MinionTexture, MG3BGTexture);

                    // turn the music up!
                    Sound.Play(Sounds.Woah);
                    break;

                case 4:
                    minigame4 = new MazeMiniGame();
                    minigame4.Initialize(MG4_Grass, MG4_TreeTop, MG4_Apple, MG4_Grapes, MG4_Exit);

                    // turn the music up!
                    Sound.Play(Sounds.Charge);
                    break;

                case 5:
                    minigame5 = new CliffMiniGame();
                    minigame5.Initialize(cliffTexture, aPlayer, snowballTexture, GrapeTexture, cliffSolidTex);

                    Sound.Play(Sounds.WoahFall);
                    break;

                case 6:
                    minigame6 = new DefendMiniGame();
                    minigame6.Initialize(aPlayer, seedShot, MG6_bgTex, grapeTankTexture, orangeTex, bananaTex, armyTexture);

                    Sound.Play(Sounds.Charge);
                    break;

                case 7:
                    // Level 7, and any other number, builds the high-score screen from the sky,
                    // army and plate textures left by the last level load.
                    highScoreScreen = new HighScores();
                    highScoreScreen.Initialize(skyTexture, armyTexture, HighScorePlateTex);
                    break;

                default:
                    highScoreScreen = new HighScores();
                    highScoreScreen.Initialize(skyTexture, armyTexture, HighScorePlateTex);
                    break;
            }
        }

        /// <summary>
        /// For the love of making non-drunk-driving code... load the menu content here...
        /// </summary>
        public void LoadMenu()
        {
            // LoadMenu loads the fonts, menu art and button icons, hands them to the splash screen
            // and restarts the menu song. It also sets every signed-in gamer's presence to
            // survival mode. The pause menu and high-score exits call Content.Unload just before
            // this, so everything the menu draws has to be loaded here.
            MusicOn = false;
            gameFont = Content.Load<SpriteFont>("Arial");
            bigFont = Content.Load<SpriteFont>("BigImpact");

            menuBGTexture = Content.Load<Texture2D>(@".\Textures\MenuBackdrop");
            menuTexture = Content.Load<Texture2D>(@".\Textures\TitleScreen");
            cursorTexture = Content.Load<Texture2D>(@".\Textures\Cursor");
            controlTexture = Content.Load<Texture2D>(@".\Textures\Instructions");
            LoadGamePadTextures();

            armyTexture = Content.Load<Texture2D>(@".\Textures\AppleARMY");
            cloudTexture = Content.Load<Texture2D>(@".\Textures\Clouds");

            menuScreen.Initialize(menuBGTexture, cursorTexture, armyTexture, cloudTexture, menuTexture, controlTexture);

            currentSong = Content.Load<Song>(@"Audio\Menu");
            MediaPlayer.Play(currentSong);

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.SurvivalMode;
            }
        }

        /// <summary>
        /// Loads the effects and trebuchet parts shared by every level.
        /// </summary>
        public void LoadEffects()
        {
            // Clearing first keeps the effect list at exactly these four entries however often
            // levels load. The effects are always added in the same order: impact, wind, dust,
            // splash. The trebuchet's textures are set here too, so every level load refreshes
            // them.
            if (FruitEffects.effectList.Count != 0)
            {
                FruitEffects.ClearEffectList();
            }
            // every level will have these effects
            impactEffectTex = Content.Load<Texture2D>(@".\Textures\Impact-EFFECT-00");
            FruitEffects.AddEffect(impactEffectTex, 4, false, false, false);

            armTex = Content.Load<Texture2D>(@".\Textures\TrebArm");
            basketTex = Content.Load<Texture2D>(@".\Textures\TrebBasket");
            trebuchet.Initialize(basketTex, armTex);

            windEffectTex = Content.Load<Texture2D>(@".\Textures\Wind");
            FruitEffects.AddEffect(windEffectTex, 24, false, true, true);

            DustTexture = Content.Load<Texture2D>(@".\Textures\DustEffect");
            FruitEffects.AddEffect(DustTexture, 32, false, false, false);

            SplashTexture = Content.Load<Texture2D>(@".\Textures\SplashEffect");
            FruitEffects.AddEffect(SplashTexture, 8, false, false, false);
        }

        /// <summary>
        /// Pauses the game and banks the level time played so far.
        /// </summary>
        public static void PauseGame()
        {
            // PauseGame banks the level time played since startTime. With startTime 100 and
            // totalRealTime 160, 60 seconds go into timeBucket. It is static so other classes can
            // pause too; in this class the guide check in Update and the level 3 trial branch call
            // it.
            GamePaused = true;
            Level.timeBucket += Level.totalRealTime - Level.startTime;
        }

        /// <summary>
        /// Should resume the game in a kosher manner
        /// </summary>
        /// <param name="gameTime"></param>
        public void ResumeGame(GameTime gameTime)
        {
            // ResumeGame restarts the level clock at the current game time so the paused span
            // isn't counted. Resuming at 200 seconds sets both totalRealTime and startTime to 200,
            // and the next pause banks only time played after that.
            GamePaused = false;
            Level.totalRealTime = (int)gameTime.TotalGameTime.TotalSeconds;
            Level.startTime = Level.totalRealTime;
        }

        /// <summary>
        /// Handles input on the pause, game over and trial ended screens.
        /// </summary>
        /// <param name="time"></param>
        public void HandlePausedInput(GameTime time)
        {
            // Keyboard and pad are read once per call, only fresh presses count, and the states
            // are stored as the previous ones at the end. Normally Enter or A resumes, or on game
            // over requests a level restart with level 1 stats, Q or Back quits, and M or B
            // returns to the menu with new-game values. With noSignIn set, only B or Back does
            // anything, and it exits.
            curPausedKeys = Keyboard.GetState();
            curPauseGP = GamePad.GetState(playerIndex);

            if (!noSignIn)
            {
                if (((curPausedKeys.IsKeyDown(Keys.Enter) && lastPausedKeys.IsKeyUp(Keys.Enter))) || IsButtonHit(Buttons.A))
                {
                    if (player.isDead || EndEventFail)
                    {
                        // The restart is deferred: the next level-mode Update sees player.doReset
                        // and calls Reset, which advances the level only if Level.levelFinished is
                        // set.
                        player.doReset = true;
                        player.PlayerLevel = 1;
                        player.MaxHp = 200;
                        player.xp = 0;
                        player.hitBoxSize = 86;
                    }
                    else
                    {
                        ResumeGame(time);
                    }
                }

                if (((curPausedKeys.IsKeyDown(Keys.Q) && lastPausedKeys.IsKeyUp(Keys.Q))) || IsButtonHit(Buttons.Back))
                {
                    // Besides calling Exit, this raises exitGame, which makes every later Update
                    // call Exit again.
                    exitGame = true;
                    Exit();
                }

                if (((curPausedKeys.IsKeyDown(Keys.M) && lastPausedKeys.IsKeyUp(Keys.M))) || IsButtonHit(Buttons.B))
                {
                    // Returning to the menu clears gameStarted, releases all content, reloads the
                    // menu and resets level, comic, score, veterans and player stats. CurrentHp is
                    // restored here as well, which the restart path above does not do.
                    gameStarted = false;
                    Content.Unload();
                    LoadMenu();
                    Level.levelNumber = 1;
                    Comic.ComicNumber = 1;
                    Comic.LoadComicResources();
                    GamePaused = false;
                    Level.CurrentScore = 0;
                    veteranUnitList = new List<int>();
                    player.PlayerLevel = 1;
                    player.CurrentHp = 200;
                    player.MaxHp = 200;
                    player.hitBoxSize = 86;
                }
            }
            else 
            {  // special input layer for trial dialog, when game shut down.
                // Once the trial has ended, B or Back is the only input, and it closes the game.
                if (IsButtonHit(Buttons.B) || IsButtonHit(Buttons.Back))
                {
                    Exit();
                }
            }

            // Saving the states here is what turns the next call's down-and-previously-up tests
            // into single-frame presses.
            lastPausedKeys = curPausedKeys;
            lastPauseGP = curPauseGP;
        }

        /// <summary>
        /// HandleCheatInput is polled only on the menu. Holding both bumpers and both triggers
        /// outside trial mode sets comic 7 and level 6 and enters the comic, and when that comic
        /// ends the last branch of the comic handling loads level 6 through Reset. It also stores
        /// the last-state pair, so later IsButtonHit checks compare against the menu's final frame.
        /// </summary>
        public void HandleCheatInput()
        {
            curPausedKeys = Keyboard.GetState();
            curPauseGP = GamePad.GetState(playerIndex);

            // cheat code: skip ahead to the final boss
            if (!Guide.IsTrialMode && curPauseGP.IsButtonDown(Buttons.LeftShoulder) && curPauseGP.IsButtonDown(Buttons.RightShoulder)  && curPauseGP.IsButtonDown(Buttons.LeftTrigger)  && curPauseGP.IsButtonDown(Buttons.RightTrigger))
            {
                Comic.ComicNumber = 7;
                Level.levelNumber = 6;
                Level.levelFinished = false;
                Comic.LoadComicResources();
                inComic = true;
            }

            lastPausedKeys = curPausedKeys;
            lastPauseGP = curPauseGP;

        }

        /// <summary>
        /// DrawTrialEndedBox draws a 300 by 280 grey box whose top-left is 135 pixels left of and
        /// 115 pixels above the screen centre. The title and message are shadowed like the other
        /// panels. A 40-pixel B icon sits 20 pixels in from the box's left edge and 45 pixels up
        /// from its bottom, labelled Exit Game, matching the B or Back exit in HandlePausedInput.
        /// </summary>
        public void DrawTrialEndedBox()
        {
            Rectangle box = new Rectangle((Level.SegmentWidth / 2) - 135, (Level.SegmentHeight / 2) - 115, 300, 280);
            mainSpriteBatch.Draw(debugTexture, box, Color.DarkGray);

            mainSpriteBatch.DrawString(bigFont, "Trial Ended", new Vector2((Level.SegmentWidth / 2) - 117, (Level.SegmentHeight / 2) - 97), Color.Black);
            mainSpriteBatch.DrawString(bigFont, "Trial Ended", new Vector2((Level.SegmentWidth / 2) - 120, (Level.SegmentHeight / 2) - 100), Color.White);
                
            mainSpriteBatch.DrawString(gameFont, "Please log onto Xbox Live\n and purchase Bobbin's \nQuest to continue!\nThanks for playing!", new Vector2((Level.SegmentWidth / 2) - 117, (Level.SegmentHeight / 2) - 27), Color.Black);
            mainSpriteBatch.DrawString(gameFont, "Please log onto Xbox Live\n and purchase Bobbin's \nQuest to continue!\nThanks for playing!", new Vector2((Level.SegmentWidth / 2) - 120, (Level.SegmentHeight / 2) - 30), Color.GreenYellow);

            Rectangle rBounds = new Rectangle(box.Left + 20, box.Bottom - 45, 40, 40); // not the most used bit of the code
            mainSpriteBatch.DrawString(gameFont, "Exit Game", new Vector2(rBounds.Right + 12, rBounds.Top + 2), Color.Black);
            mainSpriteBatch.DrawString(gameFont, "Exit Game", new Vector2(rBounds.Right + 10, rBounds.Top), Color.Yellow);
            mainSpriteBatch.Draw(bButtonTex, rBounds, Color.White);
        }

        /// <summary>
        /// IsButtonHit is true only when the button is down in curPauseGP and up in lastPauseGP.
        /// Both states are written only by HandlePausedInput and HandleCheatInput, so the previous
        /// state comes from the last call to either one, which may be many frames earlier.
        /// </summary>
        private bool IsButtonHit(Buttons button)
        {
            if (curPauseGP.IsButtonDown(button) && lastPauseGP.IsButtonUp(button))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// LoadGamePadTextures loads the ten controller icons into their public static fields.
        /// LoadMenu and the start of every Reset call it, after any Content.Unload has released the
        /// old ones.
        /// </summary>
        public void LoadGamePadTextures()
        {
            // load up all the quick pauses for the game!
            aButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerButtonA");
            xButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerButtonX");
            yButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerButtonY");
            bButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerButtonB");
            startButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerStart");
            backButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerBack");
            thumbTex = Content.Load<Texture2D>(@".\Textures\xboxControllerLeftThumbstick");
            dpadTex = Content.Load<Texture2D>(@".\Textures\xboxControllerDPad");
            rtButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerRightTrigger");
            ltButtonTex = Content.Load<Texture2D>(@".\Textures\xboxControllerLeftTrigger");
        }
    }
}

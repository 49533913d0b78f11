using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using BobbinsQuest;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BobbinsQuest.Tests
{
    /// <summary>
    /// Starts Game1 as Program does, then runs it frame by frame on simulated time
    /// and presses keys through MonoGame's own keyboard state.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Update and Draw are protected, so they are called by reflection. This runs frames
        /// without Game.Run or a real clock.
        /// </summary>
        static readonly MethodInfo update = typeof(Game1).GetMethod("Update", Hidden);
        static readonly MethodInfo draw = typeof(Game1).GetMethod("Draw", Hidden);
        /// <summary>
        /// 16 ms per frame, so Step(30) moves the clock 480 ms.
        /// </summary>
        static readonly TimeSpan frame = TimeSpan.FromMilliseconds(16);

        public readonly Game1 Game;
        public TimeSpan total;

        public GameDriver()
        {
            // a new game in this process starts from the statics a fresh process has
            Game1.gameStarted = Game1.inComic = Game1.inMiniGame = Game1.doMiniGame = false;
            Game1.GamePaused = Game1.exitGame = Game1.EndEventFail = false;
            Level.levelFinished = false;
            Level.CurrentScore = 0;
            Comic.ComicNumber = 1;
            // Trial mode is on by default. Tests that need the paid game clear it after
            // construction.
            Guide.SimulateTrialMode = true;

            Game = new Game1();
            // One real frame gets the game initialized and its content loaded before stepping
            // starts.
            Game.RunOneFrame();
            // The first Step then reports a total of 1.016 s.
            total = TimeSpan.FromSeconds(1);
        }

        static List<Keys> PressedKeys
        {
            // MonoGame keeps the held keys in this private static list, and Keyboard.GetState
            // reports whatever is in it.
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>Reads a field of one of the game's objects that the game keeps to itself.</summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Sets a field of one of the game's objects that the game keeps to itself.</summary>
        public static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        /// <summary>Puts Bobbin at x, with the screen scrolled around him as the game does.</summary>
        public static void Teleport(Player bobbin, int x)
        {
            bobbin.absPosition.X = x;
            // 400 is half of the 800-pixel screen width. CorrectBGLoc then places the background
            // from the absolute x.
            bobbin.relPosition.X = 400;
            bobbin.CorrectBGLoc();
        }

        public T Field<T>(string name)
        {
            return (T)typeof(Game1).GetField(name, Hidden).GetValue(Game);
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                total += frame;
                GameTime time = new GameTime(total, frame);
                FrameworkDispatcher.Update(); // as Game.DoUpdate does: returns finished sounds to the pool
                update.Invoke(Game, new object[] { time });
                draw.Invoke(Game, new object[] { time });
                Game.GraphicsDevice.Present();
            }
        }

        /// <summary>Steps until the condition holds; fails after the given number of frames.</summary>
        public void StepUntil(Func<bool> done, int maxFrames, string what)
        {
            // Checks before each step, so a condition that already holds takes no frames.
            for (int i = 0; i < maxFrames && !done(); i++)
                Step();
            if (!done())
                throw new Xunit.Sdk.XunitException("never reached: " + what);
        }

        public void Hold(Keys key, int frames)
        {
            PressedKeys.Add(key);
            Step(frames);
            // The key is up again on the next frame.
            PressedKeys.Remove(key);
        }

        public void Press(Keys key)
        {
            Hold(key, 1);
            // The extra released frame lets edge-triggered code see the key go up, so a second
            // Press of the same key counts as new.
            Step();
        }

        /// <summary>
        /// Goes from the title menu to level n the way the game's cheat does: its comic, then the level.
        /// </summary>
        public void StartLevel(int n)
        {
            Comic.ComicNumber = n == 6 ? 7 : n; // level 6 follows comics 6 and 7
            Level.levelNumber = n;
            // Changing ComicNumber needs the comic's resources loaded again.
            Comic.LoadComicResources();
            Game1.inComic = true;
            Step();
            Press(Keys.S);
            StepUntil(() => Game1.gameStarted, 60, "level " + n);
        }

        // A virtual game pad made by SDL, which MonoGame reads as player one's pad.
        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SDL)] static extern void SDL_JoystickUpdate();
        /// <summary>
        /// The order follows SDL's game controller button numbers, and the index in this array is
        /// the button sent. Keep the order.
        /// </summary>
        static readonly Buttons[] padButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        /// <summary>
        /// -1 until a pad is first used; the pad is attached only then.
        /// </summary>
        int padIndex = -1;
        IntPtr pad;

        void SetPad(Buttons[] buttons, bool down)
        {
            if (padIndex < 0)
            {
                // Type 1 is an SDL game controller. Its 6 axes are the two sticks' x and y, then
                // the left and right triggers at 4 and 5.
                padIndex = SDL_JoystickAttachVirtual(1, 6, padButtons.Length, 0);
                pad = SDL_JoystickOpen(padIndex);
                // Registers the new device index with MonoGame's GamePad, which is private.
                typeof(GamePad).GetMethod("AddDevice", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { padIndex });
            }
            foreach (Buttons button in buttons)
            {
                if (button == Buttons.LeftTrigger || button == Buttons.RightTrigger)
                    SDL_JoystickSetVirtualAxis(pad, button == Buttons.LeftTrigger ? 4 : 5, (short)(down ? short.MaxValue : 0));
                else
                    SDL_JoystickSetVirtualButton(pad, Array.IndexOf(padButtons, button), (byte)(down ? 1 : 0));
            }
            // Makes SDL take up the new values before the next frame reads the pad.
            SDL_JoystickUpdate();
        }

        /// <summary>Holds the buttons down together for one frame on player one's pad, then lets go.</summary>
        public void PressPad(params Buttons[] buttons)
        {
            SetPad(buttons, true);
            Step();
            // As with Press, one released frame follows so the next press is seen as new.
            SetPad(buttons, false);
            Step();
        }

        public void Dispose()
        {
            if (padIndex >= 0)
            {
                // MonoGame's devices are closed before SDL detaches the pad.
                typeof(GamePad).GetMethod("CloseDevices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                SDL_JoystickDetachVirtual(padIndex);
            }
            // The key list is static and would carry into the next game.
            PressedKeys.Clear();
            Game.Dispose();
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DoubleVision.Tests
{
    /// <summary>
    /// The game steps under a test's control: Update and Draw with a chosen frame time.
    /// </summary>
    class TestGame : DoubleVision
    {
        TimeSpan total;

        public void Step(double seconds)
        {
            TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
            total += elapsed;
            GameTime time = new GameTime(total, elapsed);
            Update(time);
            Draw(time);
        }
    }

    /// <summary>
    /// One game for the whole run, on a thread of its own, since GL works on the thread that made
    /// it. Two SDL virtual pads are attached first, so the game sees pads One and Two connected;
    /// tests press buttons through the InputState values they hand to a screen.
    /// </summary>
    static class Harness
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public static TestGame Game;
        public static ScreenManager Manager;
        public static readonly string Storage = Path.Combine(Path.GetTempPath(), "dv-tests-" + Environment.ProcessId);

        static Thread thread;

        static void Start()
        {
            StorageDevice.Root = Storage;
            AttachVirtualPads(2);
            Game = new TestGame();
            Manager = Game.Components.OfType<ScreenManager>().Single();
            Game.RunOneFrame();
            // No window manager gives the window focus under Xvfb, so the game is made active.
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, true);
        }

        /// <summary>
        /// Runs the action on the game's thread and rethrows what it threw.
        /// </summary>
        public static void Run(Action action)
        {
            if (thread == null)
            {
                thread = new Thread(() =>
                {
                    foreach (Action queued in work.GetConsumingEnumerable())
                        queued();
                });
                thread.IsBackground = true;
                thread.Start();
                Run(Start);
            }
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public static void Step(double seconds = 1 / 60.0, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.Step(seconds);
        }

        static readonly FieldInfo resources = typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice).GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// How many more graphics resources the device holds after the screen is drawn three times.
        /// </summary>
        public static int ResourcesAddedDrawing(GameScreen screen)
        {
            List<WeakReference> held = (List<WeakReference>)resources.GetValue(Game.GraphicsDevice);
            int before = held.Count;
            for (int i = 0; i < 3; i++)
                screen.Draw(new GameTime());
            return held.Count - before;
        }

        static readonly FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Game.Exit only asks; the loop that would end on it is not run here.
        /// </summary>
        public static bool ExitRequested
        {
            get { return (bool)shouldExit.GetValue(Game); }
            set { shouldExit.SetValue(Game, value); }
        }

        public static T Top<T>() where T : GameScreen
        {
            return Manager.GetScreens().OfType<T>().LastOrDefault();
        }

        public static GameScreen TopScreen
        {
            get { return Manager.GetScreens().Last(); }
        }

        public static InputState Keys(params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[(int)DoubleVision.controllingPlayer[0]] = new KeyboardState(keys);
            return input;
        }

        public static InputState Pad(PlayerIndex player, Buttons buttons)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentGamePadStates[i] = Connected(0);
            input.CurrentGamePadStates[(int)player] = Connected(buttons);
            return input;
        }

        static GamePadState Connected(Buttons buttons)
        {
            return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        /// <summary>
        /// Hands the input to the topmost screen, as the ScreenManager does with the devices'.
        /// </summary>
        public static void Press(InputState input)
        {
            TopScreen.HandleInput(input);
        }

        public static IList<MenuEntry> Entries(MenuScreen menu)
        {
            return (IList<MenuEntry>)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
        }

        /// <summary>
        /// Moves the menu selection onto the entry with that text and selects it.
        /// </summary>
        public static void Choose(string text)
        {
            MenuScreen menu = (MenuScreen)TopScreen;
            IList<MenuEntry> entries = Entries(menu);
            int index = entries.ToList().FindIndex(e => e.Text.StartsWith(text));
            Assert.True(index >= 0 && entries[index].Selectable, text);
            menu.selectedEntry = index;
            menu.HandleInput(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
        }

        /// <summary>
        /// Leaves every screen, and every flag the tests touch, as the main menu finds them.
        /// </summary>
        public static void ToMainMenu(bool signedIn = true, bool bought = false)
        {
            if (!DoubleVision.mainMenuShown)
            {
                DoubleVision.splashDone = DoubleVision.saveNoteDone = true;
                Step();
            }
            foreach (GameScreen screen in Manager.GetScreens())
                Manager.RemoveScreen(screen);
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                SignedInGamer.SignOut(i);
            Guide.Purchased = bought;
            Guide.StorageSelectorCancels = false;
            Guide.Storage.IsConnected = true;
            DoubleVision.deviceManager.PromptForDevice();
            DoubleVision.storageOpen = true;
            DoubleVision.DoNotSave = false;
            DoubleVision.controllingPlayer[0] = PlayerIndex.One;
            DoubleVision.controllingPlayer[1] = PlayerIndex.Two;
            DoubleVision.ScoreInitRequested = DoubleVision.ScoreLoadRequested = DoubleVision.ScoreSaveRequested = false;
            DoubleVision.AwardsLoadRequested = DoubleVision.AwardsSaveRequested = DoubleVision.ShowAwardsScreen = false;
            GameplayScreen.players.Clear();
            GameplayScreen.DefeatedP2 = false;
            if (signedIn)
                SignedInGamer.SignIn(PlayerIndex.One, "Tester");
            Manager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
            Manager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);
            Step(0.1, 10);
        }

        /// <summary>
        /// From the main menu into play, past the loading screen and the picture's zoom.
        /// </summary>
        public static GameplayScreen StartMode(string entry, bool bought = false)
        {
            ToMainMenu(bought: bought);
            Choose(entry);
            Step(0.1, 30);
            GameplayScreen play = Assert.IsType<GameplayScreen>(TopScreen);
            Assert.Equal(0, DoubleVision.currentLevelNumber);
            return play;
        }

        /// <summary>
        /// Where a box of the picture is on the screen.
        /// </summary>
        public static Vector2 OnScreen(Rectangle box)
        {
            Rectangle safe = DoubleVision.safeBounds;
            return new Vector2(safe.Width / 2 - 512 + safe.Left + box.Center.X, safe.Height / 2 - 256 + safe.Top + box.Center.Y);
        }

        /// <summary>
        /// Moves a player's cursor with the D-pad, one frame for each axis, timed to land on the
        /// target, then lets the screen see what is under it.
        /// </summary>
        public static void MoveCursor(GameplayScreen play, Vector2 target, PlayerIndex pad = PlayerIndex.One, string cursor = "cursorPosition")
        {
            FieldInfo field = typeof(GameplayScreen).GetField(cursor, BindingFlags.NonPublic | BindingFlags.Instance);
            float pixelsPerMs = DoubleVision.cursorSensitivity * 0.1f;
            for (int axis = 0; axis < 2; axis++)
            {
                Vector2 position = (Vector2)field.GetValue(play);
                float distance = axis == 0 ? target.X - position.X : target.Y - position.Y;
                if (Math.Abs(distance) < 1)
                    continue;
                Step(Math.Abs(distance) / pixelsPerMs / 1000.0);
                Buttons direction = axis == 0 ? (distance > 0 ? Buttons.DPadRight : Buttons.DPadLeft)
                                              : (distance > 0 ? Buttons.DPadDown : Buttons.DPadUp);
                play.HandleInput(Pad(pad, direction));
            }
            Step();
        }

        public static void Mark(GameplayScreen play, Vector2 target, PlayerIndex pad = PlayerIndex.One, string cursor = "cursorPosition")
        {
            MoveCursor(play, target, pad, cursor);
            play.HandleInput(Pad(pad, Buttons.A));
        }

        /// <summary>
        /// Finds every difference left in the level with player one's cursor.
        /// </summary>
        public static void FindAll(GameplayScreen play)
        {
            while (DoubleVision.currentLevel.Coords.Count > 0)
            {
                Mark(play, OnScreen(DoubleVision.currentLevel.Coords[0]));
            }
        }

        [DllImport("SDL2")]
        static extern int SDL_InitSubSystem(uint flags);

        [DllImport("SDL2")]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport("SDL2")]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        /// <summary>
        /// Game controllers made in the SDL library that MonoGame loads, before the game starts.
        /// </summary>
        static void AttachVirtualPads(int count)
        {
            string bundled = Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0");
            IntPtr sdl = NativeLibrary.Load(File.Exists(bundled) && RuntimeInformation.ProcessArchitecture == Architecture.X64 ? bundled : "libSDL2-2.0.so.0");
            NativeLibrary.SetDllImportResolver(typeof(Harness).Assembly, (name, assembly, path) => name == "SDL2" ? sdl : IntPtr.Zero);
            SDL_InitSubSystem(0x00000200 | 0x00002000);
            for (int i = 0; i < count; i++)
                SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Scale.Tests
{
    /// <summary>
    /// Runs the real GameScale in a window (Xvfb in CI) and plays a script of steps, one check a
    /// frame, pressing the controller stand-in's buttons as a player would.
    /// </summary>
    internal sealed class GameDriver : GameComponent
    {
        // Buttons of SDL's virtual game controller, in the order its mapping gives them.
        public enum Pad { A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftShoulder = 9, Up = 11, Down = 12, Left = 13, Right = 14 }

        [DllImport("libSDL2-2.0.so.0")] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        private readonly List<(string what, Func<bool> done)> m_steps = new List<(string, Func<bool>)>();
        private readonly int m_frameLimit;
        private int m_frame;
        private static IntPtr s_pad;
        public string Failure;
        public bool ExitedByDriver;

        private GameDriver(GameScale game, int frameLimit) : base(game) { m_frameLimit = frameLimit; }

        /// <summary>Builds the game as Program does, plays the script, and fails on a step not reached.</summary>
        public static void Play(Action<GameDriver> script, int frameLimit = 6000, bool expectGameExit = false,
            [CallerMemberName] string test = null, [CallerFilePath] string file = null)
        {
            // MonoGame starts SDL and OpenAL once a process: each game plays in a process of its own.
            if (Environment.GetEnvironmentVariable("SCALE_TEST_GAME") != test)
            {
                RunInChild(System.IO.Path.GetFileNameWithoutExtension(file), test);
                return;
            }
            Environment.SetEnvironmentVariable("SCALE_VIRTUAL_PAD", "1");
            string dataHome = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scale-tests-" + test);
            if (System.IO.Directory.Exists(dataHome))
                System.IO.Directory.Delete(dataHome, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            global::Scale.Stubs.VirtualController.PlugIn();
            s_pad = SDL_JoystickOpen(0);
            GameDriver driver;
            using (GameScale game = new GameScale())
            {
                game.IsFixedTimeStep = false;
                game.m_graphics.SynchronizeWithVerticalRetrace = false;
                driver = new GameDriver(game, frameLimit);
                game.Components.Add(driver);
                script(driver);
                game.Run();
            }

            if (driver.Failure != null)
                throw new Xunit.Sdk.XunitException(driver.Failure);
            if (expectGameExit == driver.ExitedByDriver)
                throw new Xunit.Sdk.XunitException(expectGameExit ? "the game did not end by itself" : "the game ended before the script: " + driver.m_steps.FirstOrDefault().what);
        }

        private static void RunInChild(string testClass, string test)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { typeof(GameDriver).Assembly.Location, testClass, test });
            start.Environment["SCALE_TEST_GAME"] = test;
            start.RedirectStandardOutput = start.RedirectStandardError = true;
            using (Process child = Process.Start(start))
            {
                Task<string> error = child.StandardError.ReadToEndAsync();
                string output = child.StandardOutput.ReadToEnd();
                child.WaitForExit();
                if (child.ExitCode != 0)
                    throw new Xunit.Sdk.XunitException(output + error.Result);
            }
        }

        /// <summary>The child process: runs one test method and exits non-zero when it throws.</summary>
        public static int Main(string[] args)
        {
            try
            {
                Type type = typeof(GameDriver).Assembly.GetType("Scale.Tests." + args[0]);
                type.GetMethod(args[1]).Invoke(Activator.CreateInstance(type), null);
                return 0;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return 1;
            }
        }

        public T Screen<T>() where T : class { return Game.Components.OfType<T>().FirstOrDefault(); }

        public GameDriver Until(string what, Func<bool> done) { m_steps.Add((what, done)); return this; }

        public GameDriver Do(Action action) { m_steps.Add(("do", () => { action(); return true; })); return this; }

        public GameDriver Wait(int frames)
        {
            int left = frames;
            return Until("wait", () => --left <= 0);
        }

        /// <summary>Holds the button down for a few frames, then lets go.</summary>
        public GameDriver Press(Pad button, int frames = 3)
        {
            Do(() => SDL_JoystickSetVirtualButton(s_pad, (int)button, 1));
            Wait(frames);
            Do(() => SDL_JoystickSetVirtualButton(s_pad, (int)button, 0));
            return Wait(3);
        }

        /// <summary>Boot logos, then Start on "Press Start", until the title menu shows.</summary>
        public GameDriver ToTitleMenu()
        {
            Until("title", () => Screen<global::Scale.TITLE.TITLEMain>() != null);
            Press(Pad.Start);
            return Until("save loaded and menu shown", () => LowLevel.CLASS_SAVE.m_initOk && !LowLevel.CLASS_MOD_FADE.m_fadeIsFading);
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>The level GAMEMain plays, once loaded.</summary>
        public global::Scale.GAME.Level Level
        {
            get
            {
                global::Scale.GAME.GAMEMain main = Screen<global::Scale.GAME.GAMEMain>();
                return main == null ? null : (global::Scale.GAME.Level)Field(main, "m_level");
            }
        }

        /// <summary>True once the level's start card has gone and the level runs.</summary>
        public bool LevelRunning(int index)
        {
            global::Scale.GAME.GAMEMain main = Screen<global::Scale.GAME.GAMEMain>();
            return main != null && Level != null && main.m_levelIndex == index && (int)Field(main, "m_timerIntro") == 0
                && !LowLevel.CLASS_MOD_FADE.m_fadeIsFading;
        }

        /// <summary>Presses the button again and again until the condition holds.</summary>
        public GameDriver PressUntil(Pad button, string what, Func<bool> done)
        {
            int frame = 0;
            return Until(what, () =>
            {
                if (done())
                    return true;
                SDL_JoystickSetVirtualButton(s_pad, (int)button, (byte)(++frame % 8 < 4 ? 1 : 0));
                return false;
            }).Do(() => SDL_JoystickSetVirtualButton(s_pad, (int)button, 0));
        }

        /// <summary>New Game, through the intro, until level 0 runs.</summary>
        public GameDriver ToLevel0()
        {
            return ToTitleMenu().Press(Pad.A)
                .PressUntil(Pad.A, "level 0 running", () => LevelRunning(0));
        }

        /// <summary>
        /// A bought game whose save has the levels before it finished: Continue, then that row,
        /// until the level runs. Buying is the test's own call; the stand-in never sells.
        /// </summary>
        public GameDriver ToLevel(int index, bool allTreasures = false)
        {
            Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = false;
            LowLevel.CLASS_SAVE.CLASS_SAVEDATA save = new LowLevel.CLASS_SAVE.CLASS_SAVEDATA();
            for (int i = 0; i < index; i++)
                save.m_savLevels[i] = true;
            foreach (bool[] treasures in save.m_savTresors)
                for (int i = 0; i < treasures.Length; i++)
                    treasures[i] = allTreasures;
            LowLevel.CLASS_SAVE.DoSaveGame(new Microsoft.Xna.Framework.Storage.StorageDevice(), save, PlayerIndex.One);
            return ToTitleMenu()
                .Until("Continue offered", () => Screen<global::Scale.TITLE.TITLEMain>().m_menuChoix == 1)
                .Press(Pad.A)
                .Until("continue screen", () => Screen<global::Scale.CONTINUE.CONTMain>() != null && !LowLevel.CLASS_MOD_FADE.m_fadeIsFading)
                .Until("row of the level", () => Screen<global::Scale.CONTINUE.CONTMain>().m_menuChoix == index - 1)
                .Press(Pad.A)
                .Until("level " + index + " running", () => LevelRunning(index));
        }

        public System.Collections.Generic.List<global::Scale.GAME.GAME_Enemy> Enemies
        {
            get { return (System.Collections.Generic.List<global::Scale.GAME.GAME_Enemy>)Field(Level, "enemies"); }
        }

        /// <summary>Puts the cat on a cell of the map, standing on its floor.</summary>
        public GameDriver PutCat(int x, int y)
        {
            return Do(() => Level.Player.Reset(global::Scale.GAME.RectangleExtensions.GetBottomCenter(Level.GetBounds(x, y))))
                .Until("cat on the ground", () => Level.Player.IsOnGround);
        }

        public GameDriver Hold(Pad button, bool down)
        {
            return Hold((button, down));
        }

        /// <summary>Sets several buttons in the same frame.</summary>
        public GameDriver Hold(params (Pad button, bool down)[] buttons)
        {
            return Do(() =>
            {
                foreach ((Pad button, bool down) in buttons)
                    SDL_JoystickSetVirtualButton(s_pad, (int)button, (byte)(down ? 1 : 0));
            });
        }

        /// <summary>
        /// With the magnifier: holds Back for scan mode, puts the scan cursor on the target cell,
        /// zooms in with A, walks the zoom map's corridor to its goal with Right and enters the
        /// enigma with A.
        /// </summary>
        public GameDriver ScanZoomToEnigma(int x, int y)
        {
            return Hold(Pad.Back, true)
                .Until("scan mode", () => Level.m_state == global::Scale.GAME.GAME_LEVEL_STATE.SCAN)
                .Do(() => SetCursor(Level.GetBounds(x, y).Center.ToVector2()))
                .ZoomThroughSelection();
        }

        /// <summary>Puts the scan cursor on a point of the level.</summary>
        public void SetCursor(Vector2 world)
        {
            LowLevel.CLASS_SPR cursor = (LowLevel.CLASS_SPR)Field(Level, "m_sprCursor");
            Vector2 target = Vector2.Transform(world, global::Scale.GAME.GAME_Camera.m_camera);
            cursor.m_sprX = target.X;
            cursor.m_sprY = target.Y;
        }

        /// <summary>From a selected target in scan mode to its enigma.</summary>
        public GameDriver ZoomThroughSelection()
        {
            return Until("target selected", () => Field(Level, "m_tilSelected") != null || Field(Level, "m_enmSelected") != null || (bool)Field(Level, "m_catSelected"))
                .Press(Pad.A)
                .Until("zoom map", () => Level.m_state == global::Scale.GAME.GAME_LEVEL_STATE.ZOOM)
                .Hold(Pad.Back, false)
                // The maps are corridors from START on the left: the square on the right is lit.
                .Until("hint beside the cursor", () => ((LowLevel.CLASS_SPR[,])Field(Field(Level, "map"), "m_sprHelp"))[1, 2].m_sprRGBA.A > 0)
                .PressUntil(Pad.Right, "goal reached", () => (bool)Field(Field(Level, "map"), "m_goalOn"))
                .PressUntil(Pad.A, "enigma", () => Level.m_state == global::Scale.GAME.GAME_LEVEL_STATE.ENIGMA);
        }

        public override void Update(GameTime gameTime)
        {
            if (++m_frame > m_frameLimit)
            {
                Failure = "not reached in " + m_frameLimit + " frames: " + m_steps[0].what;
                Game.Exit();
                return;
            }
            if (m_steps.Count > 0 && m_steps[0].done())
                m_steps.RemoveAt(0);
            if (m_steps.Count == 0)
            {
                ExitedByDriver = true;
                Game.Exit();
            }
        }
    }
}

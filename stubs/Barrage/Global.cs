// Stand-in for the engine's global services (namespaces Barrage.Global, .Language,
// .GameUtils.Storage): the engine and its frame loop, timers, maths helpers, audio volumes, XML
// helpers, content, language strings and storage. These are real: the game runs on them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Barrage.FarseerPhysics;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Barrage.Global
{
    /// <summary>
    /// Runs the game 60 frames a second; each frame advances the engine clock by exactly 1/60 s.
    /// Input comes from standard input, a line a frame: the buttons pressed on the pad of
    /// PlayerIndex.One. After a frame that applied a line, changed section or opened a dialog,
    /// the screen is printed. End of input closes the game.
    /// </summary>
    public class Engine
    {
        const double FrameMilliseconds = 1000.0 / 60;

        internal static double ClockMilliseconds;
        static bool exiting;
        static bool screenRequested;

        public Engine(int width, int height, bool fullScreen, bool verticalSync, bool multiSampling)
        {
            BackBufferSize = new Vector2(width, height);
            ClockMilliseconds = 0;
            exiting = false;
            Physics = new PhysicsSimulator();
            Timer.DefaultTimer = new Timer();
            GlobalStorageDevice = new StorageDevice();
            Controls.Reset();
        }

        public static Barrage.Game Game { get; private set; }
        public static PhysicsSimulator Physics { get; private set; }
        public static ContentManager ContentManager { get; } = new ContentManager();
        public static Vector2 BackBufferSize { get; private set; }
        public static int BackBufferHeight { get { return (int)BackBufferSize.Y; } }
        public static float AspectRatio { get { return BackBufferSize.X / BackBufferSize.Y; } }
        public static StorageDevice GlobalStorageDevice { get; private set; }

        /// <summary>Where the screen is printed.</summary>
        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>False once the game's own code has finished it.</summary>
        public static bool IsRunning { get { return !exiting; } }

        public void Run(Barrage.Game game)
        {
            Start(game);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch watch = Stopwatch.StartNew();
            for (long frame = 1; !exiting; frame++)
            {
                // A frame that opens a section takes no line, so each new screen is shown before
                // any press reaches it.
                string line = null;
                if (Game.NextGameSection == null && Game.NextGameSectionId < 0 && !lines.TryTake(out line) && lines.IsCompleted)
                    break;
                Step(line);
                long wait = (long)(frame * FrameMilliseconds) - watch.ElapsedMilliseconds;
                if (wait > 0)
                    Thread.Sleep((int)wait);
            }
        }

        /// <summary>Initializes the game; Step then runs it frame by frame.</summary>
        public void Start(Barrage.Game game)
        {
            Game = game;
            game.Initialize();
        }

        /// <summary>
        /// Runs one frame. input is the line of buttons pressed on the pad of PlayerIndex.One
        /// ("a b x y start back up down left right"), or null when no line was typed.
        /// </summary>
        public void Step(string input = null)
        {
            ClockMilliseconds += FrameMilliseconds;
            Timer.DefaultTimer.Clock();
            Gamepad.SetPressed(PlayerIndex.One, input);

            GameSection before = Game.CurrentSection;
            Game.MainLoop();
            if (exiting)
                return;
            if (Physics.Enabled)
                Physics.Update((float)(FrameMilliseconds / 1000));
            GameSection section = Game.CurrentSection;
            section.UpdateScenes();
            section.Render();

            if (input != null || section != before || screenRequested)
            {
                screenRequested = false;
                Output.WriteLine(Screen.Describe(section));
            }
        }

        /// <summary>What the screen shows now, as the terminal prints it.</summary>
        public static string DescribeScreen()
        {
            return Screen.Describe(Game.CurrentSection);
        }

        internal static void RequestScreen()
        {
            screenRequested = true;
        }

        internal static void Exit()
        {
            exiting = true;
        }
    }

    /// <summary>
    /// A new timer runs from its creation on the engine clock; Clock takes that clock, less the
    /// time spent paused, as TotalTime and the step since the last Clock as LastIntervalSeconds.
    /// </summary>
    public class Timer
    {
        double start = Engine.ClockMilliseconds;
        double pausedTime;
        double pauseStart;
        bool paused;
        double lastClock;
        long totalTime;
        float lastIntervalSeconds;

        public static Timer DefaultTimer { get; internal set; }

        double Now { get { return (paused ? pauseStart : Engine.ClockMilliseconds) - start - pausedTime; } }

        public long TotalTime { get { return totalTime; } }
        public float TotalTimeSeconds { get { return totalTime / 1000f; } }
        public float LastIntervalSeconds { get { return lastIntervalSeconds; } }
        public long CurrentTotalTime { get { return (long)Now; } }

        public void Clock()
        {
            double now = Now;
            lastIntervalSeconds = (float)((now - lastClock) / 1000);
            lastClock = now;
            totalTime = (long)now;
        }

        public void Pause()
        {
            if (paused)
                return;
            paused = true;
            pauseStart = Engine.ClockMilliseconds;
        }

        public void Resume()
        {
            if (!paused)
                return;
            paused = false;
            pausedTime += Engine.ClockMilliseconds - pauseStart;
        }

        /// <summary>Counts again from zero from now, keeping the paused state.</summary>
        public void Reset()
        {
            start = pauseStart = Engine.ClockMilliseconds;
            pausedTime = lastClock = 0;
            totalTime = 0;
            lastIntervalSeconds = 0;
        }
    }

    public class GameRandom : Random
    {
        public float NextFloat()
        {
            return (float)NextDouble();
        }

        public float NextFloat(float min, float max)
        {
            return min + (max - min) * NextFloat();
        }
    }

    public static class GameMath
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static GameRandom Random { get; } = new GameRandom();

        public static string IntToString(int value) { return value.ToString(Invariant); }
        public static string IntToString(int value, string format) { return value.ToString(format, Invariant); }
        public static string UIntToString(uint value) { return value.ToString(Invariant); }
        public static string UIntToString(uint value, string format) { return value.ToString(format, Invariant); }
        public static string LongToString(long value, string format) { return value.ToString(format, Invariant); }
        public static string FloatToString(float value, string format) { return value.ToString(format, Invariant); }
        public static void FloatToString(float value, StringBuilder sb) { sb.Append(value.ToString("R", Invariant)); }

        /// <summary>The parsers give 0 for text that is not a number.</summary>
        public static uint ParseUInt(string s) { uint v; uint.TryParse(s, NumberStyles.Integer, Invariant, out v); return v; }
        public static long ParseLong(string s) { long v; long.TryParse(s, NumberStyles.Integer, Invariant, out v); return v; }
        public static float ParseFloat(string s) { float v; float.TryParse(s, NumberStyles.Float, Invariant, out v); return v; }

        /// <summary>The English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 21st...</summary>
        public static string OrdinalFor(int n)
        {
            if (n % 100 >= 11 && n % 100 <= 13)
                return "th";
            switch (n % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }

        public static float Interpolate(float from, float to, float amount) { return from + (to - from) * amount; }

        public static float Clamp(float min, float max, float value) { return Math.Min(max, Math.Max(min, value)); }

        /// <summary>Moves value towards target, keeping the fraction damping of the gap each frame.</summary>
        public static float Damping(float value, float target, float damping) { return target + (value - target) * damping; }

        /// <summary>Moves value towards target, keeping the fraction damping of the gap each second.</summary>
        public static float Damping(float value, float target, float damping, float seconds)
        {
            return target + (value - target) * (float)Math.Pow(damping, seconds);
        }

        public static Vector3 Damping(Vector3 value, Vector3 target, float damping, float seconds)
        {
            return target + (value - target) * (float)Math.Pow(damping, seconds);
        }

        /// <summary>How many whole times divisor fits in value, rounded down.</summary>
        public static int Div(float value, float divisor) { return (int)Math.Floor(value / divisor); }

        /// <summary>Hue, saturation and value in [0, 1] to a colour.</summary>
        public static Color HSVtoRGB(Vector3 hsv)
        {
            float h = (hsv.X - (float)Math.Floor(hsv.X)) * 6, s = hsv.Y, v = hsv.Z;
            int sector = (int)h % 6;
            float f = h - (int)h, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public static float RandomAngle() { return Random.NextFloat(0, MathHelper.Pi * 2); }

        public static Vector3 RandomVector3() { return new Vector3(Random.NextFloat(-1, 1), Random.NextFloat(-1, 1), Random.NextFloat(-1, 1)); }

        /// <summary>Per component, the shortest turn from the second angle to the first, in (-π, π].</summary>
        public static Vector3 AngleDifferenceRadians(Vector3 to, Vector3 from)
        {
            return new Vector3(AngleDifference(to.X, from.X), AngleDifference(to.Y, from.Y), AngleDifference(to.Z, from.Z));
        }

        static float AngleDifference(float to, float from)
        {
            double d = (to - from) % (2 * Math.PI);
            if (d > Math.PI) d -= 2 * Math.PI;
            if (d <= -Math.PI) d += 2 * Math.PI;
            return (float)d;
        }
    }

    /// <summary>Sound and music volumes in [0, 1]; no sound is played.</summary>
    public static class Audio
    {
        public static float SoundVolume { get; set; } = 1;
        public static float MusicVolume { get; set; } = 1;
    }

    public static class XmlHelper
    {
        public static string GetXMLAttribute(XmlNode node, string name, string defaultValue)
        {
            XmlAttribute a = node.Attributes == null ? null : node.Attributes[name];
            return a == null ? defaultValue : a.Value;
        }

        public static float ParseXMLFloatAttribute(XmlNode node, string name, float defaultValue)
        {
            float v;
            return float.TryParse(GetXMLAttribute(node, name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static bool ParseXMLBoolAttribute(XmlNode node, string name, bool defaultValue)
        {
            bool v;
            return bool.TryParse(GetXMLAttribute(node, name, null), out v) ? v : defaultValue;
        }

        public static string GetBoolValue(bool value)
        {
            return value ? "true" : "false";
        }

        public static void SetXMLAttribute(XmlNode node, string name, string value, XmlDocument document)
        {
            XmlAttribute a = document.CreateAttribute(name);
            a.Value = value;
            node.Attributes.Append(a);
        }
    }

    /// <summary>Hands out a blank placeholder of the asked type for every asset name.</summary>
    public class ContentManager
    {
        readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        /// <summary>The Content folder beside the program.</summary>
        public string RootDirectory { get { return Path.Combine(AppContext.BaseDirectory, "Content"); } }

        public T Load<T>(string name) where T : new()
        {
            object asset;
            string key = typeof(T).FullName + ":" + name;
            if (!assets.TryGetValue(key, out asset))
                assets[key] = asset = new T();
            return (T)asset;
        }
    }
}

namespace Barrage.Language
{
    /// <summary>The texts of the current language, from Content/Languages/&lt;language&gt;.xml.</summary>
    public class Texts
    {
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        internal Texts(string file)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(file);
            foreach (XmlNode node in document.DocumentElement.SelectNodes("Text"))
                texts[node.Attributes["id"].Value] = node.InnerText;
        }

        /// <summary>A key with no text stands for itself.</summary>
        public string this[string key]
        {
            get
            {
                string text;
                return key != null && texts.TryGetValue(key, out text) ? text : key;
            }
        }
    }

    public static class LanguageManager
    {
        static string language = "en";
        static Texts texts;

        /// <summary>Only languages with a strings file are taken.</summary>
        public static string Language
        {
            get { return language; }
            set
            {
                if (value != language && File.Exists(FileFor(value)))
                {
                    language = value;
                    texts = null;
                }
            }
        }

        public static Texts Texts
        {
            get { return texts ?? (texts = new Texts(FileFor(language))); }
        }

        static string FileFor(string language)
        {
            return Path.Combine(Barrage.Global.Engine.ContentManager.RootDirectory, "Languages", language + ".xml");
        }
    }

    public static class LanguageExtender
    {
        public static string Translate(this string key)
        {
            return LanguageManager.Texts[key];
        }
    }
}

namespace Barrage.GameUtils.Storage
{
    /// <summary>Reads and writes in the game's storage container, a real folder (see StorageDevice).</summary>
    public class StorageManager
    {
        public delegate void IOOperation(StorageContainer container, object parameters);

        public enum IOType { Read, Write }

        public enum IOPriority { Normal }

        public static StorageManager Instance { get; } = new StorageManager();

        internal string ContainerName { get; set; }

        public void Exec(IOOperation operation, object parameters, IOType type)
        {
            using (StorageContainer container = Barrage.Global.Engine.GlobalStorageDevice.OpenContainer(ContainerName))
                operation(container, parameters);
        }

        /// <summary>There is no storage thread here: the operation runs before Post returns.</summary>
        public void Post(IOOperation operation, object parameters, IOType type, IOPriority priority)
        {
            Exec(operation, parameters, type);
        }
    }
}

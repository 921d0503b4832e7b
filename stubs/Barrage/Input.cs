// Stand-in for the engine's input (namespace Barrage.Input). The pad of PlayerIndex.One is always
// connected; each frame it reports the buttons of that frame's line of input as pressed. The other
// pads are never connected. Vibration is kept as a setting only: there is no device.
using System.Collections.Generic;
using Barrage.Global;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Barrage.Input
{
    public class Gamepad
    {
        static readonly Gamepad[] pads = { new Gamepad(PlayerIndex.One), new Gamepad(PlayerIndex.Two), new Gamepad(PlayerIndex.Three), new Gamepad(PlayerIndex.Four) };

        static readonly Dictionary<string, Buttons> names = new Dictionary<string, Buttons>
        {
            { "a", Buttons.A }, { "b", Buttons.B }, { "x", Buttons.X }, { "y", Buttons.Y }, { "start", Buttons.Start },
            { "back", Buttons.Back }, { "up", Buttons.DPadUp }, { "down", Buttons.DPadDown }, { "left", Buttons.DPadLeft }, { "right", Buttons.DPadRight }
        };

        readonly PlayerIndex index;
        readonly HashSet<Buttons> pressed = new HashSet<Buttons>();

        Gamepad(PlayerIndex index)
        {
            this.index = index;
        }

        public static Gamepad Instance(PlayerIndex index)
        {
            return pads[(int)index];
        }

        public static bool VibrationEnabled { get; set; } = true;

        public bool Connected { get { return index == PlayerIndex.One; } }

        /// <summary>True in the frame whose line of input holds the button.</summary>
        public bool ButtonStatus(Buttons button)
        {
            return pressed.Contains(button);
        }

        public void vibrateFor(float leftMotor, float rightMotor, int milliseconds)
        {
        }

        public void setVibration(float amount)
        {
        }

        /// <summary>Takes a frame's line of buttons, separated by spaces; null or empty presses none.</summary>
        internal static void SetPressed(PlayerIndex index, string line)
        {
            HashSet<Buttons> pressed = pads[(int)index].pressed;
            pressed.Clear();
            foreach (string word in (line ?? "").ToLowerInvariant().Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                Buttons button;
                if (names.TryGetValue(word, out button))
                    pressed.Add(button);
                else
                    Engine.Output.WriteLine("unknown button: " + word + " (a b x y start back up down left right)");
            }
        }
    }

    /// <summary>
    /// Button presses of the pads that may control the game: the pads set with SetIndex (any pad
    /// while none is set), or only the forced pad while one is forced.
    /// </summary>
    public static class Controls
    {
        static readonly List<PlayerIndex> indices = new List<PlayerIndex>();
        static PlayerIndex? forced;

        public static List<PlayerIndex> PlayerIndices { get { return indices; } }

        /// <summary>Kept as set; with a single pad there is nothing to filter.</summary>
        public static bool IgnoreIndices { get; set; }

        public static void ClearIndices() { indices.Clear(); }

        /// <summary>That pad becomes the one controlling the game.</summary>
        public static void SetIndex(PlayerIndex index)
        {
            indices.Clear();
            indices.Add(index);
        }

        public static void SetForcedPlayerIndex(PlayerIndex index) { forced = index; }
        public static void ClearForcedPlayerIndex() { forced = null; }

        internal static void Reset()
        {
            indices.Clear();
            forced = null;
        }

        static bool Allowed(PlayerIndex index)
        {
            return forced.HasValue ? index == forced.Value : indices.Count == 0 || indices.Contains(index);
        }

        /// <summary>Whether an allowed pad pressed the button; who is set to that pad.</summary>
        internal static bool Pressed(Buttons button, ref PlayerIndex who)
        {
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                if (Allowed(p) && Gamepad.Instance(p).ButtonStatus(button))
                {
                    who = p;
                    return true;
                }
            return false;
        }

        static bool Pressed(Buttons button)
        {
            PlayerIndex who = PlayerIndex.One;
            return Pressed(button, ref who);
        }

        public static bool ButtonA() { return Pressed(Buttons.A); }
        public static bool ButtonB() { return Pressed(Buttons.B); }
        public static bool ButtonX(ref PlayerIndex who) { return Pressed(Buttons.X, ref who); }
        public static bool ButtonY(ref PlayerIndex who) { return Pressed(Buttons.Y, ref who); }
        public static bool ButtonA(PlayerIndex player) { return Gamepad.Instance(player).ButtonStatus(Buttons.A); }
        public static bool ButtonB(PlayerIndex player) { return Gamepad.Instance(player).ButtonStatus(Buttons.B); }
        public static bool ButtonX(PlayerIndex player) { return Gamepad.Instance(player).ButtonStatus(Buttons.X); }
        public static bool ButtonY(PlayerIndex player) { return Gamepad.Instance(player).ButtonStatus(Buttons.Y); }
        public static bool Start(PlayerIndex player) { return Gamepad.Instance(player).ButtonStatus(Buttons.Start); }
    }
}

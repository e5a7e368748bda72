// Stand-in for the Quasar engine (not the engine itself): player one's pad, pressed from the lines
// of standard input that BaseGame.Run reads.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Quasar.Input
{
    public enum ClickType { }

    /// <summary>
    /// A pad; a button counts as pressed in the one frame its command runs. Only player one's pad
    /// is plugged in.
    /// </summary>
    public class Gamepad
    {
        private static readonly Gamepad[] pads = { new Gamepad(true), new Gamepad(false), new Gamepad(false), new Gamepad(false) };

        internal readonly HashSet<Buttons> Pressed = new HashSet<Buttons>();

        public bool Connected { get; internal set; }

        private Gamepad(bool connected)
        {
            Connected = connected;
        }

        public static Gamepad Instance(PlayerIndex index)
        {
            return pads[(int)index];
        }

        public bool JustPressed(Buttons button)
        {
            return Connected && Pressed.Contains(button);
        }
    }

    /// <summary>
    /// Menu input: interact is A, cancel B, secondary X, start Start, and the d-pad moves.
    /// </summary>
    public static class InputManager
    {
        public enum MenuInputCodes { OK, CANCEL, MAIN }

        private static PlayerIndex? forcedPlayerIndex;

        public static void SetForcedPlayerIndex(PlayerIndex index)
        {
            forcedPlayerIndex = index;
        }

        public static void ClearForcedPlayerIndex()
        {
            forcedPlayerIndex = null;
        }

        private static bool Menu(Buttons button)
        {
            return Gamepad.Instance(forcedPlayerIndex ?? PlayerIndex.One).JustPressed(button);
        }

        public static bool MenuInteract() { return Menu(Buttons.A); }
        public static bool MenuCancel() { return Menu(Buttons.B); }
        public static bool MenuSecondary() { return Menu(Buttons.X); }
        internal static bool MenuUpRepeat() { return Menu(Buttons.DPadUp); }
        internal static bool MenuDownRepeat() { return Menu(Buttons.DPadDown); }
        public static bool MenuLeftRepeat() { return Menu(Buttons.DPadLeft); }
        public static bool MenuRightRepeat() { return Menu(Buttons.DPadRight); }

        public static bool MenuStart(PlayerIndex index)
        {
            return (forcedPlayerIndex ?? index) == index && Gamepad.Instance(index).JustPressed(Buttons.Start);
        }

        public static string GetInputGlyph(MenuInputCodes code)
        {
            return code == MenuInputCodes.CANCEL ? "(B)" : "(A)";
        }
    }
}

// Stand-in for Managed DirectX 1.1, namespace Microsoft.DirectX.DirectInput: the keyboard state is
// the keys held down on the control given to SetCooperativeLevel.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    [Flags] public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }

    public enum Key
    {
        Escape = 1, Space = 57, F9 = 67, Subtract = 74, Add = 78, Pause = 197,
        UpArrow = 200, Up = 200, LeftArrow = 203, Left = 203, RightArrow = 205, Right = 205, DownArrow = 208, Down = 208
    }

    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
        public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
    }

    public class KeyboardState
    {
        readonly HashSet<Keys> down;
        internal KeyboardState(HashSet<Keys> keys) { down = new HashSet<Keys>(keys); }
        public bool this[Key key] { get { return down.Contains(ToKeys(key)); } }

        static Keys ToKeys(Key key)
        {
            switch (key)
            {
                case Key.Escape: return Keys.Escape;
                case Key.Space: return Keys.Space;
                case Key.F9: return Keys.F9;
                case Key.Subtract: return Keys.Subtract;
                case Key.Add: return Keys.Add;
                case Key.Pause: return Keys.Pause;
                case Key.Up: return Keys.Up;
                case Key.Left: return Keys.Left;
                case Key.Right: return Keys.Right;
                default: return Keys.Down;
            }
        }
    }

    public sealed class Device : IDisposable
    {
        readonly HashSet<Keys> keys = new HashSet<Keys>();
        Control control;

        /// <summary>
        /// The GUID is ignored, so every device here follows the keyboard, unlike DirectInput,
        /// which creates the device that the GUID names.
        /// </summary>
        public Device(Guid deviceGuid) { }

        public void SetCooperativeLevel(Control owner, CooperativeLevelFlags flags)
        {
            control = owner;
            Form form = owner as Form;
            if (form != null) form.KeyPreview = true;
            owner.KeyDown += OnKeyDown;
            owner.KeyUp += OnKeyUp;
        }

        void OnKeyDown(object sender, KeyEventArgs e) { keys.Add(e.KeyCode); }
        void OnKeyUp(object sender, KeyEventArgs e) { keys.Remove(e.KeyCode); }

        /// <summary> The keys held down now: the window's pending messages are handled first. </summary>
        public KeyboardState GetCurrentKeyboardState()
        {
            Application.DoEvents();
            return new KeyboardState(keys);
        }
        /// <summary>
        /// Acquire and Unacquire do nothing, so the state reads without acquiring, unlike
        /// DirectInput, which refuses to read an unacquired device.
        /// </summary>
        public void Acquire() { }
        public void Unacquire() { }

        public void Dispose()
        {
            if (control == null) return;
            control.KeyDown -= OnKeyDown;
            control.KeyUp -= OnKeyUp;
            control = null;
        }
    }
}

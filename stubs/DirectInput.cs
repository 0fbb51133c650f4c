// Stand-in for SharpDX.DirectInput's keyboard, which needs Windows' dinput8.dll. A key held down
// in the program's window is pressed; in a console program, a key typed at the console is pressed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpDX.DirectInput
{
    /// <summary>
    /// Takes the virtual-key codes that ConsoleKey and Forms.Keys share, so a key that has no
    /// member here is still a Key, by its number.
    /// </summary>
    public enum Key
    {
        LeftArrow = 37,
        UpArrow = 38,
        RightArrow = 39,
        DownArrow = 40,
        X = 88,
        Z = 90,
    }

    public class DirectInput : IDisposable
    {
        public void Dispose() { }
    }

    public class KeyboardState
    {
        public List<Key> PressedKeys { get; } = new List<Key>();
        public bool IsPressed(Key key) { return PressedKeys.Contains(key); }
    }

    public class Keyboard : IDisposable
    {
        static readonly HashSet<Key> held = new HashSet<Key>();
        static readonly HashSet<Form> watched = new HashSet<Form>();

        public Keyboard(DirectInput directInput) { }

        public void Acquire() { }

        public KeyboardState GetCurrentState()
        {
            var state = new KeyboardState();
            if (Application.OpenForms.Count > 0)
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (watched.Add(form))
                    {
                        form.KeyPreview = true;
                        form.KeyDown += (sender, e) => held.Add((Key)e.KeyValue);
                        form.KeyUp += (sender, e) => held.Remove((Key)e.KeyValue);
                        form.Deactivate += (sender, e) => held.Clear();
                    }
                }
                state.PressedKeys.AddRange(held);
            }
            else if (!Console.IsInputRedirected)
            {
                // A console tells no key-up: a typed key is pressed for this one reading.
                while (Console.KeyAvailable)
                {
                    state.PressedKeys.Add((Key)Console.ReadKey(true).Key);
                }
            }
            return state;
        }

        public void Dispose() { }
    }
}

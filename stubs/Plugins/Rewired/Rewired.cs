// Stand-in for Rewired: actions read from the engine's keyboard and mouse through data/RewiredActions.txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller
    {
        public ControllerType type;
        internal Controller(ControllerType t) { type = t; }
    }

    public static class ReInput
    {
        /// <summary>
        /// Always true here; in Rewired it is false until the input manager has initialized.
        /// </summary>
        public static bool isReady { get { return true; } }
        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper
        {
            readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

            public Player GetPlayer(int id)
            {
                Player p;
                if (!all.TryGetValue(id, out p)) all[id] = p = new Player();
                return p;
            }
        }
    }

    /// <summary>
    /// One player. The map file has lines "Category Action = Key[,Key]" (a button),
    /// "Category Action = NegativeKey PositiveKey" (an axis), MouseX/MouseY for mouse motion,
    /// and "Category = on|off" for a category's state at start. Keys are KeyCode names.
    /// </summary>
    public class Player
    {
        class Binding { public string category; public KeyCode[] keys = new KeyCode[0]; public KeyCode neg, pos; public int mouse = -1; }

        readonly Dictionary<string, Binding> actions = new Dictionary<string, Binding>();
        internal readonly HashSet<string> disabled = new HashSet<string>();
        static readonly Controller keyboard = new Controller(ControllerType.Keyboard), mouse = new Controller(ControllerType.Mouse);
        Controller last = mouse;
        Vector3 lastMouse, mouseDelta;
        int mouseFrame = -1;

        public ControllerHelper controllers { get; }

        internal Player()
        {
            controllers = new ControllerHelper(this);
            string path = Path.Combine(AppContext.BaseDirectory, "data", "RewiredActions.txt");
            if (!File.Exists(path)) return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (eq < 0 || line.StartsWith("#")) continue;
                string[] left = line.Substring(0, eq).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                string[] right = line.Substring(eq + 1).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (left.Length == 1) { if (right.Length > 0 && right[0] == "off") disabled.Add(left[0]); continue; }
                if (left.Length != 2 || right.Length == 0) continue;
                var b = new Binding { category = left[0] };
                if (right[0] == "MouseX" || right[0] == "MouseY") b.mouse = right[0] == "MouseX" ? 0 : 1;
                else if (right.Length == 2 && !line.Contains(",")) { b.neg = Key(right[0]); b.pos = Key(right[1]); }
                else b.keys = Array.ConvertAll(right, Key);
                actions[left[1]] = b;
            }
        }

        static KeyCode Key(string name)
        {
            KeyCode k;
            if (!Enum.TryParse(name, true, out k)) Debug.LogWarning("RewiredActions.txt: unknown key " + name);
            return k;
        }

        Binding Find(string action)
        {
            Binding b;
            return action != null && actions.TryGetValue(action, out b) && !disabled.Contains(b.category) ? b : null;
        }

        bool Any(Binding b, Func<KeyCode, bool> test)
        {
            if (b == null) return false;
            foreach (KeyCode k in b.keys) if (k != KeyCode.None && test(k)) { last = keyboard; return true; }
            return false;
        }

        /// <summary>
        /// Only the listed button keys count; a key pair or mouse binding never gives a press,
        /// whereas Rewired also reports a button press from an action's axis input.
        /// </summary>
        public bool GetButtonDown(string action) { return Any(Find(action), Input.GetKeyDown); }

        /// <summary>
        /// Same as GetAxisRaw here; Rewired's GetAxis applies the action's input behavior, such as
        /// sensitivity and smoothing.
        /// </summary>
        public float GetAxis(string action) { return GetAxisRaw(action); }

        public float GetAxisRaw(string action)
        {
            Binding b = Find(action);
            if (b == null) return 0;
            if (b.mouse >= 0)
            {
                if (Time.frameCount != mouseFrame)
                {
                    Vector3 m = Input.mousePosition;
                    mouseDelta = mouseFrame < 0 ? Vector3.zero : m - lastMouse;
                    lastMouse = m;
                    mouseFrame = Time.frameCount;
                }
                float v = (b.mouse == 0 ? mouseDelta.x : mouseDelta.y) * 0.1f;
                if (v != 0) last = mouse;
                return v;
            }
            float a = 0;
            if (b.neg != KeyCode.None && Input.GetKey(b.neg)) a -= 1;
            if (b.pos != KeyCode.None && Input.GetKey(b.pos)) a += 1;
            if (a != 0) last = keyboard;
            return b.keys.Length > 0 && Any(b, Input.GetKey) ? 1 : a;
        }

        public class ControllerHelper
        {
            readonly Player player;
            public MapHelper maps { get; }

            internal ControllerHelper(Player p) { player = p; maps = new MapHelper(p); }

            /// <summary>The keyboard or mouse, whichever last moved an action; never a joystick here.</summary>
            public Controller GetLastActiveController() { return player.last; }

            public class MapHelper
            {
                readonly Player player;
                internal MapHelper(Player p) { player = p; }

                public void SetMapsEnabled(bool state, string categoryName)
                {
                    if (state) player.disabled.Remove(categoryName); else player.disabled.Add(categoryName);
                }
            }
        }
    }
}

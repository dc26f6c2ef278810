// Stand-in for Rewired (input plug-in): players and actions read from an input state the host or a test sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class Controller
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public ControllerType type { get; internal set; }
    }
    public class Keyboard : Controller { }
    public class Joystick : Controller { }
    public class CustomController : Controller { public int sourceControllerId { get; internal set; } }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
        { this.name = name; this.controllerId = controllerId; this.controllerType = controllerType; }
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }

    public class Player
    {
        readonly Dictionary<string, float> now = new Dictionary<string, float>(), before = new Dictionary<string, float>();
        internal Player(int id) { this.id = id; controllers = new ControllerHelper(); }
        public int id { get; }
        public ControllerHelper controllers { get; }

        float Now(string action) => now.TryGetValue(action, out var v) ? v : 0f;
        float Before(string action) => before.TryGetValue(action, out var v) ? v : 0f;
        public float GetAxis(string actionName) => Now(actionName);
        public bool GetButton(string actionName) => Now(actionName) != 0f;
        public bool GetButtonDown(string actionName) => Now(actionName) != 0f && Before(actionName) == 0f;
        public bool GetButtonUp(string actionName) => Now(actionName) == 0f && Before(actionName) != 0f;

        internal void Set(string action, float value, Controller source)
        {
            now[action] = value;
            if (value != 0f) controllers.lastActive = source ?? ReInput.controllers.Keyboard;
        }
        internal void EndFrame() { before.Clear(); foreach (var kv in now) before[kv.Key] = kv.Value; }

        public class ControllerHelper
        {
            internal Controller lastActive;
            public Controller GetLastActiveController() => lastActive;
        }
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public class PlayerHelper
        {
            internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();
            /// <summary>
            /// Any id gives a player here, made on first request and kept until the reset, while
            /// Rewired only has the players set up in its configuration.
            /// </summary>
            public Player GetPlayer(int playerId) => all.TryGetValue(playerId, out var p) ? p : all[playerId] = new Player(playerId);
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal readonly List<CustomController> customs = new List<CustomController>();
            public Keyboard Keyboard { get; } = new Keyboard { name = "Keyboard", type = ControllerType.Keyboard };
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            public IList<CustomController> CustomControllers => customs.AsReadOnly();
        }

        // The input state that the host or a test sets; nothing else writes it.
        public static class StandIn
        {
            static int nextId;
            public static void SetButton(int playerId, string action, bool pressed, Controller source = null)
                => players.GetPlayer(playerId).Set(action, pressed ? 1f : 0f, source);
            public static void SetAxis(int playerId, string action, float value, Controller source = null)
                => players.GetPlayer(playerId).Set(action, value, source);

            public static Joystick AddJoystick(string name)
            {
                var j = new Joystick { id = nextId++, name = name, type = ControllerType.Joystick };
                controllers.joysticks.Add(j);
                ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(name, j.id, j.type));
                return j;
            }
            public static void RemoveController(Controller c)
            {
                if (!controllers.joysticks.Remove(c as Joystick) && !controllers.customs.Remove(c as CustomController)) return;
                foreach (var p in players.all.Values) if (p.controllers.lastActive == c) p.controllers.lastActive = null;
                ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(c.name, c.id, c.type));
            }
            public static CustomController AddCustomController(string name, int sourceControllerId)
            {
                var c = new CustomController { id = nextId++, name = name, type = ControllerType.Custom, sourceControllerId = sourceControllerId };
                controllers.customs.Add(c);
                return c;
            }

            [System.Runtime.CompilerServices.ModuleInitializer]
            internal static void Init()
            {
                Engine.LateSystems += () => { foreach (var p in players.all.Values) p.EndFrame(); };
                Engine.ResetSystems += () =>
                {
                    players.all.Clear(); controllers.joysticks.Clear(); controllers.customs.Clear(); nextId = 0;
                    ControllerConnectedEvent = null; ControllerDisconnectedEvent = null;
                };
            }
        }
    }
}

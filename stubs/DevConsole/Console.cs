// Stand-in for the DevConsole plug-in: registers commands and runs a typed line (command name, then its arguments).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace DevConsole
{
    public abstract class CommandBase
    {
        protected CommandBase(string name, Delegate method) { this.name = name; this.method = method; }
        public string name { get; }
        internal readonly Delegate method;
    }
    public class Command : CommandBase { public Command(string name, System.Action method) : base(name, method) { } }
    public class Command<T> : CommandBase { public Command(string name, System.Action<T> method) : base(name, method) { } }
    public class Command<T1, T2> : CommandBase { public Command(string name, System.Action<T1, T2> method) : base(name, method) { } }

    // The console object of the plug-in's prefab; its commands and log are shared (static) as in the plug-in.
    public class Console : MonoBehaviour
    {
        static readonly Dictionary<string, CommandBase> commands = new Dictionary<string, CommandBase>(StringComparer.OrdinalIgnoreCase);
        static readonly List<(string text, Color color)> lines = new List<(string, Color)>();
        public static IReadOnlyList<(string text, Color color)> Lines => lines;

        public static void AddCommand(CommandBase command) => commands[command.name] = command;

        public static void Log(string text) => Log(text, Color.white);
        public static void Log(string text, Color color) { lines.Add((text, color)); System.Console.WriteLine("[console] " + text); }
        public static void LogError(string text) { lines.Add((text, Color.red)); System.Console.Error.WriteLine("[console] " + text); }

        // Runs a typed line: the first word names the command, the rest (words, or "quoted text") are its arguments.
        // Returns whether the command ran; an unknown command or a wrong argument logs an error.
        public static bool Run(string line)
        {
            var words = Regex.Matches(line ?? "", "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
            if (words.Count == 0) return false;
            lines.Add(("> " + line.Trim(), Color.gray));
            if (!commands.TryGetValue(words[0], out var command)) { LogError("Unknown command: " + words[0]); return false; }
            var parameters = command.method.Method.GetParameters();
            var types = command.method.GetType().GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
            var given = words.Skip(1).ToList();
            if (given.Count > types.Length && types.Length > 0 && types[^1] == typeof(string))
                given = given.Take(types.Length - 1).Append(string.Join(" ", given.Skip(types.Length - 1))).ToList();
            if (given.Count > types.Length) { LogError($"{command.name} takes {types.Length} argument(s)."); return false; }
            var args = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                if (i >= given.Count)
                {
                    if (i < parameters.Length && parameters[i].HasDefaultValue) { args[i] = parameters[i].DefaultValue; continue; }
                    LogError($"{command.name}: missing argument {i + 1} ({types[i].Name})."); return false;
                }
                if (!TryConvert(given[i], types[i], out args[i])) { LogError($"{command.name}: '{given[i]}' is not a {types[i].Name}."); return false; }
            }
            try { command.method.DynamicInvoke(args); return true; }
            catch (TargetInvocationException e)
            {
                LogError($"{command.name} failed: {e.InnerException?.Message}");
                Engine.ReportException(e.InnerException ?? e);
                return false;
            }
        }

        static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string)) value = text;
                else if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(bool)) value = text == "1" || (text != "0" && bool.Parse(text));
                else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException || e is ArgumentException) { return false; }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset() => Engine.ResetSystems += () => { commands.Clear(); lines.Clear(); };
    }
}

// Stand-in for the Opencoding console plug-in's command handler system
// (namespace Opencoding.CommandHandlerSystem): keeps the [CommandHandler] methods of registered
// objects and runs a typed command line such as "AutoPlay true" or "LoadScene SceneMenu",
// converting each argument to its parameter's type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Opencoding.Shared;

namespace Opencoding.CommandHandlerSystem
{
    /// <summary>
    /// Registering an object first drops any handlers it already has, then uses reflection to
    /// collect every method marked [CommandHandler] on its type and on each base type, static and
    /// non-public ones included. Execute matches the command name without regard to case and tries
    /// the matching handlers newest first. It skips any handler whose Unity owner is destroyed or
    /// whose arguments fail to convert, and invokes only the first that fits; a handler that throws
    /// is logged and still counts as run. Missing trailing arguments take their defaults, booleans
    /// also accept 1, on, yes and their opposites, enums ignore case, and numbers parse in the
    /// invariant culture.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
    }

    // Names a static method of Type that lists the suggested values of a parameter.
    [AttributeUsage(AttributeTargets.Parameter)]
    public class AutocompleteAttribute : Attribute
    {
        public AutocompleteAttribute(Type type, string methodName) { }
    }

    public static class CommandHandlers
    {
        private class Handler
        {
            public object Owner;   // the registered object
            public object Target;  // null for a static method
            public MethodInfo Method;
        }

        private static readonly object sync = new object();
        // In registration order; the latest registered handler of a name wins.
        private static readonly List<Handler> handlers = new List<Handler>();

        public static void RegisterCommandHandlers(object obj)
        {
            if (obj == null)
                return;
            lock (sync)
            {
                UnregisterCommandHandlers(obj);
                for (Type t = obj.GetType(); t != null; t = t.BaseType)
                {
                    MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Static |
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    foreach (MethodInfo m in methods)
                    {
                        if (m.IsDefined(typeof(CommandHandlerAttribute), false))
                            handlers.Add(new Handler { Owner = obj, Target = m.IsStatic ? null : obj, Method = m });
                    }
                }
            }
        }

        public static void UnregisterCommandHandlers(object obj)
        {
            if (obj == null)
                return;
            lock (sync)
            {
                handlers.RemoveAll(h => ReferenceEquals(h.Owner, obj));
            }
        }

        // Runs a command line "Name arg1 arg2 ..." (arguments may be "quoted"). Returns true when a
        // registered handler took it; false when no handler of that name and argument count exists
        // or an argument does not convert to its parameter's type.
        public static bool Execute(string commandLine)
        {
            string[] words = CommandLine.Split(commandLine);
            if (words.Length == 0)
                return false;
            string name = words[0];
            string[] args = new string[words.Length - 1];
            Array.Copy(words, 1, args, 0, args.Length);

            List<Handler> candidates = new List<Handler>();
            lock (sync)
            {
                for (int i = handlers.Count - 1; i >= 0; i--)
                    if (string.Equals(handlers[i].Method.Name, name, StringComparison.OrdinalIgnoreCase))
                        candidates.Add(handlers[i]);
            }
            if (candidates.Count == 0)
            {
                UnityEngine.Debug.LogWarning("Console: unknown command " + name);
                return false;
            }

            string problem = null;
            foreach (Handler h in candidates)
            {
                // A registered Unity object that has since been destroyed takes no commands.
                UnityEngine.Object unityOwner = h.Owner as UnityEngine.Object;
                if ((object)unityOwner != null && unityOwner == null)
                    continue;
                object[] values;
                if (!ConvertArguments(h.Method.GetParameters(), args, out values, out problem))
                    continue;
                try
                {
                    h.Method.Invoke(h.Target, values);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogException(e.InnerException ?? e);
                }
                return true;
            }
            UnityEngine.Debug.LogWarning("Console: cannot run " + commandLine + (problem != null ? ": " + problem : ""));
            return false;
        }

        private static bool ConvertArguments(ParameterInfo[] parameters, string[] args, out object[] values, out string problem)
        {
            values = new object[parameters.Length];
            problem = null;
            if (args.Length > parameters.Length)
            {
                problem = "expects " + parameters.Length + " argument(s)";
                return false;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= args.Length)
                {
                    if (!parameters[i].HasDefaultValue)
                    {
                        problem = "missing argument " + parameters[i].Name;
                        return false;
                    }
                    values[i] = parameters[i].DefaultValue;
                    continue;
                }
                object value;
                if (!TryConvert(args[i], parameters[i].ParameterType, out value))
                {
                    problem = "\"" + args[i] + "\" is not a " + parameters[i].ParameterType.Name;
                    return false;
                }
                values[i] = value;
            }
            return true;
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            if (type == typeof(bool))
            {
                switch (text.ToLowerInvariant())
                {
                    case "true": case "1": case "on": case "yes": value = true; return true;
                    case "false": case "0": case "off": case "no": value = false; return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                try
                {
                    value = Enum.Parse(type, text, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            if (type == typeof(int))
            {
                int i;
                if (!int.TryParse(text, NumberStyles.Integer, inv, out i)) return false;
                value = i;
                return true;
            }
            if (type == typeof(float))
            {
                float f;
                if (!float.TryParse(text, NumberStyles.Float, inv, out f)) return false;
                value = f;
                return true;
            }
            try
            {
                value = Convert.ChangeType(text, type, inv);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return false;
            }
        }
    }
}

using System;
using System.Reflection;

namespace Pelrevik.Xam.Library.Helpers
{
    /// <summary>
    /// A switch on types: the first case whose type is assignable from the given type runs, else the default.
    /// </summary>
    public static class TypeSwitch
    {
        public class CaseInfo
        {
            public bool IsDefault { get; set; }
            public Type Target { get; set; }
            public Action Action { get; set; }
        }

        public static void Do(Type type, params CaseInfo[] cases)
        {
            foreach (var entry in cases)
            {
                if (entry.IsDefault || entry.Target.GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
                {
                    entry.Action();
                    break;
                }
            }
        }

        public static CaseInfo Case<T>(Action action)
        {
            return new CaseInfo { Action = action, Target = typeof(T) };
        }

        public static CaseInfo Default(Action action)
        {
            return new CaseInfo { Action = action, IsDefault = true };
        }
    }
}

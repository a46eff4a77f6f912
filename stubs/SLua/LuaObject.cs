// Stand-in for SLua (the Lua binding for Unity); the Lua state is in LuaState.cs. LuaBinderAttribute
// keeps the binder's order; LuaObject is the base of the generated wrappers, and a wrapper's reg
// records, in Registered, the wrapper's name each time it is registered into a state.
using System;
using System.Collections.Generic;

namespace SLua
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LuaBinderAttribute : Attribute
    {
        public readonly int order;

        public LuaBinderAttribute(int order) { this.order = order; }
    }

    public class LuaObject
    {
        public static readonly List<string> Registered = new List<string>();

        protected static void Register(IntPtr l, Type wrapper) { Registered.Add(wrapper.Name); }
    }
}

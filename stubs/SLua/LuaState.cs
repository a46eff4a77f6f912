// Stand-in for SLua's Lua server and state, running Lua with MoonSharp (a Lua interpreter written
// in C#). LuaSvr.init makes the main state and runs the binders (classes marked [LuaBinder], by
// their order), each registering its wrappers with the state's handle. Scripts get MoonSharp's
// json module (json.parse, json.serialize) for the JSON text they take and give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MoonSharp.Interpreter;

namespace SLua
{
    public class LuaSvr
    {
        public static LuaState mainState;

        public void init(Action<int> tick, Action complete)
        {
            mainState = new LuaState();
            List<Type> binders = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                binders.AddRange(types.Where(t => t.IsDefined(typeof(LuaBinderAttribute), false)));
            }
            foreach (Type binder in binders.OrderBy(t => t.GetCustomAttribute<LuaBinderAttribute>().order))
                foreach (Action<IntPtr> reg in (Action<IntPtr>[])binder.GetMethod("GetBindList").Invoke(null, null))
                    reg(mainState.L);
            if (tick != null) tick(100);
            if (complete != null) complete();
        }
    }

    public class LuaState
    {
        static int handles;

        public static LuaState main { get { return LuaSvr.mainState; } }

        public readonly IntPtr L = new IntPtr(++handles);
        readonly Script script;

        public LuaState()
        {
            // MoonSharp takes the engine stand-in for Unity and reports, once, that Unity's script
            // loader cannot start; scripts come here as strings, so that report is kept quiet.
            TextWriter output = Console.Out;
            Console.SetOut(TextWriter.Null);
            try { script = new Script(); } finally { Console.SetOut(output); }
        }

        // Runs a chunk; its first result, as a plain value.
        public object doString(string chunk) { return script.DoString(chunk).ToObject(); }

        // A global function of the state, or null.
        public LuaFunction getFunction(string name)
        {
            DynValue f = script.Globals.Get(name);
            return f.Type == DataType.Function ? new LuaFunction(script, f) : null;
        }
    }

    public class LuaFunction
    {
        readonly Script script;
        readonly DynValue function;

        internal LuaFunction(Script script, DynValue function)
        {
            this.script = script;
            this.function = function;
        }

        // Calls the function; its first result, as a plain value (a string stays a string).
        public object call(params object[] args) { return script.Call(function, args).ToObject(); }
    }
}

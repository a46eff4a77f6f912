// Stand-in for the SLua-generated wrapper classes that SLua/BindCustom.cs lists: each reg(l)
// records its registration through LuaObject.Register (no Lua state exists to fill).
using System;

public class Lua_System_Collections_Generic_List_1_int : SLua.LuaObject
{
    public static void reg(IntPtr l) { Register(l, typeof(Lua_System_Collections_Generic_List_1_int)); }
}

public class Lua_System_Collections_Generic_Dictionary_2_int_string : SLua.LuaObject
{
    public static void reg(IntPtr l) { Register(l, typeof(Lua_System_Collections_Generic_Dictionary_2_int_string)); }
}

public class Lua_System_String : SLua.LuaObject
{
    public static void reg(IntPtr l) { Register(l, typeof(Lua_System_String)); }
}

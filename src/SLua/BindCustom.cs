/*
 * Returns registration delegates, each taking an IntPtr, for an int list, an int-to-string
 * dictionary and String.
 */
using System;

namespace SLua
{
    [LuaBinderAttribute(3)]
    public class BindCustom
    {
        public static Action<IntPtr>[] GetBindList()
        {
            // Each call builds a new array, so changes a caller makes don't carry over to later
            // calls.
            Action<IntPtr>[] list = new Action<IntPtr>[] {
                Lua_System_Collections_Generic_List_1_int.reg,
                Lua_System_Collections_Generic_Dictionary_2_int_string.reg,
                Lua_System_String.reg
            };

            return list;
        }
    }
}

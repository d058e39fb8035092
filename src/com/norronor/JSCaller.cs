/*
 * Forwards a named service call, with an optional data string, to the hosting page's
 * getGameInstance().invokeService through Application.ExternalCall.
 */
using UnityEngine;

namespace com.norronor
{
    public class JSCaller
    {
        public static void Call( CallArgs callArgs )
        {
            Call(callArgs.functionName, callArgs.data);
        }

        public static void Call( string functionName )
        {
            Call(functionName, null);
        }

        public static void Call( string functionName, string data )
        {
            object[] calls;

            // Null data sends only the name, so the page gets one argument instead of two.
            if (data == null)
                calls = new object[]{functionName};
            else
                calls = new object[]{functionName, data};

            Application.ExternalCall("getGameInstance().invokeService", calls);
        }
    }
}

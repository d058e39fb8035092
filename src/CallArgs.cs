/*
 * Pairs a function name with an optional data string; the one-argument constructor leaves data
 * null, which JSCaller.Call treats as sending the name alone.
 */
using UnityEngine;

public class CallArgs
{
    public string functionName;
    public string data;

    public CallArgs(string functionName)
    {
        this.functionName = functionName;
        this.data = null;
    }

    public CallArgs(string functionName, string data)
    {
        this.functionName = functionName;
        this.data = data;
    }
}

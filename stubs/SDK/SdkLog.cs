// Part of the stand-in SDK: how each of its calls prints what it was asked to do.
using System;

internal static class SdkLog
{
    public static void Call(string what, params object[] args)
    {
        Console.WriteLine(what + "(" + string.Join(", ", args) + ")");
    }
}

// Stand-in for the Android Native plugin's AN_ProxyPool: a static Java call, recorded by AndroidJavaClass.
using UnityEngine;

public static class AN_ProxyPool
{
    public static void CallStatic(string className, string methodName, params object[] args)
    {
        new AndroidJavaClass(className).CallStatic(methodName, args);
    }
}

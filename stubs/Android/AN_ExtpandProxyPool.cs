// Stand-in for the Android Native plugin's AN_ExtpandProxyPool: a static Java call with a result, answered by AndroidJavaClass.
using UnityEngine;

public static class AN_ExtpandProxyPool
{
    public static T CallRetStatic<T>(string className, string methodName, params object[] args)
    {
        return new AndroidJavaClass(className).CallStatic<T>(methodName, args);
    }
}

/*
 * Writes to Debug.Log with an extra CPAPI line appended, which a console extension can read as a
 * filter or watch command; Clear does nothing.
 */
using UnityEngine;

public static class ConsoleProDebug
{
    public static void Clear()
    {
    }

    public static void LogToFilter(string inLog, string inFilterName)
    {
        Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
    }

    public static void Watch(string inName, string inValue)
    {
        Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
    }
}

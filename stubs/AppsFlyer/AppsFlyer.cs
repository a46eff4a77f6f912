// Stand-in for the AppsFlyer Unity plugin 4.x: nothing is tracked or sent. Each call prints one
// line "appsflyer: <call> <args>" and the text after "appsflyer: " is kept in Events, in order.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static readonly List<string> Events = new List<string>();

    static void Record(string call, params string[] args)
    {
        string text = call + (args.Length > 0 ? " " + string.Join(" ", args) : "");
        Events.Add(text);
        Console.WriteLine("appsflyer: " + text);
    }

    public static void setIsDebug(bool shouldEnable) { Record("setIsDebug", shouldEnable ? "true" : "false"); }

    public static void setAppID(string appleAppId) { Record("setAppID", appleAppId); }

    public static void init(string devKey, string callbackObject) { Record("init", devKey, callbackObject); }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("createValidateInAppListener", aObject, callbackMethod, callbackFailedMethod);
    }
}

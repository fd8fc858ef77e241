// Stand-in for the Google Analytics V3 Unity plugin (GoogleAnalyticsV3 component): plain, printing each call.
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession()
    {
        Console.WriteLine("[Analytics] StartSession");
    }

    public void StopSession()
    {
        Console.WriteLine("[Analytics] StopSession");
    }
}

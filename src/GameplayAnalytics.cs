/*
 * Reports a game's start, and the seconds played since the last LogGameStart, as analytics
 * interactions under names prefixed by gameName.
 */
using System;
using UnityEngine;

public class GameplayAnalytics : MonoBehaviour
{
    public string gameName;

    DateTime timeStarted;

    public void LogGameStart()
    {
        timeStarted = DateTime.Now;
        AnalyticsManager.addInteraction(gameName + "_Start");
    }

    public void LogPlaytime()
    {
        AnalyticsManager.addInteraction(gameName + "_AVG_Playtime", (float)(DateTime.Now - timeStarted).TotalSeconds);
    }
}

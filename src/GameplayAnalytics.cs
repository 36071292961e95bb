using System;
using UnityEngine;

public class GameplayAnalytics : MonoBehaviour
{
    public string gameName;

    DateTime timeStarted;

    public void LogGameStart()
    {
    }

    public void LogPlaytime()
    {
    }
}

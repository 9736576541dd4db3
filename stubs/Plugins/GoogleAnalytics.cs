// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV4 component: LogScreen prints the
// screen name.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title) { Debug.Log("[GA] screen " + title); }
}

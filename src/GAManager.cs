/*
 * Singleton that holds a clone of the assigned analytics prefab; Init must run before LogScreen,
 * since it sets Instance and repoints googleAnalytics from the prefab to the clone under this
 * object.
 */
using UnityEngine;

public class GAManager : MonoBehaviour {

    public GoogleAnalyticsV4 googleAnalytics;

    public static GAManager Instance;
    public void Init()
    {
        Instance = this;
        GameObject ga = Instantiate(googleAnalytics.gameObject);
        ga.transform.SetParent(transform);
        googleAnalytics = ga.GetComponent<GoogleAnalyticsV4>();
    }

   
    private void OnDestroy()
    {
        
    }

    public void LogScreen(string title)
    {
        googleAnalytics.LogScreen(title);
    }
    
}

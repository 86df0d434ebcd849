// Stand-in for Facebook's analytics SDK (Facebook.Unity.FB): the service is not rebuilt. Nothing in the game
// calls FB.Init, so IsInitialized stays false; LogAppEvent writes the event to the log.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized => false;

        public static void LogAppEvent(string logEvent) => UnityEngine.Debug.Log("FB event: " + logEvent);
    }
}

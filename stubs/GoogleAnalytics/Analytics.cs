// Stand-in for the Google Universal Analytics plugin's Analytics class (the plugin is not on these machines): gua,
// the plugin's tracker, which the game checks for null before each hit. The plugin's Analytics component sets it up
// in its Awake; no scene here holds that component, so the stand-in's tracker is there from the start.
public static class Analytics
{
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}

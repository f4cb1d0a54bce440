// Stand-ins for Stan's Android Native analytics and share intent: each call is logged.
using UnityEngine;

public class AndroidGoogleAnalytics : SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>
{
	public void SendView(string appScreen) { Debug.Log("[Analytics] view " + appScreen); }

	public void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("[Analytics] event " + category + " / " + action + " / " + label + " / " + value);
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, string subject)
	{
		Debug.Log("[Share] " + caption + ": " + message);
	}
}

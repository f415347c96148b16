// Stand-in for Google Universal Analytics for Unity: hits are kept in a list and logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public enum HitType { Pageview, Screenview, Event, Social }

	public bool analyticsDisabled;
	// Each sent hit in measurement-protocol form, e.g. "t=event&ec=Game&ea=GameOver&el=Won".
	public readonly List<string> hits = new List<string>();
	string current;

	public void beginHit(HitType hitType) { current = "t=" + hitType.ToString().ToLowerInvariant(); }
	public void addCustomDimension(int index, string value) { current += "&cd" + index + "=" + value; }
	public void addCustomMetric(int index, int value) { current += "&cm" + index + "=" + value; }
	public void addScreenName(string screenName) { current += "&cd=" + screenName; }

	public void sendHit()
	{
		if (current == null) return;
		if (!analyticsDisabled)
		{
			hits.Add(current);
			Debug.Log("Analytics hit: " + current);
		}
		current = null;
	}

	public void sendAppScreenHit(string screenName)
	{
		beginHit(HitType.Screenview);
		addScreenName(screenName);
		sendHit();
	}

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		beginHit(HitType.Event);
		current += "&ec=" + eventCategory + "&ea=" + eventAction;
		if (eventLabel != null) current += "&el=" + eventLabel;
		if (eventValue >= 0) current += "&ev=" + eventValue;
		sendHit();
	}

	public void sendSocialHit(string network, string action, string target)
	{
		beginHit(HitType.Social);
		current += "&sn=" + network + "&sa=" + action + "&st=" + target;
		sendHit();
	}
}

// The scene component that owns the shared hit builder; each new one starts a fresh builder.
public class Analytics : MonoBehaviour
{
	public static GoogleUniversalAnalytics gua;

	void Awake() { gua = new GoogleUniversalAnalytics(); }
}

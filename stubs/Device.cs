// Stand-ins of the device: local push notifications and haptics print what the device would do.
// LOOPER_NO_HAPTICS=1 makes a device without haptics.
using System;
using UnityEngine;

public static class LocalPushNotification
{
	public static void SendLocalPushNotification(long delayInMilliSeconds, string title, string message, string data)
	{
		Debug.Log("push scheduled in " + delayInMilliSeconds + " ms: " + title + " - " + message);
	}

	public static void CancelAllLocalNotifications()
	{
		Debug.Log("push: all cancelled");
	}
}

public class Haptic
{
	private readonly string m_name;

	public Haptic(string name)
	{
		m_name = name;
	}

	public static bool IsSupported()
	{
		return Environment.GetEnvironmentVariable("LOOPER_NO_HAPTICS") != "1";
	}

	public void Trigger()
	{
		Debug.Log("haptic: " + m_name);
	}
}

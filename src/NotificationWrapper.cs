/*
 * Singleton that survives scene loads, schedules local notifications when the app pauses and
 * cancels them when it resumes. Subclasses override CreateNotifications and call
 * CreateNotification, which gives each notification the next id from startId and records it so
 * that CancelNotifications can cancel it.
 */
using System.Collections.Generic;
using UnityEngine;
using Net.Agasper.Unitynotification;

public class NotificationWrapper : MonoBehaviour
{
	const int START_ID = 19881001;
	static int startId = START_ID;
	static NotificationWrapper instance;

	private bool m_Scheduled;
	
	private List<int> m_NotiIds = new List<int>();


	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}

	void OnApplicationPause(bool isPause)
	{
		// m_Scheduled stops repeated pause events from scheduling twice before a resume.
		if (!isPause)
		{
			m_Scheduled = false;
			ClearNotifications();
			CancelNotifications();
		}
        else if (!m_Scheduled)
        {
            m_Scheduled = true;
            CreateNotifications();
        }
    }

	private void ClearNotifications()
	{
		LocalNotification.ClearNotifications();
	}

	private void CancelNotifications()
	{
		for (int i = 0; i < m_NotiIds.Count; ++i)
		{
			LocalNotification.CancelNotification(m_NotiIds[i]);
		}
		m_NotiIds.Clear();

		startId = START_ID;
	}

	protected void CreateNotification(string gameName, string message, int seconds)
	{
		// seconds is cast to long before being turned into milliseconds, so 3600 gives 3600000
		// with no int overflow.
		int notiId = LocalNotification.SendNotification(startId, (long)seconds * 1000, gameName, message, Color.white, true, false, true, "app_icon");
		m_NotiIds.Add(notiId);
		startId++;
	}

	protected virtual void CreateNotifications()
	{
	}
}

/*
 * Instance lazily creates a GoogleAnalyticsAndroid and stores it in m_Instance; subclasses
 * implement event and page-view logging, and Dispatch does nothing unless overridden.
 */
using UnityEngine;

public abstract class GoogleAnalytics
{
	public static string LastPageView {get; protected set;}
	public static GoogleAnalytics m_Instance = null;
	public static GoogleAnalytics Instance{ 
		get{ 
			if (m_Instance == null)
				m_Instance = new GoogleAnalyticsAndroid();
			// OnStart runs on every read of Instance, not only after creation.
			m_Instance.OnStart();
			return m_Instance;
		}
	}
	public abstract void OnStart();
	public virtual void Dispatch()
	{
	}
	public abstract void LogEvent(string category, string action, string opt_label = null, long opt_value = 0);
	public abstract void LogPageView(string page);
}

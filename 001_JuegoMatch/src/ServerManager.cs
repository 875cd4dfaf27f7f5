/*
 * Holds the current server name and base URL in a lazily created singleton. The first access to
 * either static property creates the instance, which starts with an empty name and the serverUrl
 * read from the UserData singleton. ServerProperty, ServerEnvironment and ServerProperties only
 * carry values.
 */
using UnityEngine;
using Torravan;
using Pathfinding.Serialization.JsonFx;

public class ServerProperty
{
	public string name;
	public string shortName;
	public string url;

	public ServerProperty( )
	{
	}
}

public class ServerEnvironment
{
	public ServerProperty property;
	public string language;

	public ServerEnvironment(  string name,  string shortName,  string url,  string language )
	{
		this.property = new ServerProperty();
		this.property.name = name;
		this.property.shortName = shortName;
		this.property.url = url;
		this.language = language;
	}
}

public class ServerProperties
{
	public ServerProperty[] properties;
	
	public ServerProperties()
	{
		
	}
}

public class ServerManager
{
	private static ServerManager m_instance = null;

	private string _currentServerName;
	private string _currentBaseUrl;
	
	protected ServerManager (  )
	{
		_currentServerName = string.Empty;
		_currentBaseUrl = SingletonMono<UserData>.instance.serverUrl;
	}

	private static void CheckInstance()
	{
		// UserData's serverUrl is read only here, once, so later changes to it do not reach
		// currentBaseUrl unless that property is set.
		if( m_instance == null )
		{
			m_instance = new ServerManager();
		}
	}
	
	public static string currentServerName
	{
		get
		{
			CheckInstance();
			return m_instance._currentServerName;
		}
		set
		{
			CheckInstance();
			m_instance._currentServerName = value;
		}
	}
	
	public static string currentBaseUrl
	{
		get
		{
			CheckInstance();
			return m_instance._currentBaseUrl;
		}
		set
		{
			CheckInstance();
			m_instance._currentBaseUrl = value;
		}
	}
}

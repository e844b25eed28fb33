/*
 * Loads GameObject resources by path, with an optional cache, and records each uncached load as a
 * line of C# call text.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PrefabLoader
{
	public static bool	m_Config_be_Log_loader = false;

	
	// <resource path, resource>
	private static Dictionary<string, Object> m_mapPrefab = new Dictionary<string, Object>();
	
	public static string strCodeLoader = "";
	
	
	private static void Reset ()
	{
		m_mapPrefab = new Dictionary<string, Object>();
	}
	
	
	public static void Log_Code_Loader ()
	{ 
		Debug.Log( strCodeLoader );
	}
	
	public static Object Load ( string strPathResource, bool bCache = false )
	{
		Object prefab;

		// Only paths loaded earlier with bCache true are found here.
		if ( m_mapPrefab.TryGetValue( strPathResource, out prefab ) )
		{
			return prefab;
		}
		
		string strCode = "PrefabLoader.Load(\"" + strPathResource + "\" , " + ( bCache ? "true" : "false" ) + " );" + "\n";
		// strCodeLoader keeps growing and Reset never clears it. Log_Code_Loader prints all of it.
		strCodeLoader += strCode;
		if ( m_Config_be_Log_loader )
		{
			Debug.Log( strCode );
		}
	
	
		// load res
		prefab = Resources.Load( strPathResource, typeof( GameObject ) );
		// A failed load is not cached, so the next call tries again.
		if ( prefab == null )
		{
			return null;
		}
		
		if ( ! bCache )
		{
			return prefab;
		}
		
		m_mapPrefab.Add( strPathResource, prefab );
		
		return prefab;
	}
	
}

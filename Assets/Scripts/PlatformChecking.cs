/*
 * Maps the running Unity platform to a lowercase name, grouping editor and player builds of the
 * same operating system.
 */
using UnityEngine;
using UnityEngine.Networking;

public static class PlatformChecking
{
	public static string CurrentPlatform()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
	    {
	        return "windows";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
	    {
	        return "mac";
	    }
        else if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return "webgl";
        }
        else
	    {
	        // Any unlisted platform logs an error and falls back to "windows" instead of returning
	        // nothing.
	        Debug.LogError("Platform not supported, defaulting to treating platform like windows");
	        return "windows";
	    }    
    }
}

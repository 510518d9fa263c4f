using UnityEngine;
using System;

public static class SandboxHelperFunctions
{
    /// <summary>
    /// Neither the plugin key nor the prefab name may contain this character, or splitting the
    /// address yields more than two parts.
    /// </summary>
    static string separator = "*";

	/// <summary>
	/// Formats the prefab address. Input the plugin key and the prefab name and it will combine them together into a single string to be later used to locate the prefab in the server
	/// </summary>
	/// <returns>The prefab address.</returns>
	/// <param name="pluginKey">Plugin key.</param>
	/// <param name="prefabName">Prefab name.</param>
    public static string FormatPrefabAddress(string pluginKey, string prefabName)
    {
        // For example, key "abc" and name "Chair" give "abc*Chair".
        return pluginKey + separator + prefabName;
    }

	/// <summary>
	/// Unformats the prefab address.
	/// </summary>
	/// <returns>The prefab address.</returns>
	/// <param name="prefabAddress">Prefab address.</param>
    public static string[] UnformatPrefabAddress(string prefabAddress)
    {
        // "abc*Chair" splits back into ["abc", "Chair"]; a null address throws, and one without
        // the separator gives a single element.
        return prefabAddress.Split(separator[0]);
    }

}

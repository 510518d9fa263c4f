/// <summary>
/// Helper class for creating BlobStorage paths
/// </summary>
public class BlobStorageUtility
{
    /// <summary>
    /// Creates a world relative path for insertion into blob storage
    /// </summary>
    public static string WorldRelativePath(string worldKey)
    {
        return "worlds/" + worldKey + "/";
    }

    /// <summary>
    /// FenlaRio absolute path
    /// </summary>
    public static string WorldAbsolutePath(string worldKey)
    {
        string fileName = "worlds/" + worldKey + "_Data";

#if UNITY_EDITOR

        string fullPath = System.Text.RegularExpressions.Regex.Escape(fileName);
        return fullPath;

#else
        string fullPath = System.Text.RegularExpressions.Regex.Escape(fileName);
        return fullPath;
#endif
    }

    public static string PluginRelativePath(string pluginKey)
    {
        return "worlds/plugins/" + pluginKey + "/";
    }

    public static string PluginAbsolutePath(string pluginKey)
    {
        string fileName = "plugins/" + pluginKey + "_Data";

#if UNITY_EDITOR

        string fullPath = System.Text.RegularExpressions.Regex.Escape(fileName);
        return fullPath;

#else
        string fullPath = System.Text.RegularExpressions.Regex.Escape(fileName);
        return fullPath;
#endif
    }
}

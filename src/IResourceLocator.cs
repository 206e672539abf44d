/// <summary>
/// Builds game-data directories and resource paths for a Unity game. Each Map*KeyWithSuffix method
/// resolves a key through a private helper and appends the suffix unchanged. The bundle helper
/// calls InternalSettings.GetBundlePath, and the other helpers call InternalSettings.ResolvePath.
/// Directory properties start from Unity's dataPath or persistentDataPath, chosen by
/// RuntimeEnvironment.UsePersistentData. BasePath is set once by the static constructor and
/// prefixes every path from BuildSlashPath, CombinePath and ResolvePath.
/// </summary>
public class IResourceLocator {
    private const string ResourcesFolderName = "Resources";

    public static readonly string BasePath;

    private static string ResolveInternalKey ( string key ) {
        return InternalSettings.ResolvePath ( key );
    }

    /// <summary>
    /// Returns the last dot's index minus offset, or the length minus offset when there is no dot:
    /// "a.txt" gives 1 and "abc" gives 3.
    /// </summary>
    public static int IndexOfLastDot ( string value , int offset = 0 ) {
        int a = value.LastIndexOf ( "." , System.StringComparison.OrdinalIgnoreCase );
        return a > -1 ? a - offset : value.Length - offset;
    }

    public static string ResolveKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveHashedKey ( key ) + suffix;
    }

    public static string CombineWithGameDataFolder ( string path ) {
        return System.IO.Path.Combine ( GameDataDirectory , path );
    }

    public static string MapHashedKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveHashedKey ( key ) + suffix;
    }

    public static string MapInternalKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveInternalKey ( key ) + suffix;
    }

    public static string MapLocalKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveLocalKey ( key ) + suffix;
    }

    public static string GameDataDirectory {
        get {
            if ( RuntimeEnvironment.UsePersistentData ) {
                return UnityEngine.Application.persistentDataPath + "/gamedata";
            } else {
                // Strips a trailing "Assets" and then trailing slashes, so "/proj/Assets" becomes
                // "/proj" and the result is "/proj/gamedata".
                string a = System.Text.RegularExpressions.Regex.Replace ( UnityEngine.Application.dataPath , "Assets$" , string.Empty ).TrimEnd ( '/' );
                return a + "/gamedata";
            }
        }
    }

    public static string MapResourceKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveResourceKey ( key ) + suffix;
    }

    private static string ResolveBundleKey ( string key ) {
        return InternalSettings.GetBundlePath ( key );
    }

    public static string GameDataRootPath {
        // Unlike GameDataDirectory, this uses dataPath unstripped and ignores UsePersistentData.
        get { return UnityEngine.Application.dataPath + "/gamedata"; }
    }

    static IResourceLocator() {
        // Lowercased, so BasePath is "assets/gamedata/resources".
        BasePath = "assets/gamedata/" + ResourcesFolderName.ToLower();
    }

    public static string LogsDirectory {
        get { return GameDataDirectory + "/Logs"; }
    }

    public static string BuildSlashPath ( string path ) {
        return BasePath + "/" + path;
    }
    
    public static string ResourcesRootPath {
        get { return GameDataRootPath + "/Resources"; }
    }

    private static string ResolveLocalKey ( string key ) {
        return InternalSettings.ResolvePath ( key );
    }

    public static string MapBundleKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveBundleKey ( key ) + suffix;
    }

    private static string ResolveHashedKey ( string key ) {
        return InternalSettings.ResolvePath ( key );
    }

    public static string CombineWithGameDataFile ( string path ) {
        return System.IO.Path.Combine ( GameDataDirectory , path );
    }

    private static string ResolveResourceKey ( string key ) {
        return InternalSettings.ResolvePath ( key );
    }

    public static string MapLocalInternalKeyWithSuffix ( string key , string suffix = "" ) {
        return ResolveLocalKey ( key ) + suffix;
    }
    
    public static string GameDataResourcesPath {
        get { return GameDataDirectory + "/Resources"; }
    }

    public static string CombinePath ( string folder , string file = "" ) {
        // An empty file yields the folder alone, and CombinePath("ui", "x.png") yields
        // "assets/gamedata/resources/ui/x.png".
        return BuildSlashPath ( file == "" ? folder : folder + "/" + file );
    }

    public static string ResolvePath ( string path ) {
        // A path that already begins with BasePath is returned as is, so the prefix is not added
        // twice.
        return path.StartsWith ( BasePath ) ? path : BuildSlashPath ( path );
    }
}

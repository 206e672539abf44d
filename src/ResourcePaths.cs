/// <summary>
/// Turns the path templates in a YAML text asset named ResourcePaths into usable paths. The static
/// constructor loads the asset once and copies each root-level scalar into a key-to-template
/// dictionary. The lookup methods then replace the EXTERNAL_PATH and CURRENT_RESOLUTION tokens with
/// ExternalPath and CurrentResolution, which are worked out on every call from the platform and
/// AppConfig. GetPathInfo and FromRelativePath bundle the relative, full, resolution-specific and
/// raw forms of one template into a PathInfo. An unknown key is logged and yields an empty string
/// or PathInfo.Empty.
/// </summary>
public static class ResourcePaths
{
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Selravex.Yaml.YamlDocumentSelravex yamlDocument;

    /// <summary>
    /// Maps each key to its unresolved template; only the static constructor fills it, so it stays
    /// empty when the asset is missing.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> paths;

    private const string ResourcesFolder = "gamedata/Resources";

    private const string BundlesFolder = "gamedata/Bundles";

    static ResourcePaths()
    {
        paths = new System.Collections.Generic.Dictionary<string, string>();
        UnityEngine.TextAsset document = UnityEngine.Resources.Load<UnityEngine.TextAsset>("ResourcePaths");
        if (document != null)
        {
            YamlDocument = new Selravex.Yaml.YamlDocumentSelravex(document.text);
            // Only scalar nodes at the root are copied, so nested mappings or lists are skipped,
            // and a repeated key keeps its last value.
            foreach (Selravex.Yaml.Node node in YamlDocument.root)
            {
                Selravex.Yaml.Scalar scalar = node as Selravex.Yaml.Scalar;
                if (scalar != null)
                {
                    paths[node.key] = scalar.text;
                }
            }
        }
    }

    /// <summary>
    /// Set once by the static constructor and left null when the asset was not found.
    /// </summary>
    public static Selravex.Yaml.YamlDocumentSelravex YamlDocument
    {
        get
        {
            return yamlDocument;
        }
        private set
        {
            yamlDocument = value;
        }
    }

    public static string ResourcesPath
    {
        get
        {
            return UnityEngine.Application.dataPath + "/" + ResourcesFolder;
        }
    }

    public static string ExternalPath
    {
        get
        {
            if (AppConfig.UsePersistentData)
            {
                return UnityEngine.Application.persistentDataPath + "/" + ResourcesFolder;
            }
            // Strips a trailing Assets folder from dataPath so the data sits beside it: with
            // dataPath /proj/Assets this gives /proj/gamedata/Resources. The anchored pattern
            // leaves any Assets segment elsewhere untouched.
            return System.Text.RegularExpressions.Regex.Replace(UnityEngine.Application.dataPath, "Assets$", string.Empty).TrimEnd('/') + '/' + ResourcesFolder;
        }
    }

    public static string BundlesPath
    {
        get
        {
            if (AppConfig.UsePersistentData)
            {
                return UnityEngine.Application.persistentDataPath + '/' + BundlesFolder;
            }
            return System.Text.RegularExpressions.Regex.Replace(UnityEngine.Application.dataPath, "Assets$", string.Empty).TrimEnd('/') + '/' + BundlesFolder;
        }
    }

    public static string CurrentResolution
    {
        get
        {
            // Every endpoint other than PATH_BIG gets 768.
            return AppConfig.GetCurrent().Endpoint == AppConfig.ServiceEndpoint.PATH_BIG ? "1536" : "768";
        }
    }

    public static string GetGameDataPath()
    {
        // Mobile builds use persistent storage, the editor uses the working directory, and other
        // builds use dataPath.
        if (UnityEngine.Application.isMobilePlatform)
        {
            return UnityEngine.Application.persistentDataPath;
        }
        if (UnityEngine.Application.isEditor)
        {
            return System.Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar + "gamedata";
        }
        return UnityEngine.Application.dataPath + System.IO.Path.DirectorySeparatorChar + "gamedata";
    }

    public static string AssetServerPath
    {
        get
        {
            return GetResolvedPath("AssetServer");
        }
    }

    public static string ResolvePathTrimEnd(string key)
    {
        // Example: with the default endpoint, the template EXTERNAL_PATH/CURRENT_RESOLUTION/ui/
        // becomes ExternalPath/768/ui. Only trailing slashes are removed, so the leading slash of
        // an absolute path stays, while backslashes are trimmed at both ends.
        if (paths.ContainsKey(key))
        {
            return paths[key].Replace("EXTERNAL_PATH", ExternalPath).Replace("CURRENT_RESOLUTION", CurrentResolution).TrimEnd('/')
                .Trim('\\');
        }
        Logger.LogError(string.Format("path not found: {0}", key));
        return string.Empty;
    }

    public static string GetResolvedPath(string key)
    {
        // Gives the same result as ResolvePathTrimEnd.
        if (paths.ContainsKey(key))
        {
            return paths[key].Replace("EXTERNAL_PATH", ExternalPath).Replace("CURRENT_RESOLUTION", CurrentResolution).TrimEnd('/')
                .Trim('\\');
        }
        Logger.LogError(string.Format("path not found: {0}", key));
        return string.Empty;
    }

    public static string GetRawPath(string key)
    {
        if (paths.ContainsKey(key))
        {
            // No token substitution is done, and slashes are trimmed at both ends.
            return paths[key].Trim('/').Trim('\\');
        }
        Logger.LogError(string.Format("path not found: {0}", key));
        return string.Empty;
    }

    public static PathInfo GetPathInfo(string key)
    {
        if (paths.ContainsKey(key))
        {
            string a = paths[key];
            // With the template EXTERNAL_PATH/CURRENT_RESOLUTION/atlas and resolution 768,
            // relative is atlas, full is ExternalPath/768/atlas, resolution is 768/atlas, and raw
            // is the template. A token is removed only together with its trailing slash, so a
            // token with no slash after it stays in the relative form.
            return new PathInfo(a.Replace("EXTERNAL_PATH/", string.Empty).Replace("CURRENT_RESOLUTION/", string.Empty), a.Replace("EXTERNAL_PATH", ExternalPath).Replace("CURRENT_RESOLUTION", CurrentResolution), a.Replace("EXTERNAL_PATH/", string.Empty).Replace("CURRENT_RESOLUTION/", CurrentResolution + "/"), a);
        }
        Logger.LogError(string.Format("path not found: {0}", key));
        return PathInfo.Empty;
    }

    public static PathInfo FromRelativePath(string relativePath)
    {
        // The added prefix puts the full path under ExternalPath, while the relative and
        // resolution forms keep the input as given.
        relativePath = "EXTERNAL_PATH/" + relativePath;
        return new PathInfo(relativePath.Replace("EXTERNAL_PATH/", string.Empty).Replace("CURRENT_RESOLUTION/", string.Empty), relativePath.Replace("EXTERNAL_PATH", ExternalPath).Replace("CURRENT_RESOLUTION", CurrentResolution), relativePath.Replace("EXTERNAL_PATH/", string.Empty).Replace("CURRENT_RESOLUTION/", CurrentResolution + "/"), relativePath);
    }

    public struct PathInfo
    {
        /// <summary>
        /// All flags are false, so IsEmpty is true.
        /// </summary>
        public static PathInfo Empty = new PathInfo(string.Empty, string.Empty, string.Empty, string.Empty);

        public string RelativePath;

        public string FullPath;

        public string ResolutionPath;

        public string RawPath;

        public bool HasResolution;

        public bool HasRelative;

        public bool HasFull;

        [System.Runtime.CompilerServices.SpecialName]
        public static string SelectFullPathOne(PathInfo pathInfo)
        {
            // A static accessor that lets FullPath be passed where a selector delegate is
            // expected.
            return pathInfo.FullPath;
        }

        /// <summary>
        /// Extends only the parts whose flag is set and leaves RawPath unchanged; it modifies this
        /// value and then returns a copy of it.
        /// </summary>
        public PathInfo AppendSlash(string part)
        {
            if (HasRelative)
            {
                RelativePath = RelativePath + "/" + part;
            }

            if (HasFull)
            {
                FullPath = FullPath + "/" + part;
            }

            if (HasResolution)
            {
                ResolutionPath = ResolutionPath + "/" + part;
            }

            return this;
        }

        public bool IsEmpty
        {
            get
            {
                // RawPath is not considered.
                return !HasRelative && !HasFull && !HasResolution;
            }
        }

        public PathInfo(string relativePath, string fullPath, string resolutionPath, string rawPath)
        {
            // Each part takes its Has flag from being non-empty and is trimmed of slashes and
            // backslashes at both ends, which also strips the leading slash from an absolute full
            // path.
            if (string.IsNullOrEmpty(relativePath))
            {
                HasRelative = false;
                RelativePath = string.Empty;
            }
            else
            {
                HasRelative = true;
                RelativePath = relativePath.Trim('/').Trim('\\');
            }

            if (string.IsNullOrEmpty(fullPath))
            {
                HasFull = false;
                FullPath = string.Empty;
            }
            else
            {
                HasFull = true;
                FullPath = fullPath.Trim('/').Trim('\\');
            }

            if (!string.IsNullOrEmpty(resolutionPath))
            {
                HasResolution = true;
                ResolutionPath = resolutionPath.Trim('/').Trim('\\');
            }
            else
            {
                HasResolution = false;
                ResolutionPath = string.Empty;
            }

            // rawPath is trimmed without a null check, so it must be non-null.
            RawPath = rawPath.Trim('/').Trim('\\');
        }
    }
}

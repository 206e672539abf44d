/*
 * Serializable plain holder for debug, bundle-path, log-warning and no-image-texture settings.
 */
using System;

[Serializable]
public class LocalInternalSettings {
    public bool Debug;
    public string BundlesPath;
    public bool HandleLogWarnings;
    public string NoImageTexture;
}

using UnityEngine;

/// <summary>
/// The samples' menu, where the samples start: a button per sample. Choosing one makes it the selected sample (its
/// name titles the panel the sample draws in) and adds its component; "Back" removes it and shows the menu again.
/// </summary>
public sealed class SampleSelector : MonoBehaviour
{
    public static ComponentHolder SelectedSample;

    private readonly ComponentHolder[] samples =
    {
        new ComponentHolder(typeof(WebSocketSample), "WebSocket Echo", null, null),
        new ComponentHolder(typeof(AuthenticationSample), "SignalR Authentication", null, null),
        new ComponentHolder(typeof(SimpleStreamingSample), "SignalR Streaming", null, null),
        new ComponentHolder(typeof(AssetBundleSample), "Asset Bundle", null, null),
        new ComponentHolder(typeof(CacheMaintenanceSample), "Cache Maintenance", null, null)
    };

    private bool goBack;

    private void Update()
    {
        // The sample left at the end of the frame Back was pressed in; until then it still draws under its title.
        if (goBack)
            SelectedSample = null;
        goBack = false;
    }

    private void OnGUI()
    {
        if (SelectedSample != null)
        {
            if (!goBack && GUILayout.Button("Back"))
            {
                SelectedSample.ReleaseInstance();
                goBack = true;
            }
            return;
        }

        GUILayout.Label("Samples");
        foreach (ComponentHolder sample in samples)
        {
            if (GUILayout.Button(sample.ObjectName))
            {
                SelectedSample = sample;
                GuiLayoutUtility.PanelRect = new Rect(0f, 30f, Screen.width, Screen.height - 30f);
                sample.EnsureDefaultAttached();
            }
        }
    }

    private void OnDestroy()
    {
        if (SelectedSample != null)
            SelectedSample.ReleaseInstance();
        SelectedSample = null;
    }
}

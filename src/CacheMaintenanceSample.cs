/*
 * Draws a panel where the user picks an age threshold (count plus unit) and a byte cap, then runs
 * cache maintenance with them when the button is pressed. The three fields hold the choices
 * between frames, and each OnGUI pass both draws and updates them.
 */
using System;

using UnityEngine;

public sealed class CacheMaintenanceSample : MonoBehaviour
{
    private enum TimeUnit
    {
        Days,
        Hours,
        Mins,
        Secs
    }

    /// <summary>
    /// Declaration order must match the SelectionGrid labels, because the chosen index is cast
    /// straight to TimeUnit.
    /// </summary>
    TimeUnit dateTime = TimeUnit.Secs;
    int timeCount = 10;
    int MaxCacheSize = 5 * 1024 * 1024;

    void OnGUI()
    {
        GuiLayoutUtility.DrawBoxedSection(GuiLayoutUtility.PanelRect, true, DrawMaintenanceControls);
    }

    void DrawMaintenanceControls()
    {
        GUILayout.BeginHorizontal();
            GUILayout.Label("Delete cached entities older then");
            GUILayout.Label(timeCount.ToString(), GUILayout.MinWidth(50));
            // The float slider value is truncated by the cast, so the count stays within 1 to 60.
            timeCount = (int)GUILayout.HorizontalSlider(timeCount, 1, 60, GUILayout.MinWidth(100));
            GUILayout.Space(10);
            dateTime = (TimeUnit)GUILayout.SelectionGrid((int)dateTime, new string[] { "Days", "Hours", "Mins", "Secs" }, 4);
            GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
            GUILayout.Label("Max Cache Size (bytes): ", GUILayout.Width(150));
            GUILayout.Label(MaxCacheSize.ToString("N0"), GUILayout.Width(70));
            // Ranges from 1,024 to 10,485,760 bytes, starting at 5,242,880.
            MaxCacheSize = (int)GUILayout.HorizontalSlider(MaxCacheSize, 1024, 1024 * 1024 * 10);
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        if (GUILayout.Button("Maintenance"))
        {
            // Every switch case overwrites this 14-day value, since the grid can only yield the
            // four declared units.
            TimeSpan lifetime = TimeSpan.FromDays(14);
            switch (dateTime)
            {
                case TimeUnit.Days: lifetime = TimeSpan.FromDays(timeCount); break;
                case TimeUnit.Hours: lifetime = TimeSpan.FromHours(timeCount); break;
                case TimeUnit.Mins: lifetime = TimeSpan.FromMinutes(timeCount); break;
                case TimeUnit.Secs: lifetime = TimeSpan.FromSeconds(timeCount); break;
            }
            CacheConfig.Maintain(new TimedCount(lifetime, (ulong)MaxCacheSize));
        }
    }
}

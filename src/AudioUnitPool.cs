/*
 * Hands out AudioUnit components from one shared static list. Every lookup method scans the list
 * in index order, calls one bus-related method on the first unit whose state check passes, and
 * returns that unit. It returns null when no unit qualifies. The lookups differ only in the check
 * they apply, the bus call they make, and whether they start at index 0 or 1.
 * CreateUnitPoolGroup26 has to run first to fill the list; until then every lookup returns null.
 */
using System.Collections.Generic;
using Selravex.Audio;
using UnityEngine;

/// <summary>
/// All members are static, so every caller shares the same units list.
/// </summary>
internal class AudioUnitPool
{
    /// <summary>
    /// Starts at index 1, so the unit at index 0 is never returned here. With the default 16 units,
    /// only indices 1 to 15 are candidates, and a list of one or fewer units always yields null.
    /// </summary>
    internal static AudioUnit ReserveUnitForPause()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsSilentAndStopped())
            {
                continue;
            }

            // The bus call runs on the chosen unit before it is returned, so the caller receives
            // the unit with that change already applied.
            units[i].DetachFromBusLater();
            return units[i];
        }

        return null;
    }

    /// <summary>
    /// Starts at index 0, so every unit can be chosen, including the first; the lowest passing
    /// index wins.
    /// </summary>
    internal static AudioUnit ReserveUnitForLoop()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsNotActive())
            {
                continue;
            }

            units[i].DetachFromBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit AcquireUnitFromIndexOne()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsSilentAndStopped())
            {
                continue;
            }

            units[i].ReattachToBus();
            return units[i];
        }

        return null;
    }

    /// <summary>
    /// Delegates to ClaimFlaggedUnit, so both share the same search and the same side effect on the
    /// chosen unit.
    /// </summary>
    internal static AudioUnit ReserveUnitForFade() => ClaimFlaggedUnit();

    /// <summary>
    /// Tests the IsInactive property rather than calling a check method as the other lookups do.
    /// </summary>
    internal static AudioUnit ClaimFlaggedUnit()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsInactive)
            {
                continue;
            }

            units[i].ReleaseFromBusOnEnd();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitForPlay()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsSilentNotPlaying())
            {
                continue;
            }

            units[i].DetachFromBusLater();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ClaimFreeUnit()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsNotActive())
            {
                continue;
            }

            units[i].RegisterBusAgain();
            return units[i];
        }

        return null;
    }

    /// <summary>
    /// Uses the same check and starting index as ReserveSecondaryUnit, but the chosen unit gets
    /// ReattachToBus instead of ReleaseFromBusOnEnd.
    /// </summary>
    internal static AudioUnit ReserveUnitFromIndexOneAlt()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsNotPlayingOrHeld())
            {
                continue;
            }

            units[i].ReattachToBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitForRelease()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsSilentAndStopped())
            {
                continue;
            }

            units[i].ReleaseToBusPool();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitForSeek()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsStoppedNotHeld())
            {
                continue;
            }

            units[i].RegisterWithBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitForStop()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsReadyToStop())
            {
                continue;
            }

            units[i].ReattachToBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ClaimUnitAwaitingRelease()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsStillPlaying())
            {
                continue;
            }

            units[i].ReattachToBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveSecondaryUnit()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsNotPlayingOrHeld())
            {
                continue;
            }

            units[i].ReleaseFromBusOnEnd();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ClaimUnitFromIndexOne()
    {
        for (var i = 1; i < units.Count; i++)
        {
            if (!units[i].IsReadyToStop())
            {
                continue;
            }

            units[i].DetachFromBus();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitWhenReady()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsStoppedNotHeld())
            {
                continue;
            }

            units[i].DetachFromBusNow();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ReserveUnitForDuck()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsPlayingOrNotHeld())
            {
                continue;
            }

            units[i].DetachFromBusOnDestroy();
            return units[i];
        }

        return null;
    }

    internal static AudioUnit ClaimUnitForPlayback()
    {
        for (var i = 0; i < units.Count; i++)
        {
            if (!units[i].IsStoppedNotHeld())
            {
                continue;
            }

            units[i].ReleaseToBusPool();
            return units[i];
        }

        return null;
    }

    /// <summary>
    /// Builds the pool under the manager's transform. Calling it again appends another PoolSize
    /// units to the list rather than replacing the existing ones.
    /// </summary>
    internal static void CreateUnitPoolGroup26(AudioManager audioManager)
    {
        // Unity's bool conversion treats destroyed components as false, so this drops units whose
        // objects no longer exist before new ones are added.
        units.RemoveAll(unit => !unit);
        // The object name records the size at creation time, for example "_pool (16 max)" with the
        // default value.
        var gameObject = new GameObject("_pool (" + PoolSize + " max)");
        gameObject.transform.parent = audioManager.transform;
        // All units are components on this single GameObject, so destroying it destroys them
        // together, and the next call's RemoveAll clears them from the list.
        for (var i = 0; i < PoolSize; i++)
        {
            units.Add(gameObject.AddComponent<AudioUnit>());
        }
    }

    /// <summary>
    /// Public and mutable, but only read when CreateUnitPoolGroup26 runs, so changing it later does
    /// not resize an existing pool.
    /// </summary>
    public static int PoolSize = 16;

    /// <summary>
    /// List order decides which unit each lookup prefers: lower indices are always tried and reused
    /// first.
    /// </summary>
    private static readonly List<AudioUnit> units = new List<AudioUnit>();
}

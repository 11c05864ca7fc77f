/*
 * Memoizes clip names per instance ID, so later calls for the same clip return the stored
 * dictionary entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AudioClipOptimizer
{
  static readonly Dictionary<int, string> AudioClipNameByInstanceId = new();

  public static string CachedName(this AudioClip clip)
  {
    int instanceID = clip.GetInstanceID();
    if (AudioClipNameByInstanceId.ContainsKey(instanceID))
    {
      return AudioClipNameByInstanceId[instanceID];
    }

    // A name is stored once per ID.
    string clipName = clip.name;
    AudioClipNameByInstanceId.Add(instanceID, clipName);
    return clipName;
  }
}

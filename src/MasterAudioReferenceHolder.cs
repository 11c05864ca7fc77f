/*
 * Holds a shared static reference that is cleared at subsystem registration, before the first
 * scene loads.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public static class MasterAudioReferenceHolder
{
  public static MasterAudio MasterAudio;

  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
  public static void ThisMethodWillBeCalledOnceAtTheStartOfTheProgram()
  {
    MasterAudio = null;
  }
}

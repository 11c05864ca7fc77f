// Stand-in for Master Audio (DarkTonic.MasterAudio). Audio is a device and is not played: each static
// call keeps the state that it changes, so the host can read it back.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public enum PlaylistState
    {
        Playing,
        Paused,
        Stopped
    }

    // One sound started in a group; Transform is set when it plays in 3D at that transform.
    public record PlayingSound(float Volume, float Pitch, float Delay, Transform Transform);

    public class MasterAudio : MonoBehaviour
    {
        public static readonly Dictionary<string, List<PlayingSound>> PlayingSounds = new();
        public static readonly HashSet<string> PausedGroups = new();
        public static readonly Dictionary<string, PlaylistState> Playlists = new();
        public static readonly Dictionary<string, float> BusVolumes = new();
        public static readonly HashSet<string> MutedBuses = new();

        public static float PlaylistMasterVolume { get; set; } = 1f;

        /// <summary>
        /// Records the sound and its settings in a static dictionary instead of playing audio, and
        /// returns nothing, whereas Master Audio plays the sound and returns a result.
        /// </summary>
        public static void PlaySound(string sType, float volume, float pitch, float delay = 0f) =>
            PlaySound3DAtTransform(sType, null, volume, pitch, delay);

        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans, float volume, float pitch, float delay = 0f)
        {
            if (!PlayingSounds.TryGetValue(sType, out List<PlayingSound> sounds)) PlayingSounds[sType] = sounds = new();
            sounds.Add(new PlayingSound(volume, pitch, delay, sourceTrans));
        }

        public static void StopAllOfSound(string sType) => PlayingSounds.Remove(sType);

        public static void PauseSoundGroup(string sType) => PausedGroups.Add(sType);

        public static void UnpauseSoundGroup(string sType) => PausedGroups.Remove(sType);

        public static void StartPlaylist(string playlistName) => Playlists[playlistName] = PlaylistState.Playing;

        public static void StopPlaylist(string playlistName) => Playlists[playlistName] = PlaylistState.Stopped;

        public static void PausePlaylist(string playlistName)
        {
            if (Playlists.GetValueOrDefault(playlistName, PlaylistState.Stopped) == PlaylistState.Playing) Playlists[playlistName] = PlaylistState.Paused;
        }

        public static void UnpausePlaylist(string playlistName)
        {
            if (Playlists.GetValueOrDefault(playlistName, PlaylistState.Stopped) == PlaylistState.Paused) Playlists[playlistName] = PlaylistState.Playing;
        }

        public static void SetBusVolumeByName(string busName, float newVolume) => BusVolumes[busName] = newVolume;

        public static void MuteBus(string busName) => MutedBuses.Add(busName);

        // A new play starts with nothing playing, paused or muted.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset()
        {
            PlayingSounds.Clear();
            PausedGroups.Clear();
            Playlists.Clear();
            BusVolumes.Clear();
            MutedBuses.Clear();
            PlaylistMasterVolume = 1f;
        }
    }

    // A playlist controller is found by its object's name.
    public class PlaylistController : MonoBehaviour
    {
        public float PlaylistVolume { get; set; } = 1f;

        public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound)
        {
            PlaylistController controller = GameObject.Find(playlistControllerName)?.GetComponent<PlaylistController>();
            if (controller == null && errorIfNotFound) Debug.LogError($"No Playlist Controller named {playlistControllerName}.");
            return controller;
        }
    }
}

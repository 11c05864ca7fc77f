/*
 * Runs one Master Audio operation per call against a named sound group, playlist or bus, chosen by
 * a command enum. All property values are read first on every run. A switch then calls the
 * matching static MasterAudio method, and Run returns at once without waiting on playback.
 */
using System.Threading.Tasks;
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using DarkTonic.MasterAudio;

[System.Serializable]
[Version(1, 3, 0)]
[Title("Master Audio Control")]
[Description("Master Audio 2022の各種再生・停止・制御を一つのアクションで実行します。")]

[Category("Master Audio/Master Audio Control")]

[Parameter("Command", "実行するアクションの種類")]
[Parameter("Target Name", "Group名、Playlist名、またはBus名")]
public class InstructionMasterAudioControl : Instruction
{
    /// <summary>
    /// Unity stores enum fields as integers, so reordering or inserting members changes which
    /// command existing saved instructions run.
    /// </summary>
    public enum MasterAudioCommand
    {
        PlaySound, StopSound,
        PauseSoundGroup, ResumeSoundGroup,
        PlayPlaylist, StopPlaylist, PausePlaylist, ResumePlaylist,
        SetBusVolume, SetPlaylistVolume,
        MuteBus
    }

    /// <summary>
    /// With no value set, this is the first member, PlaySound.
    /// </summary>
    [SerializeField] private MasterAudioCommand m_Command;
    [SerializeField] private PropertyGetString m_TargetName = new PropertyGetString();
    [SerializeField] private PropertyGetDecimal m_Volume = new PropertyGetDecimal(1f);
    [SerializeField] private PropertyGetDecimal m_FadeTime = new PropertyGetDecimal(0f);
    [SerializeField] private PropertyGetDecimal m_Pitch = new PropertyGetDecimal(1f);
    [SerializeField] private PropertyGetGameObject m_TargetPosition = new PropertyGetGameObject();

    public override string Title => $"{m_Command}: {m_TargetName}";

    protected override Task Run(Args args)
    {
        string target = m_TargetName.Get(args);
        // The single volume value serves PlaySound, SetBusVolume and SetPlaylistVolume.
        float volume = (float)m_Volume.Get(args);
        float fadeTime = (float)m_FadeTime.Get(args);
        // Pitch is used only by PlaySound.
        float pitch = (float)m_Pitch.Get(args);
        GameObject targetObj = m_TargetPosition.Get(args);

        switch (m_Command)
        {
            case MasterAudioCommand.PlaySound:
                // With a GameObject given, the sound is played in 3D attached to its transform;
                // otherwise it plays without a position. Both start at once: their next argument is a
                // delay, not a fade time.
                if (targetObj != null) MasterAudio.PlaySound3DAtTransform(target, targetObj.transform, volume, pitch);
                else MasterAudio.PlaySound(target, volume, pitch);
                break;

            case MasterAudioCommand.StopSound:
                // Every playing instance of the named group is stopped, not just the most recent
                // one.
                MasterAudio.StopAllOfSound(target); 
                break;

            case MasterAudioCommand.PauseSoundGroup:
                MasterAudio.PauseSoundGroup(target);
                break;

            case MasterAudioCommand.ResumeSoundGroup:
                MasterAudio.UnpauseSoundGroup(target);
                break;

            case MasterAudioCommand.PlayPlaylist:
                MasterAudio.StartPlaylist(target);
                break;

            case MasterAudioCommand.StopPlaylist:
                MasterAudio.StopPlaylist(target);
                break;

            case MasterAudioCommand.PausePlaylist:
                MasterAudio.PausePlaylist(target);
                break;

            case MasterAudioCommand.ResumePlaylist:
                MasterAudio.UnpausePlaylist(target);
                break;

            case MasterAudioCommand.SetBusVolume:
                // The volume is applied as given, with a default of 1.
                MasterAudio.SetBusVolumeByName(target, volume);
                break;

            // プレイリスト音量のセット処理
            case MasterAudioCommand.SetPlaylistVolume:
                if (!string.IsNullOrEmpty(target))
                {
                    // 文字列があれば、その名前からコントローラーを探して音量を変える
                    var ctrl = PlaylistController.InstanceByName(target, true);
                    // A name that matches no controller changes nothing.
                    if (ctrl != null) ctrl.PlaylistVolume = volume;
                }
                else
                {
                    // 文字列が空ならBGMのマスター音量を変える
                    MasterAudio.PlaylistMasterVolume = volume;
                }
                break;

            case MasterAudioCommand.MuteBus:
                // MuteBus uses only the name; volume has no effect here.
                MasterAudio.MuteBus(target);
                break;
        }

        // The instruction list goes on at once, while playback and playlists keep running in
        // Master Audio.
        return DefaultResult;
    }
}

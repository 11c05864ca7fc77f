using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Evtavo.Utility.EditorEK;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using MoreMountains.Feedbacks;
using UnityEngine;
using Xunit;
using static InstructionMasterAudioControl;
using static UnityEngine.PlayMode;

public class ComponentTests : PlayTest
{
    private readonly GameObject m_Hero;

    public ComponentTests() => m_Hero = new GameObject("Hero");

    /// <summary>
    /// The renderer starts at order 2 on the Default layer and the instruction asks for layer
    /// Foreground and order 7, so each theory row shows which of the two its operation changes.
    /// </summary>
    private SpriteRenderer Sorted(InstructionSpriteSorting.OperationType operation)
    {
        SpriteRenderer sprite = m_Hero.AddComponent<SpriteRenderer>();
        sprite.sortingOrder = 2;
        Run(Deserialize<InstructionSpriteSorting>(("m_Operation", operation), ("m_SortingLayer", "Foreground"), ("m_Order", 7)), m_Hero);
        return sprite;
    }

    [Fact]
    public void SpriteSetOrderSetsTheSortingOrder()
    {
        SpriteRenderer sprite = m_Hero.AddComponent<SpriteRenderer>();
        Run(Deserialize<InstructionSpriteSetOrder>(("m_Order", 5)), m_Hero);
        Assert.Equal(5, sprite.sortingOrder);
    }

    [Theory]
    [InlineData(InstructionSpriteSorting.OperationType.SetOrder, "Default", 7)]
    [InlineData(InstructionSpriteSorting.OperationType.SetLayer, "Foreground", 2)]
    [InlineData(InstructionSpriteSorting.OperationType.SetOrderAndLayer, "Foreground", 7)]
    public void SpriteSortingChangesWhatItsOperationNames(InstructionSpriteSorting.OperationType operation, string layer, int order)
    {
        SpriteRenderer sprite = Sorted(operation);
        Assert.Equal(layer, sprite.sortingLayerName);
        Assert.Equal(order, sprite.sortingOrder);
    }

    [Fact]
    public void SetDriverMaterialWritesTheCharactersDriver()
    {
        Character character = m_Hero.AddComponent<Character>();
        PhysicsMaterial ice = new PhysicsMaterial { name = "Ice" };
        Run(Deserialize<InstructionCharacterSetDriverMaterial>(("m_Character", GetGameObjectSelf.Create()), ("m_Material", ice)), m_Hero);
        Assert.Same(ice, character.Driver.Material);
    }

    /// <summary>
    /// Every command carries the same volume 0.5, fade time 0.2 and pitch 1.5, and at, when given,
    /// becomes the position target.
    /// </summary>
    private static void Command(MasterAudioCommand command, string name, GameObject at = null) =>
        Run(Deserialize<InstructionMasterAudioControl>(("m_Command", command), ("m_TargetName", new PropertyGetString(name)),
            ("m_Volume", new PropertyGetDecimal(0.5)), ("m_FadeTime", new PropertyGetDecimal(0.2)), ("m_Pitch", new PropertyGetDecimal(1.5)),
            ("m_TargetPosition", GetGameObjectInstance.Create(at))));

    [Fact]
    public void MasterAudioPlaysPausesResumesAndStopsSounds()
    {
        // The first sound has no position target and records a null transform; the second records
        // the Hero's transform. Both keep volume 0.5 and pitch 1.5 from the command.
        Command(MasterAudioCommand.PlaySound, "Footsteps");
        Command(MasterAudioCommand.PlaySound, "Footsteps", m_Hero);
        // The fade time is no delay: both start at once.
        Assert.Equal(new[] { new PlayingSound(0.5f, 1.5f, 0f, null), new PlayingSound(0.5f, 1.5f, 0f, m_Hero.transform) },
            MasterAudio.PlayingSounds["Footsteps"]);

        Command(MasterAudioCommand.PauseSoundGroup, "Footsteps");
        Assert.Contains("Footsteps", MasterAudio.PausedGroups);
        Command(MasterAudioCommand.ResumeSoundGroup, "Footsteps");
        Assert.Empty(MasterAudio.PausedGroups);
        // Stopping removes the Footsteps entry itself, so the whole PlayingSounds collection is
        // empty, not just that group's list.
        Command(MasterAudioCommand.StopSound, "Footsteps");
        Assert.Empty(MasterAudio.PlayingSounds);
    }

    [Fact]
    public void MasterAudioControlsPlaylists()
    {
        List<PlaylistState> states = new();
        foreach (MasterAudioCommand command in new[] { MasterAudioCommand.PlayPlaylist, MasterAudioCommand.PausePlaylist,
                     MasterAudioCommand.ResumePlaylist, MasterAudioCommand.StopPlaylist })
        {
            Command(command, "Battle");
            states.Add(MasterAudio.Playlists["Battle"]);
        }

        // Each command's resulting state is read right after it runs, so the list traces play,
        // pause, resume and stop in order.
        Assert.Equal(new[] { PlaylistState.Playing, PlaylistState.Paused, PlaylistState.Playing, PlaylistState.Stopped }, states);
    }

    [Fact]
    public void MasterAudioSetsVolumesAndMutesBuses()
    {
        // The playlist volume command finds this controller by its object's name, BGM, and sets
        // the controller's own volume, leaving the master at 1.
        PlaylistController bgm = new GameObject("BGM").AddComponent<PlaylistController>();
        Command(MasterAudioCommand.SetBusVolume, "SFX");
        Command(MasterAudioCommand.MuteBus, "Voice");
        Command(MasterAudioCommand.SetPlaylistVolume, "BGM");
        Assert.Equal(0.5f, MasterAudio.BusVolumes["SFX"]);
        Assert.Contains("Voice", MasterAudio.MutedBuses);
        Assert.Equal(0.5f, bgm.PlaylistVolume);
        Assert.Equal(1f, MasterAudio.PlaylistMasterVolume);

        // No controller is named Ambience, so the command only logs, which Log captures, and the
        // master stays at 1; an empty name sets the master volume instead.
        Log(() => Command(MasterAudioCommand.SetPlaylistVolume, "Ambience"));
        Assert.Equal(1f, MasterAudio.PlaylistMasterVolume);
        Command(MasterAudioCommand.SetPlaylistVolume, "");
        Assert.Equal(0.5f, MasterAudio.PlaylistMasterVolume);
    }

    [Fact]
    public void MasterAudioTitleNamesTheCommandAndTarget() =>
        Assert.Equal("MuteBus: SFX", Deserialize<InstructionMasterAudioControl>(("m_Command", MasterAudioCommand.MuteBus),
            ("m_TargetName", new PropertyGetString("SFX"))).Title);

    [Fact]
    public void PlayFeelPlaysTheObjectsPlayerOnly()
    {
        MMF_Player player = m_Hero.AddComponent<MMF_Player>();
        Run(Deserialize<InstructionPlayFeel>(), m_Hero);
        // The second run targets an object with no MMF_Player and plays nothing, so the Hero's
        // player counts one play.
        Run(Deserialize<InstructionPlayFeel>(), new GameObject("Plain"));
        Assert.Equal(1, player.PlayCount);
    }

    [Fact]
    public void CachedNameKeepsTheFirstNameOfEachClip()
    {
        AudioClip jump = new AudioClip { name = "Jump" };
        Assert.Equal("Jump", jump.CachedName());
        // Renaming the clip does not change its cached name, while another clip gets its own.
        jump.name = "Jump 2";
        Assert.Equal("Jump", jump.CachedName());
        Assert.Equal("Land", new AudioClip { name = "Land" }.CachedName());
    }

    [Fact]
    public void MasterAudioReferenceIsClearedWhenPlayStarts()
    {
        MasterAudioReferenceHolder.MasterAudio = m_Hero.AddComponent<MasterAudio>();
        // Enter calls every static method marked RuntimeInitializeOnLoadMethod, and the test
        // expects that to set the holder back to null.
        Enter();
        Assert.Null(MasterAudioReferenceHolder.MasterAudio);
    }

    [Fact]
    public void DummyCameraIsFoundAsATCamera()
    {
        DummyCamera camera = m_Hero.AddComponent<DummyCamera>();
        // GetComponent asked for TCamera must return the DummyCamera itself.
        Assert.Same(camera, m_Hero.GetComponent<TCamera>());
    }
}

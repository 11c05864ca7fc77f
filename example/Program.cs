// The start: does the host's part, as Unity and Game Creator would. It enters play, builds a small scene,
// fills each instruction's serialized fields, runs each instruction frame by frame and prints what it changed.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Evtavo.Utility.EditorEK;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.UI;
using static InstructionMasterAudioControl;
using static UnityEngine.PlayMode;

// The invariant culture makes every number and colour printed below use a dot as the decimal mark,
// whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Enter();

// A sprite character: Idle, and a Walk whose frames hold some sprites twice.
Sprite[] walk = Enumerable.Range(0, 4).Select(i => new Sprite { name = $"walk_{i}" }).ToArray();
GameObject hero = new GameObject("Hero");
SpriteRenderer renderer = hero.AddComponent<SpriteRenderer>();
Animator animator = hero.AddComponent<Animator>();
animator.AddState("Idle", new AnimationClip("Idle", 12f, new Sprite { name = "idle" }));
// Walk has six frames at 12 per second, so the stub's clip length is 6 / 12 = 0.5 s. walk_0 and
// walk_2 each fill two of those frames.
animator.AddState("Walk", new AnimationClip("Walk", 12f, walk[0], walk[0], walk[1], walk[2], walk[2], walk[3]));

Slider slider = new GameObject("HP Bar").AddComponent<Slider>();
Image gauge = new GameObject("Gauge").AddComponent<Image>();
Character player = new GameObject("Player").AddComponent<Character>();
MMF_Player feedbacks = new GameObject("Hit Feedbacks").AddComponent<MMF_Player>();
PlaylistController bgm = new GameObject("BGM").AddComponent<PlaylistController>();

// Each instruction gets the hero as Self, so any target built with GetGameObjectSelf resolves to
// the hero and its Animator and SpriteRenderer.
Task Start(Instruction instruction) => instruction.Schedule(new Args(hero));
// Starts the instruction and returns what RunUntil gives for its task; the lines below print that
// as the number of frames the instruction took.
int Run(Instruction instruction) => RunUntil(Start(instruction));
// The title is read from the instruction's Title attribute and padded to 42 characters, so the
// results line up in one column.
void Show(Instruction instruction, string result) => Console.WriteLine($"{instruction.Title,-42} {result}");
// Turns the layer's normalized time into a position in Walk's six frames. For example, a
// normalized time of 0.5 prints 3.00. The value is not wrapped, so a second loop reads above 6.
string Sample() => (animator.GetCurrentAnimatorStateInfo(0).normalizedTime * 6f).ToString("F2");

// In the stub, Play sets the layer time back to 0, so each wait below starts from Walk's first
// frame.
animator.Play("Walk");
var waitSample = Deserialize<InstructionWaitAnimatorSample>(("m_StateName", "Walk"), ("m_Sample", 4));
Show(waitSample, $"ended after {Run(waitSample)} frames at sample {Sample()}");

animator.Play("Walk");
var waitExit = Deserialize<InstructionWaitAnimatorStateExit>(("m_StateName", "Walk"));
Task exit = Start(waitExit);
Frames(10);
// This is read before the cross-fade, so the output shows whether the wait was still open while
// Walk was the current state.
bool waiting = !exit.IsCompleted;
// The fade lasts 0.5 of Walk's 0.5 s length, which is 0.25 s. The stub keeps Walk as the current
// state until that time has run out, and only then switches to Idle.
animator.CrossFade("Idle", 0.5f);
Show(waitExit, $"waiting while Walk plays: {waiting}; ended {RunUntil(exit)} frames after the cross-fade began");

animator.Play("Walk");
// Frame 9 lies past the clip's six frames, so it can only be reached in the second loop, at a
// normalized time of 1.5.
var waitFrame = Deserialize<InstructionWaitAnimatorStateFrame>(("m_StateName", "Walk"), ("m_TargetFrame", new PropertyGetDecimal(9)));
Show(waitFrame, $"ended after {Run(waitFrame)} frames at frame {Sample()}, in the second loop");

var stepForward = Deserialize<InstructionAnimatorStepSprite>(("target", GetGameObjectSelf.Create()));
var stepBackward = Deserialize<InstructionAnimatorStepSprite>(("target", GetGameObjectSelf.Create()),
    ("direction", InstructionAnimatorStepSprite.Direction.Backward));
animator.Play("Walk");
// A zero-length update moves no time but makes the stub assign the current frame's sprite. Without
// it, renderer.sprite could still hold an earlier state's sprite, or be null, when its name is
// read below.
animator.Update(0f);
string steps = renderer.sprite.name;
// Two steps forward, then three back: the hero ends one step short of where it started, and the
// path crosses the sprites that Walk repeats.
foreach (Instruction step in new[] { stepForward, stepForward, stepBackward, stepBackward, stepBackward })
{
    Run(step);
    steps += " > " + renderer.sprite.name;
}
Show(stepForward, $"{steps}; speed {animator.speed}");

var playSpeed = Deserialize<InstructionAnimatorSetPlaySpeed>(("target", GetGameObjectSelf.Create()), ("speed", new PropertyGetDecimal(2)));
Run(playSpeed);
// The sample is taken right after the speed is set and again three frames later. The stub's Update
// multiplies deltaTime by Animator.speed, so the gap between the two samples shows the new speed.
string before = Sample();
Frames(3);
Show(playSpeed, $"speed {animator.speed}: sample {before} > {Sample()} in 3 frames");

var fadeIn = Deserialize<InstructionAutoScreenFade>(("m_Color", new PropertyGetColor(Color.black)),
    ("m_Duration", new PropertyGetDecimal(0.5)), ("m_OverrideStartAlpha", true));
var fadeOut = Deserialize<InstructionAutoScreenFade>(("m_Duration", new PropertyGetDecimal(0.5)), ("m_TargetAlpha", new PropertyGetDecimal(0)));
int fadeFrames = Run(fadeIn);
// The canvas is looked up only after the fade has run. GetComponentInChildren checks the canvas
// object itself first, then its children.
Image autoFade = GameObject.Find("GC2_AutoFadeCanvas").GetComponentInChildren<Image>();
// The colour and click-blocking state are captured now, because fading out changes this same
// Image.
string shown = $"{autoFade.color} after {fadeFrames} frames, blocking clicks: {autoFade.raycastTarget}";
Run(fadeOut);
Show(fadeIn, $"{shown}; faded back: alpha {autoFade.color.a}, shown {autoFade.enabled}");

var screenOut = Deserialize<InstructionFadeScreen>(("m_Duration", 0.25f));
var screenIn = Deserialize<InstructionFadeScreen>(("m_FadeMode", InstructionFadeScreen.FadeMode.FadeIn), ("m_Duration", 0.25f));
Run(screenOut);
Image screen = GameObject.Find("GC2_CustomFadeCanvas").GetComponentInChildren<Image>();
Show(screenOut, $"{screen.color}, blocking clicks: {screen.raycastTarget}");
Run(screenIn);
Show(screenIn, $"{screen.color}, blocking clicks: {screen.raycastTarget}");

var tweenFloat = Deserialize<InstructionTweenGenericFloat>(("m_Target", GetGameObjectInstance.Create(gauge.gameObject)),
    ("m_ComponentName", "Image"), ("m_PropertyName", "fillAmount"), ("m_EndValue", 0.25f), ("m_Duration", 0.5f), ("m_WaitUntilFinished", true));
Show(tweenFloat, $"Gauge fillAmount 0.25 after {Run(tweenFloat)} frames: {gauge.fillAmount}");

var fill = Deserialize<InstructionUIFillAmount>(("target", GetGameObjectInstance.Create(gauge.gameObject)), ("fillAmount", new PropertyGetDecimal(1.4)));
Run(fill);
Show(fill, $"1.4 gives fillAmount {gauge.fillAmount}");

PropertyGetGameObject hpBar = GetGameObjectInstance.Create(slider.gameObject);
// With timeScale at 0, a slider tween can move only if it runs on unscaled time. The scale is set
// back to 1 right after, so the later tweens and animations advance again.
Time.timeScale = 0f;
var sliderTween = Deserialize<InstructionDOTweenSlider>(("m_Slider", hpBar), ("m_TargetValue", GetDecimalDecimal.Create(0.8)));
int tweenFrames = Run(sliderTween);
Show(sliderTween, $"with the game paused, value {slider.value} after {tweenFrames} frames");
Time.timeScale = 1f;

// Relative mode adds -0.3 to the value the tween reads on its first update. If the slider starts
// at 0.8, the target is 0.5.
var sliderBy = Deserialize<InstructionDOTweenSlider2>(("m_Slider", hpBar), ("m_Value", GetDecimalDecimal.Create(-0.3)),
    ("m_IsRelative", true), ("m_WaitToComplete", false), ("m_IgnoreTimeScale", false));
Run(sliderBy);
// This is read as soon as Run returns. With m_WaitToComplete off, that happens before the tween
// has moved the slider.
float atReturn = slider.value;
Frames(40);
Show(sliderBy, $"returned at once at {atReturn}, then went on to {slider.value:F2}");

var sliderLong = Deserialize<InstructionDOTweenSlider2>(("m_Slider", hpBar), ("m_Value", GetDecimalDecimal.Create(1)), ("m_Duration", GetDecimalDecimal.Create(2)),
    ("m_EaseType", Ease.Linear));
var sliderStop = Deserialize<InstructionDOTweenSliderStop>(("m_Slider", hpBar));
// Start does not wait, so the slider is still moving linearly toward 1 when the stop instruction
// runs 30 frames later.
Task moving = Start(sliderLong);
Frames(30);
Run(sliderStop);
float stoppedAt = slider.value;
Frames(30);
// In the DOTween stub, killing a tween also completes its wait task. That is why IsCompleted can
// be true even though the tween never reached its end value.
Show(sliderStop, $"stopped at {stoppedAt:F2}, still {slider.value:F2} 30 frames later; the wait ended: {moving.IsCompleted}");

var setOrder = Deserialize<InstructionSpriteSetOrder>(("m_Order", 5));
Run(setOrder);
Show(setOrder, $"sortingOrder {renderer.sortingOrder}");

var sorting = Deserialize<InstructionSpriteSorting>(("m_Operation", InstructionSpriteSorting.OperationType.SetOrderAndLayer),
    ("m_SortingLayer", "Foreground"), ("m_Order", 7));
Run(sorting);
Show(sorting, $"layer {renderer.sortingLayerName}, order {renderer.sortingOrder}");

var material = Deserialize<InstructionCharacterSetDriverMaterial>(("m_Character", GetGameObjectInstance.Create(player.gameObject)),
    ("m_Material", new PhysicsMaterial { name = "Ice" }));
Run(material);
Show(material, $"Player's driver material: {player.Driver.Material}");

(MasterAudioCommand, string)[] commands =
{
    (MasterAudioCommand.PlaySound, "Footsteps"),
    (MasterAudioCommand.PauseSoundGroup, "Footsteps"),
    (MasterAudioCommand.ResumeSoundGroup, "Footsteps"),
    (MasterAudioCommand.StopSound, "Footsteps"),
    (MasterAudioCommand.PlayPlaylist, "BGM"),
    (MasterAudioCommand.PausePlaylist, "BGM"),
    (MasterAudioCommand.ResumePlaylist, "BGM"),
    (MasterAudioCommand.StopPlaylist, "BGM"),
    (MasterAudioCommand.SetBusVolume, "SFX"),
    (MasterAudioCommand.SetPlaylistVolume, "BGM"),
    (MasterAudioCommand.SetPlaylistVolume, ""),
    (MasterAudioCommand.MuteBus, "SFX"),
};
// Each command gets a new instruction with the same volume of 0.6 and the hero as the position.
// The entry with an empty name shows what SetPlaylistVolume does without a target.
foreach ((MasterAudioCommand command, string name) in commands)
{
    var control = Deserialize<InstructionMasterAudioControl>(("m_Command", command), ("m_TargetName", new PropertyGetString(name)),
        ("m_Volume", new PropertyGetDecimal(0.6)), ("m_TargetPosition", GetGameObjectInstance.Create(hero)));
    Run(control);
    // Master Audio's state is static and is not cleared between commands, so each printed line
    // shows the combined result of all the commands so far.
    string sounds = string.Join(", ", MasterAudio.PlayingSounds.Select(group => $"{group.Key}: {string.Join(" ", group.Value)}"));
    Show(control, $"sounds [{sounds}] paused [{string.Join(", ", MasterAudio.PausedGroups)}] playlists [{string.Join(", ", MasterAudio.Playlists)}] "
        + $"buses [{string.Join(", ", MasterAudio.BusVolumes)}] muted [{string.Join(", ", MasterAudio.MutedBuses)}] BGM {bgm.PlaylistVolume} master {MasterAudio.PlaylistMasterVolume}");
}

var feel = Deserialize<InstructionPlayFeel>(("m_Target", GetGameObjectInstance.Create(feedbacks.gameObject)));
Run(feel);
Show(feel, $"Hit Feedbacks played {feedbacks.PlayCount} time(s)");

AudioClip clip = new AudioClip { name = "Jump" };
// The name is read once before the rename and once after, which shows whether the cached value
// follows the clip's new name.
string cached = clip.CachedName();
clip.name = "Jump (renamed)";
Console.WriteLine($"{"Cached clip name",-42} {cached}, and after a rename still {clip.CachedName()}");

DummyCamera camera = new GameObject("Main Camera").AddComponent<DummyCamera>();
// GetComponent matches components by type, so the camera can be found through its TCamera base
// type.
Console.WriteLine($"{"Placeholder camera",-42} found as a TCamera: {camera.GetComponent<TCamera>() == camera}");

MasterAudioReferenceHolder.MasterAudio = new GameObject("Master Audio").AddComponent<MasterAudio>();
// Play is entered a second time here; the next line reports whether that cleared the holder's
// static reference.
Enter();
Console.WriteLine($"{"Master Audio reference",-42} cleared when play starts again: {MasterAudioReferenceHolder.MasterAudio == null}");

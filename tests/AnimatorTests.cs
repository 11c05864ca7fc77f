/*
 * Checks the animator wait and control instructions. Each test builds a Hero with a SpriteRenderer
 * and an Animator holding a one-sprite Idle state and a six-sprite Walk state. It schedules an
 * instruction with the Hero as self and advances the 60 Hz frame loop. Progress is read back
 * through Sample, the normalized time scaled to clip frames, so a wait can be checked against the
 * frame where it ended.
 */
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayMode;

public class AnimatorTests : PlayTest
{
    // Walk: 6 frames at 12 fps (0.5 s), holding a and c for two frames each.
    private static readonly Sprite a = new Sprite { name = "a" }, b = new Sprite { name = "b" }, c = new Sprite { name = "c" }, d = new Sprite { name = "d" };
    private readonly Animator m_Animator;
    private readonly SpriteRenderer m_Renderer;

    public AnimatorTests()
    {
        GameObject hero = new GameObject("Hero");
        m_Renderer = hero.AddComponent<SpriteRenderer>();
        m_Animator = hero.AddComponent<Animator>();
        m_Animator.AddState("Idle", new AnimationClip("Idle", 12f, new Sprite()));
        m_Animator.AddState("Walk", new AnimationClip("Walk", 12f, a, a, b, c, c, d));
    }

    /// <summary>
    /// Normalized time keeps growing across loops, so Sample counts clip frames over every loop:
    /// 1.5 loops of Walk give 9. At 12 fps one 60 Hz frame moves Sample by 0.2, which is the slack
    /// the InRange checks allow past a target.
    /// </summary>
    private float Sample => m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime * 6f;

    private Task Wait(Instruction wait) => Start(wait, m_Animator.gameObject);

    [Fact]
    public void WaitSampleWaitsForTheStateThenEndsAtTheSample()
    {
        // Walk is not playing yet, so the sample wait stays pending through the 20 frames.
        Task wait = Wait(Deserialize<InstructionWaitAnimatorSample>(("m_StateName", "Walk"), ("m_Sample", 3)));
        Frames(20);
        Assert.False(wait.IsCompleted);

        m_Animator.Play("Walk");
        RunUntil(wait);
        Assert.InRange(Sample, 3f, 3.21f);
    }

    [Fact]
    public void WaitStateExitEndsWhenATransitionStarts()
    {
        m_Animator.Play("Walk");
        Task wait = Wait(Deserialize<InstructionWaitAnimatorStateExit>(("m_StateName", "Walk")));
        Frames(40);
        Assert.False(wait.IsCompleted);

        m_Animator.CrossFade("Idle", 0.5f);
        // A return of 1 means the wait ended on the first frame after CrossFade, while the current
        // state still reports Walk during the 0.5 s blend. The wait therefore ends when the
        // transition starts, not when Walk is left.
        Assert.Equal(1, RunUntil(wait));
        Assert.Equal(Animator.StringToHash("Walk"), m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
    }

    [Fact]
    public void WaitStateFrameCountsFramesOverEveryLoop()
    {
        m_Animator.Play("Walk");
        RunUntil(Wait(Deserialize<InstructionWaitAnimatorStateFrame>(("m_StateName", "Walk"), ("m_TargetFrame", new PropertyGetDecimal(9)))));
        Assert.InRange(Sample, 9f, 9.21f);

        // At twice the speed, the frame still counts in the clip's own frames.
        m_Animator.AddState("Run", new AnimationClip("Run", 12f, a, a, b, c, c, d), 0, 2f);
        m_Animator.Play("Run");
        RunUntil(Wait(Deserialize<InstructionWaitAnimatorStateFrame>(("m_StateName", "Run"), ("m_TargetFrame", new PropertyGetDecimal(9)))));
        // At speed 2 each 60 Hz frame moves 0.4 clip frames, hence the wider 9.41 bound.
        Assert.InRange(Sample, 9f, 9.41f);
    }

    [Fact]
    public void EachWaitEndsWhenTheStateIsLeft()
    {
        m_Animator.Play("Walk");
        // Sample 9 lies past the 6-frame loop, and frame 1000 is many loops away.
        Task[] waits =
        {
            Wait(Deserialize<InstructionWaitAnimatorSample>(("m_StateName", "Walk"), ("m_Sample", 9))),
            Wait(Deserialize<InstructionWaitAnimatorStateExit>(("m_StateName", "Walk"))),
            Wait(Deserialize<InstructionWaitAnimatorStateFrame>(("m_StateName", "Walk"), ("m_TargetFrame", new PropertyGetDecimal(1000))))
        };
        Frames(120);
        Assert.DoesNotContain(waits, wait => wait.IsCompleted);

        m_Animator.Play("Idle");
        // The cap of 2 frames throws TimeoutException unless all three waits end within two frames
        // of leaving Walk.
        RunUntil(Task.WhenAll(waits), 2);
    }

    [Fact]
    public void SetPlaySpeedZeroPausesTheAnimation()
    {
        m_Animator.Play("Walk");
        Frames(5);
        Run(Deserialize<InstructionAnimatorSetPlaySpeed>(("target", GetGameObjectSelf.Create()), ("speed", new PropertyGetDecimal(0))), m_Animator.gameObject);
        float paused = Sample;
        Frames(30);
        Assert.Equal(0f, m_Animator.speed);
        Assert.Equal(paused, Sample);
    }

    [Fact]
    public void StepForwardPausesAndSkipsAHeldSprite()
    {
        m_Animator.Play("Walk");
        m_Animator.Update(0f);
        Run(Deserialize<InstructionAnimatorStepSprite>(("target", GetGameObjectSelf.Create())), m_Animator.gameObject);
        // From the start of Walk the sprite a is held for two clip frames, so a step forward lands
        // on b rather than on the second a, and the step leaves the speed at 0.
        Assert.Same(b, m_Renderer.sprite);
        Assert.Equal(0f, m_Animator.speed);
    }

    [Fact]
    public void StepBackwardWrapsFromTheFirstFrameToTheLast()
    {
        m_Animator.Play("Walk");
        m_Animator.Update(0f);
        Run(Deserialize<InstructionAnimatorStepSprite>(("target", GetGameObjectSelf.Create()),
            ("direction", InstructionAnimatorStepSprite.Direction.Backward)), m_Animator.gameObject);
        // Stepping back from clip frame 0 wraps to the last one, frame 5, which shows d.
        Assert.Same(d, m_Renderer.sprite);
        Assert.InRange(Sample, 4.99f, 5.01f);
    }
}

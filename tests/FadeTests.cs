/*
 * Checks the two screen fade instructions. Each one builds or reuses a full-screen Image on a
 * named canvas, GC2_AutoFadeCanvas or GC2_CustomFadeCanvas. The tests step frames to check the
 * overlay's alpha along the way, whether it blocks clicks through raycastTarget, and what happens
 * when one fade replaces another.
 */
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.PlayMode;

public class FadeTests : PlayTest
{
    /// <summary>
    /// The overlay is found through its canvas object's name, so it can be read back after the
    /// instruction has created it.
    /// </summary>
    private static Image Overlay(string canvas) => GameObject.Find(canvas).GetComponentInChildren<Image>();

    [Fact]
    public void AutoScreenFadeBuildsTheOverlayAndFadesAlongTheCurve()
    {
        Task fade = Start(Deserialize<InstructionAutoScreenFade>(("m_Color", new PropertyGetColor(Color.black)),
            ("m_Duration", new PropertyGetDecimal(0.5))));
        Image overlay = Overlay("GC2_AutoFadeCanvas");
        Frames(6);
        // The new overlay starts clear. 0.1 s of 0.5 s on the ease-in-out curve: 0.2² × (3 − 0.4).
        Assert.Equal(0.104f, overlay.color.a, 0.001f);

        RunUntil(fade);
        Assert.Equal(1f, overlay.color.a);
        Assert.True(overlay.raycastTarget);
        Assert.Equal(32700, GameObject.Find("GC2_AutoFadeCanvas").GetComponent<Canvas>().sortingOrder);

        // The override starts the next fade again from its start alpha, 0.
        fade = Start(Deserialize<InstructionAutoScreenFade>(("m_Duration", new PropertyGetDecimal(0.5)), ("m_OverrideStartAlpha", true)));
        Frames(6);
        Assert.InRange(overlay.color.a, 0.1f, 0.15f);
        RunUntil(fade);
    }

    [Fact]
    public void AutoScreenFadeWithoutWaitGoesOnAndHidesTheSameOverlayAtZero()
    {
        Run(Deserialize<InstructionAutoScreenFade>(("m_Duration", new PropertyGetDecimal(0))));
        Image overlay = Overlay("GC2_AutoFadeCanvas");

        // With m_WaitToComplete off, Run returns after 0 frames and the fade goes on. The 32
        // frames outlast the 30 frames of 0.5 s, and at alpha 0 the overlay is disabled and stops
        // catching clicks.
        Assert.Equal(0, Run(Deserialize<InstructionAutoScreenFade>(("m_Duration", new PropertyGetDecimal(0.5)),
            ("m_TargetAlpha", new PropertyGetDecimal(0)), ("m_WaitToComplete", false))));
        Assert.True(overlay.enabled);
        Frames(32);
        Assert.Equal(0f, overlay.color.a);
        Assert.False(overlay.enabled);
        Assert.False(overlay.raycastTarget);
    }

    [Fact]
    public void FadeScreenOutBlocksClicksAndInReleasesThem()
    {
        InstructionFadeScreen fadeOut = Deserialize<InstructionFadeScreen>(("m_Duration", 0.5f));
        // The default mode is FadeOut with a Linear ease, as the title shows.
        Assert.Equal("FadeOut over 0.5s (Linear)", fadeOut.Title);

        Task fade = Start(fadeOut);
        Image overlay = Overlay("GC2_CustomFadeCanvas");
        Assert.True(overlay.raycastTarget);
        Frames(15);
        // 15 frames are 0.25 s, half of 0.5 s, so the linear fade is at alpha 0.5.
        Assert.Equal(0.5f, overlay.color.a, 0.001f);
        RunUntil(fade);
        Assert.Equal(Color.black, overlay.color);
        Assert.True(overlay.raycastTarget);

        Run(Deserialize<InstructionFadeScreen>(("m_FadeMode", InstructionFadeScreen.FadeMode.FadeIn), ("m_Duration", 0.5f)));
        // The fade in reuses the same overlay, ending clear and letting clicks through.
        Assert.Same(overlay, Overlay("GC2_CustomFadeCanvas"));
        Assert.Equal(0f, overlay.color.a);
        Assert.False(overlay.raycastTarget);
    }

    [Fact]
    public void FadeScreenCustomAlphaKeepsTheColoursAlphaAndKeepsBlocking()
    {
        Run(Deserialize<InstructionFadeScreen>(("m_FadeMode", InstructionFadeScreen.FadeMode.CustomAlpha),
            ("m_TargetColor", new Color(1f, 0f, 0f, 0.4f)), ("m_Duration", 0.25f)));
        // CustomAlpha takes its alpha, 0.4, from the target colour, and the overlay still catches
        // clicks though it is not opaque.
        Assert.Equal(new Color(1f, 0f, 0f, 0.4f), Overlay("GC2_CustomFadeCanvas").color);
        Assert.True(Overlay("GC2_CustomFadeCanvas").raycastTarget);
    }

    [Fact]
    public void FadeScreenKillsARunningFadeWithoutCompletingIt()
    {
        Start(Deserialize<InstructionFadeScreen>(("m_Duration", 1f)));
        Frames(30);
        Task fadeIn = Start(Deserialize<InstructionFadeScreen>(("m_FadeMode", InstructionFadeScreen.FadeMode.FadeIn), ("m_Duration", 1f)));
        Image overlay = Overlay("GC2_CustomFadeCanvas");
        Frames(1);
        // The fade out is at 0.5 after 30 of its 60 frames. Had the fade in started from a
        // completed fade out, alpha would be near 1, so the range shows that it starts from the
        // value where the fade out was cut off.
        Assert.InRange(overlay.color.a, 0.45f, 0.5f);
        RunUntil(fadeIn);
        Assert.Equal(0f, overlay.color.a);
    }
}

/*
 * Checks the tween instructions: a float tween that finds a component and member by name, the UI
 * fill amount setter, and the slider tweens with their titles, relative values, time scale
 * handling and stop. Each test runs or starts an instruction, advances the 60 Hz frame loop and
 * reads the target value back. A Slider on an object named HP is made fresh for every test.
 */
using System.Threading.Tasks;
using DG.Tweening;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.PlayMode;

public class TweenTests : PlayTest
{
    /// <summary>
    /// A behaviour with a public float field, which the float tween finds as a member by name.
    /// </summary>
    public class Vignette : MonoBehaviour
    {
        public float Intensity = 0.2f;
    }

    private readonly Slider m_Slider;

    // Made after the base constructor has entered play, so that the object is in the new scene.
    public TweenTests() => m_Slider = new GameObject("HP").AddComponent<Slider>();

    /// <summary>
    /// Each read creates a new getter that points at the slider's object.
    /// </summary>
    private PropertyGetGameObject HP => GetGameObjectInstance.Create(m_Slider.gameObject);

    [Fact]
    public void TweenGenericFloatTweensAPropertyAndWaits()
    {
        Image gauge = new GameObject("Gauge").AddComponent<Image>();
        int frames = Run(Deserialize<InstructionTweenGenericFloat>(("m_Target", GetGameObjectInstance.Create(gauge.gameObject)),
            ("m_ComponentName", "Image"), ("m_PropertyName", "fillAmount"), ("m_EndValue", 0.25f), ("m_Duration", 0.5f), ("m_WaitUntilFinished", true)));
        Assert.Equal(0.25f, gauge.fillAmount);
        // 0.5 s is 30 frames at 60 per second, and the range allows one frame more.
        Assert.InRange(frames, 30, 31);
    }

    [Fact]
    public void TweenGenericFloatTweensAFieldWithoutWaiting()
    {
        Vignette vignette = new GameObject("Camera").AddComponent<Vignette>();
        Assert.Equal(0, Run(Deserialize<InstructionTweenGenericFloat>(("m_Target", GetGameObjectInstance.Create(vignette.gameObject)),
            ("m_ComponentName", "Vignette"), ("m_PropertyName", "Intensity"), ("m_EaseType", Ease.Linear))));
        Frames(60);
        // The values fit a linear tween from 0.2 to 1 over 2 s: at 60 frames, which is 1 s, 0.2 +
        // 0.8 × 0.5 = 0.6, and by 125 frames it has ended at 1.
        Assert.Equal(0.6f, vignette.Intensity, 0.001f);
        Frames(65);
        Assert.Equal(1f, vignette.Intensity);
    }

    [Theory]
    [InlineData("Vignetting", "Intensity", "コンポーネント 'Vignetting' が見つかりません")]
    [InlineData("Vignette", "Strength", "変数 'Strength' が見つかりません")]
    public void TweenGenericFloatWarnsAndStopsWithoutTheComponentOrMember(string component, string member, string warning)
    {
        Vignette vignette = new GameObject("Camera").AddComponent<Vignette>();
        string log = Log(() => Run(Deserialize<InstructionTweenGenericFloat>(("m_Target", GetGameObjectInstance.Create(vignette.gameObject)),
            ("m_ComponentName", component), ("m_PropertyName", member))));
        // The warning names the component or member that was not found.
        Assert.Contains(warning, log);
        Frames(150);
        // 150 frames later the field is still 0.2, so no tween was started.
        Assert.Equal(0.2f, vignette.Intensity);
    }

    [Fact]
    public void FillAmountIsClamped()
    {
        Image gauge = new GameObject("Gauge").AddComponent<Image>();
        Run(Deserialize<InstructionUIFillAmount>(("target", GetGameObjectInstance.Create(gauge.gameObject)), ("fillAmount", new PropertyGetDecimal(1.4))));
        // 1.4 is clamped to 1, while 0.3 lies in range and is kept.
        Assert.Equal(1f, gauge.fillAmount);
        Run(Deserialize<InstructionUIFillAmount>(("target", GetGameObjectInstance.Create(gauge.gameObject)), ("fillAmount", new PropertyGetDecimal(0.3))));
        Assert.Equal(0.3f, gauge.fillAmount);
    }

    [Fact]
    public void SliderTweensOnUnscaledTime()
    {
        // The time scale is 0, yet the slider still moves, so this tween runs on unscaled time.
        Time.timeScale = 0f;
        InstructionDOTweenSlider tween = Deserialize<InstructionDOTweenSlider>(("m_Slider", HP), ("m_TargetValue", GetDecimalDecimal.Create(0.8)));
        // The title shows the target value and the default OutQuad ease.
        Assert.Equal("Tween Slider to 0.8 (OutQuad)", tween.Title);

        Task running = Start(tween);
        Frames(15);
        // Half of 0.5 s, eased out: 0.8 × (1 − 0.5²).
        Assert.Equal(0.6f, m_Slider.value, 0.001f);
        RunUntil(running);
        Assert.Equal(0.8f, m_Slider.value);
    }

    [Fact]
    public void Slider2TweensToAValueAndWaits()
    {
        InstructionDOTweenSlider2 tween = Deserialize<InstructionDOTweenSlider2>(("m_Slider", HP), ("m_Value", GetDecimalDecimal.Create(0.6)));
        Assert.Equal("Tween Slider to 0.6 (OutQuad)", tween.Title);
        Assert.InRange(Run(tween), 30, 31);
        Assert.Equal(0.6f, m_Slider.value);
    }

    [Fact]
    public void Slider2ByAValueWithoutWaitFollowsScaledTime()
    {
        m_Slider.value = 0.5f;
        InstructionDOTweenSlider2 tween = Deserialize<InstructionDOTweenSlider2>(("m_Slider", HP), ("m_Value", GetDecimalDecimal.Create(-0.2)),
            ("m_IsRelative", true), ("m_WaitToComplete", false), ("m_IgnoreTimeScale", false));
        Assert.Equal("Tween Slider by -0.2 (OutQuad)", tween.Title);

        // A relative -0.2 from 0.5 aims at 0.3. Without waiting, Run returns after 0 frames, and
        // on scaled time a time scale of 0 holds the value at 0.5 for 60 frames.
        Time.timeScale = 0f;
        Assert.Equal(0, Run(tween));
        Frames(60);
        Assert.Equal(0.5f, m_Slider.value);

        Time.timeScale = 1f;
        // 31 frames of normal time pass the 0.5 s duration, so the tween reaches 0.3.
        Frames(31);
        Assert.Equal(0.3f, m_Slider.value, 0.0001f);
    }

    [Fact]
    public void SliderStopLeavesTheValueWhereItIsAndEndsTheWait()
    {
        Task tween = Start(Deserialize<InstructionDOTweenSlider2>(("m_Slider", HP), ("m_Duration", GetDecimalDecimal.Create(2)), ("m_EaseType", Ease.Linear)));
        Frames(60);
        InstructionDOTweenSliderStop stop = Deserialize<InstructionDOTweenSliderStop>(("m_Slider", HP));
        Assert.Equal("Stop Tween Slider", stop.Title);
        Run(stop);
        Frames(60);
        // A linear 2 s tween from 0 is at 0.5 after 60 frames, which is 1 s. Stopping keeps that
        // value through 60 more frames and ends the started task.
        Assert.Equal(0.5f, m_Slider.value, 0.001f);
        Assert.True(tween.IsCompleted);
    }
}

/*
 * Tweens a UI Slider's value either to an absolute value or by an offset from its current value,
 * with options for ease, time scale and waiting. The tween is built first and then marked relative
 * if that option is on. After that it is either awaited, or played while Run returns at once so
 * the instruction list goes on during the animation.
 */
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine.UI;
using System.Threading.Tasks;
using DG.Tweening;

[System.Serializable]
[Version(1, 1, 0)]
[Title("DOTween Slider 2")]
[Description("DOTweenを使用してUIスライダーの値を滑らかに変更します")]

[Category("UI/DOTween Slider 2")]

[Parameter("Slider", "対象のUIスライダーを持つGameObject")]
[Parameter("Value", "目標の値（Is RelativeがONの場合は変化量）")]
[Parameter("Is Relative", "チェックを入れると現在の値に対する加算/減算になります")]
[Parameter("Duration", "変化にかかる時間（秒）")]
[Parameter("Ease Type", "アニメーションのカーブ（動きの質）")]
[Parameter("Wait To Complete", "チェックを入れると、アニメーションが完了するまで次のActionに進まず待機します")]
[Parameter("Ignore Time Scale", "チェックを入れると、Time.timeScaleが0（ポーズやヒットストップ中）でも動きます")]

[Keywords("Tween", "UI", "Animate", "Bar", "HP")]
[Image(typeof(IconUISlider), ColorTheme.Type.Yellow)]
public class InstructionDOTweenSlider2 : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Slider = GetGameObjectInstance.Create();
    [SerializeField] private PropertyGetDecimal m_Value = GetDecimalDecimal.Create(1f);
    [SerializeField] private PropertyGetDecimal m_Duration = GetDecimalDecimal.Create(0.5f);
    [SerializeField] private Ease m_EaseType = Ease.OutQuad;
    
    /// <summary>
    /// When true, Value is an offset: with the slider at 0.3 and Value -0.1, the tween ends near
    /// 0.2, within the slider's own min and max.
    /// </summary>
    [SerializeField] private bool m_IsRelative = false; 
    [SerializeField] private bool m_WaitToComplete = true;
    /// <summary>
    /// Passed to SetUpdate, where true drives the tween with unscaled time so it still moves at
    /// timeScale 0.
    /// </summary>
    [SerializeField] private bool m_IgnoreTimeScale = true;

    // インスペクター上のタイトル表示
    public override string Title => $"Tween Slider {(this.m_IsRelative ? "by" : "to")} {this.m_Value} ({this.m_EaseType})";

    protected override async Task Run(Args args)
    {
        GameObject target = this.m_Slider.Get(args);
        if (target == null) return;

        Slider slider = target.GetComponent<Slider>();
        if (slider == null)
        {
            Debug.LogWarning("対象のGameObjectにSliderコンポーネントがありません。", target);
            return;
        }

        float val = (float)this.m_Value.Get(args);
        float dur = (float)this.m_Duration.Get(args);

        Tweener tweener = slider.DOValue(val, dur)
            .SetEase(this.m_EaseType)
            .SetUpdate(this.m_IgnoreTimeScale);

        // Relativeフラグがtrueの場合、現在の値を起点とした「変化量」として動かす
        if (this.m_IsRelative)
        {
            // This is set in the same call that creates the tween, before its first update, so the
            // offset is added to the value the slider has when the tween starts.
            tweener.SetRelative();
        }

        // When waiting is on, a kill from the Stop instruction also ends the await.
        if (this.m_WaitToComplete)
        {
            await tweener.AsyncWaitForCompletion();
        }
        else
        {
            // Run returns right after this, and the tween keeps running on its own.
            tweener.Play();
        }
    }
}

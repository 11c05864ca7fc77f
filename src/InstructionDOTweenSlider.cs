/*
 * Animates a UI Slider's value toward a target over a set duration with a chosen ease, and holds
 * the instruction until the tween ends. The GameObject, target value and duration are read from
 * properties on each run. The tween ignores time scale.
 */
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine.UI;
using System.Threading.Tasks;
using DG.Tweening;

[System.Serializable]
[Version(1, 0, 0)]
[Title("DOTween Slider")]
[Description("DOTweenを使用してUIスライダーの値を滑らかに変更します")]

[Category("UI/DOTween Slider")]

[Parameter("Slider", "対象のスライダー")]
[Parameter("Value", "目標の値")]
[Parameter("Duration", "変化にかかる時間（秒）")]
[Parameter("Ease", "イージングの種類")]

[Keywords("Tween", "UI", "Animate", "Bar", "HP")]
[Image(typeof(IconUISlider), ColorTheme.Type.Yellow)]
public class InstructionDOTweenSlider : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Slider = GetGameObjectInstance.Create();
    [SerializeField] private PropertyGetDecimal m_TargetValue = GetDecimalDecimal.Create(1f);
    [SerializeField] private PropertyGetDecimal m_Duration = GetDecimalDecimal.Create(0.5f);
    [SerializeField] private Ease m_EaseType = Ease.OutQuad;

    public override string Title => $"Tween Slider to {this.m_TargetValue} ({this.m_EaseType})";

    protected override async Task Run(Args args)
    {
        GameObject target = this.m_Slider.Get(args);
        if (target == null) return;

        // A null target returns silently, but a GameObject without a Slider logs a warning before
        // returning.
        Slider slider = target.GetComponent<Slider>();
        if (slider == null)
        {
            Debug.LogWarning("Target GameObject does not have a Slider component.");
            return;
        }

        // The decimal properties are narrowed to float for DOValue; the defaults of 1 and 0.5 move
        // the slider to 1 over half a second.
        float targetVal = (float)this.m_TargetValue.Get(args);
        float duration = (float)this.m_Duration.Get(args);

        // The await ends when the tween completes or is killed, so a DOKill on this slider also
        // lets the instruction list continue.
        await slider.DOValue(targetVal, duration)
            .SetEase(this.m_EaseType)
            .SetUpdate(true) // ポーズ中でも動くように設定
            .AsyncWaitForCompletion();
    }
}

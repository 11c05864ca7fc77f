/*
 * Stops every DOTween animation that targets a chosen UI Slider, such as those started by the
 * slider tween instructions, and returns immediately.
 */
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine.UI;
using System.Threading.Tasks;
using DG.Tweening;

[System.Serializable]
[Version(1, 0, 0)]
[Title("DOTween Slider Stop")]
[Description("DOTweenで動作中のUIスライダーのアニメーションを強制停止します")]

[Category("UI/DOTween Slider Stop")]

[Parameter("Slider", "停止したい対象のスライダー")]

[Keywords("Tween", "UI", "Stop", "Kill", "Bar")]
[Image(typeof(IconUISlider), ColorTheme.Type.Red)]
public class InstructionDOTweenSliderStop : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Slider = GetGameObjectInstance.Create();

    public override string Title => "Stop Tween Slider";

    /// <summary>
    /// Run is synchronous and returns DefaultResult on each path. DOKill does not complete the
    /// tweens, so the slider keeps the value it had reached.
    /// </summary>
    protected override Task Run(Args args)
    {
        GameObject target = this.m_Slider.Get(args);
        // A null target returns without a warning.
        if (target == null) return DefaultResult;

        Slider slider = target.GetComponent<Slider>();
        if (slider == null)
        {
            Debug.LogWarning("Target GameObject does not have a Slider component.");
            return DefaultResult;
        }

        // Sliderコンポーネントにかかっている全てのDOTweenを強制停止
        slider.DOKill();

        return DefaultResult;
    }
}

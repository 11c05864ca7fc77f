/*
 * Sets the Order in Layer of a SpriteRenderer on a target GameObject to a fixed value, and does
 * nothing if the target or the renderer is missing.
 */
using UnityEngine;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

[System.Serializable]
[Title("Sprite/Set Sorting Order")]
[Description("Changes the SpriteRenderer Order in Layer.")]
[Category("Sprite/Sorting/Set Order")]
[Parameter("Target", "Target GameObject")]
[Parameter("Order", "Order in Layer")]
[Keywords("Sprite", "Sorting", "Order")]
[Image(typeof(IconSprite), ColorTheme.Type.Yellow)]
public class InstructionSpriteSetOrder : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();
    /// <summary>
    /// This is a plain int, not a property, so it cannot change per run. Within one sorting layer,
    /// higher values draw in front.
    /// </summary>
    [SerializeField] private int m_Order = 0;

    protected override Task Run(Args args)
    {
        GameObject target = this.m_Target.Get(args);
        if (target == null) return DefaultResult;

        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        // A target without a SpriteRenderer is skipped silently.
        if (sprite != null)
        {
            sprite.sortingOrder = this.m_Order;
        }

        return DefaultResult;
    }
}

/*
 * Changes the sorting order, the sorting layer, or both on a target's SpriteRenderer, as the
 * operation enum selects. A missing target or renderer ends the run quietly. Both values are fixed
 * inspector settings, not properties.
 */
using UnityEngine;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

[System.Serializable]
[Title("Sprite/Set Sorting")]
[Description("Changes the SpriteRenderer sorting settings.")]
[Category("Sprite/Set Sorting")]

[Parameter("Target", "Target GameObject")]
[Parameter("Operation", "Sorting operation")]
[Parameter("Sorting Layer", "Sorting Layer name")]
[Parameter("Order", "Sorting Order")]

[Keywords("Sprite", "Sorting", "Layer", "Order")]
[Image(typeof(IconSprite), ColorTheme.Type.Yellow)]
public class InstructionSpriteSorting : Instruction
{
    public enum OperationType
    {
        SetOrder,
        SetLayer,
        SetOrderAndLayer
    }

    [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();
    /// <summary>
    /// With no value set, this is SetOrder, so only the order changes.
    /// </summary>
    [SerializeField] private OperationType m_Operation;
    /// <summary>
    /// The layer is set by name, so it must match a sorting layer defined in the project. Layer
    /// takes precedence over order, and order only sorts within one layer.
    /// </summary>
    [SerializeField] private string m_SortingLayer = "Default";
    [SerializeField] private int m_Order = 0;

    protected override Task Run(Args args)
    {
        GameObject target = this.m_Target.Get(args);
        if (target == null)
        {
            return DefaultResult;
        }

        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        if (sprite == null)
        {
            return DefaultResult;
        }

        switch (this.m_Operation)
        {
            case OperationType.SetOrder:
                // The order only takes effect against other renderers in the same sorting layer.
                sprite.sortingOrder = this.m_Order;
                break;
            case OperationType.SetLayer:
                sprite.sortingLayerName = this.m_SortingLayer;
                break;
            // Order and layer are separate fields, so the order they are set in does not change
            // the result.
            case OperationType.SetOrderAndLayer:
                sprite.sortingOrder = this.m_Order;
                sprite.sortingLayerName = this.m_SortingLayer;
                break;
        }

        return DefaultResult;
    }
}

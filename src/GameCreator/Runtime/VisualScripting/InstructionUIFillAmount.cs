/*
 * Sets the fill amount of a UI Image on the target GameObject to a value clamped to the range 0 to
 * 1, and completes at once with no waiting.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Title("Set Image Fill Amount")]
    [Category("UI/Set Image Fill Amount")]
    [Parameter("Image", "Target Image")]
    [Parameter("Fill", "0～1")]
    [Keywords("UI", "Image", "Fill", "Gauge")]
    public class InstructionUIFillAmount : Instruction
    {
        public PropertyGetGameObject target = GetGameObjectInstance.Create();
        public PropertyGetDecimal fillAmount = new PropertyGetDecimal(1f);

        protected override Task Run(Args args)
        {
            GameObject targetObj = this.target.Get(args);
            if (targetObj == null) return DefaultResult;

            // An object without an Image is left unchanged and nothing is logged.
            Image image = targetObj.GetComponent<Image>();
            if (image != null)
            {
                float val = (float)this.fillAmount.Get(args);
                // Out-of-range input is clamped, not rejected: 1.4 becomes 1 and -0.2 becomes 0.
                image.fillAmount = Mathf.Clamp01(val);
            }

            return DefaultResult;
        }
    }
}

/*
 * Visual-scripting instruction that sets the Animator speed on the target object to a configured
 * value and completes at once.
 */
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

[System.Serializable]
[Title("Animator Set Play Speed")]
[Category("Animator/Set Play Speed")]
[Description("Set animator playback speed (0=Pause, 1=Normal, 2=Fast)")]
public class InstructionAnimatorSetPlaySpeed : Instruction
{
    // PROPERTIES: ----------------------------------------------------------------------

    [SerializeField]
    private PropertyGetGameObject target;

    [SerializeField]
    private PropertyGetDecimal speed = new PropertyGetDecimal(1.0f);

    // RUN METHOD: ----------------------------------------------------------------------

    protected override Task Run(Args args)
    {
        GameObject gameobject = this.target.Get(args);
        // A missing object or Animator ends the instruction without any change; every path returns
        // the same completed task.
        if (gameobject == null) return DefaultResult;

        Animator animator = gameobject.GetComponent<Animator>();
        if (animator == null) return DefaultResult;

        // The decimal is cast to float; 0 halts the Animator, 1 is normal rate and 2 is double.
        animator.speed = (float)this.speed.Get(args);
        
        return DefaultResult;
    }
}

/*
 * Starts the Feel feedbacks (MMF_Player) on a target GameObject. The nested helper returns null
 * for a null target or a missing component, so Run then does nothing and returns without waiting
 * for the feedbacks.
 */
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using System.Threading.Tasks;
using MoreMountains.Feedbacks;

[System.Serializable]
[Version(1, 0, 0)]
[Title("Play Feel")]
[Description("Play MMF_Player")]
[Category("Feel/Play")]
public class InstructionPlayFeel : Instruction
{
    [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();

    protected override Task Run(Args args)
    {
        var player = FeelUtility.GetPlayer(m_Target.Get(args));
        if (player != null) player.PlayFeedbacks();

        return DefaultResult;
    }

    public static class FeelUtility
    {
        public static MMF_Player GetPlayer(GameObject target)
        {
            if (target == null) return null;
            return target.GetComponent<MMF_Player>();
        }
    }
}

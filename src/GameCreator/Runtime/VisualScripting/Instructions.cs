/*
 * Three instructions that hold a visual script until an Animator on the target reaches a given
 * point, checking again after each Task.Yield. Each one resolves the target and its Animator,
 * returns at once if either is missing, then waits until the current state on m_Layer has the
 * short-name hash of m_StateName. After that, the sample wait looks for a frame within the current
 * loop, the state-frame wait looks for a frame counted across all loops, and the exit wait looks
 * for the state to change or a transition to begin. The two frame waits also end as soon as the
 * state is left.
 */
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using System;
using System.IO;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine.UI;
using GameCreator.Runtime.Characters;

namespace GameCreator.Runtime.VisualScripting
{
	[Serializable]
	[Version(1, 0, 0)]
	[Title("Wait Animator Sample")]
	[Description("Wait until the specified animation reaches the desired sample.")]
	[Category("Animator/Wait Animator Sample")]
	public class InstructionWaitAnimatorSample : Instruction
	{
		[SerializeField]
		private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();

		[SerializeField]
		private string m_StateName = "";

		/// <summary>
		/// Compared only with the frame inside the current loop, so a value past the clip's last
		/// frame is never reached and the wait lasts until the state is left.
		/// </summary>
		[SerializeField]
		private int m_Sample = 0;

		[SerializeField]
		private int m_Layer = 0;

		protected override async Task Run(Args args)
		{
			GameObject target = this.m_Target.Get(args);
			if (target == null) return;

			Animator anim = target.GetComponent<Animator>();
			if (anim == null) return;

			// The hash is compared with shortNameHash, so the name is the bare state name without
			// a layer or sub-state machine path.
			int stateHash = Animator.StringToHash(m_StateName);

			// 指定したステートになるまで待つ
			while (anim.GetCurrentAnimatorStateInfo(m_Layer).shortNameHash != stateHash)
			{
				// This first wait has no time-out; it lasts for as long as the state is not
				// current.
				await Task.Yield();
			}

			// 指定したサンプル（フレーム）に達したかチェックし続ける
			while (true)
			{
				AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(m_Layer);

				// 再生中にステートが抜けたら終了
				if (stateInfo.shortNameHash != stateHash) return;

				AnimatorClipInfo[] clipInfos = anim.GetCurrentAnimatorClipInfo(m_Layer);
				// With no clip playing on the layer there is nothing to measure, so the check is
				// retried after a yield.
				if (clipInfos.Length == 0)
				{
					await Task.Yield();
					continue;
				}

				// クリップを取得
				AnimationClip clip = clipInfos[0].clip;

				// 現在の normalizedTime からサンプル（フレーム）数を計算
				float normalized = stateInfo.normalizedTime % 1.0f;
				// Example: a normalizedTime of 2.25 keeps 0.25 of the third loop, and a 2 s clip
				// at 30 fps gives 0.25 * 2 * 30 = 15, so an m_Sample of 20 keeps waiting.
				float currentSample = normalized * clip.length * clip.frameRate;

				if (currentSample >= m_Sample)
				{
					return; // 指定したサンプルに達したので待機を終了
				}

				await Task.Yield();
			}
		}
	}

	[Serializable]
	[Version(1, 0, 0)]
	[Title("Wait Animator State Exit")]
	[Description("Wait until the specified Animator State starts transitioning to another state.")]
	[Category("Animator/Wait State Exit")]
	public class InstructionWaitAnimatorStateExit : Instruction
	{
		[SerializeField]
		private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();

		[SerializeField]
		private string m_StateName = "";

		[SerializeField]
		private int m_Layer = 0;

		protected override async Task Run(Args args)
		{
			GameObject target = this.m_Target.Get(args);
			if (target == null) return;

			Animator anim = target.GetComponent<Animator>();
			if (anim == null) return;

			int stateHash = Animator.StringToHash(m_StateName);

			// ① 指定したステートになるまで待機
			while (anim.GetCurrentAnimatorStateInfo(m_Layer).shortNameHash != stateHash)
			{
				await Task.Yield();
			}

			// ② 指定したステートから「抜けた（他のステートへ遷移を開始した／終了した）」瞬間を待つ
			while (true)
			{
				// ステートが切り替わっているか、またはアニメーションが別の状態へ移行（Transition）を開始したか
				if (anim.GetCurrentAnimatorStateInfo(m_Layer).shortNameHash != stateHash || anim.IsInTransition(m_Layer))
				{
					// IsInTransition covers any transition on the layer, so the wait ends as soon
					// as a transition out begins, while the state may still be current.
					break; // ここで待機を終了
				}

				await Task.Yield();
			}
		}
	}

	[Serializable]
	[Version(1, 0, 0)]
	[Title("Wait Animator State Frame")]
	[Description("Wait until the specified Animator State reaches the exact Frame (Samples).")]
	[Category("Animator/Wait State Frame")]
	public class InstructionWaitAnimatorStateFrame : Instruction
	{
		[SerializeField]
		private PropertyGetGameObject m_Target = GetGameObjectSelf.Create();

		[SerializeField]
		private string m_StateName = "";

		// Animationウィンドウで指定したサンプル（フレーム数）
		[SerializeField]
		[Tooltip("Animationウィンドウのタイムライン上の数値（フレーム数）を指定します。例: 30")]
		private PropertyGetDecimal m_TargetFrame = GetDecimalDecimal.Create(30f);

		[SerializeField]
		private int m_Layer = 0;

		protected override async Task Run(Args args)
		{
			GameObject target = this.m_Target.Get(args);
			if (target == null) return;

			Animator anim = target.GetComponent<Animator>();
			if (anim == null) return;

			int stateHash = Animator.StringToHash(m_StateName);
			// The frame is read once, before any waiting, so later changes to its source are not
			// seen.
			float targetFrame = (float)this.m_TargetFrame.Get(args);

			// ① 指定したステートになるまで待機
			while (anim.GetCurrentAnimatorStateInfo(m_Layer).shortNameHash != stateHash)
			{
				await Task.Yield();
			}

			// ② 現在のアニメーション再生位置がサンプル（フレーム）数に達するまで待機
			while (true)
			{
				AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(m_Layer);

				// 再生中に別のステートへ遷移してしまった場合は強制終了
				if (stateInfo.shortNameHash != stateHash)
				{
					// Leaving the state ends the wait in the same way as reaching the frame, so
					// the caller cannot tell which one happened.
					break;
				}

				AnimatorClipInfo[] clipInfos = anim.GetCurrentAnimatorClipInfo(m_Layer);
				if (clipInfos.Length > 0)
				{
					AnimationClip clip = clipInfos[0].clip;
					// The full normalizedTime counts every loop, so a looping state reaches the
					// target on a later pass. The clip's own length keeps the state's speed out of the
					// frame. Example: 1.5 * 2 s * 30 fps = 90 frames.
					float currentFrame = stateInfo.normalizedTime * clip.length * clip.frameRate;

					// 指定フレーム数に到達、または超えたら終了
					if (currentFrame >= targetFrame)
					{
						break;
					}
				}

				await Task.Yield();
			}
		}
	}
}

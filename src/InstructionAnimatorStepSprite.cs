/*
 * Visual-scripting instruction that pauses a sprite Animator and scrubs its base-layer state one
 * clip frame at a time, forward or backward, until the SpriteRenderer shows a different sprite.
 * Run finds both components on the target and returns early if either is missing; Step does the
 * scrubbing and leaves the Animator paused.
 */
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

[System.Serializable]
[Title("Animator Step (Skip Duplicate Sprite)")]
[Category("Animator/Step Skip Duplicate Sprite")]
[Description("Skip held frames and move to next visual sprite")]
public class InstructionAnimatorStepSprite : Instruction
{
    // ENUM: ----------------------------------------------------------------------------

    public enum Direction
    {
        Forward,
        Backward
    }

    // PROPERTIES: ----------------------------------------------------------------------

    [SerializeField]
    private PropertyGetGameObject target;

    [SerializeField]
    private Direction direction;

    // RUN METHOD: ----------------------------------------------------------------------

    protected override Task Run(Args args)
    {
        GameObject gameobject = this.target.Get(args);
        if (gameobject == null) return DefaultResult;

        Animator animator = gameobject.GetComponent<Animator>();
        SpriteRenderer spriteRenderer = gameobject.GetComponent<SpriteRenderer>();

        if (animator == null || spriteRenderer == null)
            return DefaultResult;

        this.Step(animator, spriteRenderer);
        return DefaultResult;
    }

    private void Step(Animator animator, SpriteRenderer spriteRenderer)
    {
        // Pause
        animator.speed = 0f;

        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        // Repeat wraps looping time into 0..1, so 2.25 becomes 0.25.
        float normalizedTime = Mathf.Repeat(state.normalizedTime, 1f);

        AnimationClip clip = animator.GetCurrentAnimatorClipInfo(0)[0].clip;
        // A 30 fps clip 0.5 s long has 15 frames, so one frame is 1/15 of normalized time.
        float totalFrames = clip.frameRate * clip.length;
        float oneFrame = 1f / totalFrames;

        // Direction
        int sign = (this.direction == Direction.Forward) ? 1 : -1;

        Sprite currentSprite = spriteRenderer.sprite;

        // Advance until sprite changes (at most 100 steps)
        int safety = 100;
        // If the sprite does not change within 100 steps, the loop stops and the last sampled time
        // stays.
        while (safety-- > 0)
        {
            normalizedTime += sign * oneFrame;
            normalizedTime = Mathf.Repeat(normalizedTime, 1f);

            animator.Play(state.fullPathHash, 0, normalizedTime);
            // Update(0) applies the pose from Play right away, so the sprite check below sees the
            // new frame.
            animator.Update(0f);

            if (spriteRenderer.sprite != currentSprite)
                break;
        }
    }
}

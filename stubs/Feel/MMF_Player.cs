// Stand-in for Feel's feedback player (MoreMountains.Feedbacks). Its feedbacks act on devices and
// renderers, so this one only counts its plays.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMF_Player : MonoBehaviour
    {
        public int PlayCount { get; private set; }

        public void PlayFeedbacks() => PlayCount++;
    }
}

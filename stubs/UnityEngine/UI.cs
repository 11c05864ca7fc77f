// Stand-in for the engine's UI components (UnityEngine.UI), with the members this project calls.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public float fillAmount { get; set; } = 1f;

        internal override bool NeedsRectTransform => true;
    }

    public class Slider : MonoBehaviour
    {
        private float m_Value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        // As in Unity, the value stays within the slider's range.
        public float value
        {
            get => m_Value;
            set => m_Value = System.Math.Clamp(value, minValue, maxValue);
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ScaleWithScreenSize
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

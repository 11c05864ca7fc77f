/*
 * Visual-scripting instruction that fades a full-screen overlay Image between two alphas in a
 * chosen color. GetOrCreateFadeImage finds the overlay canvas by name or builds it, kept across
 * scene loads; DoFade then steps the alpha each frame along an easing curve. Run either awaits the
 * fade or starts it and returns at once. By default the overlay's current alpha is the start, so
 * consecutive fades continue from where the previous one ended.
 */
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[Version(1, 0, 1)]
[Title("Auto Screen Fade")]
[Description("自動でキャンバスを生成し、画面のフェード処理を行います。画像やCanvasの事前準備は不要です。")]
[Category("UI/Auto Screen Fade")]
[Parameter("Color", "フェードの色")]
[Parameter("Duration", "フェードにかける時間（秒）")]
public class InstructionAutoScreenFade : Instruction
{
    [SerializeField] private PropertyGetColor m_Color = new PropertyGetColor();
    [SerializeField] private PropertyGetDecimal m_Duration = new PropertyGetDecimal(1);
    [SerializeField] private PropertyGetDecimal m_StartAlpha = new PropertyGetDecimal(0);
    [SerializeField] private PropertyGetDecimal m_TargetAlpha = new PropertyGetDecimal(1);
    
    [Space]
    [SerializeField] private AnimationCurve m_Easing = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private bool m_IgnoreTimeScale = true;
    [SerializeField] private bool m_BlockRaycasts = true;
    [SerializeField] private bool m_WaitToComplete = true;
    [Space]
    [SerializeField] private bool m_OverrideStartAlpha = false;

    private Image GetOrCreateFadeImage()
    {
        GameObject canvasGO = GameObject.Find("GC2_AutoFadeCanvas");
        Image fadeImage = null;

        if (canvasGO == null)
        {
            canvasGO = new GameObject("GC2_AutoFadeCanvas");
            Object.DontDestroyOnLoad(canvasGO);
            
            Canvas canvas = canvasGO.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // A very high sorting order draws the overlay above screen-space canvases with lower
            // order.
            canvas.sortingOrder = 32700;
            
            canvasGO.AddComponent<CanvasScaler>();
            canvasGO.AddComponent<GraphicRaycaster>();

            GameObject imgGO = new GameObject("FadeImage");
            imgGO.transform.SetParent(canvasGO.transform, false);
            
            fadeImage = imgGO.AddComponent<Image>();
            // A new overlay starts clear, so the first fade rises from alpha 0.
            fadeImage.color = Color.clear;
            
            RectTransform rt = fadeImage.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            // Stretched anchors with zero size delta make the image cover the whole canvas.
            rt.sizeDelta = Vector2.zero;
            rt.anchoredPosition = Vector2.zero;
        }
        else
        {
            // Reuses the existing child Image; passing true also finds it when inactive.
            fadeImage = canvasGO.GetComponentInChildren<Image>(true);
        }

        return fadeImage;
    }

    protected override async Task Run(Args args)
    {
        if (m_WaitToComplete)
        {
            await DoFade(args);
        }
        else
        {
            // The instruction completes while the discarded fade task keeps running.
            _ = DoFade(args);
        }
    }

    private async Task DoFade(Args args)
    {
        Image fadeImage = GetOrCreateFadeImage();
        
        fadeImage.enabled = true; 
        fadeImage.raycastTarget = m_BlockRaycasts;

        float duration = (float)m_Duration.Get(args);
        Color targetColor = m_Color.Get(args);
        float endAlpha = (float)m_TargetAlpha.Get(args);
        float startAlpha = m_OverrideStartAlpha ? (float)m_StartAlpha.Get(args) : fadeImage.color.a;

        targetColor.a = startAlpha;
        fadeImage.color = targetColor;

        float time = 0f;
        // If the duration is 0 or less the loop is skipped and only the end alpha below is
        // applied.
        while (time < duration)
        {
            if (m_IgnoreTimeScale)
                time += Time.unscaledDeltaTime;
            else
                time += Time.deltaTime;

            // With duration 2 and time 0.5, rawT is 0.25; the easing curve then reshapes it before
            // the lerp.
            float rawT = Mathf.Clamp01(time / duration);
            float curvedT = m_Easing.Evaluate(rawT);

            targetColor.a = Mathf.Lerp(startAlpha, endAlpha, curvedT);
            fadeImage.color = targetColor;

            await Task.Yield();
        }

        // The last loop value depends on the curve at 1, so the exact end alpha is written here.
        targetColor.a = endAlpha;
        fadeImage.color = targetColor;

        // フェードアウト（Alpha=0）完了時の処理
        if (endAlpha <= 0.001f)
        {
            // Turning the image and its raycasting off lets a fully cleared overlay stop catching
            // input.
            fadeImage.enabled = false; 
            fadeImage.raycastTarget = false;
        }
    }
}

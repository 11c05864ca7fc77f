/*
 * Fades a full-screen overlay image to a color with DOTween, creating a persistent overlay canvas
 * the first time and finding it by name afterwards. Run picks the final alpha from the mode and
 * may turn on click blocking. It then kills any fade still running on the image and starts the new
 * one. Blocking is switched off again only when a fade ends near transparent, so after a fade out
 * the screen stays unclickable until a later fade to clear.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

[System.Serializable]
[Version(2, 0, 2)]
[Title("Fade Screen (DOTween)")]
[Description("Advanced screen fading using DOTween. Supports easing and mode selection.")]

[Category("Custom/Fade Screen (DOTween)")]

[Parameter("Fade Mode", "Select the type of fade (In, Out, or Custom Alpha)")]
[Parameter("Target Color", "The color to fade to. Alpha is controlled by Fade Mode unless 'Custom' is selected.")]
[Parameter("Duration", "How long the fade takes in seconds")]
[Parameter("Ease Type", "The DOTween easing curve of the fade")]
[Parameter("Ignore TimeScale", "If true, fades even when the game is paused (Time.timeScale = 0)")]
[Parameter("Block UI Clicks", "If true, blocks UI interactions during and after a FadeOut")]
[Parameter("Wait to Finish", "Wait until the fade is complete before moving to the next instruction")]
public class InstructionFadeScreen : Instruction 
{
    public enum FadeMode
    {
        FadeIn,
        FadeOut,
        CustomAlpha
    }

    [SerializeField] private FadeMode m_FadeMode = FadeMode.FadeOut;
    [SerializeField] private Color m_TargetColor = Color.black;
    [SerializeField] private float m_Duration = 1.0f;
    [SerializeField] private Ease m_EaseType = Ease.Linear;
    [SerializeField] private bool m_IgnoreTimeScale = true;
    [SerializeField] private bool m_BlockUIClicks = true;
    [SerializeField] private bool m_WaitToFinish = true;

    public override string Title => $"{m_FadeMode} over {m_Duration}s ({m_EaseType})";

    protected override async Task Run(Args args) 
    {
        Image fadeImage = GetOrCreateFadeImage();
        // Only alpha follows the mode, and RGB always comes from Target Color: FadeIn with black
        // ends at transparent black, while CustomAlpha with alpha 0.5 stops at half cover.
        Color finalColor = m_TargetColor;

        // Calculate Alpha based on Mode
        switch (m_FadeMode)
        {
            case FadeMode.FadeIn:
                finalColor.a = 0f;
                break;
            case FadeMode.FadeOut:
                finalColor.a = 1f;
                break;
            case FadeMode.CustomAlpha:
                // Automatically uses the Alpha entered in Target Color
                break;
        }

        // Blocking is turned on before the tween starts, so clicks are caught for the whole fade.
        if (m_BlockUIClicks) fadeImage.raycastTarget = true;

        // Killing without completing stops an earlier fade where it is and skips its OnComplete,
        // so the new fade starts from the current color.
        fadeImage.DOKill(false);

        // 再生パラメータの設定
        Tween tween = fadeImage.DOColor(finalColor, m_Duration)
            .SetEase(m_EaseType)
            .SetUpdate(m_IgnoreTimeScale)
            .OnComplete(() => {
                // The 0.01 threshold counts near-zero alpha as clear; a CustomAlpha of 0.3 leaves
                // clicks blocked.
                if (m_BlockUIClicks && finalColor.a <= 0.01f) 
                    fadeImage.raycastTarget = false;
            });

        // Wait to Finish (次の命令に行くのを待つ)
        if (m_WaitToFinish)
        {
            // Without waiting, Run returns at once and the fade finishes in the background.
            await tween.AsyncWaitForCompletion();
        }
    }

    private Image GetOrCreateFadeImage()
    {
        string objName = "GC2_CustomFadeCanvas"; 
        // GameObject.Find returns only active objects, and the name must match the one used when
        // the canvas is created below.
        GameObject fadeObj = GameObject.Find(objName);

        if (fadeObj == null) 
        {
            fadeObj = new GameObject(objName);
            // The overlay survives scene loads, so a screen faded out stays covered while a new
            // scene loads.
            Object.DontDestroyOnLoad(fadeObj); 
            
            Canvas canvas = fadeObj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // 32767 is the top of Unity's sorting order range, so this canvas draws above overlay
            // canvases with lower orders.
            canvas.sortingOrder = 32767;

            CanvasScaler scaler = fadeObj.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);

            // A GraphicRaycaster is needed for the image's raycastTarget to stop clicks on UI
            // beneath it.
            fadeObj.AddComponent<GraphicRaycaster>();

            GameObject imageObj = new GameObject("FadeImage");
            imageObj.transform.SetParent(fadeObj.transform, false);
            
            Image img = imageObj.AddComponent<Image>();
            // The image starts clear and non-blocking, so creating it does not change the screen.
            img.color = Color.clear; 
            img.raycastTarget = false; 

            RectTransform rt = img.GetComponent<RectTransform>();
            // Anchors spanning 0 to 1 with a zero sizeDelta stretch the image over the whole
            // canvas.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;

            return img;
        }

        // The canvas root has no Image of its own, so the search returns the FadeImage child.
        return fadeObj.GetComponentInChildren<Image>();
    }
}

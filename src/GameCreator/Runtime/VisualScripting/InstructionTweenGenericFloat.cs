/*
 * Finds a component on the target GameObject by its type name, locates a public instance property
 * or field of the given name on it, and tweens that member from its current value to m_EndValue
 * with DOTween, reading and writing it through reflection. When a property and a field share the
 * name, the property is used. Run returns as soon as the tweener is created unless
 * m_WaitUntilFinished is set, in which case it awaits the tween's completion.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using DG.Tweening;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    [Version(1, 0, 0)]
    [Title("Tween Generic Float")]
    [Description("指定したコンポーネントのfloat型変数（プロパティ/フィールド）をDOTweenで変化させます")]
    [Category("Custom/Generic/Tween Generic Float")]
    public class InstructionTweenGenericFloat : Instruction
    {
        [Space]
        [Tooltip("対象のゲームオブジェクト")]
        public PropertyGetGameObject m_Target = new PropertyGetGameObject();

        [Space]
        [Tooltip("操作したいコンポーネント名 (例: CameraFilterPack_TV_Vignetting)")]
        public string m_ComponentName = "";

        [Tooltip("変化させたい変数名・プロパティ名 (例: Vignetting)")]
        public string m_PropertyName = "";

        [Space]
        [Tooltip("目標の数値 (End Value)")]
        public float m_EndValue = 1.0f;

        [Tooltip("変化にかける時間 (Duration)")]
        public float m_Duration = 2.0f;

        [Space]
        [Tooltip("変化のカーブ（イージング）")]
        public Ease m_EaseType = Ease.OutQuad;

        [Space]
        [Tooltip("完了まで待機する (Wait to Finish)")]
        public bool m_WaitUntilFinished = false;

        protected override async Task Run(Args args)
        {
            GameObject targetObj = this.m_Target.Get(args);
            // A missing object or an empty name ends the instruction without a warning, unlike the
            // two failed lookups below, which log one.
            if (targetObj == null || string.IsNullOrEmpty(this.m_ComponentName) || string.IsNullOrEmpty(this.m_PropertyName))
            {
                return;
            }

            // The string overload matches the component by its type name, so the name must be
            // spelled as the class is.
            Component targetComp = targetObj.GetComponent(this.m_ComponentName);
            if (targetComp == null)
            {
                Debug.LogWarning($"[Tween Generic] {targetObj.name} にコンポーネント '{this.m_ComponentName}' が見つかりません。スペルを確認してください。");
                return;
            }

            Type compType = targetComp.GetType();
            // Both lookups are case-sensitive and see only public instance members, so static or
            // non-public members count as not found.
            PropertyInfo propInfo = compType.GetProperty(this.m_PropertyName, BindingFlags.Public | BindingFlags.Instance);
            FieldInfo fieldInfo = compType.GetField(this.m_PropertyName, BindingFlags.Public | BindingFlags.Instance);

            if (propInfo == null && fieldInfo == null)
            {
                Debug.LogWarning($"[Tween Generic] '{this.m_ComponentName}' 内に変数 '{this.m_PropertyName}' が見つかりません。スペルや大文字小文字を確認してください。");
                return;
            }

            // リフレクションを利用したカスタム Tweener の生成
            Tweener tweener = DOTween.To(
                () => {
                    // DOTween calls this getter when the tween starts, to take its start value;
                    // Convert.ToSingle lets a double or int member be read as a float.
                    if (propInfo != null) return Convert.ToSingle(propInfo.GetValue(targetComp));
                    return Convert.ToSingle(fieldInfo.GetValue(targetComp));
                },
                (val) => {
                    if (propInfo != null) propInfo.SetValue(targetComp, val);
                    else fieldInfo.SetValue(targetComp, val);
                },
                this.m_EndValue,
                this.m_Duration
            ).SetEase(this.m_EaseType);

            if (this.m_WaitUntilFinished)
            {
                await tweener.AsyncWaitForCompletion();
            }
        }
    }
}

// Stand-in for Game Creator 2's visual scripting (GameCreator.Runtime.VisualScripting, .Common): the
// Instruction base the host runs, its Args, the property getters, and the attributes and icons that
// describe an instruction in the editor.
using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.VisualScripting
{
    [Serializable]
    public abstract class Instruction
    {
        protected Task DefaultResult => Task.CompletedTask;

        public virtual string Title => GetType().GetCustomAttribute<TitleAttribute>()?.Title;

        /// <summary>
        /// The host's call: starts the instruction, giving the Task that ends when it does.
        /// </summary>
        public Task Schedule(Args args) => Run(args);

        protected abstract Task Run(Args args);
    }
}

namespace GameCreator.Runtime.Common
{
    public class Args
    {
        public Args(GameObject self, GameObject target = null)
        {
            Self = self;
            Target = target;
        }

        public GameObject Self { get; }
        public GameObject Target { get; }
    }

    [Serializable]
    public class PropertyGetGameObject
    {
        private readonly Func<Args, GameObject> m_Get;
        private readonly string m_Text;

        // Empty: gives no object.
        public PropertyGetGameObject() : this(args => null, "(none)") { }

        internal PropertyGetGameObject(Func<Args, GameObject> get, string text)
        {
            m_Get = get;
            m_Text = text;
        }

        public GameObject Get(Args args) => m_Get(args);

        public override string ToString() => m_Text;
    }

    public static class GetGameObjectSelf
    {
        public static PropertyGetGameObject Create() => new PropertyGetGameObject(args => args.Self, "Self");
    }

    public static class GetGameObjectInstance
    {
        public static PropertyGetGameObject Create(GameObject gameObject = null) =>
            new PropertyGetGameObject(args => gameObject, gameObject?.name ?? "(none)");
    }

    [Serializable]
    public class PropertyGetDecimal
    {
        private readonly double m_Value;

        public PropertyGetDecimal(double value) => m_Value = value;

        public double Get(Args args) => m_Value;

        public override string ToString() => m_Value.ToString(CultureInfo.InvariantCulture);
    }

    public static class GetDecimalDecimal
    {
        public static PropertyGetDecimal Create(double value) => new PropertyGetDecimal(value);
    }

    [Serializable]
    public class PropertyGetString
    {
        private readonly string m_Value;

        public PropertyGetString(string value = "") => m_Value = value;

        public string Get(Args args) => m_Value;

        public override string ToString() => m_Value;
    }

    [Serializable]
    public class PropertyGetColor
    {
        private readonly Color m_Value;

        public PropertyGetColor() : this(Color.white) { }

        public PropertyGetColor(Color value) => m_Value = value;

        public Color Get(Args args) => m_Value;

        public override string ToString() => m_Value.ToString();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title) => Title = title;

        public string Title { get; }
    }

    /// <summary>
    /// This attribute, and the ones after it, throw their arguments away in this stub, while Game
    /// Creator keeps them for its editor to read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class VersionAttribute : Attribute
    {
        public VersionAttribute(int major, int minor, int patch) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public CategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(string name, string description) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class KeywordsAttribute : Attribute
    {
        public KeywordsAttribute(params string[] keywords) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ImageAttribute : Attribute
    {
        public ImageAttribute(Type icon, ColorTheme.Type color) { }
    }

    public static class ColorTheme
    {
        public enum Type
        {
            Yellow,
            Red
        }
    }

    public class IconUISlider
    {
    }

    public class IconSprite
    {
    }
}

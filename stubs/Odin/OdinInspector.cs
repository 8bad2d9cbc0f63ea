// Stand-in for Odin Inspector (Sirenix.OdinInspector): the editor attributes the scripts carry.
// Attributes only; nothing reads them at run time.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// ButtonSizes holds only Small here, unlike Odin's fuller enum; the attributes drop their
    /// arguments and nothing reads them.
    /// </summary>
    public enum ButtonSizes { Small }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DisplayAsStringAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(ButtonSizes size)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class GUIColorAttribute : Attribute
    {
        public GUIColorAttribute(float r, float g, float b, float a = 1f)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string memberName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string memberName)
        {
        }
    }
}

/*
 * Maps each PanelType value to a side panel class through a PanelClassAttribute on the enum field.
 * GetAttribute reads the attribute by reflection, and CreateInstance builds the panel through
 * SuperActivator with no arguments. A missing attribute, a null type, or an instance that isn't a
 * SidePanelBase yields null.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Game.Components.UI.PlayerProfileUI
{
    public static class PanelExtensions
    {
        public static T GetAttribute<T>(this PanelType value) where T : Attribute
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);

            return type.GetField(name)
                   .GetCustomAttributes(false)
                   .OfType<T>()
                   .SingleOrDefault();
        }

        public static SidePanelBase CreateInstance(this PanelType value)
        {
            var attr = value.GetAttribute<PanelClassAttribute>();
            if (attr == null) return null;

            return attr.CreateInstance();
        }
    }
    
    class PanelClassAttribute : Attribute
    {
        public Type Type { get; private set; }

        public PanelClassAttribute(Type type)
        {
            Type = type;
        }

        public SidePanelBase CreateInstance()
        {
            if (Type == null) return null;
            return SuperActivator.CreateInstance(Type, Array.Empty<object>()) as SidePanelBase;
        }
    }
}

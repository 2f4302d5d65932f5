/*
 * Maps each SetDetailsMenuController.PanelType value to the side-panel controller named by the
 * SetPanelClassAttribute on that enum member. The attribute creates its controller instance from
 * the given type when the attribute object is built. Controller() looks up the member's field by
 * name, returns the controller from the first matching attribute, and asserts when it gets none.
 */
using Common;
using Ixtarex.Util;
using System;
using System.Reflection;

namespace Game.Components.UI
{
    using T = SetDetailsMenuController.PanelType;

    class SetPanelClassAttribute : System.Attribute
    {
        public SidePanelControllerBase<T> Controller { get; private set; }

        public SetPanelClassAttribute(Type controller)
        {
            Controller = SuperActivator.CreateInstance(controller) as SidePanelControllerBase<T>;
        }
    }

    static class SetPanelTypeExtensions
    {
        public static SidePanelControllerBase<T> Controller(this T type)
        {
            SidePanelControllerBase<T> controller = null;

            Type fis = type.GetType();
            // The enum value's name is the name of the static field that carries the attribute, so
            // GetField can find it by name.
            FieldInfo fi = fis.GetField(type.ToString());
          
            SetPanelClassAttribute[] attributes = fi.GetCustomAttributes(typeof(SetPanelClassAttribute), false) as SetPanelClassAttribute[];
            if (attributes.Length > 0)
            {
                controller = attributes[0].Controller;
            }
            LogUtils.Assert(controller != null, "Unable to grab Class Type from " + type.ToString() + ".");
            return controller;
        }

    }
}

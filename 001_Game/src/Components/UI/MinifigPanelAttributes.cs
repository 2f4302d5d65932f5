/*
 * Maps each PanelType enum member to a side-panel controller named by MinifigPanelClassAttribute
 * on that member. The attribute instantiates the given type, and the Controller extension reads
 * the attribute back by reflection.
 */
using System;
using System.Reflection;
using Common;
using Ixtarex.Util;

namespace Game.Components.UI
{
    class MinifigPanelClassAttribute : Attribute
    {
        public SidePanelControllerBase<MinifigDetailsMenuController.PanelType> Controller { get; private set; }

        public MinifigPanelClassAttribute(Type controller)
        {
            // The cast gives null if the created object isn't a controller for this enum, which
            // the lookup reports.
            Controller = SuperActivator.CreateInstance(controller) as SidePanelControllerBase<MinifigDetailsMenuController.PanelType>;
        }
    }

    static class MinifigPanelTypeExtensions
    {
        public static SidePanelControllerBase<MinifigDetailsMenuController.PanelType> Controller(this MinifigDetailsMenuController.PanelType type)
        {
            SidePanelControllerBase<MinifigDetailsMenuController.PanelType> controller = null;

            var enumType = type.GetType();
            var memInfo = enumType.GetField(type.ToString());
            var attributes = memInfo.GetCustomAttributes(typeof(MinifigPanelClassAttribute), false) as MinifigPanelClassAttribute[];

            // Only the first attribute counts; with none, the assert fires and null is returned.
            if (attributes.Length > 0)
            {
                controller = attributes[0].Controller;
            }

            LogUtils.Assert(controller != null, "Unable to grab Class Type from " + type.ToString() + ".");

            return controller;
        }
    }
}

/*
 * Reads the view type from the AssociatedView attribute on the controller's runtime type,
 * searching base classes too. Returns null when no such attribute exists.
 */
using System;
using System.Reflection;
using Ixtarex.Engine;
using Game.Utils;
using UserInterface;


namespace Game.Components.UI
{
    public static class IUIControllerExt
    {
        public static Type GetViewType(this IUIController controller)
        {
            var assocType = Attribute.GetCustomAttribute(controller.GetType(), typeof(AssociatedViewAttribute)) as AssociatedViewAttribute;
            return assocType?.AssociatedViewType;
        }
    }
}

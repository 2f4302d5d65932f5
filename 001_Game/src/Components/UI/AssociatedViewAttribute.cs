/*
 * Marks a class with the view type it pairs with; the constructor sets the type once and nothing
 * can change it afterwards.
 */
using System;

namespace Game.Components.UI
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AssociatedViewAttribute : System.Attribute
    {
        public Type AssociatedViewType { get; private set; }   // read-only property

        public AssociatedViewAttribute(Type viewType)
        {
            AssociatedViewType = viewType;
        }
    }
}

/*
 * Item view controller fed a gear recipe, with a selected flag, a display target and a click event
 * that passes an IViewController.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game.Components.UI
{
    internal interface IViewController
    {
        event Action<IViewController> OnItemClicked;

        void SetData( GearRecipe recipe );

        void ToggleTailVisible ( bool visible );

        bool Selected { get; set; }

        DisplayObject Target { get; }

        void Clear ();

        void Update ();
    }
}

/*
 * Keeps a static registry of character-stat HUD controllers and restacks their views so that child
 * order within each parent follows vertical position. Add registers a controller and restacks at
 * once, while Remove and Clear only edit the registry, so Refresh must be called to restack after
 * them.
 */
using System.Collections.Generic;
using System.Linq;

using Game.Components.UI;

using Common;

using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Templates;

using UserInterface;

namespace Game
{
    internal static class APUIHudManager
    {
        public static void Add(APCharacterStatsHudController target)
        {
            mHudControllers.Add(target);
            Refresh();
        }

        public static void Remove(APCharacterStatsHudController target)
        {
            mHudControllers.Remove(target);
        }

        public static void Clear()
        {
            mHudControllers.Clear();
        }
        
        public static void Refresh()
        {
            IOrderedEnumerable<APCharacterStatsHudController> orderdList = mHudControllers.OrderBy(c => (c.View as DisplayObject).Y);
            RefreshIndex(orderdList);
        }
        
        /// <summary>
        /// The index counts across the whole sorted list, and only live, parented views take one.
        /// Example: views at Y 50, 10 and 30 get child indexes 2, 0 and 1.
        /// </summary>
        private static void RefreshIndex(IOrderedEnumerable<APCharacterStatsHudController> list)
        {
            int index = 0;
            foreach(APCharacterStatsHudController c in list)
            {
                DisplayObject doc = c.View as DisplayObject;
                
                if(doc != null && !doc.IsDisposed && doc.Parent != null)
                {
                    doc.Parent.SetChildIndex(doc, index);
                    index++;
                }
            }
        }
        
        private static List<APCharacterStatsHudController> mHudControllers = new List<APCharacterStatsHudController>();
    }
}

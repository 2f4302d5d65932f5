/*
 * Keeps a registry of the buttons currently on stage so that one successful tap can cancel every
 * other button's press. Buttons add themselves when added to the stage and remove themselves when
 * taken off. Each removal also prunes entries that are null or no longer on a stage.
 * ForceCancelAll does not act right away: it queues its work on the game world's context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;


namespace SwfInterface
{
    public static class SwfButtonManager
    {
        /// <summary>
        /// Holds each button at most once, because Register removes an existing entry before adding
        /// it again.
        /// </summary>
        static readonly List<SwfButtonSimple> mRegisteredButtons = new List<SwfButtonSimple>();

        public static void ForceCancelAll()
        {
            // If the application, world or context is null, nothing is queued and no button is
            // cancelled.
            GameApplication.Instance?.World?.Context?.Post( x =>
                {
                    mRegisteredButtons
                        .Where(btn => btn != null)
                        .ForEach(btn => btn.ForceEnd(true));
                    Cleanup();
                } , null);
        }

        public static void Clear()
        {
            ForceCancelAll();
            mRegisteredButtons.Clear();
        }

        internal static void Register(SwfButtonSimple btn)
        {
            // A repeat registration moves the button to the end of the list rather than adding a
            // duplicate.
            if (mRegisteredButtons.Contains(btn))
                Deregister(btn);
            mRegisteredButtons.Add(btn);
        }

        internal static void Deregister(SwfButtonSimple btn)
        {
            mRegisteredButtons.Remove(btn);
            Cleanup();
        }

        internal static void Cleanup()
        {
            // Entries that are null or no longer on a stage count as dead.
            var dead = mRegisteredButtons
                .Where(btn => btn == null || btn.Stage == null);

            mRegisteredButtons.RemoveAll(btn => dead.Contains(btn));
        }
    }
}

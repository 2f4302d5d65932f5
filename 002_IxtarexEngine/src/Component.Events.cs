/*
 * Moves a component through its lifecycle stages (create, start, post-start, stop and destroy).
 * Each stage checks the status flags, calls the matching delegate from Events, then sets the flag.
 * Every stage except stop wraps its delegate in the world's Begin/End pair inside try/finally, so
 * End runs even if the handler throws; the flag stays unset in that case. The flag checks make a
 * repeated or out-of-order call do nothing, such as start before create.
 */
using System;
using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
    partial class Component
    {
        public event Action<Component> Destroying;

        public event EventHandler<StatusChangedArgs> OnStatusChanged;

        internal void InvokeCreate()
        {
            // A destroyed component is never created again, even though InvokeDestroy clears
            // Created.
            if (!GetStatus(StatusFlags.Created) && !GetStatus(StatusFlags.Destroyed))
            {
                World.BeginCreate();

                try
                {
                    // Required systems exist before the component's own create handler runs.
                    World.CreateRequiredSystems(this);
                    Events.Create(this);
                }
                finally
                {
                    World.EndCreate();
                }

                SetStatus(StatusFlags.Created, true);
                UpdateActive();
            }
        }

        internal void InvokeDestroy()
        {
            if (GetStatus(StatusFlags.Created) && !GetStatus(StatusFlags.Destroyed))
            {
                World.BeginDestroy();

                try
                {
                    Events.Destroy(this);
                }
                finally
                {
                    World.EndDestroy();
                }

                // Created is cleared and Active recomputed before Destroyed is set, so a component
                // that was active gets its deactivate handler while not yet marked destroyed.
                SetStatus(StatusFlags.Created, false);
                UpdateActive();

                SetStatus(StatusFlags.Destroyed, true);
            }
        }

        internal void InvokeStart()
        {
            if (!GetStatus(StatusFlags.Started) && GetStatus(StatusFlags.Created))
            {
                World.BeginStart();

                try
                {
                    Events.Start(this);
                }
                finally
                {
                    World.EndStart();
                }

                SetStatus(StatusFlags.Started, true);
            }
        }

        internal void InvokePostStart()
        {
            // Post-start needs a completed start; InvokeStop clears both flags, so start and
            // post-start can run again later.
            if (GetStatus(StatusFlags.Created) && GetStatus(StatusFlags.Started) && !GetStatus(StatusFlags.PostStarted))
            {
                World.BeginPostStart();

                try
                {
                    Events.PostStart(this);
                }
                finally
                {
                    World.EndPostStart();
                }

                SetStatus(StatusFlags.PostStarted, true);
            }
        }

        internal void InvokeStop()
        {
            if (GetStatus(StatusFlags.Started))
            {
                Events.Stop(this);

                SetStatus(StatusFlags.Started, false);
                SetStatus(StatusFlags.PostStarted, false);
            }
        }
    }
}

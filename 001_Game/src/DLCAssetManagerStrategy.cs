/*
 * Handles the asset manager's callbacks for initialization, update checks and version switches,
 * and passes each outcome to the observer given to the constructor. A successful initialization
 * reports its version and then starts an update check. A newer TOC found by that check leads to a
 * switch. Each error path chooses between keeping the loaded version, retrying, or reporting that
 * no TOC is available. A CurrentVersion of 0 means no usable version is loaded.
 */
using Manhattan;
using System;
using System.Linq;

namespace Game
{
    public class DLCAssetManagerStrategy : DefaultAssetManagerStrategy
    {
		private IAssetManagerObserver mObserver = null;

		public DLCAssetManagerStrategy(IAssetManagerObserver observer)
		{
			mObserver = observer;
		}

        public override void OnInitializationOk(InitializedContext i_context)
        {
			mObserver.OnManhattanInitializationOk( i_context.Version );
			// The observer hears of the initial version first. The check started here later ends
			// in OnUpdateCheckOk or OnUpdateCheckError.
			i_context.CheckUpdate();
		}

        public override void OnInitializationError(InitializationErrorContext i_context)
        {
			mObserver.OnInitializationError(i_context.Result);
			i_context.Cleanup();
        }

        public override void OnUpdateCheckOk(UpdateContext i_context)
        {
		if( i_context.IsUpdate() )
		{
			Common.LogUtils.Info( string.Format( "New TOC version {0} is available. Trying to switch from {1}...", i_context.NewVersion, i_context.CurrentVersion ) );
			i_context.SwitchTo();
		}
        }

        public override void OnUpdateCheckError(UpdateErrorContext i_context)
        {
		// A nonzero CurrentVersion means an earlier TOC is already loaded. The failure is only
		// logged and the game carries on with that version.
		if( i_context.CurrentVersion != 0 )
		{
			Common.LogUtils.Error( string.Format( "Update failed with error <{0}>, desc: {1}, but there is a TOC version available. DLC system was initialized with version {2}.", i_context.Result.Code, i_context.Result.Description, i_context.CurrentVersion ) );
		}
		else
		{
			// With no version loaded, only errors that IsErrorRecoverable accepts are retried.
			// Every other result ends in OnTocUnavailable.
			if( IsErrorRecoverable( i_context.Result ) )
			{				
				// Simple retry
				i_context.Retry();
			}
			else
			{
				// TOC data is unrecoverable
				mObserver.OnTocUnavailable(i_context.Result);
			}
		}
        }

        public override void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context)
        {
		Common.LogUtils.Info( string.Format( "Successfully switched to a new TOC version: <{0}>", i_context.Version ) );
		i_context.CleanUp();
		mObserver.OnSwitchedToUpdateOk( i_context.Version );
        }

        public override void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context)
        {
		mObserver.OnSwitchToUpdateError( i_context.Result );
		// The switch error always reaches the observer. TOC unavailable is reported as well only
		// when no version is loaded to fall back on.
		if( i_context.CurrentVersion == 0 )
		{
			mObserver.OnTocUnavailable(i_context.Result);
		}
        }

		/// <summary>
		/// Returns true only for ErrorSlowConnection. ErrorUpdatingMetaData and every other code
		/// return false.
		/// </summary>
		private bool IsErrorRecoverable( ResultCode i_result )
		{
			if( i_result == ResultCode.ErrorSlowConnection )
			{
				return true;
			}
			else if( i_result == ResultCode.ErrorUpdatingMetaData )
			{
				return false;
			}

			return false;
		}
	}

}

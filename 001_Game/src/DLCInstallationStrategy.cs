/*
 * Moves each DLC asset through download and then post-processing, starting each step as soon as
 * the asset manager reports the asset ready for it. Errors in either step are handled by the same
 * policy. Recoverable errors are retried and unrecoverable ones fail the asset at once. Mandatory
 * assets are retried with no limit. Non-mandatory assets fail after kmaxNumberOfRetries retries
 * and are then reported to the IDLCInstaller. Retries are counted per asset name in
 * mRetryCountMap, and the download and post-process paths share that map.
 */
using Manhattan;
using System;
using System.Collections.Generic;

namespace Game
{

    public class DLCInstallationStrategy : DefaultInstallationStrategy
    {
		public const short kmaxNumberOfRetries = 10;

		/// <summary>
		/// Keyed by asset name, so two assets with the same name share one count. Both error
		/// handlers add to the same entry. For example, 4 download retries leave a non-mandatory
		/// asset only 6 post-process retries.
		/// </summary>
		private Dictionary<string, uint> mRetryCountMap = new Dictionary<string, uint>();
		private IDLCInstaller mDLCInstaller = null;

		public DLCInstallationStrategy(IDLCInstaller i_dlcInstaller)
		{
			mDLCInstaller = i_dlcInstaller;
		}

        public override void OnReadyForDownload(AssetReadyForDownloadContext i_context)
        {
			i_context.Download();
        }

        public override void OnDownloadStarted(AssetDownloadStartedContext i_context)
        {
        }

        public override void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context)
        {
			i_context.PostProcess();
        }

        public override void OnDownloadError(AssetDownloadErrorContext i_context)
        {
			string assetName = i_context.Asset.Name;

			// Recoverable errors branch on IsMandatory. Mandatory assets are retried every time
			// and their count only feeds the log message. Non-mandatory assets are retried while
			// their count is below the limit.
			if( i_context.IsErrorRecoverable() )
			{
				if( i_context.Asset.IsMandatory )
				{
					// Mandatory assets are retried until they succeed
					IncrementRetryCount( assetName );
					Console.WriteLine( "Error downloading mandatory asset {0} with error {1} Desc: ('{2}'). Error is recoverable, retrying attempt {3}...", assetName, (int)i_context.Result.Code, i_context.Result.Description, GetRetryCount( assetName ) );
					i_context.Retry();
				}
				else if( GetRetryCount( assetName ) < kmaxNumberOfRetries )
				{
					// The count is checked before it is raised, so counts 0 to 9 pass. A
					// non-mandatory asset gets 10 retries, and its 11th recoverable error goes to
					// the fail branch.
					IncrementRetryCount( assetName );
					Console.WriteLine( "Error downloading asset {0} with error {1} Desc: ('{2}'). Error is recoverable, retrying attempt {3}...", assetName, (int)i_context.Result.Code, i_context.Result.Description, GetRetryCount( assetName ) );
					i_context.Retry();
				}
				else
				{
					Console.WriteLine( "Error downloading non-mandatory asset {0} with error {1} Desc: ('{2}'). Maximum retry attempt exceeded after {3} retries.", assetName, (int)i_context.Result.Code, i_context.Result.Description, kmaxNumberOfRetries );
					i_context.Fail();
					// This is the only download path that notifies the installer. Unrecoverable
					// errors below fail the asset without calling mDLCInstaller.
					mDLCInstaller.OnAssetDownloadError( i_context.Asset, i_context.Result );
				}
			}
			else
			{
				// Unrecoverable errors fail at once, whatever IsMandatory or the retry count says,
				// and are only logged.
				i_context.Fail();
				Console.WriteLine( "Error downloading asset {0} with unrecoverable error {1} Desc: ('{2}')...", assetName, (int)i_context.Result.Code, i_context.Result.Description );
			}
        }

        public override void OnPostProcessError(AssetPostProcessErrorContext i_context)
        {
			string assetName = i_context.Asset.Name;

			// Same policy as OnDownloadError, drawing on the same per-name retry count.
			if( i_context.IsErrorRecoverable() )
			{
				if( i_context.Asset.IsMandatory )
				{
					// Mandatory assets are retried until they succeed
					IncrementRetryCount( assetName );
					Console.WriteLine( "Error post processing mandatory asset {0} with error {1} Desc: ('{2}'). Error is recoverable, retrying attempt {3}...", assetName, (int)i_context.Result.Code, i_context.Result.Description, GetRetryCount( assetName ) );
					i_context.Retry();
				}
				else if( GetRetryCount( assetName ) < kmaxNumberOfRetries )
				{
					// The count is raised before Retry. The log that follows prints the new value:
					// 1 on the first retry.
					IncrementRetryCount( assetName );
					i_context.Retry();
					Console.WriteLine( "Error post processing asset {0} with error {1} Desc: ('{2}'). Error is recoverable, retrying attempt {3}...", assetName, (int)i_context.Result.Code, i_context.Result.Description, GetRetryCount( assetName ) );
				}
				else
				{
					Console.WriteLine( "Error post processing non-mandatory asset {0} with error {1} Desc: ('{2}'). Maximum retry attempt exceeded after {3} retries.", assetName, (int)i_context.Result.Code, i_context.Result.Description, kmaxNumberOfRetries );
					i_context.Fail();
					// Only a non-mandatory asset whose retries are used up reaches the installer's
					// post-process error callback.
					mDLCInstaller.OnAssetPostProcessError( i_context.Asset, i_context.Result );
				}
			}
			else
			{
				i_context.Fail();
				Console.WriteLine( "Error post processing asset {0} with unrecoverable error {1} Desc: ('{2}')...", assetName, (int)i_context.Result.Code, i_context.Result.Description );
			}
        }

        public override void OnInstalled(AssetInstalledContext i_context)
        {
        }

		/// <summary>
		/// A name with no entry reads as 0, so an asset's first error starts from a count of 0.
		/// </summary>
		private uint GetRetryCount( string assetName )
		{
			if( mRetryCountMap.ContainsKey( assetName ) )
			{
				return mRetryCountMap[assetName];
			}

			return 0;
		}

		/// <summary>
		/// The first increment inserts 1 and each later one adds 1.
		/// </summary>
		private void IncrementRetryCount( string assetName )
		{
			if( mRetryCountMap.ContainsKey( assetName ) )
			{
				mRetryCountMap[assetName]++;
			}
			else
			{
				mRetryCountMap.Add( assetName, 1 );
			}
		}

		/// <summary>
		/// Sets the count to 0 and adds the key if it is missing, which gives a non-mandatory asset
		/// its full set of retries again.
		/// </summary>
		private void ResetRetryCount( string assetName )
		{
			if( mRetryCountMap.ContainsKey( assetName ) )
			{
				mRetryCountMap[assetName] = 0;
			}
			else
			{
				mRetryCountMap.Add( assetName, 0 );
			}
		}
	}

}

/*
 * Wraps one DLC load from a file path as an awaitable operation. LoadDLC awaits the DLC manager
 * and then passes the path and result to the callback, unless Cancel was called while the load
 * ran.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Game {
	public class AsyncDLCLoader
	{
		private readonly DLCManager mDLCManager;
		private readonly string mFilePath;
		private readonly Action<string, bool> mCallback;
		private CancellationTokenSource mCancellationTokenSource;

		public bool IsCancelled { get; private set; }
		public bool IsFinished { get; private set; }

		public AsyncDLCLoader(DLCManager dlcManager, string filePath, Action<string, bool> callback)
		{
			mDLCManager = dlcManager;
			mFilePath = filePath;
			mCallback = callback;
		}

		public async Task<bool> LoadDLC()
		{
			if (IsFinished) throw new InvalidOperationException("Operation has finished");
			if (IsCancelled) throw new InvalidOperationException("Operation was cancelled");

			mCancellationTokenSource = new CancellationTokenSource();

			// The token is not passed to the load, so Cancel does not stop it and only suppresses
			// the callback below.
			var result = await mDLCManager.LoadDLCFromFilePath(mFilePath);

			if(!mCancellationTokenSource.Token.IsCancellationRequested) {
				mCallback?.Invoke(mFilePath, result);
			}			

			mCancellationTokenSource.Dispose();
			mCancellationTokenSource = null;
			return result;
		}

		public void Cancel()
		{
			// The source exists only while LoadDLC is running, so Cancel does nothing before the
			// load starts or after it returns.
			if (mCancellationTokenSource != null)
			{
				IsCancelled = true;
				mCancellationTokenSource.Cancel();
			}
		}
	}
}

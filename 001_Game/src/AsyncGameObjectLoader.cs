/*
 * Loads a template's DLC and then builds a GameObject from it under a parent, as a cancellable
 * async operation with an optional spinner. LoadGameObject starts the spinner, awaits the DLC
 * load, checks for cancellation, and then creates the object with the token. Its finally block
 * stops the spinner, marks the loader finished, and passes the object or null to the callback
 * unless cancelled. Cancel flags the loader, signals the token and stops the spinner early.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Ixtarex.Engine;

namespace Game {
	public class AsyncGameObjectLoader
	{
		private readonly DLCManager mDLCManager;
		private readonly GameObject mParent;
		private readonly string mTemplate;
		private readonly CreateOptions mCreateOptions;
		private readonly Action<GameObject> mCallback;
		private ISpinner mSpinner;
		private CancellationTokenSource mCancellationTokenSource;

		public bool IsCancelled { get; private set; }
		public bool IsFinished { get; private set; }

		public AsyncGameObjectLoader(DLCManager dlcManager, GameObject parent, string template, CreateOptions createOptions = default(CreateOptions), ISpinner spinner = null, Action<GameObject> callback = null)
		{
			mDLCManager = dlcManager;
			mParent = parent;
			mTemplate = template;
			mCreateOptions = createOptions;
			mSpinner = spinner;
			mCallback = callback;
		}

		public async Task<GameObject> LoadGameObject()
		{
			if (IsFinished) throw new InvalidOperationException("Operation has finished");
			if (IsCancelled) throw new InvalidOperationException("Operation was cancelled");

			mSpinner?.Start();		
			
			GameObject gameObject = null;
			try
			{
				mCancellationTokenSource = new CancellationTokenSource();

				await mDLCManager.LoadDLCFromFilePath(mTemplate);

				// A cancel during the DLC load returns null before any object is created.
				if (mCancellationTokenSource.Token.IsCancellationRequested)
				{
					mCancellationTokenSource.Dispose();
					mCancellationTokenSource = null;
					return null;
				}				

				try
				{
					gameObject = await TemplateUtils.CreateObjectAsync(mParent, mTemplate, mCreateOptions, mCancellationTokenSource.Token);

					mCancellationTokenSource.Token.ThrowIfCancellationRequested();
				}
				catch(OperationCanceledException)
				{
					// If creation finished but a cancel had arrived, the built object is destroyed
					// so the caller gets null.
					gameObject?.Destroy();
					gameObject = null;

					IsCancelled = true;
				}

				mCancellationTokenSource.Dispose();
				mCancellationTokenSource = null;

				return gameObject;
			}			
			finally
			{
				mSpinner?.Stop();
				IsFinished = true;

				if (!IsCancelled) mCallback?.Invoke(gameObject);
			}
		}

		public void Cancel()
		{
			if(mCancellationTokenSource != null)
			{
				IsCancelled = true;
				mCancellationTokenSource.Cancel();
				mSpinner?.Stop();
				mSpinner = null;
			}
		}
	}
}

/*
 * Bridges a native engine object to managed code. The constructor creates the native object with
 * two static callbacks and stores itself in a static field, through which those callbacks reach
 * the component. ShowEmailAlert asks the native side to show an alert and awaits a completion
 * source that OnShowEmailAlert fills with the returned text. HandleOpenUrl forwards a URL and its
 * source app to HandleOpenUrlEvent. The native pointer lives in self and is freed through Dispose.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	public class DeviceEventDispatcherComponent : Component, IDisposable, INativeReference
	{
		public delegate void ShowTextAlertCallback(string text);
		public delegate void HandleOpenUrlCallback(string url, string sourceApp);

		private static DeviceEventDispatcherComponent instance;
		public event Action<string, string> HandleOpenUrlEvent;

		public DeviceEventDispatcherComponent()
		{
			ConstructNative(OnShowEmailAlertDelegate, HandleOpenUrlDelegate);

			// Each new component overwrites this, so callbacks reach only the latest one
			// constructed.
			instance = this;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		private TaskCompletionSource<string> showEmailAlertSource;
		/// <summary>
		/// A second call cancels the first call's pending source, which makes the first call return
		/// an empty string. Every other exception, including ObjectDisposedException after Dispose,
		/// also yields an empty string.
		/// </summary>
		public async Task<string> ShowEmailAlert()
		{
			string result = "";

			try
			{
				showEmailAlertSource?.TrySetCanceled();
				showEmailAlertSource = new TaskCompletionSource<string>();
				ShowEmailAlert_private();
				
				result = await showEmailAlertSource.Task;
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception)
			{
			}

			return result;
		}

		/// <summary>
		/// Native code calls these static methods back; the attribute marks them for Mono's
		/// ahead-of-time platforms.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(ShowTextAlertCallback))]
		internal static void OnShowEmailAlert(string text)
		{
			// TrySetResult does nothing when no alert is pending or the source is already
			// finished.
			instance?.showEmailAlertSource?.TrySetResult(text);
		}

		[MonoTouch.MonoPInvokeCallback(typeof(HandleOpenUrlCallback))]
		internal static void HandleOpenUrl(string url, string sourceApp)
		{
			instance?.HandleOpenUrlEvent?.Invoke(url, sourceApp);
		}


		/// <summary>
		/// Static fields keep these delegates reachable while native code holds them.
		/// </summary>
		private static ShowTextAlertCallback OnShowEmailAlertDelegate = OnShowEmailAlert;
		private static HandleOpenUrlCallback HandleOpenUrlDelegate = HandleOpenUrl;

		[Ixtarex.Templates.TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                // Zero before InitSelf or after CloseHandle.
                if(self == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
                }
                
                return self;
            }
        }
		
        protected event Action Disposing;
        
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            
            this.autoDestroy = autoDestroy;
            
            // Without auto-destroy the finalizer is suppressed and CloseHandle never frees the
            // native object.
            if (autoDestroy == false)
            {
                GC.SuppressFinalize(this);
            }
        }

        private void CloseHandle()
        {
            if(self != IntPtr.Zero && autoDestroy)
            {            
                DeviceEventDispatcherComponent_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        
		public void Dispose()
		{
			(this as IDisposable).Dispose();
		}
        
        /// <summary>
        /// The disposed flag makes repeat calls no-ops; Disposing is raised only from Dispose, not
        /// when disposing is false.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if( !disposed )
            {
                if( disposing )
                {
                    Disposing?.Invoke();
                }
                
                CloseHandle();
                
                disposed = true;
            }
        }
        
        /// <summary>
        /// Only prints a warning; the native object is released through Dispose alone.
        /// </summary>
        ~DeviceEventDispatcherComponent()
        {
            System.Console.WriteLine("WARNING: Object of type DeviceEventDispatcherComponent was not disposed");
        }
        
        protected virtual void ConstructNative(ShowTextAlertCallback showTextAlertCallback, HandleOpenUrlCallback handleOpenUrlCallback)
        {
			InitSelf(DeviceEventDispatcherComponent_Construct(showTextAlertCallback, handleOpenUrlCallback), true);
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
        private IntPtr self;

        private bool autoDestroy = true;
        private bool disposed = false;

        protected void ShowEmailAlert_private()
        {
            DeviceEventDispatcherComponent_ShowEmailAlert_private((this as INativeReference).Self);
        }


		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void DeviceEventDispatcherComponent_Destruct(System.IntPtr self /* DeviceEventDispatcherComponent* */);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr DeviceEventDispatcherComponent_Construct(ShowTextAlertCallback showTextAlertCallback, HandleOpenUrlCallback handleOpenUrlCallback);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void DeviceEventDispatcherComponent_ShowEmailAlert_private(System.IntPtr self /* DeviceEventDispatcherComponent* */);
	}
}

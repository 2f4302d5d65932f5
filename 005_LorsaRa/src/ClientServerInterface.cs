using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace LorsaRa {
	public class ClientServerInterface : IDisposable, INativeReference {

		#region Static Callback & Setup

		public delegate HttpStatusCode GetServiceURLDelegate (string name, out string url);
		public delegate HttpStatusCode EncryptTokenDelegate (string token, string nonce, out string encrypted_token);

		public delegate int GetServiceURLFunction (IntPtr client_server_interface_gc_handle, string name, IntPtr url_memory, ref int size);
		public delegate int EncryptTokenFunction (IntPtr client_server_interface_gc_handle, string token, string nonce, IntPtr buffer, ref int buffer_len);
		public delegate void ReceivedTransmissionsFunction (IntPtr client_server_interface_gc_handle, IntPtr transmission_adapter_cpp_ptrs_array, IntPtr transmission_types_array, int array_size);
		public delegate void StateChangedFunction (IntPtr client_server_interface_gc_handle, State previous_state, State new_state);

		public enum State {
			Error = -1,
			Initial = 0,
			StartUp,
			StartingUp,
			Running,
			ShutDown,
			ShuttingDown,
			Disconnected,
			Reconnecting,
		};

		public enum OperationMode {
			Online = 0,
			Offline,
		}

		[MonoPInvokeCallback (typeof (GetServiceURLFunction))]
		private static int GetServiceURL_StaticCallback (IntPtr clientServerInterfaceGCHandle, String name, IntPtr url_memory, ref int size) {
			var clientServerInterface = (ClientServerInterface) GCHandleReferenceCounter.GetObjectFromHandle (clientServerInterfaceGCHandle);
			if (clientServerInterface != null) {
				return (int) clientServerInterface.CallGetServiceURLDelegate (name, url_memory, ref size);
			}
			return -1;
		}

		[MonoPInvokeCallback (typeof (EncryptTokenFunction))]
		private static int EncryptToken_StaticCallback (IntPtr clientServerInterfaceGCHandle, String token, String nonce, IntPtr buffer, ref int buffer_len) {
			var clientServerInterface = (ClientServerInterface) GCHandleReferenceCounter.GetObjectFromHandle (clientServerInterfaceGCHandle);
			if (clientServerInterface != null) {
				return (int) clientServerInterface.CallEncryptTokenDelegate (token, nonce, buffer, ref buffer_len);
			}
			return -1;
		}

		[MonoPInvokeCallback (typeof (ReceivedTransmissionsFunction))]
		private static void ReceivedTransmissions_StaticCallback (IntPtr clientServerInterfaceGCHandle, IntPtr transmission_adapter_cpp_ptrs_array, IntPtr transmission_types_array, Int32 array_size) {
			var clientServerInterface = (ClientServerInterface) GCHandleReferenceCounter.GetObjectFromHandle (clientServerInterfaceGCHandle);
			if (clientServerInterface != null) {
				clientServerInterface.AddReceviedTransmissionsToInvoke (transmission_adapter_cpp_ptrs_array, transmission_types_array, array_size);
			}
		}

		[MonoPInvokeCallback (typeof (StateChangedFunction))]
		private static void StateChangedNotification_StaticCallback (IntPtr clientServerInterfaceGCHandle, State prev_state, State new_state) {
			var clientServerInterface = (ClientServerInterface) GCHandleReferenceCounter.GetObjectFromHandle (clientServerInterfaceGCHandle);
			if (clientServerInterface != null) {
				clientServerInterface.AddStateChangeToInvoke (prev_state, new_state);
			}
		}

		#endregion

		#region Member variables & Interfaces

		private List<Tuple<State, State>> mStateChanges = new List<Tuple<State, State>> ();
		private ReceivedTransmissionsEventArgs mReceivedTransmissionsEventArgs = new ReceivedTransmissionsEventArgs ();
		private GetServiceURLDelegate mGetServiceURLDelegate = null;
		private string mUrlStringCache = null;
		private EncryptTokenDelegate mEncryptTokenDelegate = null;
		private string mEncryptTokenStringCache = null;

		private IntPtr mSelfHandle = IntPtr.Zero;

		[DoNotSerialize]
		private IntPtr self;
		private bool disposed;
		private GCHandle m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_GetServiceURLFunction;
		private GCHandle m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_EncryptTokenFunction;
		private GCHandle m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_ReceivedTransmissionsFunction;
		private GCHandle m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_StateChangedFunction;

		public event EventHandler<ReceivedTransmissionsEventArgs> ReceivedTransmissionsEvent;
		public event EventHandler<StateChangedEventArgs> StateChangedEvent;

		public ClientServerInterface (GetServiceURLDelegate getServiceURLDelegate, EncryptTokenDelegate encryptTokenDelegate, OperationMode mode)
			: this (GetServiceURL_StaticCallback, EncryptToken_StaticCallback, ReceivedTransmissions_StaticCallback, StateChangedNotification_StaticCallback, mode) {
			mGetServiceURLDelegate = getServiceURLDelegate;
			mEncryptTokenDelegate = encryptTokenDelegate;
			mSelfHandle = GCHandleReferenceCounter.Retain (this, GCHandleType.Weak);
			SetCSharpHandle (mSelfHandle);
		}

		public void Update (TimeSpan dt) {
			Update_Internal ((Int64) dt.TotalMilliseconds);
			if (mReceivedTransmissionsEventArgs.Transmissions.Count > 0) {
				try {
					ReceivedTransmissionsEvent (this, mReceivedTransmissionsEventArgs);
				} finally {
					mReceivedTransmissionsEventArgs.Transmissions.Clear ();
				}
			}
			try {
				foreach (var stateChange in mStateChanges) {
					StateChangedEvent?.Invoke (this, new StateChangedEventArgs () { PreviousState = stateChange.Item1, NewState = stateChange.Item2 });
				}
			} finally {
				mStateChanges.Clear ();
			}
		}

		private HttpStatusCode CallGetServiceURLDelegate (String name, IntPtr url, ref Int32 size) {
			HttpStatusCode status = (HttpStatusCode) (-1);
			if (mGetServiceURLDelegate != null) {
				if (mUrlStringCache != null) {
					if (mUrlStringCache.Length > size) {
						throw new InvalidOperationException ("GetServiceURL is called a second time but the size still isn't large enough");
					}
					byte[] encoded_url = Encoding.UTF8.GetBytes (mUrlStringCache);
					if (mUrlStringCache.Length != encoded_url.Length) {
						throw new InvalidCastException ("ClientServerInterface - Service URL differs in length as a byte array (UTF-8 encoded) and as a string");
					}
					Marshal.Copy (encoded_url, 0, url, encoded_url.Length);
					mUrlStringCache = null;
					status = HttpStatusCode.OK;
				} else {
					string serviceURL;
					status = mGetServiceURLDelegate (name, out serviceURL);
					if (serviceURL == null) return status;
					if (serviceURL.Length > size) {
						size = serviceURL.Length;
						mUrlStringCache = serviceURL;
					} else {
						byte[] encoded_url = Encoding.UTF8.GetBytes (serviceURL);
						if (serviceURL.Length != encoded_url.Length) {
							throw new InvalidCastException ("ClientServerInterface - Service URL differs in length as a byte array (UTF-8 encoded) and as a string");
						}
						Marshal.Copy (encoded_url, 0, url, encoded_url.Length);
					}
				}
			}
			return status;
		}

		private HttpStatusCode CallEncryptTokenDelegate (String token, String nonce, IntPtr buffer, ref Int32 buffer_len) {
			HttpStatusCode status = (HttpStatusCode) (-1);
			if (mEncryptTokenDelegate != null) {
				if (mEncryptTokenStringCache != null) {
					if (mEncryptTokenStringCache.Length > buffer_len) {
						throw new InvalidOperationException ("EncryptToken is called a second time but the size still isn't large enough");
					}
					byte[] encoded_encrypted_token = Encoding.UTF8.GetBytes (mEncryptTokenStringCache);
					if (mEncryptTokenStringCache.Length != encoded_encrypted_token.Length) {
						throw new InvalidCastException ("ClientServerInterface - Encrypted Token differs in length as a byte array (UTF-8 encoded) and as a string");
					}
					Marshal.Copy (encoded_encrypted_token, 0, buffer, encoded_encrypted_token.Length);
					mEncryptTokenStringCache = null;
					status = HttpStatusCode.OK;
				} else {
					string encryptedToken;
					status = mEncryptTokenDelegate (token, nonce, out encryptedToken);
					if (encryptedToken == null) return status;
					if (encryptedToken.Length > buffer_len) {
						buffer_len = encryptedToken.Length;
						mEncryptTokenStringCache = encryptedToken;
					} else {
						byte[] encoded_encrypted_token = Encoding.UTF8.GetBytes (encryptedToken);
						if (encryptedToken.Length != encoded_encrypted_token.Length) {
							throw new InvalidCastException ("ClientServerInterface - Encrypted Token differs in length as a byte array (UTF-8 encoded) and as a string");
						}
						Marshal.Copy (encoded_encrypted_token, 0, buffer, encoded_encrypted_token.Length);
					}
				}
			}
			return status;
		}

		private void AddReceviedTransmissionsToInvoke (IntPtr transmission_adapter_cpp_ptrs_array, IntPtr transmission_types_array, Int32 array_size) {
			if (ReceivedTransmissionsEvent != null) {
				IntPtr[] transmission_cpp_ptrs = new IntPtr[array_size];
				int[] transmission_types = new int[array_size];
				Marshal.Copy (transmission_adapter_cpp_ptrs_array, transmission_cpp_ptrs, 0, array_size);
				Marshal.Copy (transmission_types_array, transmission_types, 0, array_size);
				for (int i = 0; i < array_size; i++) {
					if (transmission_types [i] == 0) {
						Transmission transmission = new DataTransmission (transmission_cpp_ptrs [i]);
						mReceivedTransmissionsEventArgs.Transmissions.Add (transmission);
					} else if (transmission_types [i] == 1) {
						Transmission transmission = new InternalTransmission (transmission_cpp_ptrs [i]);
						mReceivedTransmissionsEventArgs.Transmissions.Add (transmission);
					}
				}
			}
		}

		private void AddStateChangeToInvoke (State prev_state, State new_state) {
			mStateChanges.Add (Tuple.Create (prev_state, new_state));
		}

		#endregion

		#region PInvoke Declarations
#if (__IOS__ || __TVOS__ || __WATCHOS__)
		const String TORNET_DLL = "__Internal";
#elif (__MAC__)
		const String TORNET_DLL = "TorNetClientServerInterfaceDotNetBinding.bundle";
#elif (__ANDROID__)
		const String TORNET_DLL = "TorNetClientServerInterfaceDotNetBinding";
#elif (__LINUX__)
		const String TORNET_DLL = "TorNetClientServerInterfaceDotNetBinding.so";
#elif (_WIN64)
		const String TORNET_DLL = "nativeengine.dll";
#elif (_WIN32)
		const String TORNET_DLL = "nativeengine.dll";
#else
		const String TORNET_DLL = "__Internal";
#endif

		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_Destruct (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_StartUp (IntPtr self, IntPtr config);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_ShutDown (IntPtr self, [MarshalAs (UnmanagedType.U1)] bool send_pending_transmissions);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs (UnmanagedType.U1)]
		private static extern bool ClientServerInterfaceAdapter_PostTransmission (IntPtr self, IntPtr transmission);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern State ClientServerInterfaceAdapter_GetState (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_NotifyGoingToBackground (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_NotifyReturningToForeground (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_BeginBatchingTransmissions (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_EndBatchingTransmissions (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_PurgeBatchingTransmissions (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs (UnmanagedType.U1)]
		private static extern bool ClientServerInterfaceAdapter_IsBatchingTransmissions (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_Purge (IntPtr self);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern IntPtr ClientServerInterfaceAdapter_Construct_GetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode (GetServiceURLFunction getServiceURLFunc, EncryptTokenFunction encryptTokenFunc, ReceivedTransmissionsFunction receivedTransmissionsFunc, StateChangedFunction stateChangedFunc, OperationMode mode);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_SetCSharpHandle (IntPtr self, IntPtr csharp_gc_handle);
		[DllImport (TORNET_DLL, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		private static extern void ClientServerInterfaceAdapter_Update_Internal (IntPtr self, Int64 dt_in_milliseconds);

		#endregion

		#region INativeReference Overrides

		[DoNotSerialize]
		IntPtr INativeReference.Self {
			get {
				return self;
			}
		}

		#endregion

		#region IDisposeable Overrides
		protected event Action Disposing;

		internal ClientServerInterface (IntPtr _self) {
			InitSelf (_self);
		}

		internal void InitSelf (IntPtr _self) {
			self = _self;
		}

		internal IntPtr GetCPlusPlusInstance () {
			return self;
		}

		private void CloseHandle () {
			if (self != IntPtr.Zero) {
				ClientServerInterfaceAdapter_Destruct (self);
				self = IntPtr.Zero;
				if (m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_GetServiceURLFunction.IsAllocated) m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_GetServiceURLFunction.Free ();
				if (m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_EncryptTokenFunction.IsAllocated) m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_EncryptTokenFunction.Free ();
				if (m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_ReceivedTransmissionsFunction.IsAllocated) m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_ReceivedTransmissionsFunction.Free ();
				if (m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_StateChangedFunction.IsAllocated) m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_StateChangedFunction.Free ();
			}
		}

		void IDisposable.Dispose () {
			Dispose2 (true);
			GC.SuppressFinalize (this);
		}

		public void Dispose () {
			((IDisposable) this).Dispose ();
		}

		private void OnDispose (bool disposing) {
			GCHandleReferenceCounter.Release (mSelfHandle);
		}

		virtual protected void Dispose2 (Boolean disposing) {
			if ( !disposed ) {
				OnDispose (disposing);
				if ( disposing ) {
					if (Disposing != null) Disposing ();
				}


				CloseHandle ();
				disposed = true;
			}
		}

		~ClientServerInterface () {
			Dispose2 (false);
		}
		#endregion


		// User defined functions
		public void StartUp (OnlineConfig config) {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_StartUp (((INativeReference) this).Self, config.GetCPlusPlusInstance ());

		}

		public void ShutDown ([MarshalAs (UnmanagedType.U1)] bool send_pending_transmissions) {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_ShutDown (((INativeReference) this).Self, send_pending_transmissions);

		}

		public bool PostTransmission (Transmission transmission) {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			bool result_retval = false;
			result_retval = ClientServerInterfaceAdapter_PostTransmission (((INativeReference) this).Self, transmission.GetCPlusPlusInstance ());
			return result_retval;

		}

		public State GetState () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			State result_retval = State.Initial;
			result_retval = ClientServerInterfaceAdapter_GetState (((INativeReference) this).Self);
			return result_retval;

		}

		public void NotifyGoingToBackground () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_NotifyGoingToBackground (((INativeReference) this).Self);

		}

		public void NotifyReturningToForeground () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_NotifyReturningToForeground (((INativeReference) this).Self);

		}

		public void BeginBatchingTransmissions () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_BeginBatchingTransmissions (((INativeReference) this).Self);

		}

		public void EndBatchingTransmissions () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_EndBatchingTransmissions (((INativeReference) this).Self);

		}

		public void PurgeBatchingTransmissions () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_PurgeBatchingTransmissions (((INativeReference) this).Self);

		}

		public bool IsBatchingTransmissions () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}

			bool result_retval = false;
			result_retval = ClientServerInterfaceAdapter_IsBatchingTransmissions (((INativeReference) this).Self);
			return result_retval;

		}

		public void Purge () {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_Purge (((INativeReference) this).Self);

		}

		internal virtual void ConstructNative (GetServiceURLFunction getServiceURLFunc, EncryptTokenFunction encryptTokenFunc, ReceivedTransmissionsFunction receivedTransmissionsFunc, StateChangedFunction stateChangedFunc, OperationMode mode) {
			GCHandle previousGetServiceURLHandle = m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_GetServiceURLFunction;
			m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_GetServiceURLFunction = GCHandle.Alloc (getServiceURLFunc);
			GCHandle previousEncryptTokenHandle = m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_EncryptTokenFunction;
			m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_EncryptTokenFunction = GCHandle.Alloc (encryptTokenFunc);
			GCHandle previousReceivedTransmissionsHandle = m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_ReceivedTransmissionsFunction;
			m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_ReceivedTransmissionsFunction = GCHandle.Alloc (receivedTransmissionsFunc);
			GCHandle previousStateChangedHandle = m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_StateChangedFunction;
			m_gcHandle_ClientServerInterfaceAdapterGetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode_ClientServerInterface_StateChangedFunction = GCHandle.Alloc (stateChangedFunc);
			InitSelf (ClientServerInterfaceAdapter_Construct_GetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode (getServiceURLFunc, encryptTokenFunc, receivedTransmissionsFunc, stateChangedFunc, mode));
			if (previousGetServiceURLHandle.IsAllocated) previousGetServiceURLHandle.Free ();
			if (previousEncryptTokenHandle.IsAllocated) previousEncryptTokenHandle.Free ();
			if (previousReceivedTransmissionsHandle.IsAllocated) previousReceivedTransmissionsHandle.Free ();
			if (previousStateChangedHandle.IsAllocated) previousStateChangedHandle.Free ();
		}

		protected ClientServerInterface (GetServiceURLFunction getServiceURLFunc, EncryptTokenFunction encryptTokenFunc, ReceivedTransmissionsFunction receivedTransmissionsFunc, StateChangedFunction stateChangedFunc, OperationMode mode) {
			ConstructNative (getServiceURLFunc, encryptTokenFunc, receivedTransmissionsFunc, stateChangedFunc, mode);
		}

		protected void SetCSharpHandle (IntPtr csharp_gc_handle) {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_SetCSharpHandle (((INativeReference) this).Self, csharp_gc_handle);

		}

		protected void Update_Internal (Int64 dt_in_milliseconds) {
			if (((INativeReference) this).Self == IntPtr.Zero) {
				throw new System.NullReferenceException ("Attempted to call Exposed C# function, but C++ memory has been released!");
			}


			ClientServerInterfaceAdapter_Update_Internal (((INativeReference) this).Self, dt_in_milliseconds);

		}

    }
}

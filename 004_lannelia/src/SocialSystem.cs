/*
 * Exposes native social-network features (login, identity, achievements, leaderboards) as
 * Task-returning methods. Each Async method builds a TaskCompletionSource and wraps its SetResult
 * in an Action<SocialLibResponse>. It keeps that action alive behind a GCHandle and passes the
 * handle's IntPtr to a private forwarder that calls the native export. Within these files the
 * action runs only from GlSocialTaskCallback, which wraps the native response, invokes the action
 * and frees the handle. So a task finishes only when native code calls back through the
 * CB_GLSocial registered with RegisterSocialCallback. InitSocialNetworks, FacebookHandleOpenUrl
 * and GLSocialIsLoggedIn are synchronous.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using reactor;

namespace lannelia
{
	/// <summary> Help us by providing definitions for the SNS enum to match the ones in the header of the library </summary>
	public class SocialSystem : OnlineSystem
	{
		/// <summary>
		/// Numbered from 1, so default(SNS), which is 0, matches no named member; the int value is
		/// what native code receives.
		/// </summary>
		public enum SNS : int {
			Facebook   = 1, //! Facebook
			GameCenter = 2, //! GameCenter
			GameAPI    = 3, //! GameAPI
		};

		/// <summary> Callback for async methods of SocialSystem which pass the SocialLibResponse class </summary>
		public delegate void CB_GLSocial(IntPtr resp, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_InitSocialNetworks(IntPtr self);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] static extern bool SocialSystem_FacebookHandleOpenUrl(IntPtr self, string url, string sourceApp);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] static extern bool SocialSystem_GLSocialIsLoggedIn(IntPtr self, SNS sns);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_RegisterSocialCallback(IntPtr self, CB_GLSocial cb);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialLogin(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialLogout(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialGetAccessToken(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialGetUserId(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialGetUserName(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialGetUserAvatar(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialPostAchievement(IntPtr self, SNS sns, string achievementId, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialShowAchievements(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialChangeAchievement(IntPtr self, SNS sns, string achievementId, int score, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialResetAchievements(IntPtr self, SNS sns, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialShowLeaderboardById(IntPtr self, SNS sns, string leaderboardId, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialPostLeaderboardScore(IntPtr self, SNS sns, string leaderboardId, int score, IntPtr del);
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)] static extern void SocialSystem_GLSocialGetLeaderboards(IntPtr self, SNS sns, IntPtr del);


		/**
		 * Method creates and returns background tasks which hold logic. The completion source passes a callback that will fire when a certain method finishes with relevant data
		 */
		public Task<SocialLibResponse> LoginToSNSAsync(SNS type)
		{
			// The GCHandle is a normal, unpinned handle. It keeps the closure and its completion
			// source alive after this method returns, until GlSocialTaskCallback frees it. If
			// native code never calls back, the task never completes.
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						// SetResult may run awaiting continuations inline, on whatever thread
						// delivers the native callback; a second SetResult on the same source
						// would throw InvalidOperationException.
						completion.SetResult(response);
					}));
			this.GLSocialLogin(type, GCHandle.ToIntPtr(handle));
			// Returned before any result exists; callers should await it, because reading Result
			// would block until the callback arrives.
			return completion.Task;
		}
		/// <summary>
		/// Same pattern as LoginToSNSAsync, forwarding to the logout export.
		/// </summary>
		public Task<SocialLibResponse> LogoutOfSNSAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialLogout(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern; whatever the native side reports arrives only as the SocialLibResponse
		/// passed to the action.
		/// </summary>
		public Task<SocialLibResponse> GetSNSAccessTokenAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialGetAccessToken(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for the user-id export.
		/// </summary>
		public Task<SocialLibResponse> GetUserIDAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialGetUserId(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for the user-name export.
		/// </summary>
		public Task<SocialLibResponse> GetUserNameAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialGetUserName(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for the user-avatar export.
		/// </summary>
		public Task<SocialLibResponse> GetUserAvatarAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialGetUserAvatar(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern, passing achievementId through along with the handle pointer.
		/// </summary>
		public Task<SocialLibResponse> PostAchievementAsync(SNS type, string achievementId)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialPostAchievement(type, achievementId, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for showing achievements.
		/// </summary>
		public Task<SocialLibResponse> ShowAchievementsAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialShowAchievements(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern; score is forwarded as a 32-bit int after achievementId.
		/// </summary>
		public Task<SocialLibResponse> ChangeAchievementAsync(SNS type, string achievementId, int score)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialChangeAchievement(type, achievementId, score, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for resetting achievements.
		/// </summary>
		public Task<SocialLibResponse> ResetAchievementsAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialResetAchievements(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern, passing leaderboardId through along with the handle pointer.
		/// </summary>
		public Task<SocialLibResponse> ShowLeaderboardByIdAsync(SNS type, string leaderboardId)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialShowLeaderboardById(type, leaderboardId, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern; leaderboardId and the int score go out before the handle pointer.
		/// </summary>
		public Task<SocialLibResponse> PostLeaderboardScoreAsync(SNS type, string leaderboardId, int score)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialPostLeaderboardScore(type, leaderboardId, score, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}
		/// <summary>
		/// Same pattern for listing leaderboards.
		/// </summary>
		public Task<SocialLibResponse> GetLeaderboardsAsync(SNS type)
		{
			TaskCompletionSource <SocialLibResponse> completion = new TaskCompletionSource<SocialLibResponse>();
			GCHandle handle = GCHandle.Alloc(
				new Action<SocialLibResponse>(response =>
					{
						completion.SetResult(response);
					}));
			this.GLSocialGetLeaderboards(type, GCHandle.ToIntPtr(handle));
			return completion.Task;
		}

		/// <summary> Fires when any of the async tasks finishes and needs to execute the action they came with </summary>
		[MonoPInvokeCallback(typeof(CB_GLSocial))]
		public static void GlSocialTaskCallback(IntPtr response, IntPtr del)
		{
			// Runs once for each finished native request. The raw response becomes a
			// SocialLibResponse, and del is resolved to the Action stored by an Async method,
			// whose invocation completes that task. Freeing the handle afterwards makes each del
			// valid for exactly one callback; a second call with the same pointer would find a
			// freed handle.
			SocialLibResponse r = new SocialLibResponse(response);
            // GCHandle.FromIntPtr(del) get action handle to system
            // Target get action
            // invoke action
			GCHandle handle = GCHandle.FromIntPtr(del);
			(handle.Target as Action<SocialLibResponse>).Invoke(r);
			// Free memory
			handle.Free();
		}


		/// <summary>
		/// Keeps the registered CB_GLSocial reachable so the garbage collector does not reclaim it
		/// while native code holds its function pointer; only the latest registration is kept.
		/// </summary>
		private static SocialSystem.CB_GLSocial s_RegisterSocialCallbackCB_GLSocial_SocialSystem_CB_GLSocial;

		/// <summary>
		/// Passes the native pointer to the base class; every forwarder reads it back as Self.
		/// </summary>
		public SocialSystem (IntPtr _self) : base(_self)
		{
		}

		public void InitSocialNetworks()
		{
			SocialSystem_InitSocialNetworks(this.Self);
		}

		/// <summary>
		/// The import returns a one-byte bool (U1), so a native 0 becomes false and any nonzero
		/// byte becomes true.
		/// </summary>
		public bool FacebookHandleOpenUrl(string url, string sourceApp)
		{
			return SocialSystem_FacebookHandleOpenUrl(this.Self, url, sourceApp);
		}

		/// <summary>
		/// Synchronous check for one network; unlike the Async methods, it uses no handle or
		/// callback.
		/// </summary>
		public bool GLSocialIsLoggedIn(SocialSystem.SNS sns)
		{
			return SocialSystem_GLSocialIsLoggedIn(this.Self, sns);
		}

		/// <summary>
		/// Pass GlSocialTaskCallback here so that the handles sent by the Async methods get
		/// resolved, completed and freed.
		/// </summary>
		public void RegisterSocialCallback(SocialSystem.CB_GLSocial cb)
		{
			SocialSystem.s_RegisterSocialCallbackCB_GLSocial_SocialSystem_CB_GLSocial = cb;
			SocialSystem_RegisterSocialCallback(this.Self, cb);
		}

		/// <summary>
		/// Private forwarders: each one hands Self, its arguments and the GCHandle pointer to the
		/// matching void export, so results arrive only through the registered callback.
		/// </summary>
		private void GLSocialLogin(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialLogin(this.Self, sns, del); }
		private void GLSocialLogout(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialLogout(this.Self, sns, del); }
		private void GLSocialGetAccessToken(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialGetAccessToken(this.Self, sns, del); }
		private void GLSocialGetUserId(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialGetUserId(this.Self, sns, del); }
		private void GLSocialGetUserName(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialGetUserName(this.Self, sns, del); }
		private void GLSocialGetUserAvatar(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialGetUserAvatar(this.Self, sns, del); }
		private void GLSocialPostAchievement(SocialSystem.SNS sns, string achievementId, IntPtr del){ SocialSystem_GLSocialPostAchievement(this.Self, sns, achievementId, del); }
		private void GLSocialShowAchievements(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialShowAchievements(this.Self, sns, del); }
		/// <summary>
		/// achievementId and score come before del, matching the parameter order declared on the
		/// import.
		/// </summary>
		private void GLSocialChangeAchievement(SocialSystem.SNS sns, string achievementId, int score, IntPtr del){ SocialSystem_GLSocialChangeAchievement(this.Self, sns, achievementId, score, del); }
		private void GLSocialResetAchievements(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialResetAchievements(this.Self, sns, del); }
		private void GLSocialShowLeaderboardById(SocialSystem.SNS sns, string leaderboardId, IntPtr del){ SocialSystem_GLSocialShowLeaderboardById(this.Self, sns, leaderboardId, del); }
		private void GLSocialPostLeaderboardScore(SocialSystem.SNS sns, string leaderboardId, int score, IntPtr del){ SocialSystem_GLSocialPostLeaderboardScore(this.Self, sns, leaderboardId, score, del); }
		private void GLSocialGetLeaderboards(SocialSystem.SNS sns, IntPtr del){ SocialSystem_GLSocialGetLeaderboards(this.Self, sns, del); }
	}
}

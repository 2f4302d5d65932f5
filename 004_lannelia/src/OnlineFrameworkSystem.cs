/*
 * Wraps a native online-framework object that lives in nativeengine.dll: each public instance
 * method passes the inherited Self pointer to a matching Cdecl export. Managed code reaches native
 * code through two callback paths. For config, the caller's Func<string> travels as a GCHandle
 * pointer, and the static GetConfigFromServerFunc trampoline resolves it whenever native asks. For
 * the COPPA setting, RegisterSetCoppaInfo installs the static SetCoppaInfoCB once. Each
 * SetCoppaInfoAsync call then sends its own handle, and the trampoline invokes it and frees it. A
 * task from SetCoppaInfoAsync completes only after native calls the registered trampoline.
 */
using reactor;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Resources;
using System.Text;
namespace lannelia
{
public class OnlineFrameworkSystem: OnlineSystem
{
    /// <summary>
    /// These static fields hold the delegates handed to native code, so the garbage collector
    /// cannot collect them while native still holds function pointers made from them.
    /// </summary>
    private static FUNC_GetConfigFromServer s_RegisterGetConfigFromServerFuncFUNC_GetConfigFromServer_System_IntPtr_OnlineFrameworkSystem_FUNC_GetConfigFromServer;
    private static CB_SetCoppaInfo s_RegisterSetCoppaInfoCBCB_SetCoppaInfo_OnlineFrameworkSystem_CB_SetCoppaInfo;
    /// <summary>
    /// del is expected to be a GCHandle pointer to a Func&lt;string&gt;; native stores it and
    /// passes it back to GetConfigFromServerFunc on each request.
    /// </summary>
    public void RegisterGetConfigFromServerFunc(IntPtr del)
    {
        RegisterGetConfigFromServerFunc(new FUNC_GetConfigFromServer(lannelia.OnlineFrameworkSystem.GetConfigFromServerFunc), del);
    }
    public void RegisterSetCoppaInfo()
    {
        RegisterSetCoppaInfoCB(new CB_SetCoppaInfo(lannelia.OnlineFrameworkSystem.SetCoppaInfoCB));
    }
    /// <summary>
    /// Only the error code reaches the task; the response string given to the callback is dropped.
    /// </summary>
    public Task<OnlineFrameworkSystem.PrivacyErrorCodes> SetCoppaInfoAsync(uint age, GENDER gender, string country)
    {
        TaskCompletionSource<PrivacyErrorCodes> completion = new TaskCompletionSource<PrivacyErrorCodes>();
        // A normal (strong) handle keeps the completion lambda alive while native holds only the
        // raw pointer; SetCoppaInfoCB frees it after invoking.
        GCHandle handle = GCHandle.Alloc((Action<PrivacyErrorCodes, String>)((errorCode, response) => {completion.SetResult(errorCode);}));
        SetCoppaInfo(age, gender, country, GCHandle.ToIntPtr(handle));
        return completion.Task;
    }
    /// <summary>
    /// Native code can only call static methods; the attribute marks this one as a reverse P/Invoke
    /// target for Mono ahead-of-time builds.
    /// </summary>
    [MonoPInvokeCallback(typeof(FUNC_GetConfigFromServer))]
    private static string GetConfigFromServerFunc(IntPtr del)
    {
        // The handle is not freed here, so the same function can serve any number of native
        // requests.
        return (GCHandle.FromIntPtr(del).Target as Func<string>)();
    }
    [MonoPInvokeCallback(typeof(CB_SetCoppaInfo))]
    private static void SetCoppaInfoCB(PrivacyErrorCodes errorCode, String response, IntPtr del)
    {
        // The handle is freed right after the invocation, so each pointer from SetCoppaInfoAsync
        // must be delivered exactly once.
        GCHandle handle = GCHandle.FromIntPtr(del);
        (handle.Target as Action<PrivacyErrorCodes, String>)(errorCode, response);
        handle.Free();
    }
    public OnlineFrameworkSystem(IntPtr _self)
        : base(_self)
    {
    }
    /// <summary>
    /// The text is marshalled as an ANSI string into result, and size tells native how many bytes
    /// it may write.
    /// </summary>
    public void GetCustomerCareLink([MarshalAs(UnmanagedType.U1)] bool userIsBanned, [MarshalAs(UnmanagedType.LPStr)] StringBuilder result, uint size)
    {
        OnlineFrameworkSystem_GetCustomerCareLink(((INativeReference)this).Self, userIsBanned, result, size);
    }

    public int ComputeAndGetCustomerLinkSize()
    {
        return OnlineFrameworkSystem_ComputeAndGetCustomerLinkSize(((INativeReference)this).Self);
    }

    public void SetHestiaConfig(string config)
    {
        OnlineFrameworkSystem_SetHestiaConfig(((INativeReference)this).Self, config);
    }

    void SetCoppaInfo(uint age, GENDER gender, string country, IntPtr del)
    {
        OnlineFrameworkSystem_SetCoppaInfo(((INativeReference)this).Self, age, gender, country, del);
    }
    void RegisterGetConfigFromServerFunc(FUNC_GetConfigFromServer func, IntPtr del)
    {
        s_RegisterGetConfigFromServerFuncFUNC_GetConfigFromServer_System_IntPtr_OnlineFrameworkSystem_FUNC_GetConfigFromServer = func;
        OnlineFrameworkSystem_RegisterGetConfigFromServerFunc(((INativeReference)this).Self, func, del);
    }
    void RegisterSetCoppaInfoCB(CB_SetCoppaInfo cb)
    {
        s_RegisterSetCoppaInfoCBCB_SetCoppaInfo_OnlineFrameworkSystem_CB_SetCoppaInfo = cb;
        OnlineFrameworkSystem_RegisterSetCoppaInfoCB(((INativeReference)this).Self, cb);
    }
    public delegate void CB_OF_Status(int status);
    public delegate void CB_SetCoppaInfo(PrivacyErrorCodes errorCode, String response, IntPtr del);
    public delegate String FUNC_GetConfigFromServer(IntPtr del);

    /// <summary>
    /// Values run from 0 to 11 in declaration order and travel as integers through the callback, so
    /// reordering them changes what each native code means.
    /// </summary>
    public enum PrivacyErrorCodes
    {
      OPERATION_SUCCESS,
      FAIL_WRITING_FILE,
      FAIL_READING_FILE,
      OPERATION_ALREADY_IN_PROGRESS,
      NO_REQUEST_PLACED,
      FAILED_REQUEST_LOCAL,
      FAILED_REQUEST_GAIA,
      FAILED_BAD_RESPONSE,
      MEMBER_NOT_FOUND,
      PLATFORM_POINTER_INVALID,
      OPERATION_CANCELED_EXITING,
      INVALID_COUNTRY_CODE
    }

    /// <summary>
    /// The enum is passed to native as its integer value, so these constants have to match the
    /// native side exactly.
    /// </summary>
    public enum GENDER
    {
      UNSPECIFIED = 0,
      DECLINED = 214607, // 0x00034657
      MALE = 212301, // 0x00033F3D
      FEMALE = 212302, // 0x00033F3E
    }

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineFrameworkSystem_GetCustomerCareLink(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool userIsBanned, [MarshalAs(UnmanagedType.LPStr)] StringBuilder result, uint size);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int OnlineFrameworkSystem_ComputeAndGetCustomerLinkSize(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineFrameworkSystem_SetHestiaConfig(IntPtr self, String config);

    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "OnlineFrameworkSystem_SetCoppaInfo")]
    static extern void OnlineFrameworkSystem_SetCoppaInfo(IntPtr self, uint age, GENDER gender, String country, IntPtr del);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "OnlineFrameworkSystem_RegisterGetConfigFromServerFunc")]
    static extern void OnlineFrameworkSystem_RegisterGetConfigFromServerFunc(IntPtr self, FUNC_GetConfigFromServer func, IntPtr del);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "OnlineFrameworkSystem_RegisterSetCoppaInfoCB")]
    static extern void OnlineFrameworkSystem_RegisterSetCoppaInfoCB(IntPtr self, CB_SetCoppaInfo cb);
}
}

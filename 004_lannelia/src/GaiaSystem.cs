/*
 * Exposes a native online-service object to managed code. Each wrapper method passes the native
 * handle inherited from OnlineSystem, plus its arguments, to an export of nativeengine.dll.
 * Returned char pointers become strings through Marshal.PtrToStringAnsi, and text of variable
 * length comes back through a StringBuilder that the native side fills after a size query.
 * Callbacks come back through static invoker methods: each one builds a GaiaRequest from the
 * native response pointer and calls the managed Action stored in a GCHandle, whose pointer travels
 * down and back as del. The *Async methods allocate one handle per call and complete a
 * TaskCompletionSource from it, while the Register*Callback methods keep their delegate in a
 * static field.
 */
using reactor;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

#pragma warning disable 1591
namespace lannelia {
  /// <summary>
  /// Instances are built only from an existing native pointer through the constructor below;
  /// nothing in this class allocates or releases the native object itself.
  /// </summary>
  public class GaiaSystem : OnlineSystem {
    /// <summary>
    /// Handler signature for events that hand out a completed GaiaRequest; GaiaRequestArgs below is
    /// its payload.
    /// </summary>
    public delegate void GaiaRequestHandler(object sender, GaiaRequestArgs args);
    /// <summary>
    /// Event payload holding the GaiaRequest built from a native response; the field is public and
    /// writable, so every handler of one event sees and can replace the same instance.
    /// </summary>
    public class GaiaRequestArgs : EventArgs
    {
      public GaiaRequest Response;
      public GaiaRequestArgs(GaiaRequest resp)
      {
        this.Response = resp;
      }
    }
    public delegate void AuthHandler(object sender, AuthArgs args);
    /// <summary>
    /// Mirrors the two values AuthCallback receives from native code: the wrapped response and the
    /// ban message string, which is null when native code passes a null char pointer.
    /// </summary>
    public class AuthArgs : EventArgs
    {
      public GaiaRequest Response;
      public string BannedMsg;

      public AuthArgs(GaiaRequest resp, string bannedMsg)
      {
        this.Response = resp;
        this.BannedMsg = bannedMsg;
      }
    }
    public delegate void TriggerPointcutHandler(object sender, TriggerPointcutArgs args);
    /// <summary>
    /// Carries the outcome of a pointcut trigger: the action type, a success flag and the raw JSON
    /// text, all stored as given without parsing.
    /// </summary>
    public class TriggerPointcutArgs : EventArgs
    {
      public CRMSystem.ActionType ActionType;
      public bool Result;
      public string JsonData;

      public TriggerPointcutArgs(CRMSystem.ActionType type, bool res, string json)
      {
        this.ActionType = type;
        this.Result = res;
        this.JsonData = json;
      }
    }

    /* Delegates */
    public delegate void Gaia_CB(System.IntPtr response, System.IntPtr del);
    /// <summary>
    /// Native-facing callback shapes. response is an opaque pointer that GaiaRequest wraps, and del
    /// is the GCHandle pointer the managed side supplied, handed back untouched. Auth_CB adds a
    /// string that the marshaller copies from a native ANSI char pointer before the managed method
    /// runs.
    /// </summary>
    public delegate void Auth_CB(System.IntPtr response, string str, System.IntPtr del);

    /* Enums */
    public enum eResponseType {
      /// <summary>
      /// Zero is E_UNKNOWN, so a default-initialised value of this enum reads as unknown rather
      /// than as one of the concrete response kinds.
      /// </summary>
      E_UNKNOWN = 0,
      E_JSON_ARRAY = 1,
      E_C_STRING = 2,
      E_STD_STRING = 3,
      E_LONG = 4,
    };
    public enum LeaderboardType {
      /// <summary>
      /// Numbering starts at 1, so default(LeaderboardType), which is 0, matches no named member;
      /// callers of GetLeaderboardAsync have to pick a value explicitly.
      /// </summary>
      TOP = 1,
      AROUNDME = 2,
      FRIENDS = 3,
      LOCATION = 4,
    };
    public enum CredentialDetail {
      /// <summary>
      /// Selects which field GetCredentialDetail reads for a credential; the integer value, not the
      /// name, crosses into native code in both the size call and the fill call.
      /// </summary>
      USERNAME = 0,
      PASSWORD = 1,
      USER_IDENTIFIER = 2,
      CREDENTIAL_IDENTIFIER = 3,
    };
    public enum ResponseCode {
      /// <summary>
      /// Values are grouped by sign and range, not by declaration order. Zero is success and
      /// negatives are library-side failures. Positive members such as 200, 404 or 503 carry the
      /// standard HTTP status number of their name. Because of the gaps, a raw int from native code
      /// may match no member; the cast still succeeds, and ToString then prints the bare number.
      /// </summary>
      OPERATION_SUCCESSFULL = 0,
      FAILED_TO_INIT_SERVICE = -1,
      ACCOUNT_DOES_NOT_EXIST = -2,
      BAD_SERVICE_NAME = -3,
      /// <summary>
      /// Declared among the small negatives but holds -1000, so by value it sits next to
      /// FAILED_TO_PARSE_DATA at -1001 rather than next to its neighbours here.
      /// </summary>
      UNDEFINED_STATUS_CODE = -1000,
      PANDORA_NOT_INITIALIZED = -4,
      NOT_LOGGED_WITH_GLLIVE = -5,
      FAILED_TO_DECRYPT_DATA = -6,
      FAILED_TO_DECOMPRESS_DATA = -7,
      FAILED_TO_ENCRYPT_DATA = -8,
      FAILED_TO_COMPRESS_DATA = -9,
      CRC_CHECK_FAILED = -10,
      FAILED_TO_ENCODE_DATA = -11,
      FAILED_TO_DECODE_DATA = -12,
      RETRIEVED_INVALID_TABLE_OF_CONTENTS = -13,
      FAILED_TO_CREATE_THREAD = -14,
      THREAD_ALREADY_RUNNING = -15,
      COULD_NOT_ACCESS_FILE = -16,
      FILE_RENAME_FAILED = -17,
      DATA_LOADING_INCOMPLETE = -18,
      NOT_LOGGED_IN = -19,
      COULD_NOT_RETRIEVE_GLUID = -20,
      GAIA_NOT_INITIALIZED = -21,
      BAD_PARAMETERS_IN_FUNCTION_CALL = -22,
      INITIALIZE_ALREADY_RUNNING = -23,
      /// <summary>
      /// -5000 and -5001 form a separate block for server timestamp failures, well apart from the
      /// -1 to -52 run.
      /// </summary>
      COULD_NOT_RETRIEVE_SERVER_TIME_STAMP = -5000,
      INVALID_SERVER_TIME_STAMP = -5001,
      /// <summary>
      /// These three hold -233 to -235 even though they are declared between -23 and -24;
      /// declaration position has no effect on lookups by value.
      /// </summary>
      CREDENTIAL_LIST_IN_WRONG_FORMAT = -233,
      COULD_NOT_RETRIEVE_CREDENTIAL_LIST = -234,
      ACCOUNTS_CONFLICTED = -235,
      FAILED_TO_PARSE_JSON = -24,
      RETRIEVED_XML_INVALID = -25,
      FAILED_TO_PARSE_DATA = -1001,
      SEAMLESS_NOT_FOUND = -26,
      PROFILE_FIELD_NOT_FOUND = -27,
      PROFILE_NOT_INITIALIZED = -28,
      NEW_PROFILE_FIELD_IS_EMPTY = -29,
      PROFILE_IS_EMPTY = -30,
      FAILED_TO_SET_PROFILE_FIELD = -31,
      NOT_INITIALIZED = -47,
      SERIALIZATION_ERROR = -32,
      DESERIALIZATION_ERROR = -33,
      INVALID_JSON_DATA = -34,
      COOLDOWN_NOT_READY = -35,
      FATIGUE_GROUPS_NOT_READY = -36,
      CONDITIONS_NOT_MET = -37,
      ACTION_NOT_AVAILABLE = -38,
      POPUP_NOT_AVAILABLE = -39,
      POINTCUT_DEFINITION_NOT_FOUND = -40,
      INVALID_POINTCUT_PARAMETERS = -41,
      CRM_INIT_ERRORS = -42,
      FAILED_TO_INIT_IAP_LIB = -43,
      FAILED_TO_INIT_CRM_MANAGER = -44,
      FAILED_TO_INIT_OFFLINE_ITEMS_LIB = -45,
      POINTCUT_ACTION_TRIGGERED = -46,
      POINTCUTS_SECTION_MISSING = -48,
      CANNOT_PERFORM_ACTION = -49,
      ACTION_NOT_FOUND = -50,
      CRM_TIME_WAS_HACKED = -51,
      CRM_INVALID_PARAM = -52,
      WRONG_CC_MESSAGE_FORMAT = -122,
      CC_MESSAGE_FORMAT_NOT_SUPPORTED = -123,
      NOT_ALL_CLOUDS_UPDATED = -124,
      SAVING_DISABLED = -125,
      /// <summary>
      /// This block counts downward, so later declarations have larger values:
      /// UNHANDLED_ASYNC_OPERATION at -1996 is above UNKNOWN_CLOUD_OPERATION at -2000.
      /// </summary>
      UNKNOWN_CLOUD_OPERATION = -2000,
      UNKNOWN_RESPONSE_CODE = -1999,
      SERVICE_NOT_IMPLEMENTED = -1998,
      SERVICE_ALREADY_INITIALIZED = -1997,
      UNHANDLED_ASYNC_OPERATION = -1996,
      SESHAT_QUOTA_EXCEDED = -126,
      INVALID_FORMAT_FILE_SAVE = -130,
      INVALID_FORMAT_SERVER_SAVE = -131,
      INVALID_PARAMETER = -132,
      AGE_NOT_SET = -133,
      GENDER_NOT_SET = -134,
      UNKNOWN_CONNECTION_ERROR = -220,
      INVALID_DATA_TYPE = -300,
      CALLBACK_FUNCTION_ERROR = -301,
      SERVER_RESPONSE_CHECK_FAILED = -302,
      SERVICE_NOT_INITIALIZED = -303,
      ACCOUNT_NOT_AUTHORIZED = -305,
      /// <summary>
      /// From here the values are positive: 200 through 504 follow HTTP status numbering, and 606
      /// upward are further positive codes that are not HTTP statuses.
      /// </summary>
      URLREQUEST_ENDED_SUCCESFULLY = 200,
      ENTITY_CREATED = 201,
      REQUEST_ACCEPTED = 202,
      PARTIAL_CONTENT = 206,
      URL_REDIRECT = 302,
      RESOURCE_NOT_MODIFIED = 304,
      BAD_REQUEST = 400,
      REQUEST_UNAUTHORIZED = 401,
      REQUEST_FORBIDDEN = 403,
      RESOURCE_NOT_FOUND = 404,
      REQUEST_TIMEOUT = 408,
      RESOURCE_CONFLICT = 409,
      ETAG_DOESNT_MATCH = 412,
      ETAG_NOT_FOUND = 413,
      EXPECTATION_FAILED = 417,
      TOO_MANY_REQUESTS = 429,
      SERVER_INTERNAL_ERROR = 500,
      NOT_IMPLEMENTED = 501,
      BAD_GATEWAY = 502,
      SERVER_UNAVAILABLE = 503,
      GATEWAY_TIMEOUT = 504,
      SERVICE_REQUEST_CANCELED = 606,
      INCOMPLETE_DATA = 700,
      DATA_NOT_SYNCED = 701,
      DATA_CENTER_GENERIC_ERROR = 800,
      DATA_CENTER_ERROR_DESERIALIZE = 801,
      DATA_CENTER_ERROR_NO_PREFFERED_DC = 802,
      DATA_CENTER_ERROR_EMPTY_DC_LIST = 803,
      DATA_CENTER_ERROR_CANNOT_SAVE = 804,
      DATA_CENTER_ERROR_SETTING_IS_NOT_ALLOWED = 805,
      GDID_ERROR_CANNOT_SAVE = 806,
      GDID_ERROR_CANNOT_LOAD = 807,
      BAD_RESPONSE_TYPE = 808,
      FAILED_TO_SAVE_DATA = 809,
      FAILED_TO_LOAD_DATA = 810,
      FAILED_TO_REFRESH_ACCESS_TOKEN_INTERNAL_ERROR = 811,
      GAIA_INSTANCE_EXPIRED = 812,
      /// <summary>
      /// BEGIN at 1000 and END at 1100 bracket the HTTP-library block. Members 1001 to 1089 fall
      /// strictly inside, so a check of value &gt; 1000 &amp;&amp; value &lt; 1100 picks them out,
      /// and 1090 to 1099 have no name.
      /// </summary>
      GAIA_HTTPLIBINTERNAL_ERROR_BEGIN = 1000,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_UNSUPPORTED_PROTOCOL = 1001,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FAILED_INIT = 1002,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_URL_MALFORMAT = 1003,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_NOT_BUILT_IN = 1004,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_COULDNT_RESOLVE_PROXY = 1005,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_COULDNT_RESOLVE_HOST = 1006,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_COULDNT_CONNECT = 1007,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_WEIRD_SERVER_REPLY = 1008,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_REMOTE_ACCESS_DENIED = 1009,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_ACCEPT_FAILED = 1010,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_WEIRD_PASS_REPLY = 1011,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_ACCEPT_TIMEOUT = 1012,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_WEIRD_PASV_REPLY = 1013,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_WEIRD_227_FORMAT = 1014,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_CANT_GET_HOST = 1015,
      /// <summary>
      /// OBSOLETE entries take values such as 1016, 1020 and 1024, so the run from 1001 to 1089 has
      /// no gaps and every value in it maps to a member.
      /// </summary>
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE16 = 1016,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_COULDNT_SET_TYPE = 1017,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_PARTIAL_FILE = 1018,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_COULDNT_RETR_FILE = 1019,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE20 = 1020,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_QUOTE_ERROR = 1021,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_HTTP_RETURNED_ERROR = 1022,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_WRITE_ERROR = 1023,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE24 = 1024,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_UPLOAD_FAILED = 1025,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_READ_ERROR = 1026,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OUT_OF_MEMORY = 1027,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OPERATION_TIMEDOUT = 1028,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE29 = 1029,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_PORT_FAILED = 1030,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_COULDNT_USE_REST = 1031,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE32 = 1032,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_RANGE_ERROR = 1033,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_HTTP_POST_ERROR = 1034,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CONNECT_ERROR = 1035,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_BAD_DOWNLOAD_RESUME = 1036,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FILE_COULDNT_READ_FILE = 1037,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_LDAP_CANNOT_BIND = 1038,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_LDAP_SEARCH_FAILED = 1039,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE40 = 1040,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FUNCTION_NOT_FOUND = 1041,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_ABORTED_BY_CALLBACK = 1042,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_BAD_FUNCTION_ARGUMENT = 1043,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE44 = 1044,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_INTERFACE_FAILED = 1045,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE46 = 1046,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TOO_MANY_REDIRECTS = 1047,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_UNKNOWN_OPTION = 1048,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TELNET_OPTION_SYNTAX = 1049,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE50 = 1050,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_PEER_FAILED_VERIFICATION = 1051,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_GOT_NOTHING = 1052,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_ENGINE_NOTFOUND = 1053,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_ENGINE_SETFAILED = 1054,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SEND_ERROR = 1055,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_RECV_ERROR = 1056,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_OBSOLETE57 = 1057,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CERTPROBLEM = 1058,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CIPHER = 1059,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CACERT = 1060,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_BAD_CONTENT_ENCODING = 1061,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_LDAP_INVALID_URL = 1062,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FILESIZE_EXCEEDED = 1063,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_USE_SSL_FAILED = 1064,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SEND_FAIL_REWIND = 1065,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_ENGINE_INITFAILED = 1066,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_LOGIN_DENIED = 1067,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TFTP_NOTFOUND = 1068,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TFTP_PERM = 1069,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_REMOTE_DISK_FULL = 1070,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TFTP_ILLEGAL = 1071,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TFTP_UNKNOWNID = 1072,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_REMOTE_FILE_EXISTS = 1073,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_TFTP_NOSUCHUSER = 1074,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_CONV_FAILED = 1075,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_CONV_REQD = 1076,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CACERT_BADFILE = 1077,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_REMOTE_FILE_NOT_FOUND = 1078,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSH = 1079,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_SHUTDOWN_FAILED = 1080,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_AGAIN = 1081,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_CRL_BADFILE = 1082,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_SSL_ISSUER_ERROR = 1083,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_PRET_FAILED = 1084,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_RTSP_CSEQ_ERROR = 1085,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_RTSP_SESSION_ERROR = 1086,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_FTP_BAD_FILE_LIST = 1087,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_CHUNK_FAILED = 1088,
      GAIA_HTTPLIBINTERNAL_ERROR_CURLE_NO_CONNECTION_AVAILABLE = 1089,
      GAIA_HTTPLIBINTERNAL_ERROR_END = 1100,
      /// <summary>
      /// At 1101, UNKNOWN_ERROR lies just past the END marker, outside the HTTP-library range.
      /// </summary>
      UNKNOWN_ERROR = 1101,
    };
    public enum Credentials {
      /// <summary>
      /// Each member takes the next integer from 0; that integer is what GetCredentialDetail and
      /// its size call send to native code.
      /// </summary>
      FACEBOOK = 0,
      GOOGLE = 1,
      MSNLIVE = 2,
      XBOXLIVE = 3,
      STEAM = 4,
      KAKAO = 5,
      TANGO = 6,
      GLLIVE = 7,
      JANUS = 8,
      GREE = 9,
      TWITTER = 10,
      GAME = 11,
      LDAP = 12,
      WEIBO = 13,
      GAMECENTER = 14,
      RENREN = 15,
      VKONTAKTE = 16,
      GHOST = 17,
      LETV = 18,
      DEV = 19,
      ANONYMOUS = 20,
      GOOGLEPLAYGAMES = 21,
      MICROSOFTGRAPH = 22,
      /// <summary>
      /// FACEBOOK through MICROSOFTGRAPH use 0 to 22, which is 23 values, so CREDENTIALS_COUNT
      /// equals the number of real credentials. It can size an array indexed by Credentials or
      /// bound a loop, but it is not itself a credential.
      /// </summary>
      CREDENTIALS_COUNT = 23,
    };
    public enum PandoraUpdateStatus {
      /// <summary>
      /// NONE is 0, so a default value means no update notice; GetVersionUpdateStatus returns one
      /// of these members.
      /// </summary>
      NONE = 0,
      UPDATE_OPTIONAL = 1,
      UPDATE_OPTIONAL_WITH_WIFI = 2,
      UPDATE_REQUIRED = 3,
      UPDATE_REQUIRED_WITH_WIFI = 4,
      MAINTENANCE_NOTICE = 5,
      MAINENANCE_BLOCK = 6,
    };


    /* Extensions */
    public string GetCredentialDetail(Credentials cred, CredentialDetail detail)
    {
      // Two-step read: the native size for this credential and detail sets the StringBuilder
      // capacity, then the fill call writes into that buffer. For example, a size of 40 gives a
      // 40-character buffer. The uint is cast to int, so a size above int.MaxValue would wrap
      // negative and make the constructor throw ArgumentOutOfRangeException.
      var str = new System.Text.StringBuilder((int)GetCredentialDetailSize(cred,  detail));
      GetCredentialDetail(cred,  detail, str);
      return str.ToString();
    }
    public void RegisterOsirisImportFriendsResultCallback(System.IntPtr del)
    {
      // Registers the shared GaiaCallback invoker together with the caller's del. GaiaCallback
      // casts the handle target to Action<GaiaRequest> and never frees the handle. del must
      // therefore come from GCHandle.ToIntPtr on such an Action, and the caller is responsible for
      // freeing it.
      RegisterOsirisImportFriendsResultCallback(GaiaCallback, del);
    }
    public void RegisterGaiaInitCallback(System.IntPtr del)
    {
      RegisterGaiaInitCallback(GaiaCallback, del);
    }
    public void RegisterAuthCallback(System.IntPtr del)
    {
      // Unlike the other registrations this one uses AuthCallback, which casts the target to
      // Action<GaiaRequest, string>. A handle to a one-argument Action makes that cast throw
      // InvalidCastException inside the native callback.
      RegisterAuthCallback(AuthCallback, del);
    }
    public void RegisterGaiaListDatacentersCallback(System.IntPtr del)
    {
      RegisterGaiaListDatacentersCallback(GaiaCallback, del);
    }
    /// <summary>
    /// Property form of GetIsFedOnCloud; each read makes a fresh native call rather than returning
    /// a cached value.
    /// </summary>
    public bool IsFedOnCloud {
      get {
        return GetIsFedOnCloud();
      }
    }
    public (ResponseCode, string) GetPandoraServiceURL(string serviceName)
    {
      // Same size-then-fill pattern as GetCredentialDetail. Tuple elements are evaluated left to
      // right, so the native fill runs before str.ToString() reads the buffer; reversing them
      // would read the still-empty builder. With a size of 64, the tuple carries the native
      // ResponseCode and whatever text was written into the 64-character buffer.
      var str = new System.Text.StringBuilder((int)GetPandoraServiceURLSize(serviceName));
      return (GetPandoraServiceURL(serviceName,  str), str.ToString());
    }
    public (ResponseCode, string) GetEveServiceURL(string serviceName)
    {
      // Same shape as GetPandoraServiceURL, using the Eve size and fill exports. The ResponseCode
      // is returned next to the text rather than checked, so callers have to test it before
      // relying on the string.
      var str = new System.Text.StringBuilder((int)GetEveServiceURLSize(serviceName));
      return (GetEveServiceURL(serviceName,  str), str.ToString());
    }
    public Task<GaiaRequest> SetUserGenderAsync(Int32 gender)
    {
      // Bridges a native callback to a Task. The TaskCompletionSource is captured by an Action,
      // and the GCHandle keeps that Action reachable while native code holds only its IntPtr.
      var completion = new TaskCompletionSource<GaiaRequest>();
      // GCHandle.Alloc with the default Normal type roots the Action without pinning it. This
      // method never frees the handle; it stays allocated until whichever callback receives the
      // pointer calls Free, as GaiaTaskCallback does.
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            // SetResult throws InvalidOperationException if called a second time, so each handle
            // may reach a callback at most once. Continuations can run synchronously on the thread
            // that invoked the native callback.
            completion.SetResult(response);
          })
      );
      // isAsync is passed as true and the immediate ResponseCode is discarded. The task reflects
      // only what the callback delivers, so if no callback arrives with this pointer the task
      // never completes.
      SetUserGender(gender, true, GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> GetServerTimestampAsync()
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // Same Task bridge as SetUserGenderAsync, except that this export takes only the handle
      // pointer and no isAsync flag.
      GetServerTimestamp(GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> GaiaAuthorizeAsync(string scope)
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // scope is marshalled as an ANSI string; the completion flow matches the other *Async
      // methods.
      GaiaAuthorize(scope, true, GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> AddAliasAsync()
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // No input besides the completion handle; the task's GaiaRequest is whatever response
      // pointer arrives at the callback.
      AddAlias(GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> GetLeaderboardAsync(LeaderboardType type, string leaderboardName, bool sort, Int32 offset, Int32 limit, bool aroundMe, Int32 distance)
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // All seven leaderboard arguments pass through unchanged, and each bool crosses as one byte
      // under the private wrapper's U1 attribute. offset, limit and distance are not range-checked
      // here, so negative values reach native code as given.
      GetLeaderboard(type, leaderboardName, sort, offset, limit, aroundMe, distance, true, GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> PostLeaderboardEntryAsync(string leaderboardName, Int32 score, string username, string customAttributesJson)
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // customAttributesJson travels as a plain string and is not parsed or validated before the
      // call.
      PostLeaderboardEntry(leaderboardName, score, username, customAttributesJson, true, GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }
    public Task<GaiaRequest> GetAssetURLAsync(string assetId)
    {
      var completion = new TaskCompletionSource<GaiaRequest>();
      var objPtr = GCHandle.Alloc(
        new Action<GaiaRequest>(
          response => {
            completion.SetResult(response);
          })
      );
      // Like GetServerTimestamp, this export has no isAsync flag; only assetId and the completion
      // handle are passed.
      GetAssetURL(assetId, GCHandle.ToIntPtr(objPtr));
      return completion.Task;
    }

    /* Callback invokers */
    [MonoPInvokeCallback(typeof(Gaia_CB))]
    public static void GaiaCallback(System.IntPtr response, System.IntPtr del)
    {

      // Static, so native code can call it without an instance; the only per-call state is del,
      // which resolves back to the Action stored by the caller. The handle is left allocated, so
      // the same del can be delivered again on later callbacks.
      var request = new GaiaRequest(response);
      var handle = GCHandle.FromIntPtr(del);
      // FromIntPtr on a freed or unrelated pointer is invalid, and the cast throws
      // InvalidCastException unless the target is exactly Action<GaiaRequest>. Either failure
      // surfaces inside the native-to-managed call.
      var completion = (Action<GaiaRequest>)handle.Target;
      completion(request);
    }
    [MonoPInvokeCallback(typeof(Auth_CB))]
    public static void AuthCallback(System.IntPtr response, string bannedMsg, System.IntPtr del)
    {

      // bannedMsg is forwarded exactly as received. The handle is not freed, so one del can serve
      // repeated auth results.
      var request = new GaiaRequest(response);
      var handle = GCHandle.FromIntPtr(del);
      var completion = (Action<GaiaRequest, string>)handle.Target;
      completion(request, bannedMsg);
    }
    [MonoPInvokeCallback(typeof(Gaia_CB))]
    public static void GaiaTaskCallback(System.IntPtr response, System.IntPtr del)
    {

      // Differs from GaiaCallback only in freeing the handle after the Action runs, which releases
      // the TaskCompletionSource captured by an *Async method; after Free, that del must not be
      // delivered again.
      var request = new GaiaRequest(response);
      var handle = GCHandle.FromIntPtr(del);
      var completion = (Action<GaiaRequest>)handle.Target;
      completion(request);
      // Free runs only after completion returns normally; if the Action throws, Free is skipped
      // and the handle stays allocated.
      handle.Free();
    }

    /// <summary>
    /// Only hands the native pointer to OnlineSystem; every wrapper below reads it back through
    /// INativeReference.Self as its first native argument.
    /// </summary>
    public GaiaSystem(IntPtr _self) : base(_self) {}

    /* Wrappers */
    public void RegisterGaiaTaskCallback(Gaia_CB cb) {
      // Storing the delegate in a static field keeps it reachable by the garbage collector while
      // native code holds a function pointer made from it. A later registration replaces the
      // stored delegate, so only the latest one stays rooted here.
      s_RegisterGaiaTaskCallbackGaia_CB_GaiaSystem_Gaia_CB = cb;
      GaiaSystem_RegisterGaiaTaskCallback(((INativeReference)this).Self, cb);
    }
    public void SetGameLanguage(string isoCode) {
      // isoCode is sent as an ANSI string; no format check is made on this side.
      GaiaSystem_SetGameLanguage(((INativeReference)this).Self, isoCode);
    }
    public string GetGameLanguage() {
      // PtrToStringAnsi copies the native text into a new managed string and returns null for a
      // zero pointer; the native buffer itself is not released here.
      return Marshal.PtrToStringAnsi(GaiaSystem_GetGameLanguage(((INativeReference)this).Self));
    }
    public string GetGDID() {
      // Same copy-out as GetGameLanguage; each call produces a new managed string.
      return Marshal.PtrToStringAnsi(GaiaSystem_GetGDID(((INativeReference)this).Self));
    }
    public string GetDataCenter() {
      return Marshal.PtrToStringAnsi(GaiaSystem_GetDataCenter(((INativeReference)this).Self));
    }
    public Int32 SetDataCenter(string dataCenter) {
      // Returns the native int as is, so comparing it with ResponseCode needs an explicit cast,
      // unlike ResetDataCenter below, whose import is typed.
      return GaiaSystem_SetDataCenter(((INativeReference)this).Self, dataCenter);
    }
    public ResponseCode ResetDataCenter() {
      return GaiaSystem_ResetDataCenter(((INativeReference)this).Self);
    }
    public bool GetIsFedOnCloud() {
      return GaiaSystem_GetIsFedOnCloud(((INativeReference)this).Self);
    }
    public void SendLocalNotification(string subject, string body, string type, UInt64 delay) {
      // delay is an unsigned 64-bit value passed unchanged; no unit conversion happens here.
      GaiaSystem_SendLocalNotification(((INativeReference)this).Self, subject, body, type, delay);
    }
    public void RegisterForPushNotifications() {
      GaiaSystem_RegisterForPushNotifications(((INativeReference)this).Self);
    }
    public void RegisterEndpointToHermes(string endpoint) {
      GaiaSystem_RegisterEndpointToHermes(((INativeReference)this).Self, endpoint);
    }
    public PandoraUpdateStatus GetVersionUpdateStatus() {
      // The native int is read straight into PandoraUpdateStatus; a value outside 0 to 6 still
      // converts and simply matches no member.
      return GaiaSystem_GetVersionUpdateStatus(((INativeReference)this).Self);
    }
    public bool RequestLocationPermission() {
      return GaiaSystem_RequestLocationPermission(((INativeReference)this).Self);
    }
    public string GetAccessToken() {
      return Marshal.PtrToStringAnsi(GaiaSystem_GetAccessToken(((INativeReference)this).Self));
    }
    /// <summary>
    /// Private half of the size-then-fill pair used by the public GetCredentialDetail; the returned
    /// count becomes the StringBuilder capacity.
    /// </summary>
    private UInt32 GetCredentialDetailSize(Credentials cred, CredentialDetail detail) {
      return GaiaSystem_GetCredentialDetailSize(((INativeReference)this).Self, cred, detail);
    }
    /// <summary>
    /// The builder is marshalled as an LPStr buffer: native code writes ANSI bytes into space
    /// bounded by its capacity, and the marshaller copies them back on return.
    /// </summary>
    private void GetCredentialDetail(Credentials cred, CredentialDetail detail, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder ret) {
      GaiaSystem_GetCredentialDetail(((INativeReference)this).Self, cred, detail, ret);
    }
    /// <summary>
    /// Each private registration stores its delegate in its own static field before handing it to
    /// native code, so the delegate is rooted before native code holds its function pointer.
    /// </summary>
    private void RegisterGaiaInitCallback(Gaia_CB cb, System.IntPtr del) {
      s_RegisterGaiaInitCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB = cb;
      GaiaSystem_RegisterGaiaInitCallback(((INativeReference)this).Self, cb, del);
    }
    private void RegisterAuthCallback(Auth_CB cb, System.IntPtr del) {
      s_RegisterAuthCallbackAuth_CB_System_IntPtr_GaiaSystem_Auth_CB = cb;
      GaiaSystem_RegisterAuthCallback(((INativeReference)this).Self, cb, del);
    }
    private void RegisterGaiaListDatacentersCallback(Gaia_CB cb, System.IntPtr del) {
      s_RegisterGaiaListDatacentersCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB = cb;
      GaiaSystem_RegisterGaiaListDatacentersCallback(((INativeReference)this).Self, cb, del);
    }
    private void RegisterOsirisImportFriendsResultCallback(Gaia_CB cb, System.IntPtr del) {
      s_RegisterOsirisImportFriendsResultCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB = cb;
      GaiaSystem_RegisterOsirisImportFriendsResultCallback(((INativeReference)this).Self, cb, del);
    }
    /// <summary>
    /// isAsync uses U1 so it crosses as a single byte instead of the four-byte BOOL that P/Invoke
    /// uses for bool by default.
    /// </summary>
    private ResponseCode SetUserGender(Int32 gender, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del) {
      return GaiaSystem_SetUserGender(((INativeReference)this).Self, gender, isAsync, del);
    }
    private ResponseCode GetServerTimestamp(System.IntPtr del) {
      return GaiaSystem_GetServerTimestamp(((INativeReference)this).Self, del);
    }
    private ResponseCode AddAlias(System.IntPtr del) {
      return GaiaSystem_AddAlias(((INativeReference)this).Self, del);
    }
    public void RefreshJanusToken() {
      GaiaSystem_RefreshJanusToken(((INativeReference)this).Self);
    }
    public string GetCredential() {
      return Marshal.PtrToStringAnsi(GaiaSystem_GetCredential(((INativeReference)this).Self));
    }
    public string GetAnonymous() {
      return Marshal.PtrToStringAnsi(GaiaSystem_GetAnonymous(((INativeReference)this).Self));
    }
    private ResponseCode GaiaAuthorize(string scope, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del) {
      return GaiaSystem_GaiaAuthorize(((INativeReference)this).Self, scope, isAsync, del);
    }
    /// <summary>
    /// Returns a raw int rather than ResponseCode and takes no leaderboard name; GetRankBuckets
    /// below has the same shape.
    /// </summary>
    public Int32 DeleteLeaderboardEntry() {
      return GaiaSystem_DeleteLeaderboardEntry(((INativeReference)this).Self);
    }
    public Int32 GetRankBuckets() {
      return GaiaSystem_GetRankBuckets(((INativeReference)this).Self);
    }
    private ResponseCode GetLeaderboard(LeaderboardType type, string leaderboardName, [MarshalAs(UnmanagedType.U1)] bool sort, Int32 offset, Int32 limit, [MarshalAs(UnmanagedType.U1)] bool aroundMe, Int32 distance, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del) {
      return GaiaSystem_GetLeaderboard(((INativeReference)this).Self, type, leaderboardName, sort, offset, limit, aroundMe, distance, isAsync, del);
    }
    private ResponseCode PostLeaderboardEntry(string leaderboardName, Int32 score, string username, string customAttributesJson, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del) {
      return GaiaSystem_PostLeaderboardEntry(((INativeReference)this).Self, leaderboardName, score, username, customAttributesJson, isAsync, del);
    }
    /// <summary>
    /// Returns the native ResponseCode directly and passes no del pointer, unlike the *Async
    /// wrappers.
    /// </summary>
    public ResponseCode OsirisImportFriends(string secret) {
      return GaiaSystem_OsirisImportFriends(((INativeReference)this).Self, secret);
    }
    private ResponseCode GetAssetURL(string assetId, System.IntPtr del) {
      return GaiaSystem_GetAssetURL(((INativeReference)this).Self, assetId, del);
    }
    private UInt32 GetEveServiceURLSize(string serviceName) {
      return GaiaSystem_GetEveServiceURLSize(((INativeReference)this).Self, serviceName);
    }
    /// <summary>
    /// serviceUrl must already have the capacity reported by GetEveServiceURLSize; the public
    /// GetEveServiceURL does that sizing before calling here.
    /// </summary>
    private ResponseCode GetEveServiceURL(string serviceName, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder serviceUrl) {
      return GaiaSystem_GetEveServiceURL(((INativeReference)this).Self, serviceName, serviceUrl);
    }
    private UInt32 GetPandoraServiceURLSize(string serviceName) {
      return GaiaSystem_GetPandoraServiceURLSize(((INativeReference)this).Self, serviceName);
    }
    private ResponseCode GetPandoraServiceURL(string serviceName, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder serviceUrl) {
      return GaiaSystem_GetPandoraServiceURL(((INativeReference)this).Self, serviceName, serviceUrl);
    }

    /* Callback setters */

    static Gaia_CB s_RegisterGaiaTaskCallbackGaia_CB_GaiaSystem_Gaia_CB;
    /// <summary>
    /// One field per registration kind, all static and therefore shared by every GaiaSystem
    /// instance. Registering through a second instance replaces the delegate stored by the first.
    /// </summary>
    static Gaia_CB s_RegisterGaiaInitCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB;
    static Auth_CB s_RegisterAuthCallbackAuth_CB_System_IntPtr_GaiaSystem_Auth_CB;
    static Gaia_CB s_RegisterGaiaListDatacentersCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB;
    static Gaia_CB s_RegisterOsirisImportFriendsResultCallbackGaia_CB_System_IntPtr_GaiaSystem_Gaia_CB;


    /* Imports */
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterGaiaTaskCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterGaiaTaskCallback(System.IntPtr self, Gaia_CB cb);
    /// <summary>
    /// Every import binds by explicit EntryPoint to nativeengine.dll with the Cdecl convention.
    /// Strings without a CharSet setting marshal as ANSI, which matches PtrToStringAnsi on the
    /// return side.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_SetGameLanguage", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_SetGameLanguage(System.IntPtr self, string isoCode);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetGameLanguage", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetGameLanguage(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetGDID", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetGDID(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetDataCenter", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetDataCenter(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_SetDataCenter", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GaiaSystem_SetDataCenter(System.IntPtr self, string dataCenter);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_ResetDataCenter", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_ResetDataCenter(System.IntPtr self);
    /// <summary>
    /// U1 on the return value reads a single byte; without it the marshaller would read a four-byte
    /// BOOL.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetIsFedOnCloud", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool GaiaSystem_GetIsFedOnCloud(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_SendLocalNotification", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_SendLocalNotification(System.IntPtr self, string subject, string body, string type, UInt64 delay);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterForPushNotifications", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterForPushNotifications(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterEndpointToHermes", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterEndpointToHermes(System.IntPtr self, string endpoint);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetVersionUpdateStatus", CallingConvention = CallingConvention.Cdecl)]
    private static extern PandoraUpdateStatus GaiaSystem_GetVersionUpdateStatus(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RequestLocationPermission", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool GaiaSystem_RequestLocationPermission(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetAccessToken", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetAccessToken(System.IntPtr self);
    /// <summary>
    /// Size export paired with GaiaSystem_GetCredentialDetail; both receive the two enum arguments
    /// as their underlying ints.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetCredentialDetailSize", CallingConvention = CallingConvention.Cdecl)]
    private static extern UInt32 GaiaSystem_GetCredentialDetailSize(System.IntPtr self, Credentials cred, CredentialDetail detail);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetCredentialDetail", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_GetCredentialDetail(System.IntPtr self, Credentials cred, CredentialDetail detail, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder ret);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterGaiaInitCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterGaiaInitCallback(System.IntPtr self, Gaia_CB cb, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterAuthCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterAuthCallback(System.IntPtr self, Auth_CB cb, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterGaiaListDatacentersCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterGaiaListDatacentersCallback(System.IntPtr self, Gaia_CB cb, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RegisterOsirisImportFriendsResultCallback", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RegisterOsirisImportFriendsResultCallback(System.IntPtr self, Gaia_CB cb, System.IntPtr del);
    /// <summary>
    /// del is the GCHandle pointer from the managed side, passed as a plain IntPtr that native code
    /// later hands to the registered callback.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_SetUserGender", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_SetUserGender(System.IntPtr self, Int32 gender, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetServerTimestamp", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GetServerTimestamp(System.IntPtr self, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_AddAlias", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_AddAlias(System.IntPtr self, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_RefreshJanusToken", CallingConvention = CallingConvention.Cdecl)]
    private static extern void GaiaSystem_RefreshJanusToken(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetCredential", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetCredential(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetAnonymous", CallingConvention = CallingConvention.Cdecl)]
    private static extern System.IntPtr GaiaSystem_GetAnonymous(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GaiaAuthorize", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GaiaAuthorize(System.IntPtr self, string scope, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_DeleteLeaderboardEntry", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GaiaSystem_DeleteLeaderboardEntry(System.IntPtr self);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetRankBuckets", CallingConvention = CallingConvention.Cdecl)]
    private static extern int GaiaSystem_GetRankBuckets(System.IntPtr self);
    /// <summary>
    /// Ten arguments in order: handle, type, name, sort, offset, limit, aroundMe, distance,
    /// isAsync, del. P/Invoke matches arguments by position, so the managed wrapper must keep this
    /// order.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetLeaderboard", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GetLeaderboard(System.IntPtr self, LeaderboardType type, string leaderboardName, [MarshalAs(UnmanagedType.U1)] bool sort, Int32 offset, Int32 limit, [MarshalAs(UnmanagedType.U1)] bool aroundMe, Int32 distance, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_PostLeaderboardEntry", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_PostLeaderboardEntry(System.IntPtr self, string leaderboardName, Int32 score, string username, string customAttributesJson, [MarshalAs(UnmanagedType.U1)] bool isAsync, System.IntPtr del);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_OsirisImportFriends", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_OsirisImportFriends(System.IntPtr self, string secret);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetAssetURL", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GetAssetURL(System.IntPtr self, string assetId, System.IntPtr del);
    /// <summary>
    /// Eve and Pandora each have a size export and a fill export; the size exports return an
    /// unsigned count, while the fill exports return ResponseCode.
    /// </summary>
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetEveServiceURLSize", CallingConvention = CallingConvention.Cdecl)]
    private static extern UInt32 GaiaSystem_GetEveServiceURLSize(System.IntPtr self, string serviceName);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetEveServiceURL", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GetEveServiceURL(System.IntPtr self, string serviceName, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder serviceUrl);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetPandoraServiceURLSize", CallingConvention = CallingConvention.Cdecl)]
    private static extern UInt32 GaiaSystem_GetPandoraServiceURLSize(System.IntPtr self, string serviceName);
    [DllImport("nativeengine.dll", EntryPoint = "GaiaSystem_GetPandoraServiceURL", CallingConvention = CallingConvention.Cdecl)]
    private static extern ResponseCode GaiaSystem_GetPandoraServiceURL(System.IntPtr self, string serviceName, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder serviceUrl);
  }
} // namespace lannelia
#pragma warning restore 1591

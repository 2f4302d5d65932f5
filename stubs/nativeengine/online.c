/* Stand-in for the native online-services bridge that 004_lannelia binds (SystemManager_*,
   OnlineSystemManager_*, OnlineSystem_*, CreationSettings_*, GameConfig_*, GaiaSystem_*,
   GaiaRequestAdapter_*, TrackingSystem_*). The manager keeps the creation-settings JSON it is built
   from; GameConfig reads each value from the key of the same name as its property (e.g.
   "ClientID": "...", "UseFedOnCloud": true), and a setter's value is what its getter returns. Each
   system the manager hands out is kept under its class name; the other systems are in
   online_services.c, the shared records in online.h.
   The bridge: InitializeBridge creates it with sign-in (Gaia) pending; the next Update (unless
   paused) signs in anonymously, reports through the registered Gaia init and auth callbacks, and
   the status becomes INITIALIZED; purchases asked for are answered there too (online_services.c).
   Gaia requests answer at once through the registered Gaia task callback. Service URLs (Pandora,
   Eve) are $GAME_SERVICES_URL (default http://localhost:7780) followed by "/" and the service name.
   Gaia holds only the anonymous account it signs in with. Tracking keeps each event, push
   registration its flag and each local notification its record; each is passed to the custom
   logger that the game enables ("[Tracking] <event>", "[Push] registered",
   "[LocalNotification] <type> <delay>"). The bridge's start and sign-in print an "[online] ..."
   line to stdout. */
#include "online.h"
#include <time.h>

static const char *gc_keys[GC_STRS] = { "GGI", "PID", "ClientID", "BundleID", "DownloadSource", "Version", "IAPVersion", "IGPCode",
	"FedAPIVersion", "EveLink", "JanusScopes", "DLCProfile", "Platform", "UnityAppID", "VungleAppID", "MobAppID", "IronSourceAppID", "IAPSignature1" };
typedef struct { on_manager *m; } on_ref;   /* what a wrapper holds; destroying it leaves the manager's data */

typedef void (*on_log_cb)(const char *msg);
typedef void *(*on_read_asset_cb)(const char *file, int32_t *size);
static on_log_cb on_logger;            /* one logger for the process, as the game enables it once */
static uint8_t on_file_logger;
static on_read_asset_cb on_read_asset;

/* hex digits from the system's random source */
static char *on_random_hex(int n)
{
	unsigned char b[32];
	char *r = malloc(2 * n + 1);
	FILE *f = fopen("/dev/urandom", "rb");
	if (!f || fread(b, 1, n, f) != (size_t)n)
		for (int i = 0; i < n; i++) b[i] = (unsigned char)rand();
	if (f) fclose(f);
	for (int i = 0; i < n; i++) sprintf(r + 2 * i, "%02x", b[i]);
	return r;
}

NE_EXPORT on_manager *SystemManager_Construct_(void) { on_manager *m = calloc(1, sizeof(on_manager)); m->status = ON_NOT_CREATED; m->gpu_override = -1; return m; }
NE_EXPORT on_manager *OnlineSystemManager_Construct_std_vector_uint8_t_(const uint8_t *items, int size)
{
	on_manager *m = SystemManager_Construct_();
	m->json = malloc(size + 1);
	memcpy(m->json, items, size); m->json[size] = 0;
	for (int i = 0; i < GC_STRS; i++) m->cfg.s[i] = ne_json_value(m->json, gc_keys[i]);
	m->cfg.auto_dc = json_bool(m->json, "AutoSelectDatacenter");
	m->cfg.fed = json_bool(m->json, "UseFedOnCloud");
	m->cfg.crm_period = (int32_t)json_int(m->json, "CrmRefreshPeriod");
	m->cfg.sig2 = json_int(m->json, "IAPSignature2");
	m->cfg.sig3 = json_int(m->json, "IAPSignature3");
	m->gdid = on_random_hex(16);
	m->dc = ne_strdup("");
	return m;
}
NE_EXPORT void SystemManager_Destruct(on_manager *m)
{
	char **strs[] = { &m->json, &m->app_path, &m->cache_path, &m->lang, &m->dc, &m->gdid, &m->user, &m->password, &m->token, &m->alias,
		&m->hermes_endpoint, &m->iap_fake_path, &m->hestia, &m->coppa_country, &m->popup_layout, &m->popup_anim_layout, &m->seshat_key,
		&m->ads_language, &m->last_event };
	for (int i = 0; i < GC_STRS; i++) free(m->cfg.s[i]);
	for (int i = 0; i < m->nsys; i++) { free(m->sys[i]->name); free(m->sys[i]); }
	for (size_t i = 0; i < sizeof strs / sizeof *strs; i++) free(*strs[i]);
	for (int i = 0; i < m->npurchases; i++) free(m->purchases[i].items);
	for (int i = 0; i < m->nnotes; i++) { free(m->notes[i].subject); free(m->notes[i].body); free(m->notes[i].type); }
	free(m->notes); free(m->purchases); free(m->observers); free(m->sys); free(m);
}
NE_EXPORT on_sysref *SystemManager__Internal_GetSystemOfType(on_manager *m, const char *class_name)
{
	on_sysref *r = malloc(sizeof *r);
	int i;
	for (i = 0; i < m->nsys && strcmp(m->sys[i]->name, class_name); i++) ;
	if (i == m->nsys) {
		m->sys = realloc(m->sys, sizeof(on_system *) * (m->nsys + 1));
		m->sys[m->nsys] = calloc(1, sizeof(on_system));
		m->sys[m->nsys]->m = m;
		m->sys[m->nsys++]->name = ne_strdup(class_name);
	}
	r->s = m->sys[i];
	return r;
}
NE_EXPORT void OnlineSystem_Destruct(on_sysref *r) { free(r); }
NE_EXPORT const char *OnlineSystem_GetName(on_sysref *r) { return r->s->name; }
NE_EXPORT void OnlineSystemManager_SetApplicationDataPath(on_manager *m, const char *p) { ne_set_str(&m->app_path, p); }
NE_EXPORT const char *OnlineSystemManager_GetApplicationDataPath(on_manager *m) { return m->app_path; }
NE_EXPORT const char *OnlineSystemManager_GetStandardPathForDataAssets(on_manager *m) { return m->app_path; }
NE_EXPORT void OnlineSystemManager_SetApplicationCachePath(on_manager *m, const char *p) { ne_set_str(&m->cache_path, p); }

NE_EXPORT on_ref *OnlineSystemManager_GetCreationSettings(on_manager *m) { on_ref *r; if (!m->json) return NULL; r = malloc(sizeof *r); r->m = m; return r; }
NE_EXPORT void CreationSettings_Destruct(on_ref *r) { free(r); }
NE_EXPORT on_ref *CreationSettings_GetGameConfig(on_ref *c) { on_ref *r = malloc(sizeof *r); r->m = c->m; return r; }
NE_EXPORT void GameConfig_Destruct(on_ref *r) { free(r); }
#define GSTR(Name, I) \
	NE_EXPORT const char *GameConfig_Get##Name(on_ref *r) { return r->m->cfg.s[I]; } \
	NE_EXPORT void GameConfig_Set##Name(on_ref *r, const char *v) { free(r->m->cfg.s[I]); r->m->cfg.s[I] = ne_strdup(v); }
GSTR(GGI, 0) GSTR(PID, 1) GSTR(ClientID, 2) GSTR(BundleID, 3) GSTR(DownloadSource, 4) GSTR(Version, 5) GSTR(IAPVersion, 6)
GSTR(IGPCode, 7) GSTR(FedAPIVersion, 8) GSTR(EveLink, 9) GSTR(JanusScopes, 10) GSTR(DLCProfile, 11) GSTR(Platform, 12)
GSTR(UnityAppID, 13) GSTR(VungleAppID, 14) GSTR(MobAppID, 15) GSTR(IronSourceAppID, 16) GSTR(IAPSignature1, 17)
#define GVAL(Name, F, T) \
	NE_EXPORT T GameConfig_Get##Name(on_ref *r) { return r->m->cfg.F; } \
	NE_EXPORT void GameConfig_Set##Name(on_ref *r, T v) { r->m->cfg.F = v; }
GVAL(AutoSelectDatacenter, auto_dc, uint8_t) GVAL(UseFedOnCloud, fed, uint8_t) GVAL(CrmRefreshPeriod, crm_period, int32_t)
GVAL(IAPSignature2, sig2, int64_t) GVAL(IAPSignature3, sig3, int64_t)

/* OnlineLibsUtilsSystem: the machine is connected (ETHERNET); the country is the one of the
   machine's locale (LC_ALL, LC_MESSAGES or LANG, e.g. "en_US.UTF-8" gives "US"), for every source. */
static char ou_country[4];
NE_EXPORT int32_t OnlineLibsUtilsSystem_GetConnectivityType(on_sysref *r) { return 7; /* ETHERNET_CONNECTIVITY */ }
NE_EXPORT uint8_t OnlineLibsUtilsSystem_EnableLogging(on_sysref *r) { return 1; }
NE_EXPORT const char *OnlineLibsUtilsSystem_GetCountryCode(on_sysref *r)
{
	const char *names[] = { "LC_ALL", "LC_MESSAGES", "LANG" }, *v = NULL, *u;
	for (int i = 0; i < 3 && !(v && *v); i++) v = getenv(names[i]);
	ou_country[0] = 0;
	if (v && (u = strchr(v, '_')) && isalpha((unsigned char)u[1]) && isalpha((unsigned char)u[2]))
		{ ou_country[0] = (char)toupper((unsigned char)u[1]); ou_country[1] = (char)toupper((unsigned char)u[2]); ou_country[2] = 0; }
	return ou_country;
}
NE_EXPORT const char *OnlineLibsUtilsSystem_GetCountryCodeBySource(on_sysref *r, int32_t source) { return OnlineLibsUtilsSystem_GetCountryCode(r); }

/* ---- GaiaRequest: the result record handed to a Gaia callback; the wrapper destructs it ---- */
enum { E_UNKNOWN, E_JSON_ARRAY, E_C_STRING, E_STD_STRING, E_LONG };
#define GAIA_OK 0
#define GAIA_NOT_LOGGED_IN (-19)
#define GAIA_RESOURCE_NOT_FOUND 404
typedef struct { int32_t code, type, op; char *resp, *etag, *err; int64_t id, ts, value; uint8_t async; } gaia_request;
static int64_t gaia_next_id;
static gaia_request *gaia_request_new(int32_t code, int32_t type, const char *resp, int op, uint8_t async)
{
	gaia_request *q = calloc(1, sizeof *q);
	q->code = code; q->type = type; q->op = op; q->async = async;
	q->resp = ne_strdup(resp ? resp : "");
	q->id = ++gaia_next_id;
	q->ts = (int64_t)time(NULL);
	return q;
}
NE_EXPORT void GaiaRequestAdapter_Destruct(gaia_request *q) { free(q->resp); free(q->etag); free(q->err); free(q); }
NE_EXPORT const char *GaiaRequestAdapter_GetErrorResponse(gaia_request *q) { return q->err; }
NE_EXPORT const char *GaiaRequestAdapter_GetEtag(gaia_request *q) { return q->etag; }
NE_EXPORT uint8_t GaiaRequestAdapter_GetIsAsyncOperation(gaia_request *q) { return q->async; }
NE_EXPORT uint8_t GaiaRequestAdapter_GetIsCanceled(gaia_request *q) { return 0; }
NE_EXPORT uint8_t GaiaRequestAdapter_GetIsCallbackRunOnGaiaThread(gaia_request *q) { return 0; }
NE_EXPORT int32_t GaiaRequestAdapter_GetResponseType(gaia_request *q) { return q->type; }
NE_EXPORT int32_t GaiaRequestAdapter_GetResponseCode(gaia_request *q) { return q->code; }
NE_EXPORT int32_t GaiaRequestAdapter_GetRefreshTokenStatusCode(gaia_request *q) { return GAIA_OK; }
NE_EXPORT int32_t GaiaRequestAdapter_GetOperationCode(gaia_request *q) { return q->op; }
NE_EXPORT int64_t GaiaRequestAdapter_GetServerTimestamp(gaia_request *q) { return q->ts; }
NE_EXPORT int64_t GaiaRequestAdapter_GetID(gaia_request *q) { return q->id; }
/* a long response is written to the address given */
NE_EXPORT int32_t GaiaRequestAdapter_GetResponse(gaia_request *q, uint64_t response)
{
	if (q->type == E_LONG && response) *(int64_t *)(uintptr_t)response = q->value;
	return q->code;
}
NE_EXPORT uint32_t GaiaRequestAdapter_GetResponseLength(gaia_request *q) { return (uint32_t)strlen(q->resp) + 1; }
NE_EXPORT int32_t GaiaRequestAdapter_GetResponse0(gaia_request *q, char *buf) { if (buf) strcpy(buf, q->resp); return q->code; }

/* ---- OnlineSystemManager: the bridge ---- */
typedef void (*gaia_cb_t)(gaia_request *resp, void *del);
typedef void (*auth_cb_t)(gaia_request *resp, const char *msg, void *del);
static void gaia_sign_in(on_manager *m)
{
	if (m->signed_in) return;
	ne_set_str(&m->user, NULL); m->user = on_random_hex(8);
	ne_set_str(&m->password, NULL); m->password = on_random_hex(8);
	ne_set_str(&m->token, NULL); m->token = on_random_hex(16);
	m->signed_in = 1;
}
/* the systems are ready once the manager is built; the bridge starts with InitializeBridge */
NE_EXPORT void OnlineSystemManager_Init(on_manager *m) { }
NE_EXPORT void OnlineSystemManager_InitializeBridge(on_manager *m)
{
	if (!(m->status & ON_NOT_CREATED)) return;
	m->status = ON_GAIA_NOT_INITIALIZED;
	m->gaia_pending = 1;
	printf("[online] bridge initialized\n");
	fflush(stdout);
}
NE_EXPORT void OnlineSystemManager_Initialize(on_manager *m) { OnlineSystemManager_InitializeBridge(m); }
typedef void (*iap_cb_t)(const char *items, int32_t result, void *del);
NE_EXPORT void OnlineSystemManager_Update(on_manager *m, uint32_t dt)
{
	if (m->paused || (m->status & ON_NOT_CREATED)) return;
	if (m->gaia_pending) {
		m->gaia_pending = 0;
		m->status &= ~ON_GAIA_NOT_INITIALIZED;
		if (m->gaia_init.cb) ((gaia_cb_t)m->gaia_init.cb)(gaia_request_new(GAIA_OK, E_UNKNOWN, "", 0, 1), m->gaia_init.del);
		gaia_sign_in(m);
		printf("[online] sign-in initialized (anonymous)\n");
		fflush(stdout);
		if (m->gaia_auth.cb) ((auth_cb_t)m->gaia_auth.cb)(gaia_request_new(GAIA_OK, E_UNKNOWN, "", 0, 1), "", m->gaia_auth.del);
	}
	/* purchases asked for since the last update are answered unpaid; none is delivered */
	for (int i = 0; i < m->npurchases; i++) {
		if (m->iap_done.cb) ((iap_cb_t)m->iap_done.cb)(m->purchases[i].items, ON_IAP_UNPAID, m->iap_done.del);
		free(m->purchases[i].items);
	}
	m->npurchases = 0;
}
NE_EXPORT void OnlineSystemManager_Pause(on_manager *m) { m->paused = 1; }
NE_EXPORT void OnlineSystemManager_Resume(on_manager *m) { m->paused = 0; }
NE_EXPORT void OnlineSystemManager_Close(on_manager *m) { m->status = ON_NOT_CREATED; m->gaia_pending = 0; }
NE_EXPORT int32_t OnlineSystemManager_GetStatus(on_manager *m) { return m->status; }
NE_EXPORT void OnlineSystemManager_EnableCustomLogger(on_manager *m, on_log_cb cb) { on_logger = cb; }
NE_EXPORT void OnlineSystemManager_DisableCustomLogger(on_manager *m) { on_logger = NULL; }
NE_EXPORT void OnlineSystemManager_EnableFileLogger(on_manager *m) { on_file_logger = 1; }
NE_EXPORT void OnlineSystemManager_RegisterReadStreamingAssetCallback(on_read_asset_cb cb) { on_read_asset = cb; }
NE_EXPORT void *OnlineSystemManager__ReadStreamingAssetInternal(const char *file, int32_t *size) { return on_read_asset ? on_read_asset(file, size) : NULL; }
NE_EXPORT void OnlineSystemManager_ShowCannotGoBack(on_manager *m) { }
NE_EXPORT uint8_t OnlineSystemManager_IsUserMusicPlaying(on_manager *m) { return 0; }

/* ---- GaiaSystem ---- */
#define GM(r) ((r)->s->m)
enum { CRED_ANONYMOUS = 20 };
enum { DETAIL_USERNAME, DETAIL_PASSWORD, DETAIL_USER_ID, DETAIL_CRED_ID };
static char gaia_cred[64];
/* answers a request through the Gaia task callback; returns the code */
static int32_t gaia_answer(on_manager *m, void *del, gaia_request *q)
{
	int32_t code = q->code;
	if (m->gaia_task_cb && del) ((gaia_cb_t)m->gaia_task_cb)(q, del);
	else GaiaRequestAdapter_Destruct(q);
	return code;
}
static const char *gaia_credential(on_manager *m)
{
	if (!m->signed_in) return NULL;
	snprintf(gaia_cred, sizeof gaia_cred, "anonymous:%s", m->user);
	return gaia_cred;
}
static const char *gaia_detail(on_manager *m, int32_t cred, int32_t detail)
{
	if (cred != CRED_ANONYMOUS || !m->signed_in) return "";
	switch (detail) {
	case DETAIL_USERNAME: return m->user;
	case DETAIL_PASSWORD: return m->password;
	default: return gaia_credential(m);
	}
}
static char *gaia_service_url(const char *name)
{
	const char *base = getenv("GAME_SERVICES_URL");
	char *r;
	if (!base || !*base) base = "http://localhost:7780";
	r = malloc(strlen(base) + strlen(name ? name : "") + 2);
	sprintf(r, "%s/%s", base, name ? name : "");
	return r;
}
static uint32_t gaia_url_size(const char *name) { char *u = gaia_service_url(name); uint32_t n = (uint32_t)strlen(u) + 1; free(u); return n; }
static int32_t gaia_url_fill(const char *name, char *buf) { char *u = gaia_service_url(name); if (buf) strcpy(buf, u); free(u); return GAIA_OK; }

NE_EXPORT void GaiaSystem_RegisterGaiaTaskCallback(on_sysref *r, void *cb) { GM(r)->gaia_task_cb = cb; }
NE_EXPORT void GaiaSystem_RegisterGaiaInitCallback(on_sysref *r, void *cb, void *del) { GM(r)->gaia_init = (on_cb){ cb, del }; }
NE_EXPORT void GaiaSystem_RegisterAuthCallback(on_sysref *r, void *cb, void *del) { GM(r)->gaia_auth = (on_cb){ cb, del }; }
NE_EXPORT void GaiaSystem_RegisterGaiaListDatacentersCallback(on_sysref *r, void *cb, void *del) { GM(r)->gaia_dcs = (on_cb){ cb, del }; }
NE_EXPORT void GaiaSystem_RegisterOsirisImportFriendsResultCallback(on_sysref *r, void *cb, void *del) { GM(r)->gaia_osiris = (on_cb){ cb, del }; }
NE_EXPORT void GaiaSystem_SetGameLanguage(on_sysref *r, const char *iso) { ne_set_str(&GM(r)->lang, iso); }
NE_EXPORT const char *GaiaSystem_GetGameLanguage(on_sysref *r) { return GM(r)->lang; }
NE_EXPORT const char *GaiaSystem_GetGDID(on_sysref *r) { return GM(r)->gdid; }
NE_EXPORT const char *GaiaSystem_GetDataCenter(on_sysref *r) { return GM(r)->dc; }
NE_EXPORT int32_t GaiaSystem_SetDataCenter(on_sysref *r, const char *dc) { ne_set_str(&GM(r)->dc, dc); return GAIA_OK; }
NE_EXPORT int32_t GaiaSystem_ResetDataCenter(on_sysref *r) { ne_set_str(&GM(r)->dc, ""); return GAIA_OK; }
NE_EXPORT uint8_t GaiaSystem_GetIsFedOnCloud(on_sysref *r) { return GM(r)->cfg.fed; }
/* a local notification is kept, and logged as "[LocalNotification] <type> <delay>" */
NE_EXPORT void GaiaSystem_SendLocalNotification(on_sysref *r, const char *subject, const char *body, const char *type, uint64_t delay)
{
	on_manager *m = GM(r);
	char msg[160];
	m->notes = realloc(m->notes, sizeof(on_notification) * (m->nnotes + 1));
	m->notes[m->nnotes++] = (on_notification){ ne_strdup(subject), ne_strdup(body), ne_strdup(type), delay };
	snprintf(msg, sizeof msg, "[LocalNotification] %s %llu", type ? type : "", (unsigned long long)delay);
	if (on_logger) on_logger(msg);
}
/* the registration is kept, and logged as "[Push] registered" */
NE_EXPORT void GaiaSystem_RegisterForPushNotifications(on_sysref *r)
{
	GM(r)->push_registered = 1;
	if (on_logger) on_logger("[Push] registered");
}
NE_EXPORT void GaiaSystem_RegisterEndpointToHermes(on_sysref *r, const char *endpoint) { ne_set_str(&GM(r)->hermes_endpoint, endpoint); }
NE_EXPORT int32_t GaiaSystem_GetVersionUpdateStatus(on_sysref *r) { return 0; /* NONE */ }
NE_EXPORT uint8_t GaiaSystem_RequestLocationPermission(on_sysref *r) { return 0; }
NE_EXPORT const char *GaiaSystem_GetAccessToken(on_sysref *r) { return GM(r)->signed_in ? GM(r)->token : NULL; }
NE_EXPORT uint32_t GaiaSystem_GetCredentialDetailSize(on_sysref *r, int32_t cred, int32_t detail) { return (uint32_t)strlen(gaia_detail(GM(r), cred, detail)) + 1; }
NE_EXPORT void GaiaSystem_GetCredentialDetail(on_sysref *r, int32_t cred, int32_t detail, char *buf) { if (buf) strcpy(buf, gaia_detail(GM(r), cred, detail)); }
NE_EXPORT const char *GaiaSystem_GetCredential(on_sysref *r) { return gaia_credential(GM(r)); }
NE_EXPORT const char *GaiaSystem_GetAnonymous(on_sysref *r) { return GM(r)->signed_in ? GM(r)->user : NULL; }
NE_EXPORT void GaiaSystem_RefreshJanusToken(on_sysref *r) { if (GM(r)->signed_in) { free(GM(r)->token); GM(r)->token = on_random_hex(16); } }
NE_EXPORT int32_t GaiaSystem_SetUserGender(on_sysref *r, int32_t gender, uint8_t async, void *del)
{
	GM(r)->gender = gender;
	return gaia_answer(GM(r), del, gaia_request_new(GAIA_OK, E_UNKNOWN, "", 0, async));
}
NE_EXPORT int32_t GaiaSystem_GetServerTimestamp(on_sysref *r, void *del)
{
	char s[24];
	gaia_request *q = gaia_request_new(GAIA_OK, E_LONG, NULL, 0, 1);
	snprintf(s, sizeof s, "%lld", (long long)q->ts);
	ne_set_str(&q->resp, s);
	q->value = q->ts;
	return gaia_answer(GM(r), del, q);
}
NE_EXPORT int32_t GaiaSystem_AddAlias(on_sysref *r, void *del)
{
	on_manager *m = GM(r);
	char s[64];
	if (!m->signed_in) return gaia_answer(m, del, gaia_request_new(GAIA_NOT_LOGGED_IN, E_UNKNOWN, "", 0, 1));
	if (!m->alias) m->alias = on_random_hex(4);
	snprintf(s, sizeof s, "{\"alias\":\"%s\"}", m->alias);
	return gaia_answer(m, del, gaia_request_new(GAIA_OK, E_STD_STRING, s, 0, 1));
}
NE_EXPORT int32_t GaiaSystem_GaiaAuthorize(on_sysref *r, const char *scope, uint8_t async, void *del)
{
	on_manager *m = GM(r);
	if (!m->signed_in) return gaia_answer(m, del, gaia_request_new(GAIA_NOT_LOGGED_IN, E_UNKNOWN, "", 0, async));
	return gaia_answer(m, del, gaia_request_new(GAIA_OK, E_STD_STRING, m->token, 0, async));
}
NE_EXPORT int32_t GaiaSystem_DeleteLeaderboardEntry(on_sysref *r) { return GAIA_OK; }
NE_EXPORT int32_t GaiaSystem_GetRankBuckets(on_sysref *r) { return GAIA_OK; }
/* no leaderboard holds an entry */
NE_EXPORT int32_t GaiaSystem_GetLeaderboard(on_sysref *r, int32_t type, const char *name, uint8_t sort, int32_t offset, int32_t limit, uint8_t aroundMe, int32_t distance, uint8_t async, void *del)
{
	return gaia_answer(GM(r), del, gaia_request_new(GAIA_OK, E_JSON_ARRAY, "[]", 0, async));
}
NE_EXPORT int32_t GaiaSystem_PostLeaderboardEntry(on_sysref *r, const char *name, int32_t score, const char *user, const char *attrs, uint8_t async, void *del)
{
	return gaia_answer(GM(r), del, gaia_request_new(GAIA_OK, E_UNKNOWN, "", 0, async));
}
/* no accounts of other networks, so no friends to import */
NE_EXPORT int32_t GaiaSystem_OsirisImportFriends(on_sysref *r, const char *secret)
{
	on_manager *m = GM(r);
	if (m->gaia_osiris.cb) ((gaia_cb_t)m->gaia_osiris.cb)(gaia_request_new(GAIA_OK, E_JSON_ARRAY, "[]", 0, 1), m->gaia_osiris.del);
	return GAIA_OK;
}
/* no assets are published here */
NE_EXPORT int32_t GaiaSystem_GetAssetURL(on_sysref *r, const char *assetId, void *del)
{
	return gaia_answer(GM(r), del, gaia_request_new(GAIA_RESOURCE_NOT_FOUND, E_UNKNOWN, "", 0, 1));
}
NE_EXPORT uint32_t GaiaSystem_GetEveServiceURLSize(on_sysref *r, const char *name) { return gaia_url_size(name); }
NE_EXPORT int32_t GaiaSystem_GetEveServiceURL(on_sysref *r, const char *name, char *buf) { return gaia_url_fill(name, buf); }
NE_EXPORT uint32_t GaiaSystem_GetPandoraServiceURLSize(on_sysref *r, const char *name) { return gaia_url_size(name); }
NE_EXPORT int32_t GaiaSystem_GetPandoraServiceURL(on_sysref *r, const char *name, char *buf) { return gaia_url_fill(name, buf); }

/* ---- TrackingSystem: keeps the count and the last event, and logs each one ---- */
NE_EXPORT void TrackingSystem_AddGLOTEvent(on_sysref *r, const char *eventJson)
{
	on_manager *m = GM(r);
	m->tracked++;
	ne_set_str(&m->last_event, eventJson);
	if (on_logger) {
		char *msg = malloc(strlen(eventJson ? eventJson : "") + 16);
		sprintf(msg, "[Tracking] %s", eventJson ? eventJson : "");
		on_logger(msg);
		free(msg);
	}
}

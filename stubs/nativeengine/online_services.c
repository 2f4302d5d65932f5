/* Stand-in for the native online services that 004_lannelia binds besides the bridge and sign-in
   (online.c): billing (IAPSystem_*: the catalogue is the fake-data file the game names, else empty;
   a purchase is answered unpaid on the bridge's next Update), CRM (CRMSystem_*: an empty config, so
   no section, action or popup), social networks (SocialSystem_*, SocialLibResponseAdapter_*: none
   logged in), community events (CELibSystem_*, SocialEvent*Adapter_*: no events), the online
   framework (OnlineFrameworkSystem_*: COPPA info kept and answered), game options
   (GameOptionsSystem_*: the profiles and values of the creation settings' "GameOptions" object,
   {"Profiles": {"GPU": "..."}, "Values": {"TargetPPI": 320, ...}}), the inbox (HermesSystem_*: empty),
   ads (AdsSystem_*, GLADsSystem_*: no ad), the in-game browser and promotions (IGBSystem_*,
   IGPSystem_*, PopupsSystem_*: nothing to show), the offline store (empty) and matchmaking (Anubis:
   no room). Registered callbacks are kept on the manager and fired when the game's own call asks. */
#include "online.h"

#define SM(r) ((r)->s->m)
static const char *on_empty_catalogue = "{\"items\":[]}";

/* ---- IAPSystem ---- */
static char *iap_data(on_manager *m)
{
	char *r = ne_read_file(m->iap_fake_path, NULL);
	return r ? r : ne_strdup(on_empty_catalogue);
}
NE_EXPORT int32_t IAPSystem_ComputeAndGetIAPDataSize(on_sysref *r) { char *d = iap_data(SM(r)); int32_t n = (int32_t)strlen(d) + 1; free(d); return n; }
NE_EXPORT int32_t IAPSystem_GetIAPData(on_sysref *r, char *buf, uint32_t size) { char *d = iap_data(SM(r)); on_fill(buf, size, d); free(d); return 0; }
NE_EXPORT void IAPSystem_SetIAPFakeDataPath(on_sysref *r, const char *p) { ne_set_str(&SM(r)->iap_fake_path, p); }
NE_EXPORT void IAPSystem_RegisterTransactionCompletedCallback(on_sysref *r, void *cb, void *del) { SM(r)->iap_done = (on_cb){ cb, del }; }
NE_EXPORT int32_t IAPSystem_IAPBuyWithPayload(on_sysref *r, const char *id, const char *payload)
{
	on_manager *m = SM(r);
	m->purchases = realloc(m->purchases, sizeof(on_purchase) * (m->npurchases + 1));
	m->purchases[m->npurchases++].items = ne_strdup(on_empty_catalogue);
	return 0;
}
NE_EXPORT int32_t IAPSystem_IAPBuy(on_sysref *r, const char *id) { return IAPSystem_IAPBuyWithPayload(r, id, NULL); }
/* nothing was ever bought */
NE_EXPORT int32_t IAPSystem_RestorePurchases(on_sysref *r) { return 0; }

/* ---- CRMSystem: the config is empty ---- */
#define CRM_ACTION_NOT_AVAILABLE (-38)
#define CRM_POPUP_NOT_AVAILABLE (-39)
typedef void (*crm_task_t)(uint8_t success, const char *resp, void *del);
typedef void (*crm_refreshed_t)(void *del);
NE_EXPORT void CRMSystem_RegisterCrmTaskCallback(on_sysref *r, void *cb) { SM(r)->crm_task_cb = cb; }
NE_EXPORT void CRMSystem_RegisterConfigRefreshedCallback(on_sysref *r, void *cb, void *del) { SM(r)->crm_refreshed = (on_cb){ cb, del }; }
NE_EXPORT void CRMSystem_RegisterTriggerPointcutCallback(on_sysref *r, void *cb, void *del) { SM(r)->crm_pointcut = (on_cb){ cb, del }; }
NE_EXPORT int32_t CRMSystem_RefreshConfigs(on_sysref *r)
{
	on_manager *m = SM(r);
	if (m->crm_refreshed.cb) ((crm_refreshed_t)m->crm_refreshed.cb)(m->crm_refreshed.del);
	return 0;
}
/* no section of that name in an empty config */
NE_EXPORT void CRMSystem_GetCrmConfig(on_sysref *r, const char *selector, void *del)
{
	if (SM(r)->crm_task_cb && del) ((crm_task_t)SM(r)->crm_task_cb)(0, "", del);
}
NE_EXPORT int32_t CRMSystem_LaunchPopUp(on_sysref *r, const char *data) { return CRM_POPUP_NOT_AVAILABLE; }
NE_EXPORT void CRMSystem_TriggerPointcut(on_sysref *r, const char *location, const char *json) { }
NE_EXPORT uint8_t CRMSystem_CheckActionAvailable(on_sysref *r, const char *location, const char *json) { return 0; }

/* ---- SocialSystem and its responses: no network is logged in ---- */
typedef struct { uint8_t success; char *data, *err; } social_response;
typedef void (*social_cb_t)(social_response *resp, void *del);
NE_EXPORT void SocialLibResponseAdapter_Destruct(social_response *s) { free(s->data); free(s->err); free(s); }
NE_EXPORT const char *SocialLibResponseAdapter_GetData(social_response *s) { return s->data; }
NE_EXPORT const char *SocialLibResponseAdapter_GetErrorStr(social_response *s) { return s->err; }
NE_EXPORT uint8_t SocialLibResponseAdapter_GetSuccess(social_response *s) { return s->success; }
static void social_answer(on_sysref *r, void *del, const char *err)
{
	social_response *s;
	if (!SM(r)->social_cb || !del) return;
	s = calloc(1, sizeof *s);
	s->data = ne_strdup("");
	s->err = ne_strdup(err);
	((social_cb_t)SM(r)->social_cb)(s, del);
}
#define NOT_LOGGED_IN "not logged in to this social network"
NE_EXPORT void SocialSystem_InitSocialNetworks(on_sysref *r) { SM(r)->social_init = 1; }
NE_EXPORT uint8_t SocialSystem_FacebookHandleOpenUrl(on_sysref *r, const char *url, const char *app) { return 0; }
NE_EXPORT uint8_t SocialSystem_GLSocialIsLoggedIn(on_sysref *r, int32_t sns) { return 0; }
NE_EXPORT void SocialSystem_RegisterSocialCallback(on_sysref *r, void *cb) { SM(r)->social_cb = cb; }
NE_EXPORT void SocialSystem_GLSocialLogin(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, "no social network can be reached"); }
NE_EXPORT void SocialSystem_GLSocialLogout(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialGetAccessToken(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialGetUserId(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialGetUserName(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialGetUserAvatar(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialPostAchievement(on_sysref *r, int32_t sns, const char *id, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialShowAchievements(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialChangeAchievement(on_sysref *r, int32_t sns, const char *id, int32_t score, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialResetAchievements(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialShowLeaderboardById(on_sysref *r, int32_t sns, const char *id, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialPostLeaderboardScore(on_sysref *r, int32_t sns, const char *id, int32_t score, void *del) { social_answer(r, del, NOT_LOGGED_IN); }
NE_EXPORT void SocialSystem_GLSocialGetLeaderboards(on_sysref *r, int32_t sns, void *del) { social_answer(r, del, NOT_LOGGED_IN); }

/* ---- community events: the record of one event, and the observers the CE lib keeps ---- */
typedef struct { int32_t status, type, version, duration; uint32_t start, end, pstart, pend; char *id, *name, *category, *description, *batching, *linking, *json; } social_event;
typedef struct { void *cb, *changed, *added, *removed; } social_observer;
NE_EXPORT void SocialEventAdapter_Destruct(social_event *e)
{
	free(e->id); free(e->name); free(e->category); free(e->description); free(e->batching); free(e->linking); free(e->json); free(e);
}
NE_EXPORT int32_t SocialEventAdapter_GetStatus(social_event *e) { return e->status; }
NE_EXPORT int32_t SocialEventAdapter_GetType(social_event *e) { return e->type; }
NE_EXPORT uint32_t SocialEventAdapter_GetStartDate(social_event *e) { return e->start; }
NE_EXPORT uint32_t SocialEventAdapter_GetEndDate(social_event *e) { return e->end; }
NE_EXPORT uint32_t SocialEventAdapter_GetParticipateStartDate(social_event *e) { return e->pstart; }
NE_EXPORT uint32_t SocialEventAdapter_GetParticipateEndDate(social_event *e) { return e->pend; }
NE_EXPORT int32_t SocialEventAdapter_GetVersion(social_event *e) { return e->version; }
NE_EXPORT int32_t SocialEventAdapter_GetUserRelativeDuration(social_event *e) { return e->duration; }
#define EVSTR(Name, F) \
	NE_EXPORT uint32_t SocialEventAdapter_Get##Name##Size(social_event *e) { return (uint32_t)strlen(e->F ? e->F : "") + 1; } \
	NE_EXPORT void SocialEventAdapter_Get##Name(social_event *e, char *buf) { if (buf) strcpy(buf, e->F ? e->F : ""); }
EVSTR(EventID, id) EVSTR(EventName, name) EVSTR(Category, category) EVSTR(Description, description)
EVSTR(BatchingTag, batching) EVSTR(LinkingTag, linking) EVSTR(InternalJsonString, json)
NE_EXPORT social_observer *SocialEventsObserverAdapter_Construct_SocialEvent_SocialEventObserverCB_System_IntPtr_System_IntPtr_System_IntPtr(void *cb, void *changed, void *added, void *removed)
{
	social_observer *o = malloc(sizeof *o);
	*o = (social_observer){ cb, changed, added, removed };
	return o;
}
NE_EXPORT void SocialEventsObserverAdapter_Destruct(social_observer *o) { free(o); }
NE_EXPORT void CELibSystem_RegisterEventsObserver(on_sysref *r, void *o)
{
	on_manager *m = SM(r);
	m->observers = realloc(m->observers, sizeof(void *) * (m->nobservers + 1));
	m->observers[m->nobservers++] = o;
}
NE_EXPORT void CELibSystem_UnregisterEventsObserver(on_sysref *r, void *o)
{
	on_manager *m = SM(r);
	for (int i = 0; i < m->nobservers; i++)
		if (m->observers[i] == o) { m->observers[i] = m->observers[--m->nobservers]; break; }
}
/* no event to consume */
NE_EXPORT void CELibSystem_ConsumeParticipatingEvent(on_sysref *r, const char *id) { }
NE_EXPORT void CELibSystem_SetActiveCredentialsType(on_sysref *r, int32_t cred) { SM(r)->active_cred = cred; }
NE_EXPORT int32_t CELibSystem_GetActiveCredentialsType(on_sysref *r) { return SM(r)->active_cred; }
NE_EXPORT void CELibSystem_SetSeshatKey(on_sysref *r, const char *key) { ne_set_str(&SM(r)->seshat_key, key); }
NE_EXPORT const char *CELibSystem_GetSeshatKey(on_sysref *r) { return SM(r)->seshat_key; }

/* ---- OnlineFrameworkSystem ---- */
enum { OF_OPERATION_SUCCESS = 0, OF_INVALID_COUNTRY_CODE = 11 };
typedef void (*coppa_cb_t)(int32_t code, const char *resp, void *del);
/* no customer-care service here: the link is empty */
NE_EXPORT int32_t OnlineFrameworkSystem_ComputeAndGetCustomerLinkSize(on_sysref *r) { return 1; }
NE_EXPORT void OnlineFrameworkSystem_GetCustomerCareLink(on_sysref *r, uint8_t banned, char *buf, uint32_t size) { on_fill(buf, size, ""); }
NE_EXPORT void OnlineFrameworkSystem_SetHestiaConfig(on_sysref *r, const char *config) { ne_set_str(&SM(r)->hestia, config); }
NE_EXPORT void OnlineFrameworkSystem_RegisterGetConfigFromServerFunc(on_sysref *r, void *func, void *del) { SM(r)->config_func = (on_cb){ func, del }; }
NE_EXPORT void OnlineFrameworkSystem_RegisterSetCoppaInfoCB(on_sysref *r, void *cb) { SM(r)->coppa_cb = cb; }
/* kept; a country must be a two-letter code */
NE_EXPORT void OnlineFrameworkSystem_SetCoppaInfo(on_sysref *r, uint32_t age, int32_t gender, const char *country, void *del)
{
	on_manager *m = SM(r);
	int valid = country && strlen(country) == 2 && isalpha((unsigned char)country[0]) && isalpha((unsigned char)country[1]);
	if (valid) { m->coppa_age = age; m->coppa_gender = gender; ne_set_str(&m->coppa_country, country); }
	if (m->coppa_cb && del) ((coppa_cb_t)m->coppa_cb)(valid ? OF_OPERATION_SUCCESS : OF_INVALID_COUNTRY_CODE, "", del);
}

/* ---- GameOptionsSystem: the creation settings' "GameOptions" ---- */
static char *go_section(on_manager *m, const char *name)
{
	char *go = m->json ? ne_json_value(m->json, "GameOptions") : NULL, *r = go ? ne_json_value(go, name) : NULL;
	free(go);
	return r;
}
static char *go_value(on_manager *m, const char *option)
{
	char *vals = go_section(m, "Values"), *r = vals && option ? ne_json_value(vals, option) : NULL;
	free(vals);
	return r;
}
static char *go_profile(on_manager *m, const char *type)
{
	char *p = go_section(m, "Profiles"), *r = p && type ? ne_json_value(p, type) : NULL;
	free(p);
	return r ? r : ne_strdup("");
}
NE_EXPORT uint8_t GameOptionsSystem_GetProfileValueBool(on_sysref *r, const char *option, uint8_t def)
{
	char *v = go_value(SM(r), option);
	uint8_t b = v ? (!strcmp(v, "true") || (isdigit((unsigned char)*v) && atof(v) != 0)) : def;
	free(v);
	return b;
}
NE_EXPORT int32_t GameOptionsSystem_GetProfileValueInt(on_sysref *r, const char *option, int32_t def) { char *v = go_value(SM(r), option); int32_t n = v ? (int32_t)strtol(v, NULL, 10) : def; free(v); return n; }
NE_EXPORT float GameOptionsSystem_GetProfileValueFloat(on_sysref *r, const char *option, float def) { char *v = go_value(SM(r), option); float f = v ? strtof(v, NULL) : def; free(v); return f; }
NE_EXPORT uint32_t GameOptionsSystem_GetProfileValueStringSize(on_sysref *r, const char *option, const char *def)
{
	char *v = go_value(SM(r), option);
	uint32_t n = (uint32_t)strlen(v ? v : def ? def : "") + 1;
	free(v);
	return n;
}
NE_EXPORT void GameOptionsSystem_GetProfileValueStringInner(on_sysref *r, const char *option, const char *def, char *buf)
{
	char *v = go_value(SM(r), option);
	if (buf) strcpy(buf, v ? v : def ? def : "");
	free(v);
}
NE_EXPORT uint32_t GameOptionsSystem_GetLoadedProfileNameSize(on_sysref *r, const char *type) { char *p = go_profile(SM(r), type); uint32_t n = (uint32_t)strlen(p) + 1; free(p); return n; }
NE_EXPORT void GameOptionsSystem_GetLoadedProfileNameInner(on_sysref *r, const char *type, char *buf) { char *p = go_profile(SM(r), type); if (buf) strcpy(buf, p); free(p); }
NE_EXPORT uint32_t GameOptionsSystem_GetDebugInfoSize(on_sysref *r) { char *g = SM(r)->json ? ne_json_value(SM(r)->json, "GameOptions") : NULL; uint32_t n = (uint32_t)strlen(g ? g : "") + 1; free(g); return n; }
NE_EXPORT void GameOptionsSystem_GetDebugInfo(on_sysref *r, char *buf) { char *g = SM(r)->json ? ne_json_value(SM(r)->json, "GameOptions") : NULL; if (buf) strcpy(buf, g ? g : ""); free(g); }
NE_EXPORT void GameOptionsSystem_SetGPUOverriddenProfile(on_sysref *r, int32_t profile) { SM(r)->gpu_override = profile; }
NE_EXPORT int32_t GameOptionsSystem_GetGPUOverriddenProfile(on_sysref *r) { return SM(r)->gpu_override; }
NE_EXPORT void GameOptionsSystem_RemoveGPUOverriddenProfile(on_sysref *r) { SM(r)->gpu_override = -1; }
/* one loaded profile of each type: none better than another */
NE_EXPORT uint8_t GameOptionsSystem_HasBetterQuality(on_sysref *r, const char *type) { return 0; }
NE_EXPORT uint8_t GameOptionsSystem_HasBetterPerformance(on_sysref *r, const char *type) { return 0; }

/* ---- HermesSystem: the inbox is empty, no message to request ---- */
NE_EXPORT uint8_t HermesSystem_RequestSecureMessages(on_sysref *r) { return 0; }

/* ---- AdsSystem, GLADsSystem: no ad is available or shown ---- */
#define ADS_NO_AD (-1)
NE_EXPORT int32_t AdsSystem_ShowBanner(on_sysref *r, const char *loc, int32_t x, int32_t y, int32_t anchor) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_ChangeBannerPosition(on_sysref *r, int32_t x, int32_t y, int32_t anchor) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_ShowNativeAds(on_sysref *r, const char *loc, uint32_t x, uint32_t y, uint32_t w, uint32_t h, int32_t rw, int32_t rh, const char *layout) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_ChangeNativePosition(on_sysref *r, uint32_t x, uint32_t y, uint32_t w, uint32_t h, int32_t rw, int32_t rh) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_ShowInterstitial(on_sysref *r, const char *loc) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_ShowIncentivized(on_sysref *r, const char *loc, uint8_t wait) { return ADS_NO_AD; }
NE_EXPORT int32_t AdsSystem_HideAd(on_sysref *r, int32_t type) { return 0; }
NE_EXPORT int32_t AdsSystem_CheckAdAvailable(on_sysref *r, int32_t type, const char *loc) { return 0; }
NE_EXPORT int32_t GLADsSystem_GLAdsOnBackPressed(on_sysref *r) { return 0; }
NE_EXPORT int32_t GLADsSystem_GLAdsIsBannerMRAIDExpanded(on_sysref *r) { return 0; }
NE_EXPORT void GLADsSystem_GLAdsOnControllerEvent(on_sysref *r, uint32_t ev, double value) { }
NE_EXPORT void GLADsSystem_GLAdsGetBannerSize(on_sysref *r, int32_t *w, int32_t *h, int32_t rw, int32_t rh) { if (w) *w = 0; if (h) *h = 0; }
NE_EXPORT int32_t GLADsSystem_GLAdsGetQueryTimeout(on_sysref *r, uint32_t type) { return 0; }
NE_EXPORT void GLADsSystem_GLAdsSetGameLanguage(on_sysref *r, const char *lang) { ne_set_str(&SM(r)->ads_language, lang); }

/* ---- IGBSystem, IGPSystem, PopupsSystem: no browser, promotions or popups to show ---- */
NE_EXPORT void IGBSystem_ShowGameUpdateVersion(on_sysref *r, uint8_t external) { }
NE_EXPORT void IGBSystem_ShowPrivacyPolicy(on_sysref *r) { }
NE_EXPORT void IGBSystem_ShowEULA(on_sysref *r) { }
NE_EXPORT void IGBSystem_ShowTermsOfUse(on_sysref *r) { }
NE_EXPORT void IGBSystem_ShowCustomerCare(on_sysref *r) { }
NE_EXPORT void IGBSystem_ShowGameReview(on_sysref *r, uint8_t external) { }
NE_EXPORT void IGBSystem_IGBOpenURL(on_sysref *r, const char *url) { }
NE_EXPORT void IGBSystem_QuitIGB(on_sysref *r) { }
NE_EXPORT void IGPSystem_LaunchIGP(on_sysref *r) { }
NE_EXPORT void IGPSystem_RegisterIGPFreeGamesStatusChanged(on_sysref *r, void *cb) { SM(r)->igp_cb = cb; }
NE_EXPORT void PopupsSystem_RegisterCallback(on_sysref *r, void *cb, void *del) { SM(r)->popups = (on_cb){ cb, del }; }
NE_EXPORT void PopupsSystem_SetDefaultLayout(on_sysref *r, const char *json) { ne_set_str(&SM(r)->popup_layout, json); }
NE_EXPORT void PopupsSystem_SetDefaultAnimatedLayout(on_sysref *r, const char *json) { ne_set_str(&SM(r)->popup_anim_layout, json); }
NE_EXPORT int32_t PopupsSystem_ShowPopUpsView(on_sysref *r, const char *url, const char *crm) { return CRM_POPUP_NOT_AVAILABLE; }

/* ---- OfflineItemsSystem: the offline store is empty ---- */
NE_EXPORT int32_t OfflineItemsSystem_ComputeAndGetOfflineStoreDataSize(on_sysref *r) { return (int32_t)strlen(on_empty_catalogue) + 1; }
NE_EXPORT int32_t OfflineItemsSystem_GetOfflineStoreData(on_sysref *r, char *buf, uint32_t size) { on_fill(buf, size, on_empty_catalogue); return 0; }

/* ---- AnubisSystem: no matchmaking service, so no room is joined ---- */
NE_EXPORT int32_t AnubisSystem_AnubisAutoMatch(on_sysref *r, const char *filters, const char *user, int32_t timeout, void *cb) { return -1; }
NE_EXPORT void AnubisSystem_AnubisLeaveRoom(on_sysref *r) { }

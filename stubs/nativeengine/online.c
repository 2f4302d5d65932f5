/* Stand-in for the native online-services bridge that 004_lannelia binds (SystemManager_*,
   OnlineSystemManager_*, OnlineSystem_*, CreationSettings_*, GameConfig_*). The manager keeps the
   creation-settings JSON it is built from; GameConfig reads each value from the key of the same
   name as its property (e.g. "ClientID": "...", "UseFedOnCloud": true), and a setter's value is
   what its getter returns. Each system the manager hands out is kept under its class name. */
#include "nativeengine.h"
#include <stdio.h>
#include <ctype.h>

#define GC_STRS 18
static const char *gc_keys[GC_STRS] = { "GGI", "PID", "ClientID", "BundleID", "DownloadSource", "Version", "IAPVersion", "IGPCode",
	"FedAPIVersion", "EveLink", "JanusScopes", "DLCProfile", "Platform", "UnityAppID", "VungleAppID", "MobAppID", "IronSourceAppID", "IAPSignature1" };
typedef struct { char *s[GC_STRS]; uint8_t auto_dc, fed; int32_t crm_period; int64_t sig2, sig3; } on_config;
typedef struct { char *name; } on_system;
typedef struct { char *json; on_config cfg; on_system **sys; int nsys; char *app_path, *cache_path; } on_manager;
typedef struct { on_manager *m; } on_ref;   /* what a wrapper holds; destroying it leaves the manager's data */
typedef struct { on_system *s; } on_sysref;

/* the raw text of a JSON value after "key": (string unquoted; NULL when absent) */
static char *json_value(const char *json, const char *key)
{
	size_t k = strlen(key);
	for (const char *p = json; p && (p = strchr(p, '"')); p++) {
		const char *v;
		if (strncmp(p + 1, key, k) || p[k + 1] != '"')
			continue;
		for (v = p + k + 2; isspace((unsigned char)*v); v++) ;
		if (*v != ':')
			continue;
		for (v++; isspace((unsigned char)*v); v++) ;
		if (*v == '"') {
			char *r = malloc(strlen(v)), *o = r;
			for (v++; *v && *v != '"'; v++) *o++ = (*v == '\\' && v[1]) ? *++v : *v;
			*o = 0;
			return r;
		} else {
			size_t n = strcspn(v, ",}] \t\r\n");
			char *r = malloc(n + 1);
			memcpy(r, v, n); r[n] = 0;
			return r;
		}
	}
	return NULL;
}
static int64_t json_int(const char *json, const char *key) { char *v = json_value(json, key); int64_t r = v ? strtoll(v, NULL, 10) : 0; free(v); return r; }
static uint8_t json_bool(const char *json, const char *key) { char *v = json_value(json, key); uint8_t r = v && !strcmp(v, "true"); free(v); return r; }

NE_EXPORT on_manager *SystemManager_Construct_(void) { return calloc(1, sizeof(on_manager)); }
NE_EXPORT on_manager *OnlineSystemManager_Construct_std_vector_uint8_t_(const uint8_t *items, int size)
{
	on_manager *m = calloc(1, sizeof *m);
	m->json = malloc(size + 1);
	memcpy(m->json, items, size); m->json[size] = 0;
	for (int i = 0; i < GC_STRS; i++) m->cfg.s[i] = json_value(m->json, gc_keys[i]);
	m->cfg.auto_dc = json_bool(m->json, "AutoSelectDatacenter");
	m->cfg.fed = json_bool(m->json, "UseFedOnCloud");
	m->cfg.crm_period = (int32_t)json_int(m->json, "CrmRefreshPeriod");
	m->cfg.sig2 = json_int(m->json, "IAPSignature2");
	m->cfg.sig3 = json_int(m->json, "IAPSignature3");
	return m;
}
NE_EXPORT void SystemManager_Destruct(on_manager *m)
{
	for (int i = 0; i < GC_STRS; i++) free(m->cfg.s[i]);
	for (int i = 0; i < m->nsys; i++) { free(m->sys[i]->name); free(m->sys[i]); }
	free(m->sys); free(m->json); free(m->app_path); free(m->cache_path); free(m);
}
NE_EXPORT on_sysref *SystemManager__Internal_GetSystemOfType(on_manager *m, const char *class_name)
{
	on_sysref *r = malloc(sizeof *r);
	int i;
	for (i = 0; i < m->nsys && strcmp(m->sys[i]->name, class_name); i++) ;
	if (i == m->nsys) {
		m->sys = realloc(m->sys, sizeof(on_system *) * (m->nsys + 1));
		m->sys[m->nsys] = calloc(1, sizeof(on_system));
		m->sys[m->nsys++]->name = ne_strdup(class_name);
	}
	r->s = m->sys[i];
	return r;
}
NE_EXPORT void OnlineSystem_Destruct(on_sysref *r) { free(r); }
NE_EXPORT const char *OnlineSystem_GetName(on_sysref *r) { return r->s->name; }
NE_EXPORT void OnlineSystemManager_SetApplicationDataPath(on_manager *m, const char *p) { free(m->app_path); m->app_path = ne_strdup(p); }
NE_EXPORT const char *OnlineSystemManager_GetApplicationDataPath(on_manager *m) { return m->app_path; }
NE_EXPORT void OnlineSystemManager_SetApplicationCachePath(on_manager *m, const char *p) { free(m->cache_path); m->cache_path = ne_strdup(p); }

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

/* OnlineLibsUtilsSystem: no network service here (no connectivity); the country is the one of the
   machine's locale (LC_ALL, LC_MESSAGES or LANG, e.g. "en_US.UTF-8" gives "US"), for every source. */
static char ou_country[4];
NE_EXPORT int32_t OnlineLibsUtilsSystem_GetConnectivityType(on_sysref *r) { return 1; /* NO_CONNECTIVITY */ }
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

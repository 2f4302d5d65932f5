/* Stand-in for the native online-services bridge (004_lannelia): the records that online.c and
   online_services.c share. The manager holds the state of every system it hands out; a system
   wrapper (on_sysref) points at the system record, which points back at its manager. */
#ifndef ONLINE_H
#define ONLINE_H
#include "nativeengine.h"
#include <stdio.h>
#include <ctype.h>

#define GC_STRS 18
typedef struct { char *s[GC_STRS]; uint8_t auto_dc, fed; int32_t crm_period; int64_t sig2, sig3; } on_config;
typedef struct on_manager on_manager;
typedef struct { char *name; on_manager *m; } on_system;
typedef struct { on_system *s; } on_sysref;
typedef struct { void *cb; void *del; } on_cb;

/* bridge status bits (OnlineSystemManager.BridgeStatus) */
#define ON_NOT_CREATED 1
#define ON_GAIA_NOT_INITIALIZED 2

/* a purchase answered unpaid: not IAPError.Success, and outside the purchase-limit errors */
#define ON_IAP_UNPAID (-1)
typedef struct { char *items; } on_purchase;

/* a local notification asked for: its text, type and delay in seconds */
typedef struct { char *subject, *body, *type; uint64_t delay; } on_notification;

struct on_manager {
	char *json; on_config cfg; on_system **sys; int nsys; char *app_path, *cache_path;
	int32_t status; uint8_t paused, gaia_pending;
	/* Gaia */
	void *gaia_task_cb; on_cb gaia_init, gaia_auth, gaia_dcs, gaia_osiris;
	char *lang, *dc, *gdid, *user, *password, *token, *alias, *hermes_endpoint; int32_t gender; uint8_t signed_in;
	/* IAP: purchases answered on the next Update */
	on_cb iap_done; char *iap_fake_path; on_purchase *purchases; int npurchases;
	/* CRM */
	void *crm_task_cb; on_cb crm_refreshed, crm_pointcut;
	/* social, framework, popups, IGP, CE lib, ads */
	void *social_cb; uint8_t social_init;
	void *coppa_cb; on_cb config_func; char *hestia; uint32_t coppa_age; int32_t coppa_gender; char *coppa_country;
	on_cb popups; char *popup_layout, *popup_anim_layout;
	void *igp_cb;
	void **observers; int nobservers; int32_t active_cred; char *seshat_key;
	char *ads_language;
	/* game options */
	int32_t gpu_override;
	/* tracking */
	int32_t tracked; char *last_event;
	/* push registration and the local notifications asked for */
	uint8_t push_registered; on_notification *notes; int nnotes;
};

/* copies s (or "") into a caller's buffer of size bytes */
static inline void on_fill(char *buf, uint32_t size, const char *s)
{
	if (!buf || !size) return;
	s = s ? s : "";
	strncpy(buf, s, size - 1);
	buf[size - 1] = 0;
}

static inline int64_t json_int(const char *json, const char *key) { char *v = json ? ne_json_value(json, key) : NULL; int64_t r = v ? strtoll(v, NULL, 10) : 0; free(v); return r; }
static inline uint8_t json_bool(const char *json, const char *key) { char *v = json ? ne_json_value(json, key) : NULL; uint8_t r = v && !strcmp(v, "true"); free(v); return r; }
#endif

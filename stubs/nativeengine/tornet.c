/* Stand-in for the native client-server link that 005_LorsaRa binds (ClientServerInterfaceAdapter_*,
   OnlineConfigAdapter_*, DataTransmissionAdapter_*). There is no game server: StartUp asks the
   game for the service URL of the config's server type, and with nothing to connect to the link
   ends Disconnected (or Error when the game gives no URL). Nothing is ever sent. */
#include "nativeengine.h"

enum { ST_ERROR = -1, ST_INITIAL, ST_STARTUP, ST_STARTINGUP, ST_RUNNING, ST_SHUTDOWN, ST_SHUTTINGDOWN, ST_DISCONNECTED };
typedef struct {
	int (*get_url)(void *, const char *, char *, int *);
	void *encrypt, *received;
	void (*changed)(void *, int, int);
	int mode, state;
	void *handle;
	char *server_type, *url;
} ts_csi;
typedef struct { char *s[11]; int port, connection_type; } ts_config;
typedef struct { uint32_t id, flags; int type; uint8_t *buf; uint32_t size, cap, rpos; } ts_trans;

static void change(ts_csi *c, int to) { int from = c->state; c->state = to; c->changed(c->handle, from, to); }

NE_EXPORT ts_csi *ClientServerInterfaceAdapter_Construct_GetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode(
	void *url, void *enc, void *rec, void *changed, int mode)
{
	ts_csi *c = calloc(1, sizeof *c);
	c->get_url = url; c->encrypt = enc; c->received = rec; c->changed = changed; c->mode = mode;
	return c;
}
NE_EXPORT void ClientServerInterfaceAdapter_Destruct(ts_csi *c) { free(c->server_type); free(c->url); free(c); }
NE_EXPORT void ClientServerInterfaceAdapter_SetCSharpHandle(ts_csi *c, void *h) { c->handle = h; }
NE_EXPORT int ClientServerInterfaceAdapter_GetState(ts_csi *c) { return c->state; }
NE_EXPORT void ClientServerInterfaceAdapter_StartUp(ts_csi *c, ts_config *cfg)
{
	free(c->server_type);
	c->server_type = ne_strdup(cfg && cfg->s[8] ? cfg->s[8] : "");
	change(c, ST_STARTINGUP);
}
NE_EXPORT void ClientServerInterfaceAdapter_Update_Internal(ts_csi *c, int64_t dt)
{
	int size = 64, rc;
	char *buf;
	if (c->state != ST_STARTINGUP)
		return;
	buf = calloc(1, size + 1);
	rc = c->get_url(c->handle, c->server_type, buf, &size);
	if (rc == 200 && size > 64) {   /* the game asked for a larger buffer: call again */
		free(buf);
		buf = calloc(1, size + 1);
		rc = c->get_url(c->handle, c->server_type, buf, &size);
	}
	free(c->url);
	c->url = buf;
	change(c, rc == 200 ? ST_DISCONNECTED : ST_ERROR);
}
NE_EXPORT void ClientServerInterfaceAdapter_ShutDown(ts_csi *c, uint8_t send_pending)
{
	if (c->state == ST_INITIAL || c->state == ST_SHUTDOWN)
		return;
	change(c, ST_SHUTTINGDOWN);
	change(c, ST_SHUTDOWN);
}
NE_EXPORT uint8_t ClientServerInterfaceAdapter_PostTransmission(ts_csi *c, ts_trans *t) { return c->state == ST_RUNNING; }
NE_EXPORT void ClientServerInterfaceAdapter_Purge(ts_csi *c) { }

/* online config: 0 client id, 1 display name, 2 user id, 3 credential, 4 password, 5 auth scopes,
   6 data center, 7 custom login data, 8 server type, 9 host */
NE_EXPORT ts_config *OnlineConfigAdapter_CreateBasicOnlineConfig(const char *client_id, const char *data_center, const char *credential,
	const char *password, const char *user_id, const char *disp_name)
{
	ts_config *c = calloc(1, sizeof *c);
	c->s[0] = ne_strdup(client_id); c->s[6] = ne_strdup(data_center); c->s[3] = ne_strdup(credential);
	c->s[4] = ne_strdup(password); c->s[2] = ne_strdup(user_id); c->s[1] = ne_strdup(disp_name);
	return c;
}
NE_EXPORT void OnlineConfigAdapter_Destruct(ts_config *c) { for (int i = 0; i < 11; i++) free(c->s[i]); free(c); }
#define CSTR(Name, I) \
	NE_EXPORT void OnlineConfigAdapter_Set##Name(ts_config *c, const char *v) { free(c->s[I]); c->s[I] = ne_strdup(v); } \
	NE_EXPORT const char *OnlineConfigAdapter_Get##Name(ts_config *c) { return c->s[I]; }
CSTR(ClientId, 0) CSTR(DisplayName, 1) CSTR(UserId, 2) CSTR(Credential, 3) CSTR(Password, 4) CSTR(AuthScopes, 5)
CSTR(DataCenter, 6) CSTR(CustomLoginData, 7) CSTR(ServerType, 8) CSTR(Host, 9)
NE_EXPORT void OnlineConfigAdapter_SetPort(ts_config *c, int v) { c->port = v; }
NE_EXPORT int OnlineConfigAdapter_GetPort(ts_config *c) { return c->port; }
NE_EXPORT void OnlineConfigAdapter_SetConnectionType(ts_config *c, int v) { c->connection_type = v; }
NE_EXPORT int OnlineConfigAdapter_GetConnectionType(ts_config *c) { return c->connection_type; }

/* transmissions */
static uint32_t next_id;
NE_EXPORT ts_trans *DataTransmissionAdapter_Construct_bool(uint8_t acquire)
{
	ts_trans *t = calloc(1, sizeof *t);
	if (acquire) t->id = __sync_add_and_fetch(&next_id, 1);
	return t;
}
NE_EXPORT void TransmissionAdapter_Destruct(ts_trans *t) { free(t->buf); free(t); }
NE_EXPORT int TransmissionAdapter_GetTransmissionType(ts_trans *t) { return t->type; }
static void put(ts_trans *t, const void *p, uint32_t n)
{
	if (t->size + n > t->cap) { t->cap = (t->size + n) * 2; t->buf = realloc(t->buf, t->cap); }
	memcpy(t->buf + t->size, p, n);
	t->size += n;
}
static uint8_t get(ts_trans *t, void *p, uint32_t n)
{
	if (t->rpos + n > t->size) return 0;
	memcpy(p, t->buf + t->rpos, n);
	t->rpos += n;
	return 1;
}
NE_EXPORT void DataTransmissionAdapter_WriteString(ts_trans *t, const char *s) { uint32_t n = strlen(s); put(t, &n, 4); put(t, s, n); }
NE_EXPORT uint8_t DataTransmissionAdapter_ReadString(ts_trans *t, uint8_t **p, uint32_t *n)
{
	if (!get(t, n, 4) || t->rpos + *n > t->size) return 0;
	*p = t->buf + t->rpos;
	t->rpos += *n;
	return 1;
}
#define RW(Name, T) \
	NE_EXPORT void DataTransmissionAdapter_Write##Name(ts_trans *t, T v) { put(t, &v, sizeof v); } \
	NE_EXPORT uint8_t DataTransmissionAdapter_Read##Name(ts_trans *t, T *v) { return get(t, v, sizeof *v); }
RW(UInt8, uint8_t) RW(UInt16, uint16_t) RW(UInt32, uint32_t) RW(UInt64, uint64_t)

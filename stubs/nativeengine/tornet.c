/* Stand-in for the native client-server link that 005_LorsaRa binds (ClientServerInterfaceAdapter_*,
   OnlineConfigAdapter_*, AutomatchConfigAdapter_*, SingletonConfigAdapter_*, TransmissionAdapter_*,
   DataTransmissionAdapter_*, InternalTransmissionAdapter_*), and for the game server it talks to.
   StartUp asks the game for the service URL of the config's server type. The game server is a plain
   stand-in inside the link, served for a URL on this machine (localhost, *.localhost, 127.x, [::1]):
   the login is accepted and the link is Running; each data transmission posted is answered, on the
   next update, by a transmission flagged Response with the same ID that holds
   {"result":0,"data":{}}; the server sends nothing of its own. A URL on another machine has no
   server (the link ends Disconnected); a failed lookup leaves it in Error. State changes and
   received transmissions are reported from the link's update, as a network link reports them. */
#include "nativeengine.h"

enum { ST_ERROR = -1, ST_INITIAL, ST_STARTUP, ST_STARTINGUP, ST_RUNNING, ST_SHUTDOWN, ST_SHUTTINGDOWN, ST_DISCONNECTED };
enum { FLAG_RESPONSE = 1 };
typedef struct {
	int (*get_url)(void *, const char *, char *, int *);
	void *encrypt;
	void (*received)(void *, void **, int *, int);
	void (*changed)(void *, int, int);
	int mode, state;
	void *handle;
	char *server_type, *url;
	int changes[32][2], nchanges;          /* state changes not yet reported */
	uint32_t *answers; int nanswers, cap;  /* IDs of requests the server has yet to answer */
} ts_csi;
typedef struct { char *matcher, *filter; int timeout, score, min_range, max_range, dev_fill; uint8_t isolated, midgame; int refs; } ts_automatch;
typedef struct { char *id; int refs; } ts_singleton;
typedef struct { char *s[11]; int port, connection_type; ts_automatch *automatch; ts_singleton *singleton; } ts_config;
typedef struct { uint32_t id, flags; int type; uint8_t *buf; uint32_t size, cap, rpos; char *json; } ts_trans;

static void change(ts_csi *c, int to)
{
	if (c->nchanges < 32) { c->changes[c->nchanges][0] = c->state; c->changes[c->nchanges][1] = to; c->nchanges++; }
	c->state = to;
}

NE_EXPORT ts_csi *ClientServerInterfaceAdapter_Construct_GetServiceURLFunction_EncryptTokenFunction_ReceivedTransmissionsFunction_StateChangedFunction_OperationMode(
	void *url, void *enc, void *rec, void *changed, int mode)
{
	ts_csi *c = calloc(1, sizeof *c);
	c->get_url = url; c->encrypt = enc; c->received = rec; c->changed = changed; c->mode = mode;
	return c;
}
NE_EXPORT void ClientServerInterfaceAdapter_Destruct(ts_csi *c) { free(c->server_type); free(c->url); free(c->answers); free(c); }
NE_EXPORT void ClientServerInterfaceAdapter_SetCSharpHandle(ts_csi *c, void *h) { c->handle = h; }
NE_EXPORT int ClientServerInterfaceAdapter_GetState(ts_csi *c) { return c->state; }
NE_EXPORT void ClientServerInterfaceAdapter_StartUp(ts_csi *c, ts_config *cfg)
{
	free(c->server_type);
	c->server_type = ne_strdup(cfg && cfg->s[8] ? cfg->s[8] : "");
	change(c, ST_STARTINGUP);
}
static void answer(ts_csi *c)
{
	static const char body[] = "{\"result\":0,\"data\":{}}";
	uint32_t n = sizeof body - 1;
	int count = c->nanswers, *types = calloc(count, sizeof *types);
	void **ptrs = calloc(count, sizeof *ptrs);
	c->nanswers = 0;
	for (int i = 0; i < count; i++) {
		ts_trans *t = calloc(1, sizeof *t);
		t->id = c->answers[i]; t->flags = FLAG_RESPONSE;
		t->cap = t->size = 4 + n; t->buf = malloc(t->cap);
		memcpy(t->buf, &n, 4); memcpy(t->buf + 4, body, n);
		ptrs[i] = t;
	}
	c->received(c->handle, ptrs, types, count);
	free(ptrs); free(types);
}
NE_EXPORT void ClientServerInterfaceAdapter_Update_Internal(ts_csi *c, int64_t dt)
{
	int size = 64, rc, n;
	char *buf;
	if (c->state == ST_STARTINGUP) {
		buf = calloc(1, size + 1);
		rc = c->get_url(c->handle, c->server_type, buf, &size);
		if (rc == 200 && size > 64) {   /* the game asked for a larger buffer: call again */
			free(buf);
			buf = calloc(1, size + 1);
			rc = c->get_url(c->handle, c->server_type, buf, &size);
		}
		free(c->url);
		c->url = buf;
		/* the login: the stand-in server takes the config's login and holds no accounts */
		change(c, rc != 200 ? ST_ERROR : ne_local_url(buf) ? ST_RUNNING : ST_DISCONNECTED);
	}
	if (c->state == ST_RUNNING && c->nanswers > 0)
		answer(c);
	n = c->nchanges;
	c->nchanges = 0;
	for (int i = 0; i < n; i++)
		c->changed(c->handle, c->changes[i][0], c->changes[i][1]);
}
NE_EXPORT void ClientServerInterfaceAdapter_ShutDown(ts_csi *c, uint8_t send_pending)
{
	if (c->state == ST_INITIAL || c->state == ST_SHUTDOWN)
		return;
	c->nanswers = 0;   /* the connection is closed: the server's answers don't come */
	change(c, ST_SHUTTINGDOWN);
	change(c, ST_SHUTDOWN);
}
NE_EXPORT uint8_t ClientServerInterfaceAdapter_PostTransmission(ts_csi *c, ts_trans *t)
{
	if (c->state != ST_RUNNING)
		return 0;
	if (t->type == 0) {   /* a data transmission is a request to the server */
		if (c->nanswers == c->cap) { c->cap = c->cap ? c->cap * 2 : 8; c->answers = realloc(c->answers, c->cap * sizeof *c->answers); }
		c->answers[c->nanswers++] = t->id;
	}
	return 1;
}
NE_EXPORT void ClientServerInterfaceAdapter_Purge(ts_csi *c) { c->nanswers = 0; }

/* online config: 0 client id, 1 display name, 2 user id, 3 credential, 4 password, 5 auth scopes,
   6 data center, 7 custom login data, 8 server type, 9 host. Its automatch and singleton settings
   are shared records: each wrapper that the getters hand out holds a reference. */
NE_EXPORT ts_config *OnlineConfigAdapter_CreateBasicOnlineConfig(const char *client_id, const char *data_center, const char *credential,
	const char *password, const char *user_id, const char *disp_name)
{
	ts_config *c = calloc(1, sizeof *c);
	c->s[0] = ne_strdup(client_id); c->s[6] = ne_strdup(data_center); c->s[3] = ne_strdup(credential);
	c->s[4] = ne_strdup(password); c->s[2] = ne_strdup(user_id); c->s[1] = ne_strdup(disp_name);
	c->automatch = calloc(1, sizeof *c->automatch); c->automatch->refs = 1;
	c->singleton = calloc(1, sizeof *c->singleton); c->singleton->refs = 1;
	return c;
}
NE_EXPORT void AutomatchConfigAdapter_Destruct(ts_automatch *a)
{
	if (--a->refs == 0) { free(a->matcher); free(a->filter); free(a); }
}
NE_EXPORT void SingletonConfigAdapter_Destruct(ts_singleton *s)
{
	if (--s->refs == 0) { free(s->id); free(s); }
}
NE_EXPORT void OnlineConfigAdapter_Destruct(ts_config *c)
{
	for (int i = 0; i < 11; i++) free(c->s[i]);
	AutomatchConfigAdapter_Destruct(c->automatch);
	SingletonConfigAdapter_Destruct(c->singleton);
	free(c);
}
NE_EXPORT ts_automatch *OnlineConfigAdapter_GetAutomatchConfig(ts_config *c) { c->automatch->refs++; return c->automatch; }
NE_EXPORT ts_singleton *OnlineConfigAdapter_GetSingletonConfig(ts_config *c) { c->singleton->refs++; return c->singleton; }
#define CSTR(Name, I) \
	NE_EXPORT void OnlineConfigAdapter_Set##Name(ts_config *c, const char *v) { free(c->s[I]); c->s[I] = ne_strdup(v); } \
	NE_EXPORT const char *OnlineConfigAdapter_Get##Name(ts_config *c) { return c->s[I]; }
CSTR(ClientId, 0) CSTR(DisplayName, 1) CSTR(UserId, 2) CSTR(Credential, 3) CSTR(Password, 4) CSTR(AuthScopes, 5)
CSTR(DataCenter, 6) CSTR(CustomLoginData, 7) CSTR(ServerType, 8) CSTR(Host, 9)
NE_EXPORT void OnlineConfigAdapter_SetPort(ts_config *c, int v) { c->port = v; }
NE_EXPORT int OnlineConfigAdapter_GetPort(ts_config *c) { return c->port; }
NE_EXPORT void OnlineConfigAdapter_SetConnectionType(ts_config *c, int v) { c->connection_type = v; }
NE_EXPORT int OnlineConfigAdapter_GetConnectionType(ts_config *c) { return c->connection_type; }
NE_EXPORT void SingletonConfigAdapter_SetSingletonId(ts_singleton *s, const char *v) { free(s->id); s->id = ne_strdup(v); }
NE_EXPORT const char *SingletonConfigAdapter_GetSingletonId(ts_singleton *s) { return s->id; }
NE_EXPORT void AutomatchConfigAdapter_SetMatcherName(ts_automatch *a, const char *v) { free(a->matcher); a->matcher = ne_strdup(v); }
NE_EXPORT const char *AutomatchConfigAdapter_GetMatcherName(ts_automatch *a) { return a->matcher; }
NE_EXPORT void AutomatchConfigAdapter_SetFilter(ts_automatch *a, const char *v) { free(a->filter); a->filter = ne_strdup(v); }
NE_EXPORT const char *AutomatchConfigAdapter_GetFilter(ts_automatch *a) { return a->filter; }
#define AFIELD(Name, T, F) \
	NE_EXPORT void AutomatchConfigAdapter_Set##Name(ts_automatch *a, T v) { a->F = v; } \
	NE_EXPORT T AutomatchConfigAdapter_Get##Name(ts_automatch *a) { return a->F; }
AFIELD(Timeout, int, timeout) AFIELD(Score, int, score) AFIELD(ScoreMinRange, int, min_range) AFIELD(ScoreMaxRange, int, max_range)
AFIELD(DevFill, int, dev_fill) AFIELD(DevIsolated, uint8_t, isolated) AFIELD(DevMidgameJoin, uint8_t, midgame)

/* transmissions */
static uint32_t next_id;
NE_EXPORT ts_trans *DataTransmissionAdapter_Construct_bool(uint8_t acquire)
{
	ts_trans *t = calloc(1, sizeof *t);
	if (acquire) t->id = __sync_add_and_fetch(&next_id, 1);
	return t;
}
NE_EXPORT ts_trans *InternalTransmissionAdapter_Construct_bool(uint8_t acquire)
{
	ts_trans *t = DataTransmissionAdapter_Construct_bool(acquire);
	t->type = 1;
	t->json = ne_strdup("{}");   /* an empty root object */
	return t;
}
/* the root JSON is copied when it fits the caller's buffer (size in: its capacity); size out: its length */
NE_EXPORT void InternalTransmissionAdapter_GetRootJson_Internal(ts_trans *t, char *data, int32_t *size)
{
	int32_t n = strlen(t->json);
	if (n < *size) memcpy(data, t->json, n + 1);
	*size = n;
}
NE_EXPORT void TransmissionAdapter_Destruct(ts_trans *t) { free(t->buf); free(t->json); free(t); }
NE_EXPORT int TransmissionAdapter_GetTransmissionType(ts_trans *t) { return t->type; }
NE_EXPORT void TransmissionAdapter_AquireID(ts_trans *t) { t->id = __sync_add_and_fetch(&next_id, 1); }
NE_EXPORT void TransmissionAdapter_SetID(ts_trans *t, uint32_t id) { t->id = id; }
NE_EXPORT uint32_t TransmissionAdapter_GetID(ts_trans *t) { return t->id; }
NE_EXPORT void TransmissionAdapter_SetFlags(ts_trans *t, uint32_t f) { t->flags = f; }
NE_EXPORT uint32_t TransmissionAdapter_GetFlags(ts_trans *t) { return t->flags; }
NE_EXPORT void TransmissionAdapter_SetFlag(ts_trans *t, uint32_t f, uint8_t v) { t->flags = v ? t->flags | f : t->flags & ~f; }
NE_EXPORT uint8_t TransmissionAdapter_IsFlagSet(ts_trans *t, uint32_t f) { return (t->flags & f) == f; }
static void reserve(ts_trans *t, uint32_t n)
{
	if (t->size + n > t->cap) { t->cap = (t->size + n) * 2; t->buf = realloc(t->buf, t->cap); }
}
static void put(ts_trans *t, const void *p, uint32_t n)
{
	reserve(t, n);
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
/* write: size is what is written, capacity the buffer; read: capacity is what can be read, size what has been */
NE_EXPORT uint32_t DataTransmissionAdapter_GetWriteCapacity(ts_trans *t) { return t->cap; }
NE_EXPORT uint32_t DataTransmissionAdapter_GetWriteSize(ts_trans *t) { return t->size; }
NE_EXPORT void DataTransmissionAdapter_ReserveFreeSpace(ts_trans *t, uint32_t n) { reserve(t, n); }
NE_EXPORT uint32_t DataTransmissionAdapter_GetReadCapacity(ts_trans *t) { return t->size; }
NE_EXPORT uint32_t DataTransmissionAdapter_GetReadSize(ts_trans *t) { return t->rpos; }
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

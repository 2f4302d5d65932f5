/* Stand-in for the native asset downloader that 003_Manhattan binds (AssetManagerAdapter_*, ...).
   There is no download server: the catalog is the local folder that Settings.PandoraUrl names
   (a path, or file:// URL); each regular file in it is one asset. An installation copies the
   selected files into the temp folder, then moves them into the installation folder. Events
   (initialization, installation started/progress/finished) fire from AssetManager.Update. */
#include "nativeengine.h"
#include <stdio.h>
#include <dirent.h>
#include <sys/stat.h>
#include <unistd.h>

typedef void *H;
typedef struct { char *name, *file, *path, *ipath; uint64_t size; uint8_t installed; } mh_entry;
typedef struct { H (*alloc)(H); void (*free)(H); void (*ok)(H, void *); void (*err)(H, void *); void *f[4]; H weak; } mh_amstrat;
typedef struct { H (*alloc)(H); void (*free)(H); void (*rfd)(H, void *); void (*derr)(H, void *); void (*rpp)(H, void *);
	void (*pperr)(H, void *); void (*dstart)(H, void *); void (*installed)(H, void *); H weak; H strong; } mh_istrat;
typedef struct { char *s[13]; int prefix; uint8_t fed; } mh_settings;
enum { S_INST, S_TEMP, S_PLATFORM, S_GAMEVERSION, S_PROFILE, S_QA, S_CLIENT, S_PANDORA, S_IRIS1, S_IRIS2 };
typedef struct { int code; char *desc; } mh_result;
typedef struct { mh_entry **v; int n; } mh_set;
typedef struct { mh_entry **v; int n, pos; } mh_enum;
typedef struct { mh_entry *e; } mh_asset;
typedef struct mh_inst mh_inst;
typedef struct {
	mh_amstrat *strat; int (*sel)(H, void *); H weak;
	char *src, *inst_dir, *temp_dir; mh_entry **e; int n;
	int state; int code; uint32_t version; mh_inst *insts[64]; int ninst;
} mh_mgr;
struct mh_inst {
	mh_mgr *m; mh_istrat *s; H sel, strong; mh_entry **v; int n, pos;
	int state, reported, failed, code, decision; uint64_t done, total;
	H weak; H (*alloc)(H); void (*free)(H); void (*on_started)(H, void *); void (*on_progress)(H, void *); void (*on_finished)(H, void *);
};
typedef struct { mh_inst *i; mh_entry *e; int code; } mh_ctx;
typedef struct { mh_inst *i; int state; } mh_event;
typedef struct { mh_mgr *m; int code; } mh_mctx;
typedef struct { uint64_t target, current; } mh_progress;

static void set_str(char **p, const char *v) { free(*p); *p = ne_strdup(v); }
static mh_result *result(int code, const char *desc) { mh_result *r = calloc(1, sizeof *r); r->code = code; r->desc = ne_strdup(desc); return r; }
static mh_asset *asset_of(mh_entry *e) { mh_asset *a = malloc(sizeof *a); a->e = e; return a; }
static mh_set *set_of(mh_entry **v, int n) { mh_set *s = calloc(1, sizeof *s); s->v = malloc(sizeof(mh_entry *) * (n ? n : 1)); memcpy(s->v, v, sizeof(mh_entry *) * n); s->n = n; return s; }
static char *join(const char *dir, const char *file) { char *r = malloc(strlen(dir) + strlen(file) + 2); sprintf(r, "%s%s%s", dir, dir[0] && dir[strlen(dir) - 1] == '/' ? "" : "/", file); return r; }

/* folders */
static int folder(const char *env, const char *fallback, char *o, uint64_t cap) { const char *d = getenv(env); return snprintf(o, cap, "%s/", d && *d ? d : fallback); }
NE_EXPORT int AssetManagerAdapter_GetCacheFolder(char *o, uint64_t cap) { return folder("TMPDIR", "/tmp", o, cap); }
NE_EXPORT int AssetManagerAdapter_GetDocumentsFolder(char *o, uint64_t cap) { return folder("HOME", ".", o, cap); }

/* settings */
NE_EXPORT mh_settings *SettingsAdapter_Construct_(void) { return calloc(1, sizeof(mh_settings)); }
NE_EXPORT void SettingsAdapter_Destruct(mh_settings *s) { for (int i = 0; i < 13; i++) free(s->s[i]); free(s); }
#define SSTR(Name, I) \
	NE_EXPORT void SettingsAdapter_Set##Name(mh_settings *s, const char *v) { set_str(&s->s[I], v); } \
	NE_EXPORT const char *SettingsAdapter_Get##Name(mh_settings *s) { return s->s[I]; }
SSTR(InstallationFolder, S_INST) SSTR(TempFolder, S_TEMP) SSTR(Platform, S_PLATFORM) SSTR(GameVersion, S_GAMEVERSION)
SSTR(Profile, S_PROFILE) SSTR(QAUsersEnableFile, S_QA) SSTR(ClientId, S_CLIENT) SSTR(PandoraUrl, S_PANDORA)
SSTR(IrisGetAssetAPIVersion, S_IRIS1) SSTR(IrisGetAssetUrlAPIVersion, S_IRIS2)
NE_EXPORT void SettingsAdapter_SetPrefix(mh_settings *s, int v) { s->prefix = v; }
NE_EXPORT int SettingsAdapter_GetPrefix(mh_settings *s) { return s->prefix; }
NE_EXPORT void SettingsAdapter_SetIsFedOnCloud(mh_settings *s, uint8_t v) { s->fed = v; }
NE_EXPORT uint8_t SettingsAdapter_GetIsFedOnCloud(mh_settings *s) { return s->fed; }

/* result */
NE_EXPORT void ResultAdapter_Destruct(mh_result *r) { free(r->desc); free(r); }
NE_EXPORT uint8_t ResultAdapter_GetIsSucceeded(mh_result *r) { return r->code == 0; }
NE_EXPORT uint8_t ResultAdapter_GetIsFailed(mh_result *r) { return r->code != 0; }
NE_EXPORT int ResultAdapter_GetCode(mh_result *r) { return r->code; }
NE_EXPORT const char *ResultAdapter_GetDescription(mh_result *r) { return r->desc; }

/* strategies */
NE_EXPORT mh_amstrat *AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(
	void *alloc, void *fr, void *ok, void *err, void *a, void *b, void *c, void *d)
{
	mh_amstrat *s = calloc(1, sizeof *s);
	s->alloc = alloc; s->free = fr; s->ok = ok; s->err = err; s->f[0] = a; s->f[1] = b; s->f[2] = c; s->f[3] = d;
	return s;
}
NE_EXPORT void AssetManagerStrategyAdapter_Destruct(mh_amstrat *s) { free(s); }
NE_EXPORT void AssetManagerStrategyAdapter_SetWeakGCHandle(mh_amstrat *s, H w) { s->weak = w; }
NE_EXPORT mh_istrat *InstallationStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction(
	void *alloc, void *fr, void *rfd, void *derr, void *rpp, void *pperr, void *dstart, void *inst)
{
	mh_istrat *s = calloc(1, sizeof *s);
	s->alloc = alloc; s->free = fr; s->rfd = rfd; s->derr = derr; s->rpp = rpp; s->pperr = pperr; s->dstart = dstart; s->installed = inst;
	return s;
}
NE_EXPORT void InstallationStrategyAdapter_Destruct(mh_istrat *s) { free(s); }
NE_EXPORT void InstallationStrategyAdapter_SetWeakGCHandle(mh_istrat *s, H w) { s->weak = w; }
NE_EXPORT uint8_t InstallationStrategyAdapter_IsAlreadyOwned(mh_istrat *s) { return s->strong != NULL; }

/* asset manager */
NE_EXPORT mh_mgr *AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(mh_amstrat *s, void *sel, void *sort)
{
	mh_mgr *m = calloc(1, sizeof *m);
	m->strat = s; m->sel = sel;
	return m;
}
NE_EXPORT void AssetManagerAdapter_SetWeakGCHandle(mh_mgr *m, H w) { m->weak = w; }
NE_EXPORT void AssetManagerAdapter_Destruct(mh_mgr *m)
{
	for (int i = 0; i < m->ninst; i++) m->insts[i]->m = NULL;
	for (int i = 0; i < m->n; i++) { free(m->e[i]->name); free(m->e[i]->file); free(m->e[i]->path); free(m->e[i]->ipath); free(m->e[i]); }
	free(m->e); free(m->src); free(m->inst_dir); free(m->temp_dir); free(m);
}
static int by_file(const void *a, const void *b) { return strcmp((*(mh_entry **)a)->file, (*(mh_entry **)b)->file); }
NE_EXPORT mh_result *AssetManagerAdapter_Initialize(mh_mgr *m, mh_settings *s)
{
	const char *url = s->s[S_PANDORA];
	DIR *d;
	struct dirent *de;
	struct stat st;
	if (m->state)
		return result(10, "already initialized");
	if (url && !strncmp(url, "file://", 7))
		url += 7;
	m->src = ne_strdup(url ? url : "");
	m->inst_dir = ne_strdup(s->s[S_INST] ? s->s[S_INST] : "");
	m->temp_dir = ne_strdup(s->s[S_TEMP] ? s->s[S_TEMP] : "");
	if (!url || !*url || !(d = opendir(url)) || stat(url, &st)) {
		m->state = 3; m->code = 6;   /* ErrorInvalidPandoraURL, reported to the strategy on Update */
		return result(0, "");
	}
	m->version = (uint32_t)st.st_mtime;
	while ((de = readdir(d))) {
		char *p = join(url, de->d_name);
		struct stat fs;
		if (stat(p, &fs) || !S_ISREG(fs.st_mode)) { free(p); continue; }
		mh_entry *e = calloc(1, sizeof *e);
		char *dot;
		e->file = ne_strdup(de->d_name); e->name = ne_strdup(de->d_name); e->path = p; e->size = fs.st_size;
		if ((dot = strrchr(e->name, '.')) && dot != e->name) *dot = 0;
		m->e = realloc(m->e, sizeof(mh_entry *) * (m->n + 1)); m->e[m->n++] = e;
	}
	closedir(d);
	qsort(m->e, m->n, sizeof(mh_entry *), by_file);
	for (int i = 0; i < m->n; i++) {
		char *ip = join(m->inst_dir, m->e[i]->file);
		if ((m->e[i]->installed = access(ip, F_OK) == 0))
			m->e[i]->ipath = ip;
		else
			free(ip);
	}
	m->state = 1;
	return result(0, "");
}
NE_EXPORT mh_set *AssetManagerAdapter_GetAssets(mh_mgr *m, H sel)
{
	mh_set *s = set_of(m->e, 0);
	s->v = realloc(s->v, sizeof(mh_entry *) * (m->n ? m->n : 1));
	for (int i = 0; i < m->n; i++)
		if (m->sel(sel, asset_of(m->e[i])))
			s->v[s->n++] = m->e[i];
	return s;
}
NE_EXPORT mh_asset *AssetManagerAdapter_GetAsset(mh_mgr *m, H sel)
{
	for (int i = 0; i < m->n; i++)
		if (m->sel(sel, asset_of(m->e[i])))
			return asset_of(m->e[i]);
	return NULL;
}

/* contexts of the asset manager's strategy */
NE_EXPORT void InitializedContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT uint32_t InitializedContextAdapter_GetVersion(mh_mctx *c) { return c->m->version; }
NE_EXPORT void InitializationErrorContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT mh_result *InitializationErrorContextAdapter_GetResult(mh_mctx *c) { return result(c->code, "the asset folder named by the settings cannot be read"); }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(mh_amstrat *s, mh_mctx *c) { }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(mh_amstrat *s, mh_mctx *c) { }

/* asset */
NE_EXPORT void AssetAdapter_Destruct(mh_asset *a) { free(a); }
NE_EXPORT const char *AssetAdapter_GetName(mh_asset *a) { return a->e->name; }
NE_EXPORT const char *AssetAdapter_GetFileName(mh_asset *a) { return a->e->file; }
NE_EXPORT uint64_t AssetAdapter_GetSizeInBytes(mh_asset *a) { return a->e->size; }
NE_EXPORT uint8_t AssetAdapter_GetIsInstalled(mh_asset *a) { return a->e->installed; }
NE_EXPORT uint8_t AssetAdapter_GetIsMandatory(mh_asset *a) { return 0; }
NE_EXPORT int AssetAdapter_GetInstalledFilePath(mh_asset *a, char *o, uint64_t cap)
{
	mh_entry *e = a->e;
	return snprintf(o, cap, "%s", e->installed ? e->ipath : "");
}
NE_EXPORT uint8_t CommonAssetSelectorAdapter_All(mh_asset *a) { return 1; }

/* asset set */
NE_EXPORT void AssetSetAdapter_Destruct(mh_set *s) { free(s->v); free(s); }
NE_EXPORT mh_enum *AssetSetEnumerator_Construct_AssetSetAdapter(mh_set *s) { mh_enum *e = calloc(1, sizeof *e); mh_set *c = set_of(s->v, s->n); e->v = c->v; e->n = c->n; e->pos = -1; free(c); return e; }
NE_EXPORT void AssetSetEnumerator_Destruct(mh_enum *e) { free(e->v); free(e); }
NE_EXPORT uint8_t AssetSetEnumerator_MoveNext(mh_enum *e) { if (e->pos < e->n) e->pos++; return e->pos < e->n; }
NE_EXPORT mh_asset *AssetSetEnumerator_Get(mh_enum *e) { return e->pos >= 0 && e->pos < e->n ? asset_of(e->v[e->pos]) : NULL; }

/* installation */
static mh_inst *create_installation(mh_mgr *m, H sel, mh_istrat *s)
{
	mh_inst *i = calloc(1, sizeof *i);
	mh_set *set = AssetManagerAdapter_GetAssets(m, sel);
	i->m = m; i->s = s; i->sel = sel; i->v = set->v; i->n = set->n;
	for (int k = 0; k < i->n; k++) i->total += i->v[k]->size;
	free(set);
	i->strong = s->strong = s->alloc(s->weak);
	if (m->ninst < 64) m->insts[m->ninst++] = i;
	return i;
}
NE_EXPORT mh_inst *AssetManagerAdapter_CreateInstallation(mh_mgr *m, int policy, H sel, mh_istrat *s) { return create_installation(m, sel, s); }
NE_EXPORT void InstallationAdapter_Destruct(mh_inst *i)
{
	if (i->m)
		for (int k = 0; k < i->m->ninst; k++)
			if (i->m->insts[k] == i) { i->m->insts[k] = i->m->insts[--i->m->ninst]; break; }
	i->s->free(i->sel);
	i->s->strong = NULL;
	i->s->free(i->strong);
	free(i->v); free(i);
}
NE_EXPORT void InstallationAdapter_SetCallbackInformation(mh_inst *i, H weak, void *alloc, void *fr, void *st, void *pr, void *fi)
{
	i->weak = weak; i->alloc = alloc; i->free = fr; i->on_started = st; i->on_progress = pr; i->on_finished = fi;
}
NE_EXPORT mh_result *InstallationAdapter_Start(mh_inst *i)
{
	if (!i->m || i->m->state != 2)
		return result(7, "the asset manager is not initialized");
	if (i->state)
		return result(43, "the installation was already started");
	if (!i->n)
		return result(36, "no asset was selected");
	i->state = 1;
	return result(0, "");
}
NE_EXPORT uint8_t InstallationAdapter_GetIsActive(mh_inst *i) { return i->state == 1; }
NE_EXPORT uint8_t InstallationAdapter_GetIsFinished(mh_inst *i) { return i->state == 2; }
NE_EXPORT mh_set *InstallationAdapter_GetAssets(mh_inst *i) { return set_of(i->v, i->n); }

/* the contexts handed to the installation strategy; a decision made on one is kept on the installation */
NE_EXPORT void AssetContextAdapter_Destruct(mh_ctx *c) { free(c); }
NE_EXPORT void AssetDownloadStartedContextAdapter_Destruct(mh_ctx *c) { free(c); }
NE_EXPORT mh_asset *AssetContextAdapter_GetAsset(mh_ctx *c) { return asset_of(c->e); }
#define DECIDE(Fn, D) NE_EXPORT mh_result *Fn(mh_ctx *c) { c->i->decision = D; return result(0, ""); }
DECIDE(AssetReadyForDownloadContextAdapter_Download, 1) DECIDE(AssetReadyForPostProcessContextAdapter_PostProcess, 1)
DECIDE(AssetDownloadErrorContextAdapter_Retry, 3)
NE_EXPORT void AssetDownloadErrorContextAdapter_Fail(mh_ctx *c) { c->i->decision = 4; }
NE_EXPORT mh_result *AssetDownloadErrorContextAdapter_GetResult(mh_ctx *c) { return result(c->code, "the asset file is missing from the asset folder"); }
NE_EXPORT uint8_t AssetDownloadErrorContextAdapter_IsErrorRecoverable(mh_ctx *c) { return 0; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload(mh_istrat *s, mh_ctx *c) { c->i->decision = 1; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess(mh_istrat *s, mh_ctx *c) { c->i->decision = 1; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnDownloadError(mh_istrat *s, mh_ctx *c) { c->i->decision = 4; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnDownloadStarted(mh_istrat *s, mh_ctx *c) { }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnInstalled(mh_istrat *s, mh_ctx *c) { }

/* installation events */
NE_EXPORT void InstallationStartedEventData_private_Destruct(mh_event *e) { free(e); }
NE_EXPORT void InstallationProgressEventData_private_Destruct(mh_event *e) { free(e); }
NE_EXPORT void InstallationFinishedEventData_private_Destruct(mh_event *e) { free(e); }
NE_EXPORT mh_set *InstallationStartedEventData_private_GetContext(mh_event *e) { return set_of(e->i->v, e->i->n); }
NE_EXPORT mh_set *InstallationProgressEventData_private_GetContext(mh_event *e) { return set_of(e->i->v, e->i->n); }
NE_EXPORT mh_set *InstallationFinishedEventData_private_GetContext(mh_event *e) { return set_of(e->i->v, e->i->n); }
NE_EXPORT int InstallationProgressEventData_private_GetState(mh_event *e) { return e->state; }
NE_EXPORT mh_progress *InstallationProgressEventData_private_GetProgress(mh_event *e)
{
	mh_progress *p = malloc(sizeof *p);
	p->target = e->i->total; p->current = e->i->done;
	return p;
}
NE_EXPORT uint8_t InstallationFinishedEventData_private_IsFailed(mh_event *e) { return e->i->failed; }
NE_EXPORT uint8_t InstallationFinishedEventData_private_IsSucceeded(mh_event *e) { return !e->i->failed; }
NE_EXPORT mh_result *InstallationFinishedEventData_private_GetResult(mh_event *e) { return result(e->i->code, ""); }
NE_EXPORT void ProgressAdapter_Destruct(mh_progress *p) { free(p); }
NE_EXPORT double ProgressAdapter_GetPercentageComplete(mh_progress *p) { return p->target ? 100.0 * p->current / p->target : 100.0; }

static mh_event *event(mh_inst *i, int state) { mh_event *e = malloc(sizeof *e); e->i = i; e->state = state; return e; }
static mh_ctx *ctx(mh_inst *i, int code) { mh_ctx *c = malloc(sizeof *c); c->i = i; c->e = i->v[i->pos]; c->code = code; return c; }
static int copy_file(const char *from, const char *to)
{
	char buf[65536];
	size_t n;
	FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
	if (out)
		while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
	if (in) fclose(in);
	return out ? fclose(out) : -1;
}
static void make_dirs(const char *dir)
{
	char *p = ne_strdup(dir);
	for (char *s = p + 1; *s; s++)
		if (*s == '/') { *s = 0; mkdir(p, 0755); *s = '/'; }
	mkdir(p, 0755);
	free(p);
}
static void step(mh_inst *i)
{
	mh_istrat *s = i->s;
	if (!i->reported) { i->reported = 1; i->on_started(i->weak, event(i, 0)); }
	if (i->pos < i->n) {
		mh_entry *e = i->v[i->pos];
		char *tmp = join(i->m->temp_dir, e->file), *dst = join(i->m->inst_dir, e->file);
		i->decision = 0;
		s->rfd(s->weak, ctx(i, 0));   /* an asset the strategy doesn't download yet is asked again on the next Update */
		if (i->decision == 1) {
			s->dstart(s->weak, ctx(i, 0));
			make_dirs(i->m->temp_dir);
			if (copy_file(e->path, tmp)) {
				i->decision = 0;
				s->derr(s->weak, ctx(i, 23));   /* ErrorAssetNotFoundOnServer; Retry asks again on the next Update */
				if (i->decision == 4) { i->failed = 1; i->code = 23; }
			} else {
				i->decision = 0;
				s->rpp(s->weak, ctx(i, 0));
				make_dirs(i->m->inst_dir);
				if (i->decision == 1 && rename(tmp, dst) == 0) {
					e->installed = 1;
					set_str(&e->ipath, dst);
					s->installed(s->weak, ctx(i, 0));
					i->done += e->size; i->pos++;
				}
			}
		}
		free(tmp); free(dst);
		if (!i->failed)
			i->on_progress(i->weak, event(i, 0));
	}
	if (i->pos >= i->n || i->failed) {
		i->state = 2;
		i->on_progress(i->weak, event(i, 2));
		i->on_finished(i->weak, event(i, 0));
	}
}
NE_EXPORT void AssetManagerAdapter_Update(mh_mgr *m)
{
	mh_inst *run[64];
	int n = 0;
	if (m->state == 1 || m->state == 3) {
		mh_mctx *c = malloc(sizeof *c);
		c->m = m; c->code = m->code;
		m->state = m->state == 1 ? 2 : 4;
		(m->state == 2 ? m->strat->ok : m->strat->err)(m->strat->weak, c);
	}
	for (int k = 0; k < m->ninst; k++)
		if (m->insts[k]->state == 1) run[n++] = m->insts[k];
	for (int k = 0; k < n; k++)
		step(run[k]);
}

/* Stand-in for the native asset downloader that 003_Manhattan binds (AssetManagerAdapter_*, ...).
   There is no download server: the catalog is the local folder that Settings.PandoraUrl names
   (a path, or file:// URL); a URL to this machine (http(s):// to localhost, *.localhost, 127.*, [::1]) is served
   from the folder that $GAME_ASSETS_DIR names, and with no such setting its catalog is empty
   (version 0, no asset). Each regular file in it is one asset (a pack, kept as it is: a zip pack
   is installed as that zip), and the folder's modification time (seconds) is the catalog version.
   An installation copies the selected files into the temp folder, then moves them into the
   installation folder. An update check reads the folder again; switching to it makes the new listing
   the catalog. Events (initialization, update check, switch, installation and uninstallation) fire
   from AssetManager.Update, each one on the Update after the call that asked for it. An asset counts
   as installed only while the installation folder holds its catalog file's bytes: a changed asset is
   installed anew. */
#include "manhattan.h"
#include <stdio.h>
#include <dirent.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <unistd.h>

typedef struct { H (*alloc)(H); void (*free)(H); void (*ok)(H, void *); void (*err)(H, void *); void (*upd_ok)(H, void *); void (*upd_err)(H, void *);
	void (*sw_ok)(H, void *); void (*sw_err)(H, void *); H weak; H strong; } mh_amstrat;
typedef struct { H (*alloc)(H); void (*free)(H); void (*rfd)(H, void *); void (*derr)(H, void *); void (*rpp)(H, void *);
	void (*pperr)(H, void *); void (*dstart)(H, void *); void (*installed)(H, void *); H weak; H strong; } mh_istrat;
typedef struct { int code; char *desc; } mh_result;
typedef struct { mh_entry **v; int n; } mh_set;
typedef struct { mh_entry **v; int n, pos; } mh_enum;
typedef struct { mh_entry *e; } mh_asset;
typedef struct mh_inst mh_inst;
typedef struct mh_uninst mh_uninst;
typedef int (*mh_selector)(H, void *);
typedef int (*mh_sorter)(H, void *, void *);
typedef struct {
	mh_amstrat *strat; H strat_strong; mh_selector sel; mh_sorter sort; H weak;
	char *src, *inst_dir, *temp_dir;
	mh_entry **e; int n;            /* the catalog in use */
	mh_entry **all; int nall;       /* every entry made, freed with the manager */
	int state, code; uint32_t version, previous;
	int check, switching; uint8_t paused;
	mh_entry **next; int nnext; uint32_t next_version;   /* the listing an update context switched to */
	mh_inst **insts; int ninst;
	mh_uninst **uninsts; int nuninst;
} mh_mgr;
enum { M_NONE, M_INIT_OK, M_READY, M_INIT_ERR, M_FAILED, M_TERMINATED };
struct mh_inst {
	mh_mgr *m; mh_istrat *s; H sel, sort, strong; mh_entry **v; int n, pos;
	int state, reported, failed, cancelled, reason, code, decision; uint8_t paused;
	uint64_t done, total, retries, started, updated, retry_at, paused_at, paused_total;
	mh_download download; mh_decompression decompression; float priority;
	H weak, running; H (*alloc)(H); void (*free)(H); void (*on_started)(H, void *); void (*on_progress)(H, void *); void (*on_finished)(H, void *);
};
struct mh_uninst {
	mh_mgr *m; mh_entry **v; int n; int state, cancelled, failed, code; uint8_t paused;
	H weak, running; H (*alloc)(H); void (*free)(H); void (*on_started)(H, void *); void (*on_finished)(H, void *);
};
typedef struct { mh_inst *i; mh_entry *e; int code; uint64_t dl, pp; } mh_ctx;
typedef struct { mh_inst *i; int state; } mh_event;
typedef struct { mh_entry **v; int n; int cancelled, failed, code; } mh_uevent;
typedef struct { mh_mgr *m; int code; uint32_t version, previous; } mh_mctx;
typedef struct { mh_mgr *m; mh_entry **v; int n; uint32_t version; mh_selector sel; mh_sorter sort; uint8_t switched; } mh_uctx;
typedef struct { uint64_t target, current, dl, pp, start, end, paused; mh_entry **v; int n, pos; } mh_progress;

static char *ext[5] = { NULL };
static const char *ext_default[5] = { ".part", ".download", ".decompressed", "", ".json" };
static const char *ext_of(int t) { return ext[t] ? ext[t] : ext_default[t]; }
static mh_entry none = { NULL, NULL, NULL, NULL, 0, -1 };

static uint64_t now_ms(void) { struct timeval t; gettimeofday(&t, NULL); return (uint64_t)t.tv_sec * 1000 + t.tv_usec / 1000; }
static mh_result *result(int code, const char *desc) { mh_result *r = calloc(1, sizeof *r); r->code = code; r->desc = ne_strdup(desc); return r; }
static mh_asset *asset_of(mh_entry *e) { mh_asset *a = malloc(sizeof *a); a->e = e ? e : &none; return a; }
static mh_set *set_of(mh_entry **v, int n) { mh_set *s = calloc(1, sizeof *s); s->v = malloc(sizeof(mh_entry *) * (n ? n : 1)); memcpy(s->v, v, sizeof(mh_entry *) * n); s->n = n; return s; }
static char *join(const char *dir, const char *file, const char *suffix)
{
	char *r = malloc(strlen(dir) + strlen(file) + strlen(suffix) + 2);
	sprintf(r, "%s%s%s%s", dir, dir[0] && dir[strlen(dir) - 1] == '/' ? "" : "/", file, suffix);
	return r;
}
static void free_entry(mh_entry *e) { free(e->name); free(e->file); free(e->path); free(e->ipath); free(e); }
static void add(void ***v, int *n, void *x) { *v = realloc(*v, sizeof(void *) * (*n + 1)); (*v)[(*n)++] = x; }
static void drop(void **v, int *n, void *x) { for (int k = 0; k < *n; k++) if (v[k] == x) { v[k] = v[--*n]; return; } }
/* a started installation or uninstallation keeps its managed object alive until it finishes */
static void let_go(H *running, void (*fr)(H)) { H h = *running; *running = NULL; if (h) fr(h); }
static mh_info *info_of(mh_entry *e) { return mh_info_new(e->file, e->name, e->size, e->index, e->mandatory); }

/* folders */
static int folder(const char *env, const char *fallback, char *o, uint64_t cap) { const char *d = getenv(env); return snprintf(o, cap, "%s/", d && *d ? d : fallback); }
NE_EXPORT int AssetManagerAdapter_GetCacheFolder(char *o, uint64_t cap) { return folder("TMPDIR", "/tmp", o, cap); }
NE_EXPORT int AssetManagerAdapter_GetDocumentsFolder(char *o, uint64_t cap) { return folder("HOME", ".", o, cap); }
NE_EXPORT const char *AssetManagerAdapter_GetDLCRootFolder(void)
{
	static char root[4096];
	int n = AssetManagerAdapter_GetCacheFolder(root, sizeof root);
	snprintf(root + n, sizeof root - n, "dlc/");
	return root;
}
NE_EXPORT uint32_t AssetManagerAdapter_GetProtocolVersion(void) { return 1; }
NE_EXPORT int AssetManagerAdapter_GetFileTypeExtension(int t, char *o, uint64_t cap) { return t < 0 || t > 4 ? -1 : snprintf(o, cap, "%s", ext_of(t)); }
NE_EXPORT void AssetManagerAdapter_SetFileTypeExtension(int t, const char *v) { if (t >= 0 && t <= 4) ne_set_str(&ext[t], v ? v : ""); }
/* the stand-in has no scheduler of its own: its work and events run in AssetManager.Update */
NE_EXPORT void AssetManagerAdapter_jasync_FlushEvents(void) { }
NE_EXPORT void AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers(void) { }

/* result */
NE_EXPORT void ResultAdapter_Destruct(mh_result *r) { free(r->desc); free(r); }
NE_EXPORT uint8_t ResultAdapter_GetIsSucceeded(mh_result *r) { return r->code == 0; }
NE_EXPORT uint8_t ResultAdapter_GetIsFailed(mh_result *r) { return r->code != 0; }
NE_EXPORT int ResultAdapter_GetCode(mh_result *r) { return r->code; }
NE_EXPORT const char *ResultAdapter_GetDescription(mh_result *r) { return r->desc; }
NE_EXPORT mh_result *ResultAdapter_GetInnerResult(mh_result *r) { return NULL; }
NE_EXPORT const char *ResultAdapter_GetSource(mh_result *r) { return "Manhattan"; }

/* strategies: an owner keeps its strategy alive through a strong handle while it uses it */
NE_EXPORT mh_amstrat *AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(
	void *alloc, void *fr, void *ok, void *err, void *uok, void *uerr, void *sok, void *serr)
{
	mh_amstrat *s = calloc(1, sizeof *s);
	s->alloc = alloc; s->free = fr; s->ok = ok; s->err = err; s->upd_ok = uok; s->upd_err = uerr; s->sw_ok = sok; s->sw_err = serr;
	return s;
}
NE_EXPORT void AssetManagerStrategyAdapter_Destruct(mh_amstrat *s) { free(s); }
NE_EXPORT void AssetManagerStrategyAdapter_SetWeakGCHandle(mh_amstrat *s, H w) { s->weak = w; }
NE_EXPORT uint8_t AssetManagerStrategyAdapter_IsAlreadyOwned(mh_amstrat *s) { return s->strong != NULL; }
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
static void own(mh_mgr *m, mh_amstrat *s)
{
	if (m->strat) { m->strat->strong = NULL; m->strat->free(m->strat_strong); }
	m->strat = s;
	m->strat_strong = s->strong = s->alloc(s->weak);
}

/* asset manager */
NE_EXPORT mh_mgr *AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(mh_amstrat *s, void *sel, void *sort)
{
	mh_mgr *m = calloc(1, sizeof *m);
	m->sel = sel; m->sort = sort;
	own(m, s);
	return m;
}
NE_EXPORT void AssetManagerAdapter_SetWeakGCHandle(mh_mgr *m, H w) { m->weak = w; }
NE_EXPORT void AssetManagerAdapter_Destruct(mh_mgr *m)
{
	for (int i = 0; i < m->ninst; i++) { m->insts[i]->m = NULL; let_go(&m->insts[i]->running, m->insts[i]->free); }
	for (int i = 0; i < m->nuninst; i++) { m->uninsts[i]->m = NULL; let_go(&m->uninsts[i]->running, m->uninsts[i]->free); }
	for (int i = 0; i < m->nall; i++) free_entry(m->all[i]);
	for (int i = 0; i < m->nnext; i++) free_entry(m->next[i]);
	m->strat->strong = NULL;
	m->strat->free(m->strat_strong);
	free(m->all); free(m->e); free(m->next); free(m->insts); free(m->uninsts); free(m->src); free(m->inst_dir); free(m->temp_dir); free(m);
}
static int by_file(const void *a, const void *b) { return strcmp((*(mh_entry **)a)->file, (*(mh_entry **)b)->file); }
/* the catalog folder of a Pandora URL: NULL for this machine with no folder set (an empty catalog) */
static char *source_of(const char *url)
{
	const char *d;
	if (!url) return ne_strdup("");
	if (!strncmp(url, "file://", 7)) return ne_strdup(url + 7);
	if ((strncmp(url, "http://", 7) && strncmp(url, "https://", 8)) || !ne_local_url(url))
		return ne_strdup(url);
	d = getenv("GAME_ASSETS_DIR");
	return d && *d ? ne_strdup(d) : NULL;
}
/* 1 when two files hold the same bytes: an installed file is the catalog's only while it does */
static int same_bytes(const char *a, const char *b)
{
	long n = 0, k = 0;
	char *x = ne_read_file(a, &n), *y = x ? ne_read_file(b, &k) : NULL;
	int same = y && n == k && !memcmp(x, y, n);
	free(x); free(y);
	return same;
}
/* reads the catalog folder: a new entry for each of its files, installed when the installation folder holds its bytes */
static int scan(mh_mgr *m, mh_entry ***out, int *n, uint32_t *version)
{
	DIR *d;
	struct dirent *de;
	struct stat st;
	*out = NULL; *n = 0;
	if (!m->src) { *version = 0; return 0; }
	if (!m->src || !*m->src || stat(m->src, &st) || !(d = opendir(m->src)))
		return -1;
	*version = (uint32_t)st.st_mtime;
	while ((de = readdir(d))) {
		char *p = join(m->src, de->d_name, "");
		struct stat fs;
		if (stat(p, &fs) || !S_ISREG(fs.st_mode)) { free(p); continue; }
		mh_entry *e = calloc(1, sizeof *e);
		char *dot;
		e->file = ne_strdup(de->d_name); e->name = ne_strdup(de->d_name); e->path = p; e->size = fs.st_size;
		if ((dot = strrchr(e->name, '.')) && dot != e->name) *dot = 0;
		add((void ***)out, n, e);
	}
	closedir(d);
	qsort(*out, *n, sizeof(mh_entry *), by_file);
	for (int i = 0; i < *n; i++) {
		mh_entry *e = (*out)[i];
		char *ip = join(m->inst_dir, e->file, ext_of(3));
		e->index = i;
		if ((e->installed = same_bytes(e->path, ip))) e->ipath = ip; else free(ip);
	}
	return 0;
}
NE_EXPORT mh_result *AssetManagerAdapter_Initialize(mh_mgr *m, mh_settings *s)
{
	if (m->state)
		return result(10, "already initialized");
	free(m->src); m->src = source_of(s->s[S_PANDORA]);
	ne_set_str(&m->inst_dir, s->s[S_INST] ? s->s[S_INST] : "");
	ne_set_str(&m->temp_dir, s->s[S_TEMP] ? s->s[S_TEMP] : "");
	if (scan(m, &m->e, &m->n, &m->version)) {
		m->state = M_INIT_ERR; m->code = 6;   /* ErrorInvalidPandoraURL, reported to the strategy on Update */
		return result(0, "");
	}
	for (int i = 0; i < m->n; i++) add((void ***)&m->all, &m->nall, m->e[i]);
	m->state = M_INIT_OK;
	return result(0, "");
}
/* the catalog is the folder of the settings with either installation method; the metadata is not read */
NE_EXPORT mh_result *AssetManagerAdapter_Initialize0(mh_mgr *m, int method, mh_settings *s, void *meta) { return AssetManagerAdapter_Initialize(m, s); }
NE_EXPORT mh_result *AssetManagerAdapter_UpdatePandoraURL(mh_mgr *m, const char *url)
{
	free(m->src); m->src = source_of(url);
	return result(0, "");
}
NE_EXPORT uint8_t AssetManagerAdapter_IsInitialized(mh_mgr *m) { return m->state == M_READY; }
NE_EXPORT uint8_t AssetManagerAdapter_IsCheckingUpdate(mh_mgr *m) { return m->check != 0; }
NE_EXPORT uint8_t AssetManagerAdapter_IsTerminated(mh_mgr *m) { return m->state == M_TERMINATED; }
NE_EXPORT uint32_t AssetManagerAdapter_GetVersion(mh_mgr *m) { return m->version; }
NE_EXPORT mh_result *AssetManagerAdapter_SetStrategy(mh_mgr *m, mh_amstrat *s) { if (s != m->strat) own(m, s); return result(0, ""); }

/* selection and order of the catalog, through the manager's selector and sorter functions */
static mh_set *select_assets(mh_mgr *m, H sel, H sort)
{
	mh_set *s = set_of(m->e, 0);
	s->v = realloc(s->v, sizeof(mh_entry *) * (m->n ? m->n : 1));
	for (int i = 0; i < m->n; i++)
		if (m->sel(sel, asset_of(m->e[i])))
			s->v[s->n++] = m->e[i];
	for (int i = 1; sort && i < s->n; i++)
		for (int k = i; k > 0 && m->sort(sort, asset_of(s->v[k]), asset_of(s->v[k - 1])); k--) {
			mh_entry *t = s->v[k]; s->v[k] = s->v[k - 1]; s->v[k - 1] = t;
		}
	return s;
}
NE_EXPORT mh_set *AssetManagerAdapter_GetAssets(mh_mgr *m, H sel) { return select_assets(m, sel, NULL); }
NE_EXPORT mh_set *AssetManagerAdapter_GetAssets0(mh_mgr *m, H sel, H sort) { return select_assets(m, sel, sort); }
NE_EXPORT mh_asset *AssetManagerAdapter_GetAsset(mh_mgr *m, H sel)
{
	for (int i = 0; i < m->n; i++)
		if (m->sel(sel, asset_of(m->e[i])))
			return asset_of(m->e[i]);
	return NULL;
}
NE_EXPORT uint64_t AssetManagerAdapter_ComputeRequiredDiskSpace(mh_mgr *m)
{
	uint64_t n = 0;
	for (int i = 0; i < m->n; i++) if (!m->e[i]->installed) n += m->e[i]->size;
	return n;
}
/* removes the files of the installation folder that the catalog does not list, and the temp folder's files */
static void clean_up(mh_mgr *m)
{
	const char *dirs[2] = { m->inst_dir, m->temp_dir };
	for (int k = 0; k < 2; k++) {
		DIR *d = dirs[k] && *dirs[k] ? opendir(dirs[k]) : NULL;
		struct dirent *de;
		while (d && (de = readdir(d))) {
			char *p = join(dirs[k], de->d_name, "");
			struct stat st;
			int listed = 0;
			for (int i = 0; k == 0 && i < m->n; i++) {
				char *ip = join(m->inst_dir, m->e[i]->file, ext_of(3));
				listed |= !strcmp(ip, p);
				free(ip);
			}
			if (!listed && !stat(p, &st) && S_ISREG(st.st_mode)) unlink(p);
			free(p);
		}
		if (d) closedir(d);
	}
}
NE_EXPORT mh_result *AssetManagerAdapter_CleanUp(mh_mgr *m) { clean_up(m); return result(0, ""); }
NE_EXPORT mh_result *AssetManagerAdapter_CheckUpdate(mh_mgr *m)
{
	if (m->state != M_READY)
		return result(7, "the asset manager is not initialized");
	if (m->check)
		return result(11, "an update check is in progress");
	m->check = 1;
	return result(0, "");
}
NE_EXPORT mh_result *AssetManagerAdapter_Pause(mh_mgr *m)
{
	if (m->paused)
		return result(45, "already paused");
	m->paused = 1;
	return result(0, "");
}
NE_EXPORT mh_result *AssetManagerAdapter_Resume(mh_mgr *m) { m->paused = 0; return result(0, ""); }
static void cancel(mh_inst *i, int reason)
{
	if (i->state == 2 || i->cancelled)
		return;
	i->cancelled = 1; i->reason = reason; i->code = 38;   /* ErrorInstallationCancelled */
	if (i->state == 0)
		i->state = 2;   /* never started: nothing to report */
}
static void cancel_all(mh_mgr *m, int reason) { for (int k = 0; k < m->ninst; k++) cancel(m->insts[k], reason); }
NE_EXPORT mh_result *AssetManagerAdapter_CancelAll(mh_mgr *m) { cancel_all(m, 1); return result(0, ""); }
NE_EXPORT void AssetManagerAdapter_Terminate(mh_mgr *m) { cancel_all(m, 3); m->check = m->switching = 0; m->state = M_TERMINATED; }

/* contexts of the asset manager's strategy */
static mh_mctx *mctx(mh_mgr *m, int code) { mh_mctx *c = calloc(1, sizeof *c); c->m = m; c->code = code; c->version = m->version; c->previous = m->previous; return c; }
NE_EXPORT void InitializedContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT uint32_t InitializedContextAdapter_GetVersion(mh_mctx *c) { return c->version; }
NE_EXPORT mh_result *InitializedContextAdapter_CheckUpdate(mh_mctx *c) { return AssetManagerAdapter_CheckUpdate(c->m); }
NE_EXPORT void InitializationErrorContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT mh_result *InitializationErrorContextAdapter_GetResult(mh_mctx *c) { return result(c->code, "the asset folder named by the settings cannot be read"); }
/* lets the manager be initialized again */
NE_EXPORT mh_result *InitializationErrorContextAdapter_Cleanup(mh_mctx *c) { c->m->state = M_NONE; return result(0, ""); }
NE_EXPORT void UpdateErrorContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT mh_result *UpdateErrorContextAdapter_GetResult(mh_mctx *c) { return result(c->code, "the asset folder named by the settings cannot be read"); }
NE_EXPORT uint32_t UpdateErrorContextAdapter_GetCurrentVersion(mh_mctx *c) { return c->m->version; }
NE_EXPORT mh_result *UpdateErrorContextAdapter_Retry(mh_mctx *c) { return AssetManagerAdapter_CheckUpdate(c->m); }
NE_EXPORT void SwitchedToUpdateContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT void SwitchedToUpdateContextAdapter_CleanUp(mh_mctx *c) { clean_up(c->m); }
NE_EXPORT uint32_t SwitchedToUpdateContextAdapter_GetVersion(mh_mctx *c) { return c->version; }
NE_EXPORT uint32_t SwitchedToUpdateContextAdapter_GetPreviousVersion(mh_mctx *c) { return c->previous; }
NE_EXPORT void SwitchedToUpdateErrorContextAdapter_Destruct(mh_mctx *c) { free(c); }
NE_EXPORT mh_result *SwitchedToUpdateErrorContextAdapter_Retry(mh_mctx *c)
{
	if (!c->m->next)
		return result(3, "no update to switch to");
	c->m->switching = 1;
	return result(0, "");
}
NE_EXPORT mh_result *SwitchedToUpdateErrorContextAdapter_GetResult(mh_mctx *c) { return result(c->code, "an installation is in progress"); }
NE_EXPORT uint32_t SwitchedToUpdateErrorContextAdapter_GetCurrentVersion(mh_mctx *c) { return c->m->version; }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationOk(mh_amstrat *s, mh_mctx *c) { }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnInitializationError(mh_amstrat *s, mh_mctx *c) { }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckOk(mh_amstrat *s, mh_uctx *c) { if (c->version != c->m->version) { c->switched = 1; c->m->switching = 1; } }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnUpdateCheckError(mh_amstrat *s, mh_mctx *c) { }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateOk(mh_amstrat *s, mh_mctx *c) { clean_up(c->m); }
NE_EXPORT void DefaultAssetManagerStrategyAdapter_DefaultOnSwitchedToUpdateError(mh_amstrat *s, mh_mctx *c) { }

/* update context: the catalog in use and the one the check read */
static void give_next(mh_uctx *c)
{
	mh_mgr *m = c->m;
	for (int i = 0; i < m->nnext; i++) free_entry(m->next[i]);
	free(m->next);
	m->next = c->v; m->nnext = c->n; m->next_version = c->version;
	c->v = NULL; c->n = 0;
}
NE_EXPORT void UpdateContextAdapter_Destruct(mh_uctx *c)
{
	if (c->switched) give_next(c);
	for (int i = 0; i < c->n; i++) free_entry(c->v[i]);
	free(c->v); free(c);
}
NE_EXPORT void UpdateContextAdapter_SetCallbackInformation(mh_uctx *c, void *sel, void *sort) { c->sel = sel; c->sort = sort; }
NE_EXPORT uint32_t UpdateContextAdapter_GetCurrentVersion(mh_uctx *c) { return c->m->version; }
NE_EXPORT uint32_t UpdateContextAdapter_GetNewVersion(mh_uctx *c) { return c->version; }
NE_EXPORT uint8_t UpdateContextAdapter_IsUpdate(mh_uctx *c) { return c->version != c->m->version; }
/* a new asset information for each listed asset (the caller destroys it), chosen and ordered by the context's functions */
static void infos(mh_uctx *c, mh_entry **v, int n, H sel, H sort, mh_info ***o, int *size)
{
	*o = calloc(n + 1, sizeof(mh_info *)); *size = 0;
	for (int i = 0; i < n; i++)
		if (!sel || c->sel(sel, info_of(v[i])))
			(*o)[(*size)++] = info_of(v[i]);
	for (int i = 1; sort && i < *size; i++)
		for (int k = i; k > 0 && c->sort(sort, mh_info_copy((*o)[k]), mh_info_copy((*o)[k - 1])); k--) {
			mh_info *t = (*o)[k]; (*o)[k] = (*o)[k - 1]; (*o)[k - 1] = t;
		}
}
NE_EXPORT void UpdateContextAdapter_GetCurrentAssets(mh_uctx *c, H sel, H sort, mh_info ***o, int *n) { infos(c, c->m->e, c->m->n, sel, sort, o, n); }
NE_EXPORT void UpdateContextAdapter_GetCurrentAssets0(mh_uctx *c, mh_info ***o, int *n) { infos(c, c->m->e, c->m->n, NULL, NULL, o, n); }
NE_EXPORT void UpdateContextAdapter_GetNewAssets(mh_uctx *c, H sel, H sort, mh_info ***o, int *n) { infos(c, c->v, c->n, sel, sort, o, n); }
NE_EXPORT void UpdateContextAdapter_GetNewAssets0(mh_uctx *c, mh_info ***o, int *n) { infos(c, c->v, c->n, NULL, NULL, o, n); }
NE_EXPORT void UpdateContextAdapter_GetCurrentAssets_DeleteMemory(mh_info **o) { free(o); }
NE_EXPORT void UpdateContextAdapter_GetCurrentAssets0_DeleteMemory(mh_info **o) { free(o); }
NE_EXPORT void UpdateContextAdapter_GetNewAssets_DeleteMemory(mh_info **o) { free(o); }
NE_EXPORT void UpdateContextAdapter_GetNewAssets0_DeleteMemory(mh_info **o) { free(o); }
/* the switch happens on the next Update: the new listing becomes the catalog */
NE_EXPORT mh_result *UpdateContextAdapter_SwitchTo0(mh_uctx *c, int cancel_option)
{
	c->switched = 1; c->m->switching = 1;
	if (cancel_option == 1)
		cancel_all(c->m, 2);   /* CancellationReason.TOCUpdate */
	return result(0, "");
}
NE_EXPORT mh_result *UpdateContextAdapter_SwitchTo(mh_uctx *c) { return UpdateContextAdapter_SwitchTo0(c, 0); }

/* asset */
NE_EXPORT mh_asset *AssetAdapter_Construct_(void) { return asset_of(NULL); }
NE_EXPORT mh_asset *AssetAdapter_Invalid(void) { return asset_of(NULL); }
NE_EXPORT void AssetAdapter_Destruct(mh_asset *a) { free(a); }
NE_EXPORT uint8_t AssetAdapter_GetIsValid(mh_asset *a) { return a->e != &none; }
NE_EXPORT const char *AssetAdapter_GetName(mh_asset *a) { return a->e->name; }
NE_EXPORT const char *AssetAdapter_GetFileName(mh_asset *a) { return a->e->file; }
NE_EXPORT uint64_t AssetAdapter_GetSizeInBytes(mh_asset *a) { return a->e->size; }
NE_EXPORT uint64_t AssetAdapter_GetChunkSizeInBytes(mh_asset *a) { return a->e->size; }
NE_EXPORT uint8_t AssetAdapter_GetIsActive(mh_asset *a) { return a->e != &none; }
NE_EXPORT uint8_t AssetAdapter_GetIsCompressed(mh_asset *a) { return 0; }
NE_EXPORT uint8_t AssetAdapter_GetIsInstalled(mh_asset *a) { return a->e->installed; }
NE_EXPORT uint8_t AssetAdapter_GetIsMandatory(mh_asset *a) { return a->e->mandatory; }
NE_EXPORT uint8_t AssetAdapter_GetIsRequired(mh_asset *a) { return a->e->required; }
NE_EXPORT void AssetAdapter_SetIsRequired(mh_asset *a, uint8_t v) { if (a->e != &none) a->e->required = v; }
NE_EXPORT void AssetAdapter_SetPreservationPriority(mh_asset *a, float v) { if (a->e != &none) a->e->preservation = v; }
NE_EXPORT void AssetAdapter_SetDownloadPriority(mh_asset *a, float v) { if (a->e != &none) a->e->download_priority = v; }
NE_EXPORT uint64_t AssetAdapter_ComputeRequiredDiskSpace(mh_asset *a) { return a->e->installed ? 0 : a->e->size; }
NE_EXPORT int64_t AssetAdapter_GetIndex(mh_asset *a) { return a->e->index; }
static int same(mh_entry *a, mh_entry *b) { return a == b || (a->file && b->file && !strcmp(a->file, b->file)); }
NE_EXPORT uint8_t AssetAdapter_IsEqual(mh_asset *a, mh_asset *b) { return b && same(a->e, b->e); }
NE_EXPORT int AssetAdapter_GetInstalledFilePath(mh_asset *a, char *o, uint64_t cap) { return snprintf(o, cap, "%s", a->e->installed ? a->e->ipath : ""); }
NE_EXPORT uint8_t CommonAssetSelectorAdapter_All(mh_asset *a) { return 1; }
NE_EXPORT uint8_t CommonAssetSelectorAdapter_IsActive(mh_asset *a) { return AssetAdapter_GetIsActive(a); }
NE_EXPORT uint8_t CommonAssetSelectorAdapter_IsMandatory(mh_asset *a) { return a->e->mandatory; }
NE_EXPORT uint8_t CommonAssetSelectorAdapter_IsIndexed(mh_asset *a) { return a->e->index >= 0; }
NE_EXPORT uint8_t CommonAssetSelectorAdapter_IsOnDemand(mh_asset *a) { return !a->e->mandatory; }
NE_EXPORT void CommonAssetSelectorAdapter_Destruct(void *s) { free(s); }
/* the catalog's order */
NE_EXPORT uint8_t CommonAssetSorterAdapter_TOCAssetSorter(mh_asset *a, mh_asset *b) { return a->e->index < b->e->index; }
NE_EXPORT void CommonAssetSorterAdapter_Destruct(void *s) { free(s); }

/* asset set */
NE_EXPORT void AssetSetAdapter_Destruct(mh_set *s) { free(s->v); free(s); }
#define SET_ALL(Fn, Test) NE_EXPORT uint8_t Fn(mh_set *s) { for (int i = 0; i < s->n; i++) if (!(s->v[i]->Test)) return 0; return 1; }
SET_ALL(AssetSetAdapter_GetIsRequired, required) SET_ALL(AssetSetAdapter_GetIsMandatory, mandatory) SET_ALL(AssetSetAdapter_GetIsInstalled, installed)
NE_EXPORT uint8_t AssetSetAdapter_GetIsValid(mh_set *s) { return 1; }
NE_EXPORT uint64_t AssetSetAdapter_GetSizeInBytes(mh_set *s) { uint64_t n = 0; for (int i = 0; i < s->n; i++) n += s->v[i]->size; return n; }
NE_EXPORT void AssetSetAdapter_SetPreservationPriority(mh_set *s, float v) { for (int i = 0; i < s->n; i++) s->v[i]->preservation = v; }
NE_EXPORT uint8_t AssetSetAdapter_IsEqual(mh_set *a, mh_set *b)
{
	if (!b || a->n != b->n)
		return 0;
	for (int i = 0; i < a->n; i++) {
		int found = 0;
		for (int k = 0; k < b->n && !found; k++) found = same(a->v[i], b->v[k]);
		if (!found) return 0;
	}
	return 1;
}
NE_EXPORT mh_enum *AssetSetEnumerator_Construct_AssetSetAdapter(mh_set *s) { mh_enum *e = calloc(1, sizeof *e); mh_set *c = set_of(s->v, s->n); e->v = c->v; e->n = c->n; e->pos = -1; free(c); return e; }
NE_EXPORT void AssetSetEnumerator_Destruct(mh_enum *e) { free(e->v); free(e); }
NE_EXPORT void AssetSetEnumerator_Reset(mh_enum *e) { e->pos = -1; }
NE_EXPORT uint8_t AssetSetEnumerator_MoveNext(mh_enum *e) { if (e->pos < e->n) e->pos++; return e->pos < e->n; }
NE_EXPORT mh_asset *AssetSetEnumerator_Get(mh_enum *e) { return e->pos >= 0 && e->pos < e->n ? asset_of(e->v[e->pos]) : NULL; }

/* installation */
static mh_inst *create_installation(mh_mgr *m, H sel, H sort, mh_istrat *s, mh_isettings *settings)
{
	mh_inst *i = calloc(1, sizeof *i);
	mh_set *set = select_assets(m, sel, sort);
	i->m = m; i->s = s; i->sel = sel; i->sort = sort; i->v = set->v; i->n = set->n;
	for (int k = 0; k < i->n; k++) i->total += i->v[k]->size;
	free(set);
	if (settings && settings->download) i->download = *settings->download;
	if (settings && settings->decompression) i->decompression = *settings->decompression;
	i->strong = s->strong = s->alloc(s->weak);
	add((void ***)&m->insts, &m->ninst, i);
	return i;
}
NE_EXPORT mh_inst *AssetManagerAdapter_CreateInstallation(mh_mgr *m, int policy, H sel, mh_istrat *s) { return create_installation(m, sel, NULL, s, NULL); }
NE_EXPORT mh_inst *AssetManagerAdapter_CreateInstallation0(mh_mgr *m, int policy, H sel, mh_istrat *s, mh_isettings *st) { return create_installation(m, sel, NULL, s, st); }
NE_EXPORT mh_inst *AssetManagerAdapter_CreateInstallation1(mh_mgr *m, int policy, H sel, H sort, mh_istrat *s) { return create_installation(m, sel, sort, s, NULL); }
NE_EXPORT mh_inst *AssetManagerAdapter_CreateInstallation2(mh_mgr *m, int policy, H sel, H sort, mh_istrat *s, mh_isettings *st) { return create_installation(m, sel, sort, s, st); }
NE_EXPORT void InstallationAdapter_Destruct(mh_inst *i)
{
	if (i->m)
		drop((void **)i->m->insts, &i->m->ninst, i);
	let_go(&i->running, i->free);
	i->s->free(i->sel);
	if (i->sort) i->s->free(i->sort);
	i->s->strong = NULL;
	i->s->free(i->strong);
	free(i->v); free(i);
}
NE_EXPORT void InstallationAdapter_SetCallbackInformation(mh_inst *i, H weak, void *alloc, void *fr, void *st, void *pr, void *fi)
{
	i->weak = weak; i->alloc = alloc; i->free = fr; i->on_started = st; i->on_progress = pr; i->on_finished = fi;
}
NE_EXPORT mh_result *InstallationAdapter_SetInstallationStrategy(mh_inst *i, mh_istrat *s)
{
	if (i->state)
		return result(43, "the installation was already started");
	if (s->strong)
		return result(3, "the strategy serves another installation");
	i->s->strong = NULL; i->s->free(i->strong);
	i->s = s; i->strong = s->strong = s->alloc(s->weak);
	return result(0, "");
}
NE_EXPORT mh_result *InstallationAdapter_Start(mh_inst *i)
{
	if (!i->m || i->m->state != M_READY)
		return result(7, "the asset manager is not initialized");
	if (i->state)
		return result(43, "the installation was already started");
	if (!i->n)
		return result(36, "no asset was selected");
	i->state = 1; i->started = i->updated = now_ms();
	i->running = i->alloc(i->weak);
	return result(0, "");
}
NE_EXPORT mh_result *InstallationAdapter_Pause(mh_inst *i)
{
	if (i->state != 1)
		return result(i->state ? 44 : 42, "the installation is not running");
	if (i->paused)
		return result(45, "already paused");
	i->paused = 1; i->paused_at = now_ms();
	return result(0, "");
}
NE_EXPORT mh_result *InstallationAdapter_Resume(mh_inst *i)
{
	if (i->paused) { i->paused = 0; i->paused_total += now_ms() - i->paused_at; }
	return result(0, "");
}
NE_EXPORT mh_result *InstallationAdapter_Cancel(mh_inst *i) { if (i->state == 2) return result(44, "the installation has finished"); cancel(i, 1); return result(0, ""); }
NE_EXPORT uint8_t InstallationAdapter_GetIsActive(mh_inst *i) { return i->state == 1; }
NE_EXPORT uint8_t InstallationAdapter_GetIsFinished(mh_inst *i) { return i->state == 2; }
NE_EXPORT uint8_t InstallationAdapter_GetIsPaused(mh_inst *i) { return i->paused; }
NE_EXPORT uint8_t InstallationAdapter_GetIsCancelled(mh_inst *i) { return i->cancelled; }
NE_EXPORT mh_result *InstallationAdapter_GetResult(mh_inst *i) { return result(i->code, ""); }
NE_EXPORT int InstallationAdapter_GetCancellationReason(mh_inst *i) { return i->reason; }
NE_EXPORT uint64_t InstallationAdapter_GetStartedTime(mh_inst *i) { return i->started; }
NE_EXPORT uint64_t InstallationAdapter_GetUpdatedTime(mh_inst *i) { return i->updated; }
NE_EXPORT uint8_t InstallationAdapter_IsEqual(mh_inst *i, mh_inst *o) { return i == o; }
NE_EXPORT void InstallationAdapter_SetIsRequired(mh_inst *i, uint8_t v) { for (int k = 0; k < i->n; k++) i->v[k]->required = v; }
NE_EXPORT void InstallationAdapter_SetDownloadPriority(mh_inst *i, float v) { i->priority = v; for (int k = 0; k < i->n; k++) i->v[k]->download_priority = v; }
NE_EXPORT uint64_t InstallationAdapter_ComputeRequiredDiskSpace(mh_inst *i) { uint64_t n = 0; for (int k = 0; k < i->n; k++) if (!i->v[k]->installed) n += i->v[k]->size; return n; }
NE_EXPORT mh_set *InstallationAdapter_GetAssets(mh_inst *i) { return set_of(i->v, i->n); }

/* progress: a copy of the counts when it was asked for; bytes, times in ms since 1970, elapsed times in ns */
static mh_progress *progress(uint64_t target, uint64_t dl, uint64_t pp, mh_inst *i)
{
	mh_progress *p = calloc(1, sizeof *p);
	p->target = target; p->dl = dl; p->current = p->pp = pp;
	if (i) { p->start = i->started; p->end = i->state == 2 ? i->updated : 0; p->paused = i->paused_total + (i->paused ? now_ms() - i->paused_at : 0); }
	return p;
}
static mh_progress *set_progress(mh_inst *i)
{
	mh_progress *p = progress(i->total, i->done, i->done, i);
	mh_set *s = set_of(i->v, i->n);
	p->v = s->v; p->n = s->n; p->pos = i->pos;
	free(s);
	return p;
}
static mh_progress *part(mh_progress *p, uint64_t current) { mh_progress *r = progress(p->target, current, current, NULL); r->start = p->start; r->end = p->end; r->paused = p->paused; return r; }
NE_EXPORT void ProgressAdapter_Destruct(mh_progress *p) { free(p->v); free(p); }
NE_EXPORT uint64_t ProgressAdapter_GetTargetValue(mh_progress *p) { return p->target; }
NE_EXPORT uint64_t ProgressAdapter_GetCurrentValue(mh_progress *p) { return p->current; }
NE_EXPORT uint64_t ProgressAdapter_GetStartTime(mh_progress *p) { return p->start; }
NE_EXPORT uint64_t ProgressAdapter_GetEndTime(mh_progress *p) { return p->end; }
NE_EXPORT uint64_t ProgressAdapter_ComputeElapsed(mh_progress *p) { return p->start ? ((p->end ? p->end : now_ms()) - p->start) * 1000000 : 0; }
NE_EXPORT uint8_t ProgressAdapter_GetIsComplete(mh_progress *p) { return p->current >= p->target; }
NE_EXPORT double ProgressAdapter_GetPercentageComplete(mh_progress *p) { return p->target ? 100.0 * p->current / p->target : 100.0; }
NE_EXPORT mh_progress *AssetInstallationProgressAdapter_GetDownloadProgress(mh_progress *p) { return part(p, p->dl); }
NE_EXPORT mh_progress *AssetInstallationProgressAdapter_GetPostProcessProgress(mh_progress *p) { return part(p, p->pp); }
NE_EXPORT mh_progress *AssetSetInstallationProgressAdapter_Internal_GetDownloadProgress(mh_progress *p) { return part(p, p->dl); }
NE_EXPORT mh_progress *AssetSetInstallationProgressAdapter_Internal_GetPostProcessProgress(mh_progress *p) { return part(p, p->pp); }
NE_EXPORT uint64_t AssetSetInstallationProgressAdapter_ComputeElapsedPause(mh_progress *p) { return p->paused * 1000000; }
NE_EXPORT uint64_t AssetSetInstallationProgressAdapter_ComputeElapsedActive(mh_progress *p) { return ProgressAdapter_ComputeElapsed(p) - p->paused * 1000000; }
NE_EXPORT mh_progress *AssetSetInstallationProgressAdapter_Internal_GetAssetProgress(mh_progress *p, mh_asset *a)
{
	for (int k = 0; a && k < p->n; k++)
		if (same(p->v[k], a->e)) {
			uint64_t size = p->v[k]->size, done = k < p->pos ? size : 0;
			mh_progress *r = progress(size, done, done, NULL);
			r->start = p->start; r->end = p->end; r->paused = p->paused;
			return r;
		}
	return NULL;
}

/* the contexts handed to the installation strategy; a decision made on one is kept on the installation */
enum { D_NONE, D_GO, D_UNUSED, D_RETRY, D_FAIL, D_CANCEL };
NE_EXPORT void AssetContextAdapter_Destruct(mh_ctx *c) { free(c); }
NE_EXPORT void AssetDownloadStartedContextAdapter_Destruct(mh_ctx *c) { free(c); }
NE_EXPORT mh_asset *AssetContextAdapter_GetAsset(mh_ctx *c) { return asset_of(c->e); }
NE_EXPORT mh_asset *AssetDownloadStartedContextAdapter_GetAsset(mh_ctx *c) { return asset_of(c->e); }
static mh_progress *ctx_progress(mh_ctx *c) { return progress(c->e->size, c->dl, c->pp, c->i); }
NE_EXPORT mh_progress *AssetDownloadStartedContextAdapter_GetProgress(mh_ctx *c) { return ctx_progress(c); }
NE_EXPORT mh_progress *AssetReadyForDownloadContextAdapter_GetProgress(mh_ctx *c) { return ctx_progress(c); }
NE_EXPORT mh_progress *AssetReadyForPostProcessContextAdapter_GetProgress(mh_ctx *c) { return ctx_progress(c); }
NE_EXPORT mh_progress *AssetDownloadErrorContextAdapter_GetProgress(mh_ctx *c) { return ctx_progress(c); }
NE_EXPORT mh_progress *AssetInstalledContextAdapter_GetProgress(mh_ctx *c) { return ctx_progress(c); }
#define DECIDE(Fn, D) NE_EXPORT mh_result *Fn(mh_ctx *c) { c->i->decision = D; return result(0, ""); }
DECIDE(AssetReadyForDownloadContextAdapter_Download, D_GO) DECIDE(AssetReadyForPostProcessContextAdapter_PostProcess, D_GO)
DECIDE(AssetDownloadErrorContextAdapter_Retry, D_RETRY) DECIDE(AssetPostProcessErrorContextAdapter_Retry, D_RETRY)
DECIDE(AssetReadyForDownloadContextAdapter_Cancel, D_CANCEL) DECIDE(AssetReadyForPostProcessContextAdapter_Cancel, D_CANCEL)
DECIDE(AssetDownloadErrorContextAdapter_Cancel, D_CANCEL) DECIDE(AssetPostProcessErrorContextAdapter_Cancel, D_CANCEL)
static mh_result *retry_in(mh_ctx *c, uint64_t ns) { c->i->decision = D_RETRY; c->i->retry_at = now_ms() + ns / 1000000; return result(0, ""); }
NE_EXPORT mh_result *AssetDownloadErrorContextAdapter_RetryIn(mh_ctx *c, uint64_t ns) { return retry_in(c, ns); }
NE_EXPORT mh_result *AssetPostProcessErrorContextAdapter_RetryIn(mh_ctx *c, uint64_t ns) { return retry_in(c, ns); }
NE_EXPORT void AssetDownloadErrorContextAdapter_Fail(mh_ctx *c) { c->i->decision = D_FAIL; }
NE_EXPORT void AssetPostProcessErrorContextAdapter_Fail(mh_ctx *c) { c->i->decision = D_FAIL; }
NE_EXPORT mh_result *AssetDownloadErrorContextAdapter_GetResult(mh_ctx *c) { return result(c->code, "the asset file is missing from the asset folder"); }
NE_EXPORT mh_result *AssetPostProcessErrorContextAdapter_GetResult(mh_ctx *c) { return result(c->code, "the asset file cannot be moved into the installation folder"); }
NE_EXPORT uint8_t AssetDownloadErrorContextAdapter_IsErrorRecoverable(mh_ctx *c) { return 0; }
NE_EXPORT uint8_t AssetPostProcessErrorContextAdapter_IsErrorRecoverable(mh_ctx *c) { return 1; }
NE_EXPORT uint64_t AssetDownloadErrorContextAdapter_GetDownloadRetryCount(mh_ctx *c) { return c->i->retries; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload(mh_istrat *s, mh_ctx *c) { c->i->decision = D_GO; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess(mh_istrat *s, mh_ctx *c) { c->i->decision = D_GO; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnDownloadError(mh_istrat *s, mh_ctx *c) { c->i->decision = D_FAIL; }
NE_EXPORT void DefaultInstallationStrategyAdapter_DefaultOnPostProcessError(mh_istrat *s, mh_ctx *c) { c->i->decision = D_FAIL; }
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
NE_EXPORT mh_progress *InstallationProgressEventData_private_GetProgress(mh_event *e) { return set_progress(e->i); }
NE_EXPORT uint8_t InstallationFinishedEventData_private_IsFailed(mh_event *e) { return e->i->failed; }
NE_EXPORT uint8_t InstallationFinishedEventData_private_IsCancelled(mh_event *e) { return e->i->cancelled; }
NE_EXPORT uint8_t InstallationFinishedEventData_private_IsSucceeded(mh_event *e) { return !e->i->failed && !e->i->cancelled; }
NE_EXPORT mh_result *InstallationFinishedEventData_private_GetResult(mh_event *e) { return result(e->i->code, ""); }
NE_EXPORT int InstallationFinishedEventData_private_GetCancellationReason(mh_event *e) { return e->i->reason; }

static mh_event *event(mh_inst *i, int state) { mh_event *e = malloc(sizeof *e); e->i = i; e->state = state; return e; }
static mh_ctx *ctx(mh_inst *i, int code, uint64_t dl, uint64_t pp) { mh_ctx *c = malloc(sizeof *c); c->i = i; c->e = i->v[i->pos]; c->code = code; c->dl = dl; c->pp = pp; return c; }
/* the strategy's answer to an error: fail, cancel, or (retry, or no answer) ask again on a later Update */
static void on_error(mh_inst *i, int code)
{
	if (i->decision == D_FAIL) { i->failed = 1; i->code = code; }
	else if (i->decision == D_CANCEL) cancel(i, 1);
	else i->retries++;
}
static void download(mh_inst *i)
{
	mh_istrat *s = i->s;
	mh_entry *e = i->v[i->pos];
	char *tmp = join(i->m->temp_dir, e->file, ext_of(1)), *dst = join(i->m->inst_dir, e->file, ext_of(3));
	i->decision = D_NONE;
	s->rfd(s->weak, ctx(i, 0, 0, 0));   /* an asset the strategy doesn't download yet is asked again on the next Update */
	if (i->decision == D_CANCEL)
		cancel(i, 1);
	if (i->decision == D_GO) {
		s->dstart(s->weak, ctx(i, 0, 0, 0));
		ne_make_dirs(i->m->temp_dir);
		i->decision = D_NONE;
		if (ne_copy_file(e->path, tmp)) {
			s->derr(s->weak, ctx(i, 23, 0, 0));   /* ErrorAssetNotFoundOnServer */
			on_error(i, 23);
		} else {
			s->rpp(s->weak, ctx(i, 0, e->size, 0));
			if (i->decision == D_CANCEL)
				cancel(i, 1);
			else if (i->decision == D_GO) {
				ne_make_dirs(i->m->inst_dir);
				i->decision = D_NONE;
				if (rename(tmp, dst)) {
					s->pperr(s->weak, ctx(i, 25, e->size, 0));   /* ErrorInstallingAsset */
					on_error(i, 25);
				} else {
					e->installed = 1;
					ne_set_str(&e->ipath, dst);
					s->installed(s->weak, ctx(i, 0, e->size, e->size));
					i->done += e->size; i->pos++; i->retries = 0;
				}
			}
		}
	}
	unlink(tmp);
	free(tmp); free(dst);
}
static void step(mh_inst *i)
{
	i->updated = now_ms();
	if (!i->reported) { i->reported = 1; i->on_started(i->weak, event(i, 0)); }
	while (i->pos < i->n && i->v[i->pos]->installed) { i->done += i->v[i->pos]->size; i->pos++; }
	if (i->pos < i->n && !i->cancelled && i->updated >= i->retry_at) {
		download(i);
		if (!i->failed && !i->cancelled)
			i->on_progress(i->weak, event(i, 0));
	}
	while (i->pos < i->n && i->v[i->pos]->installed) { i->done += i->v[i->pos]->size; i->pos++; }
	if (i->pos >= i->n || i->failed || i->cancelled) {
		i->state = 2;
		i->on_progress(i->weak, event(i, 2));
		i->on_finished(i->weak, event(i, 0));
		let_go(&i->running, i->free);
	}
}

/* uninstallation: removes the installed files of the assets chosen when it was created */
static mh_uninst *create_uninstallation(mh_mgr *m, H sel, H sort)
{
	mh_uninst *u = calloc(1, sizeof *u);
	mh_set *set = select_assets(m, sel, sort);
	u->m = m; u->v = set->v; u->n = set->n;
	free(set);
	add((void ***)&m->uninsts, &m->nuninst, u);
	return u;
}
NE_EXPORT mh_uninst *AssetManagerAdapter_CreateUninstallation(mh_mgr *m, H sel) { return create_uninstallation(m, sel, NULL); }
NE_EXPORT mh_uninst *AssetManagerAdapter_CreateUninstallation0(mh_mgr *m, H sel, H sort) { return create_uninstallation(m, sel, sort); }
NE_EXPORT mh_uninst *UninstallationAdapter_Construct_(void) { return calloc(1, sizeof(mh_uninst)); }
NE_EXPORT void UninstallationAdapter_Destruct(mh_uninst *u) { if (u->m) drop((void **)u->m->uninsts, &u->m->nuninst, u); let_go(&u->running, u->free); free(u->v); free(u); }
NE_EXPORT void UninstallationAdapter_SetCallbackInformation(mh_uninst *u, H weak, void *alloc, void *fr, void *st, void *fi)
{
	u->weak = weak; u->alloc = alloc; u->free = fr; u->on_started = st; u->on_finished = fi;
}
NE_EXPORT mh_result *UninstallationAdapter_Start(mh_uninst *u)
{
	if (!u->m)
		return result(41, "the uninstallation has no asset manager");
	if (u->state)
		return result(43, "the uninstallation was already started");
	if (!u->n)
		return result(36, "no asset was selected");
	u->state = 1;
	u->running = u->alloc(u->weak);
	return result(0, "");
}
NE_EXPORT mh_result *UninstallationAdapter_Pause(mh_uninst *u)
{
	if (u->state != 1)
		return result(u->state ? 44 : 42, "the uninstallation is not running");
	if (u->paused)
		return result(45, "already paused");
	u->paused = 1;
	return result(0, "");
}
NE_EXPORT mh_result *UninstallationAdapter_Resume(mh_uninst *u) { u->paused = 0; return result(0, ""); }
NE_EXPORT mh_result *UninstallationAdapter_Cancel(mh_uninst *u)
{
	if (u->state == 2)
		return result(44, "the uninstallation has finished");
	u->cancelled = 1; u->code = 38;
	if (!u->state) u->state = 2;
	return result(0, "");
}
NE_EXPORT uint8_t UninstallationAdapter_GetIsActive(mh_uninst *u) { return u->state == 1; }
NE_EXPORT uint8_t UninstallationAdapter_GetIsPaused(mh_uninst *u) { return u->paused; }
NE_EXPORT uint8_t UninstallationAdapter_GetIsFinished(mh_uninst *u) { return u->state == 2; }
NE_EXPORT uint8_t UninstallationAdapter_GetIsCancelled(mh_uninst *u) { return u->cancelled; }
NE_EXPORT mh_result *UninstallationAdapter_GetResult(mh_uninst *u) { return result(u->code, ""); }
static mh_uevent *uevent(mh_uninst *u) { mh_uevent *e = calloc(1, sizeof *e); mh_set *s = set_of(u->v, u->n); e->v = s->v; e->n = s->n; free(s); e->cancelled = u->cancelled; e->failed = u->failed; e->code = u->code; return e; }
static void uninstall(mh_uninst *u)
{
	if (!u->cancelled) {
		u->on_started(u->weak, uevent(u));
		for (int k = 0; k < u->n; k++) {
			mh_entry *e = u->v[k];
			if (!e->installed) continue;
			if (unlink(e->ipath) && access(e->ipath, F_OK) == 0) { u->failed = 1; u->code = 32; continue; }   /* ErrorDeletingAsset */
			e->installed = 0;
		}
	}
	u->state = 2;
	u->on_finished(u->weak, uevent(u));
	let_go(&u->running, u->free);
}
NE_EXPORT void UninstallationStartedEventData_private_Destruct(mh_uevent *e) { free(e->v); free(e); }
NE_EXPORT void UninstallationFinishedEventData_private_Destruct(mh_uevent *e) { free(e->v); free(e); }
NE_EXPORT mh_set *UninstallationStartedEventData_private_GetContext(mh_uevent *e) { return set_of(e->v, e->n); }
NE_EXPORT mh_set *UninstallationFinishedEventData_private_GetContext(mh_uevent *e) { return set_of(e->v, e->n); }
NE_EXPORT uint8_t UninstallationFinishedEventData_private_IsCancelled(mh_uevent *e) { return e->cancelled; }
NE_EXPORT uint8_t UninstallationFinishedEventData_private_IsFailed(mh_uevent *e) { return e->failed; }
NE_EXPORT uint8_t UninstallationFinishedEventData_private_IsSucceeded(mh_uevent *e) { return !e->failed && !e->cancelled; }
NE_EXPORT mh_result *UninstallationFinishedEventData_private_GetResult(mh_uevent *e) { return result(e->code, ""); }
NE_EXPORT int UninstallationFinishedEventData_private_GetCancellationReason(mh_uevent *e) { return e->cancelled ? 1 : 0; }

/* update check and switch */
static void check_update(mh_mgr *m)
{
	mh_uctx *c = calloc(1, sizeof *c);
	m->check = 0;
	c->m = m;
	if (scan(m, &c->v, &c->n, &c->version)) {
		free(c);
		m->strat->upd_err(m->strat->weak, mctx(m, 6));   /* ErrorInvalidPandoraURL */
		return;
	}
	m->strat->upd_ok(m->strat->weak, c);
}
static void switch_to_update(mh_mgr *m)
{
	m->switching = 0;
	for (int k = 0; k < m->ninst; k++)
		if (m->insts[k]->state == 1) {
			m->strat->sw_err(m->strat->weak, mctx(m, 29));   /* ErrorInstallationInProgress; Retry asks again */
			return;
		}
	m->previous = m->version; m->version = m->next_version;
	free(m->e);
	m->e = m->next; m->n = m->nnext;
	for (int i = 0; i < m->n; i++) add((void ***)&m->all, &m->nall, m->e[i]);
	m->next = NULL; m->nnext = 0;
	m->strat->sw_ok(m->strat->weak, mctx(m, 0));
}
NE_EXPORT void AssetManagerAdapter_Update(mh_mgr *m)
{
	mh_inst **run;
	mh_uninst **urun;
	int check = m->check, switching = m->switching && m->next, n = m->ninst, un = m->nuninst;
	if (m->state == M_INIT_OK || m->state == M_INIT_ERR) {
		m->state = m->state == M_INIT_OK ? M_READY : M_FAILED;
		(m->state == M_READY ? m->strat->ok : m->strat->err)(m->strat->weak, mctx(m, m->code));
	}
	if (check && m->state == M_READY)
		check_update(m);
	if (switching && m->state == M_READY)
		switch_to_update(m);
	run = malloc(sizeof(mh_inst *) * (n + 1)); memcpy(run, m->insts, sizeof(mh_inst *) * n);
	urun = malloc(sizeof(mh_uninst *) * (un + 1)); memcpy(urun, m->uninsts, sizeof(mh_uninst *) * un);
	for (int k = 0; k < n; k++)
		if (run[k]->state == 1 && (!run[k]->paused || run[k]->cancelled) && (!m->paused || run[k]->cancelled)) step(run[k]);
	for (int k = 0; k < un; k++)
		if (urun[k]->state == 1 && !urun[k]->paused && !m->paused) uninstall(urun[k]);
	free(run); free(urun);
}

/* Stand-in for the native package asset system behind lannelia's ManhattanSystem (ManhattanSystem_*,
   ManhattanAssetAdapter_*, ManhattanAssetSetAdapter_*, ManhattanAssetSetEnumeratorAdapter_*,
   ManhattanInitSettings_*, ManhattanPackageInstallerAdapter_*). There is no download server: as in
   manhattan.c, the catalog is the local folder that the Pandora URL names (UpdatePandoraURL: a path,
   or file:// URL); each regular file in it is one asset, named by its file name without the
   extension, in file-name order (its TOC index is its place there, from 1).
   CheckUpdate reads the catalog; the first one that succeeds initializes the system: before it, the
   populate-settings callback is handed the system's init settings, and the install-folder and
   temp-folder callbacks name its folders. GetAsset/GetAssets/GetPackageInstaller call the registered
   asset selector once a candidate (and the sorter once a compared pair). Install copies each of the
   installer's assets not yet installed into the temp folder, then moves it into the install folder,
   where InstalledFilePath names it. A system's state is kept under the system record that the
   online bridge (online.h) hands out for "lannelia.ManhattanSystem". */
#include "online.h"
#include <dirent.h>
#include <sys/stat.h>
#include <unistd.h>

enum { RC_OK = 0, RC_INVALID_PANDORA_URL = 7, RC_NOT_INITIALIZED = 8, RC_ALREADY_PAUSED = 46 };
#define LM_PROTOCOL_VERSION 1   /* the local-folder catalog, the one protocol this stand-in reads */

typedef struct {
	char *name, *file, *path, *ipath; uint64_t size; uint32_t index;
	uint8_t valid, installed, required, active, preserve, download; int refs;
} lm_entry;
typedef struct { lm_entry *e; } lm_asset;
typedef struct { lm_entry **v; int n; uint8_t valid; } lm_set;
typedef struct { lm_entry **v; int n, pos; } lm_enum;
typedef struct { int32_t thread_pool, decompression; uint32_t max_range; uint8_t bw_active; double bw_threshold; uint64_t idle_timeout; } lm_init;
typedef struct { lm_init *v; } lm_initref;   /* what the populate-settings callback is handed: the system's own settings */
typedef int32_t (*lm_selector)(void *candidate, void *del);
typedef int32_t (*lm_sorter)(void *first, void *second, void *del);
typedef void (*lm_populate)(void *settings, void *del);
typedef char *(*lm_string_cb)(void);
typedef struct {
	on_system *key; lm_init init;
	lm_selector sel; lm_sorter sort; lm_populate populate; void *populate_del;
	char *pandora, *inst_dir, *temp_dir, *docs, *cache, *ext[5];
	lm_entry **e; int n; uint32_t version; int cancels;
	uint8_t initialized, checking, terminated, paused;
} lm_sys;
typedef struct { lm_sys *s; lm_entry **v; int n, cancels; uint8_t complete, cancelled; } lm_installer;
typedef on_sysref lm_ref;

static lm_string_cb install_folder_cb, temp_folder_cb;
static lm_sys **systems;
static int nsystems;

static lm_sys *sys_of(lm_ref *r)
{
	for (int i = 0; i < nsystems; i++)
		if (systems[i]->key == r->s)
			return systems[i];
	systems = realloc(systems, sizeof(lm_sys *) * (nsystems + 1));
	systems[nsystems] = calloc(1, sizeof(lm_sys));
	systems[nsystems]->key = r->s;
	return systems[nsystems++];
}
static char *join(const char *dir, const char *file) { char *r = malloc(strlen(dir) + strlen(file) + 2); sprintf(r, "%s%s%s", dir, dir[0] && dir[strlen(dir) - 1] == '/' ? "" : "/", file); return r; }
static lm_entry *hold(lm_entry *e) { __atomic_add_fetch(&e->refs, 1, __ATOMIC_SEQ_CST); return e; }
static void release(lm_entry *e)
{
	if (__atomic_sub_fetch(&e->refs, 1, __ATOMIC_SEQ_CST) == 0) { free(e->name); free(e->file); free(e->path); free(e->ipath); free(e); }
}
static void release_all(lm_entry **v, int n) { for (int i = 0; i < n; i++) release(v[i]); free(v); }
static lm_asset *asset_of(lm_entry *e) { lm_asset *a = malloc(sizeof *a); a->e = hold(e); return a; }
static lm_entry **hold_all(lm_entry **v, int n)
{
	lm_entry **c = malloc(sizeof(lm_entry *) * (n ? n : 1));
	for (int i = 0; i < n; i++) c[i] = hold(v[i]);
	return c;
}
static lm_set *set_of(lm_entry **v, int n, uint8_t valid) { lm_set *s = malloc(sizeof *s); s->v = hold_all(v, n); s->n = n; s->valid = valid; return s; }
static char *ask(lm_string_cb cb)
{
	char *s = cb ? cb() : NULL, *r = ne_strdup(s ? s : "");
	free(s);   /* a string a managed callback returns is the caller's to free */
	return r;
}

/* the catalog */
static int by_file(const void *a, const void *b) { return strcmp((*(lm_entry **)a)->file, (*(lm_entry **)b)->file); }
static int read_catalog(lm_sys *s)
{
	const char *url = s->pandora;
	lm_entry **v = NULL;
	int n = 0;
	DIR *d;
	struct dirent *de;
	struct stat st;
	if (url && !strncmp(url, "file://", 7))
		url += 7;
	if (!url || !*url || stat(url, &st) || !(d = opendir(url)))
		return RC_INVALID_PANDORA_URL;
	while ((de = readdir(d))) {
		char *p = join(url, de->d_name), *dot;
		struct stat fs;
		lm_entry *e;
		if (stat(p, &fs) || !S_ISREG(fs.st_mode)) { free(p); continue; }
		e = calloc(1, sizeof *e);
		e->file = ne_strdup(de->d_name); e->name = ne_strdup(de->d_name); e->path = p; e->size = fs.st_size; e->valid = 1; e->refs = 1;
		if ((dot = strrchr(e->name, '.')) && dot != e->name) *dot = 0;
		v = realloc(v, sizeof(lm_entry *) * (n + 1)); v[n++] = e;
	}
	closedir(d);
	qsort(v, n, sizeof(lm_entry *), by_file);
	for (int i = 0; i < n; i++) {
		char *ip = *s->inst_dir ? join(s->inst_dir, v[i]->file) : NULL;
		v[i]->index = i + 1;
		if (ip && (v[i]->installed = access(ip, F_OK) == 0))
			v[i]->ipath = ip;
		else
			free(ip);
	}
	release_all(s->e, s->n);
	s->e = v; s->n = n;
	s->version = (uint32_t)st.st_mtime;
	return RC_OK;
}

/* selection: the managed selector is asked about each catalog asset, the sorter about pairs */
static lm_set *select_assets(lm_sys *s, void *del)
{
	lm_set *r = set_of(NULL, 0, s->initialized);
	r->v = realloc(r->v, sizeof(lm_entry *) * (s->n ? s->n : 1));
	for (int i = 0; i < s->n; i++)
		if (s->sel && s->sel(asset_of(s->e[i]), del))
			r->v[r->n++] = hold(s->e[i]);
	return r;
}
static lm_set *select_sorted(lm_sys *s, void *delSelect, void *delSort)
{
	lm_set *r = select_assets(s, delSelect);
	for (int i = 1; s->sort && i < r->n; i++)
		for (int j = i; j > 0 && s->sort(asset_of(r->v[j]), asset_of(r->v[j - 1]), delSort); j--) {
			lm_entry *t = r->v[j]; r->v[j] = r->v[j - 1]; r->v[j - 1] = t;
		}
	return r;
}

/* init settings */
NE_EXPORT void ManhattanInitSettings_Destruct(lm_initref *r) { free(r); }
#define ISET(Name, F, T) \
	NE_EXPORT T ManhattanInitSettings_Get##Name(lm_initref *r) { return r->v->F; } \
	NE_EXPORT void ManhattanInitSettings_Set##Name(lm_initref *r, T v) { r->v->F = v; }
ISET(ThreadPoolConfiguration, thread_pool, int32_t) ISET(DecompressionConfiguration, decompression, int32_t)
ISET(MaxRangeSizeInBytes, max_range, uint32_t) ISET(BandwidthMeasurementActive, bw_active, uint8_t)
ISET(BandwidthThresholdInKB, bw_threshold, double) ISET(IdleTimeoutInSec, idle_timeout, uint64_t)

/* the system */
NE_EXPORT void ManhattanSystem_SetGetInstallFolderCallback(lm_string_cb cb) { install_folder_cb = cb; }
NE_EXPORT void ManhattanSystem_SetGetTempFolderCallback(lm_string_cb cb) { temp_folder_cb = cb; }
NE_EXPORT void ManhattanSystem_RegisterAssetSelectorCallback(lm_ref *r, lm_selector cb) { sys_of(r)->sel = cb; }
NE_EXPORT void ManhattanSystem_RegisterAssetSorterCallback(lm_ref *r, lm_sorter cb) { sys_of(r)->sort = cb; }
NE_EXPORT void ManhattanSystem_RegisterPopulateSettingsCallback(lm_ref *r, lm_populate cb, void *del) { lm_sys *s = sys_of(r); s->populate = cb; s->populate_del = del; }
NE_EXPORT int32_t ManhattanSystem_UpdatePandoraURL(lm_ref *r, const char *url)
{
	if (!url || !*url)
		return RC_INVALID_PANDORA_URL;
	ne_set_str(&sys_of(r)->pandora, url);
	return RC_OK;
}
NE_EXPORT int32_t ManhattanSystem_CheckUpdate(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	int rc;
	s->checking = 1;
	if (!s->initialized) {
		if (s->populate) {
			lm_initref *settings = malloc(sizeof *settings);
			settings->v = &s->init;
			s->populate(settings, s->populate_del);
		}
		free(s->inst_dir); s->inst_dir = ask(install_folder_cb);
		free(s->temp_dir); s->temp_dir = ask(temp_folder_cb);
	}
	if ((rc = read_catalog(s)) == RC_OK && !s->initialized) {
		s->initialized = 1; s->terminated = 0;
	}
	s->checking = 0;
	return rc;
}
NE_EXPORT uint8_t ManhattanSystem_GetInitialized(lm_ref *r) { return sys_of(r)->initialized; }
NE_EXPORT uint8_t ManhattanSystem_GetIsCheckingUpdate(lm_ref *r) { return sys_of(r)->checking; }
NE_EXPORT uint8_t ManhattanSystem_GetIsTerminated(lm_ref *r) { return sys_of(r)->terminated; }
NE_EXPORT uint32_t ManhattanSystem_GetVersion(lm_ref *r) { return sys_of(r)->version; }
NE_EXPORT uint32_t ManhattanSystem_GetProtocolVersion(lm_ref *r) { return LM_PROTOCOL_VERSION; }
NE_EXPORT const char *ManhattanSystem_GetDLCRootFolder(lm_ref *r) { return sys_of(r)->inst_dir; }
/* the device's folders, as manhattan.c gives them: documents in $HOME, cache in $TMPDIR */
static const char *device_folder(char **p, const char *env, const char *fallback)
{
	const char *d = getenv(env);
	char *f = malloc(strlen(d && *d ? d : fallback) + 2);
	sprintf(f, "%s/", d && *d ? d : fallback);
	free(*p); *p = f;
	return f;
}
NE_EXPORT const char *ManhattanSystem_GetDocumentsFolder(lm_ref *r) { return device_folder(&sys_of(r)->docs, "HOME", "."); }
NE_EXPORT const char *ManhattanSystem_GetCacheFolder(lm_ref *r) { return device_folder(&sys_of(r)->cache, "TMPDIR", "/tmp"); }
NE_EXPORT const char *ManhattanSystem_GetFileTypeExtension(lm_ref *r, int32_t type) { return type >= 0 && type < 5 ? sys_of(r)->ext[type] : NULL; }
NE_EXPORT void ManhattanSystem_SetFileTypeExtension(lm_ref *r, int32_t type, const char *v) { if (type >= 0 && type < 5) ne_set_str(&sys_of(r)->ext[type], v); }
NE_EXPORT void ManhattanSystem_Terminate(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	release_all(s->e, s->n);
	s->e = NULL; s->n = 0;
	s->initialized = 0; s->paused = 0; s->terminated = 1; s->cancels++;
}
NE_EXPORT int32_t ManhattanSystem_PauseDLC(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	if (!s->initialized) return RC_NOT_INITIALIZED;
	if (s->paused) return RC_ALREADY_PAUSED;
	s->paused = 1;
	return RC_OK;
}
NE_EXPORT int32_t ManhattanSystem_ResumeDLC(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	if (!s->initialized) return RC_NOT_INITIALIZED;
	s->paused = 0;
	return RC_OK;
}
NE_EXPORT int32_t ManhattanSystem_CancelAll(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	if (!s->initialized) return RC_NOT_INITIALIZED;
	s->cancels++;   /* every installer made before this one is cancelled */
	return RC_OK;
}
NE_EXPORT int32_t ManhattanSystem_CleanUp(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	if (!s->initialized) return RC_NOT_INITIALIZED;
	for (int i = 0; *s->temp_dir && i < s->n; i++) {   /* copies an interrupted install left in the temp folder */
		char *t = join(s->temp_dir, s->e[i]->file);
		unlink(t);
		free(t);
	}
	return RC_OK;
}
NE_EXPORT uint64_t ManhattanSystem_ComputeRequiredDiskSpace(lm_ref *r)
{
	lm_sys *s = sys_of(r);
	uint64_t n = 0;
	for (int i = 0; i < s->n; i++)
		if (s->e[i]->required && !s->e[i]->installed) n += s->e[i]->size;
	return n;
}
NE_EXPORT lm_asset *ManhattanSystem_GetAsset(lm_ref *r, void *del)
{
	lm_sys *s = sys_of(r);
	for (int i = 0; i < s->n; i++)
		if (s->sel && s->sel(asset_of(s->e[i]), del))
			return asset_of(s->e[i]);
	return NULL;
}
NE_EXPORT lm_set *ManhattanSystem_GetAssets(lm_ref *r, void *del) { return select_assets(sys_of(r), del); }
NE_EXPORT lm_set *ManhattanSystem_GetAssets0(lm_ref *r, void *delSelect, void *delSort) { return select_sorted(sys_of(r), delSelect, delSort); }
NE_EXPORT lm_installer *ManhattanSystem_GetPackageInstaller(lm_ref *r, void *delSelect, void *delSort)
{
	lm_sys *s = sys_of(r);
	lm_set *set = select_sorted(s, delSelect, delSort);
	lm_installer *i = calloc(1, sizeof *i);
	i->s = s; i->v = set->v; i->n = set->n; i->cancels = s->cancels;
	free(set);
	return i;
}

/* package installer */
NE_EXPORT void ManhattanPackageInstallerAdapter_Destruct(lm_installer *i) { release_all(i->v, i->n); free(i); }
NE_EXPORT void ManhattanPackageInstallerAdapter_Cancel(lm_installer *i) { i->cancelled = 1; }
NE_EXPORT uint8_t ManhattanPackageInstallerAdapter_GetIsComplete(lm_installer *i) { return i->complete; }
NE_EXPORT lm_set *ManhattanPackageInstallerAdapter_GetAssets(lm_installer *i) { return set_of(i->v, i->n, 1); }
/* a paused, cancelled or terminated system installs nothing; the installer stays incomplete */
NE_EXPORT void ManhattanPackageInstallerAdapter_Install(lm_installer *i)
{
	lm_sys *s = i->s;
	if (i->complete || i->cancelled || i->cancels != s->cancels || s->paused || !s->initialized || !*s->inst_dir || !*s->temp_dir)
		return;
	ne_make_dirs(s->temp_dir);
	ne_make_dirs(s->inst_dir);
	for (int k = 0; k < i->n; k++) {
		lm_entry *e = i->v[k];
		char *tmp, *dst;
		int failed;
		if (e->installed)
			continue;
		tmp = join(s->temp_dir, e->file); dst = join(s->inst_dir, e->file);
		e->active = 1;
		failed = ne_copy_file(e->path, tmp) || rename(tmp, dst);
		e->active = 0;
		if (!failed) { e->installed = 1; ne_set_str(&e->ipath, dst); }
		free(tmp); free(dst);
		if (failed)
			return;
	}
	i->complete = 1;
}

/* asset */
NE_EXPORT lm_asset *ManhattanAssetAdapter_Construct_(void) { lm_entry *e = calloc(1, sizeof *e); return asset_of(e); }
NE_EXPORT void ManhattanAssetAdapter_Destruct(lm_asset *a) { release(a->e); free(a); }
NE_EXPORT const char *ManhattanAssetAdapter_GetName(lm_asset *a) { return a->e->name; }
NE_EXPORT const char *ManhattanAssetAdapter_GetFileName(lm_asset *a) { return a->e->file; }
NE_EXPORT const char *ManhattanAssetAdapter_GetInstalledFilePath(lm_asset *a) { return a->e->installed ? a->e->ipath : ""; }
NE_EXPORT uint64_t ManhattanAssetAdapter_GetSizeInBytes(lm_asset *a) { return a->e->size; }
NE_EXPORT uint64_t ManhattanAssetAdapter_GetChunkSizeInBytes(lm_asset *a) { return a->e->size; }   /* a local copy is one chunk */
NE_EXPORT uint32_t ManhattanAssetAdapter_GetIndex(lm_asset *a) { return a->e->index; }
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsValid(lm_asset *a) { return a->e->valid; }
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsActive(lm_asset *a) { return a->e->active; }
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsMandatory(lm_asset *a) { return 0; }     /* a catalog folder marks no asset mandatory */
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsCompressed(lm_asset *a) { return 0; }    /* files are installed as they are */
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsInstalled(lm_asset *a) { return a->e->installed; }
NE_EXPORT uint8_t ManhattanAssetAdapter_GetIsRequired(lm_asset *a) { return a->e->required; }
NE_EXPORT void ManhattanAssetAdapter_SetIsRequired(lm_asset *a, uint8_t v) { a->e->required = v; }
NE_EXPORT void ManhattanAssetAdapter_SetPreservationPriority(lm_asset *a, uint8_t v) { a->e->preserve = v; }
NE_EXPORT void ManhattanAssetAdapter_SetDownloadPriority(lm_asset *a, uint8_t v) { a->e->download = v; }
NE_EXPORT uint64_t ManhattanAssetAdapter_ComputeRequiredDiskSpace(lm_asset *a) { return a->e->installed ? 0 : a->e->size; }

/* asset set: the flags hold when the set has assets and every one of them has the flag */
NE_EXPORT lm_set *ManhattanAssetSetAdapter_Construct_(void) { return set_of(NULL, 0, 0); }
NE_EXPORT void ManhattanAssetSetAdapter_Destruct(lm_set *s) { release_all(s->v, s->n); free(s); }
NE_EXPORT uint8_t ManhattanAssetSetAdapter_GetIsValid(lm_set *s) { return s->valid; }
NE_EXPORT uint8_t ManhattanAssetSetAdapter_GetEmpty(lm_set *s) { return s->n == 0; }
NE_EXPORT uint64_t ManhattanAssetSetAdapter_GetSize(lm_set *s) { return s->n; }
NE_EXPORT uint64_t ManhattanAssetSetAdapter_GetSizeInBytes(lm_set *s) { uint64_t n = 0; for (int i = 0; i < s->n; i++) n += s->v[i]->size; return n; }
#define SETALL(Name, F) \
	NE_EXPORT uint8_t ManhattanAssetSetAdapter_Get##Name(lm_set *s) { int k = 0; while (k < s->n && s->v[k]->F) k++; return s->n && k == s->n; }
SETALL(IsInstalled, installed) SETALL(IsRequired, required)
NE_EXPORT uint8_t ManhattanAssetSetAdapter_GetIsMandatory(lm_set *s) { return 0; }

/* asset set enumerator: it holds the set's assets, so it outlives a disposed set */
NE_EXPORT lm_enum *ManhattanAssetSetEnumeratorAdapter_Construct_ManhattanAssetSetAdapter(lm_set *s) { lm_enum *e = malloc(sizeof *e); e->v = hold_all(s->v, s->n); e->n = s->n; e->pos = -1; return e; }
NE_EXPORT void ManhattanAssetSetEnumeratorAdapter_Destruct(lm_enum *e) { release_all(e->v, e->n); free(e); }
NE_EXPORT void ManhattanAssetSetEnumeratorAdapter_Reset(lm_enum *e) { e->pos = -1; }
NE_EXPORT uint8_t ManhattanAssetSetEnumeratorAdapter_MoveNext(lm_enum *e) { if (e->pos < e->n) e->pos++; return e->pos < e->n; }
NE_EXPORT lm_asset *ManhattanAssetSetEnumeratorAdapter_Get(lm_enum *e) { return e->pos >= 0 && e->pos < e->n ? asset_of(e->v[e->pos]) : NULL; }

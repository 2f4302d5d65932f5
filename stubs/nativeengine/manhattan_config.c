/* Stand-in for the native asset downloader that 003_Manhattan binds: its settings and configuration
   records (Settings, ThreadPool, ThreadPoolConfiguration, DownloadConfiguration,
   DecompressionConfiguration, InstallationSettings), the asset information of a listing (AssetInfo)
   and the catalog's metadata (MetaData). Each is a value: a setter keeps a copy of what it is given,
   a getter hands out a new copy that the caller destroys. The thread pools and buffer sizes are kept;
   the stand-in copies files and runs no threads of its own. */
#include "manhattan.h"
#include <stdio.h>

static void *dup(const void *p, size_t n) { void *r = malloc(n); memcpy(r, p, n); return r; }

/* thread pools */
static const mh_pools pools_low = { { 1, 2 }, { 1, 3 } }, pools_medium = { { 2, 2 }, { 1, 3 } }, pools_high = { { 4, 2 }, { 2, 2 } };
NE_EXPORT mh_pool *ThreadPoolAdapter_Construct_(void) { mh_pool p = { 1, 2 }; return dup(&p, sizeof p); }
NE_EXPORT mh_pool *ThreadPoolAdapter_Construct_uint_ThreadPriority(uint32_t n, int priority) { mh_pool p = { n, priority }; return dup(&p, sizeof p); }
NE_EXPORT void ThreadPoolAdapter_Destruct(mh_pool *p) { free(p); }
NE_EXPORT void ThreadPoolAdapter_SetNumThreads(mh_pool *p, uint32_t n) { p->threads = n; }
NE_EXPORT uint32_t ThreadPoolAdapter_GetNumThreads(mh_pool *p) { return p->threads; }
NE_EXPORT void ThreadPoolAdapter_SetPriority(mh_pool *p, int v) { p->priority = v; }
NE_EXPORT int ThreadPoolAdapter_GetPriority(mh_pool *p) { return p->priority; }

NE_EXPORT mh_pools *ThreadPoolConfigurationAdapter_Construct_(void) { return dup(&pools_medium, sizeof pools_medium); }
NE_EXPORT mh_pools *ThreadPoolConfigurationAdapter_Construct_ThreadPoolAdapter_ThreadPoolAdapter(mh_pool *d, mh_pool *x) { mh_pools p = { *d, *x }; return dup(&p, sizeof p); }
NE_EXPORT mh_pools *ThreadPoolConfigurationAdapter_Low(void) { return dup(&pools_low, sizeof pools_low); }
NE_EXPORT mh_pools *ThreadPoolConfigurationAdapter_Medium(void) { return dup(&pools_medium, sizeof pools_medium); }
NE_EXPORT mh_pools *ThreadPoolConfigurationAdapter_High(void) { return dup(&pools_high, sizeof pools_high); }
NE_EXPORT void ThreadPoolConfigurationAdapter_Destruct(mh_pools *p) { free(p); }
NE_EXPORT void ThreadPoolConfigurationAdapter_SetDownload(mh_pools *p, mh_pool *v) { p->download = *v; }
NE_EXPORT mh_pool *ThreadPoolConfigurationAdapter_GetDownload(mh_pools *p) { return dup(&p->download, sizeof(mh_pool)); }
NE_EXPORT void ThreadPoolConfigurationAdapter_SetDecompression(mh_pools *p, mh_pool *v) { p->decompression = *v; }
NE_EXPORT mh_pool *ThreadPoolConfigurationAdapter_GetDecompression(mh_pools *p) { return dup(&p->decompression, sizeof(mh_pool)); }

/* download configuration */
static const mh_download download_default = { 1 << 20, 0, 0.0, 30 };
NE_EXPORT mh_download *DownloadConfigurationAdapter_Construct_(void) { return dup(&download_default, sizeof download_default); }
NE_EXPORT mh_download *DownloadConfigurationAdapter_Construct_UInt64_bool_double_UInt64(uint64_t range, uint8_t measure, double threshold, uint64_t idle)
{
	mh_download d = { range, measure, threshold, idle };
	return dup(&d, sizeof d);
}
NE_EXPORT void DownloadConfigurationAdapter_Destruct(mh_download *d) { free(d); }
NE_EXPORT void DownloadConfigurationAdapter_SetMaxRangeSizeInBytes(mh_download *d, uint64_t v) { d->max_range = v; }
NE_EXPORT uint64_t DownloadConfigurationAdapter_GetMaxRangeSizeInBytes(mh_download *d) { return d->max_range; }
NE_EXPORT void DownloadConfigurationAdapter_SetIsBandwidthMeasurementActive(mh_download *d, uint8_t v) { d->measure = v; }
NE_EXPORT uint8_t DownloadConfigurationAdapter_GetIsBandwidthMeasurementActive(mh_download *d) { return d->measure; }
NE_EXPORT void DownloadConfigurationAdapter_SetBandwidthThreasholdInKBs(mh_download *d, double v) { d->threshold = v; }
NE_EXPORT double DownloadConfigurationAdapter_GetBandwidthThreasholdInKBs(mh_download *d) { return d->threshold; }
NE_EXPORT void DownloadConfigurationAdapter_SetIdleTimeoutInSeconds(mh_download *d, uint64_t v) { d->idle = v; }
NE_EXPORT uint64_t DownloadConfigurationAdapter_GetIdleTimeoutInSeconds(mh_download *d) { return d->idle; }

/* decompression configuration */
static const mh_decompression dec_low = { 64 << 10, 64 << 10, 64 << 10 }, dec_medium = { 256 << 10, 256 << 10, 256 << 10 }, dec_high = { 1 << 20, 1 << 20, 1 << 20 };
NE_EXPORT mh_decompression *DecompressionConfigurationAdapter_Construct_(void) { return dup(&dec_medium, sizeof dec_medium); }
NE_EXPORT mh_decompression *DecompressionConfigurationAdapter_Construct_UInt64_UInt64_UInt64(uint64_t in, uint64_t out, uint64_t threshold)
{
	mh_decompression d = { in, out, threshold };
	return dup(&d, sizeof d);
}
NE_EXPORT mh_decompression *DecompressionConfigurationAdapter_Low(void) { return dup(&dec_low, sizeof dec_low); }
NE_EXPORT mh_decompression *DecompressionConfigurationAdapter_Medium(void) { return dup(&dec_medium, sizeof dec_medium); }
NE_EXPORT mh_decompression *DecompressionConfigurationAdapter_High(void) { return dup(&dec_high, sizeof dec_high); }
NE_EXPORT void DecompressionConfigurationAdapter_Destruct(mh_decompression *d) { free(d); }
NE_EXPORT void DecompressionConfigurationAdapter_SetInputBufferSize(mh_decompression *d, uint64_t v) { d->in = v; }
NE_EXPORT uint64_t DecompressionConfigurationAdapter_GetInputBufferSize(mh_decompression *d) { return d->in; }
NE_EXPORT void DecompressionConfigurationAdapter_SetOutputBufferSize(mh_decompression *d, uint64_t v) { d->out = v; }
NE_EXPORT uint64_t DecompressionConfigurationAdapter_GetOutputBufferSize(mh_decompression *d) { return d->out; }
NE_EXPORT void DecompressionConfigurationAdapter_SetProgressThresholdInBytes(mh_decompression *d, uint64_t v) { d->threshold = v; }
NE_EXPORT uint64_t DecompressionConfigurationAdapter_GetProgressThresholdInBytes(mh_decompression *d) { return d->threshold; }

/* installation settings: an unset (null) configuration stays null */
NE_EXPORT mh_isettings *InstallationSettingsAdapter_Construct_(void)
{
	mh_isettings *s = calloc(1, sizeof *s);
	s->download = DownloadConfigurationAdapter_Construct_(); s->decompression = DecompressionConfigurationAdapter_Construct_();
	return s;
}
NE_EXPORT void InstallationSettingsAdapter_Destruct(mh_isettings *s) { free(s->download); free(s->decompression); free(s); }
NE_EXPORT void InstallationSettingsAdapter_SetDownloadSettings(mh_isettings *s, mh_download *v) { free(s->download); s->download = v ? dup(v, sizeof *v) : NULL; }
NE_EXPORT mh_download *InstallationSettingsAdapter_GetDownloadSettings(mh_isettings *s) { return s->download ? dup(s->download, sizeof *s->download) : NULL; }
NE_EXPORT void InstallationSettingsAdapter_SetDecompressionSettings(mh_isettings *s, mh_decompression *v) { free(s->decompression); s->decompression = v ? dup(v, sizeof *v) : NULL; }
NE_EXPORT mh_decompression *InstallationSettingsAdapter_GetDecompressionSettings(mh_isettings *s) { return s->decompression ? dup(s->decompression, sizeof *s->decompression) : NULL; }

/* settings */
static void free_strings(char **v, int n) { for (int i = 0; i < n; i++) free(v[i]); free(v); }
NE_EXPORT mh_settings *SettingsAdapter_Construct_(void)
{
	mh_settings *s = calloc(1, sizeof *s);
	s->pools = pools_medium; s->download = download_default; s->decompression = dec_medium;
	return s;
}
NE_EXPORT void SettingsAdapter_Destruct(mh_settings *s) { for (int i = 0; i < S_COUNT; i++) free(s->s[i]); free_strings(s->ids, s->nids); free(s); }
#define SSTR(Name, I) \
	NE_EXPORT void SettingsAdapter_Set##Name(mh_settings *s, const char *v) { ne_set_str(&s->s[I], v); } \
	NE_EXPORT const char *SettingsAdapter_Get##Name(mh_settings *s) { return s->s[I]; }
SSTR(InstallationFolder, S_INST) SSTR(TempFolder, S_TEMP) SSTR(Platform, S_PLATFORM) SSTR(GameVersion, S_GAMEVERSION)
SSTR(Profile, S_PROFILE) SSTR(QAUsersEnableFile, S_QA) SSTR(ClientId, S_CLIENT) SSTR(PandoraUrl, S_PANDORA)
SSTR(IrisGetAssetAPIVersion, S_IRIS1) SSTR(IrisGetAssetUrlAPIVersion, S_IRIS2)
NE_EXPORT void SettingsAdapter_SetPrefix(mh_settings *s, int v) { s->prefix = v; }
NE_EXPORT int SettingsAdapter_GetPrefix(mh_settings *s) { return s->prefix; }
NE_EXPORT void SettingsAdapter_SetIsFedOnCloud(mh_settings *s, uint8_t v) { s->fed = v; }
NE_EXPORT uint8_t SettingsAdapter_GetIsFedOnCloud(mh_settings *s) { return s->fed; }
NE_EXPORT void SettingsAdapter_SetThreadPoolConfiguration(mh_settings *s, mh_pools *v) { s->pools = *v; }
NE_EXPORT mh_pools *SettingsAdapter_GetThreadPoolConfiguration(mh_settings *s) { return dup(&s->pools, sizeof s->pools); }
NE_EXPORT void SettingsAdapter_SetDownloadConfiguration(mh_settings *s, mh_download *v) { s->download = *v; }
NE_EXPORT mh_download *SettingsAdapter_GetDownloadConfiguration(mh_settings *s) { return dup(&s->download, sizeof s->download); }
NE_EXPORT void SettingsAdapter_SetDecompressionConfiguration(mh_settings *s, mh_decompression *v) { s->decompression = *v; }
NE_EXPORT mh_decompression *SettingsAdapter_GetDecompressionConfiguration(mh_settings *s) { return dup(&s->decompression, sizeof s->decompression); }
NE_EXPORT void SettingsAdapter_SetDeviceIdentifiers(mh_settings *s, char **v, int n)
{
	free_strings(s->ids, s->nids);
	s->ids = calloc(n + 1, sizeof(char *));
	for (s->nids = 0; s->nids < n; s->nids++) s->ids[s->nids] = ne_strdup(v[s->nids]);
}
/* the array lists the kept strings: DeleteMemory frees the array only */
static void list(char **v, int n, char ***o, int *size) { *o = calloc(n + 1, sizeof(char *)); memcpy(*o, v, n * sizeof(char *)); *size = n; }
NE_EXPORT void SettingsAdapter_GetDeviceIdentifiers(mh_settings *s, char ***o, int *n) { list(s->ids, s->nids, o, n); }
NE_EXPORT void SettingsAdapter_GetDeviceIdentifiers_DeleteMemory(char **o) { free(o); }

/* asset information; a constructed one names no file and is not valid */
NE_EXPORT mh_info *AssetInfoAdapter_Construct_(void) { return mh_info_new(NULL, NULL, 0, -1, 0); }
NE_EXPORT void AssetInfoAdapter_Destruct(mh_info *i) { free(i->file); free(i->name); free_strings(i->hashes, i->nhashes); free(i); }
NE_EXPORT uint8_t AssetInfoAdapter_GetIsValid(mh_info *i) { return i->file != NULL; }
NE_EXPORT const char *AssetInfoAdapter_GetFileName(mh_info *i) { return i->file; }
NE_EXPORT const char *AssetInfoAdapter_GetAssetName(mh_info *i) { return i->name; }
NE_EXPORT int AssetInfoAdapter_GetCompression(mh_info *i) { return i->compression; }
NE_EXPORT uint8_t AssetInfoAdapter_GetIsActive(mh_info *i) { return i->active; }
NE_EXPORT uint8_t AssetInfoAdapter_GetIsMandatory(mh_info *i) { return i->mandatory; }
NE_EXPORT uint64_t AssetInfoAdapter_GetSizeInBytes(mh_info *i) { return i->size; }
NE_EXPORT uint64_t AssetInfoAdapter_GetChunkSizeInBytes(mh_info *i) { return i->chunk; }
NE_EXPORT int64_t AssetInfoAdapter_GetIndex(mh_info *i) { return i->index; }
NE_EXPORT void AssetInfoAdapter_GetHashes(mh_info *i, char ***o, int *n) { list(i->hashes, i->nhashes, o, n); }
NE_EXPORT void AssetInfoAdapter_GetHashes_DeleteMemory(char **o) { free(o); }

/* metadata: the game version, profile and bundle version of a catalog, and its assets.
   FromJsonString reads the top-level string or number values "gameVersion", "profileName",
   "bundleVersion" and "bundleVersionRevision" of a JSON object; assets are added with AddAsset. */
typedef struct { uint8_t valid; char *game, *profile, *revision; uint32_t bundle; mh_info **assets; int n; } mh_meta;
NE_EXPORT mh_meta *MetaDataAdapter_Invalid(void) { return calloc(1, sizeof(mh_meta)); }
NE_EXPORT void MetaDataAdapter_Destruct(mh_meta *m)
{
	for (int i = 0; i < m->n; i++) AssetInfoAdapter_Destruct(m->assets[i]);
	free(m->assets); free(m->game); free(m->profile); free(m->revision); free(m);
}
NE_EXPORT mh_meta *MetaDataAdapter_FromSettings(mh_settings *s)
{
	mh_meta *m = MetaDataAdapter_Invalid();
	m->valid = 1; m->game = ne_strdup(s->s[S_GAMEVERSION]); m->profile = ne_strdup(s->s[S_PROFILE]);
	return m;
}
NE_EXPORT mh_meta *MetaDataAdapter_FromJsonString(const char *json)
{
	mh_meta *m = MetaDataAdapter_Invalid();
	char *bundle;
	while (json && (*json == ' ' || *json == '\t' || *json == '\n' || *json == '\r')) json++;
	if (!json || *json != '{')
		return m;
	m->valid = 1;
	m->game = ne_json_value(json, "gameVersion"); m->profile = ne_json_value(json, "profileName"); m->revision = ne_json_value(json, "bundleVersionRevision");
	if ((bundle = ne_json_value(json, "bundleVersion"))) { m->bundle = (uint32_t)strtoul(bundle, NULL, 10); free(bundle); }
	return m;
}
NE_EXPORT mh_meta *MetaDataAdapter_FromFile(const char *path)
{
	char *text = ne_read_file(path, NULL);
	mh_meta *m;
	if (!text)
		return MetaDataAdapter_Invalid();
	m = MetaDataAdapter_FromJsonString(text);
	free(text);
	return m;
}
NE_EXPORT uint8_t MetaDataAdapter_IsValid(mh_meta *m) { return m->valid; }
NE_EXPORT const char *MetaDataAdapter_GetGameVersion(mh_meta *m) { return m->game; }
NE_EXPORT const char *MetaDataAdapter_GetProfileName(mh_meta *m) { return m->profile; }
NE_EXPORT uint32_t MetaDataAdapter_GetBundleVersion(mh_meta *m) { return m->bundle; }
NE_EXPORT const char *MetaDataAdapter_GetBundleVersionRevision(mh_meta *m) { return m->revision; }
NE_EXPORT void MetaDataAdapter_AddAsset(mh_meta *m, mh_info *i)
{
	m->assets = realloc(m->assets, sizeof(mh_info *) * (m->n + 1));
	m->assets[m->n++] = mh_info_copy(i);
}
/* each listed asset is a new copy that the caller destroys */
NE_EXPORT void MetaDataAdapter_GetAssets(mh_meta *m, mh_info ***o, int *n)
{
	*o = calloc(m->n + 1, sizeof(mh_info *));
	for (int i = 0; i < m->n; i++) (*o)[i] = mh_info_copy(m->assets[i]);
	*n = m->n;
}
NE_EXPORT void MetaDataAdapter_GetAssets_DeleteMemory(mh_info **o) { free(o); }

/* Stand-in for the native asset downloader that 003_Manhattan binds: the records that its C files
   (manhattan.c, manhattan_config.c) share. */
#ifndef MANHATTAN_H
#define MANHATTAN_H
#include "nativeengine.h"

typedef void *H;

/* one asset of the catalog (a file of the catalog folder) */
typedef struct {
	char *name, *file, *path, *ipath; uint64_t size; int64_t index;
	uint8_t installed, required, mandatory; float preservation, download_priority;
} mh_entry;

/* the asset information of a catalog listing (AssetInfo), a copy that its owner destroys */
typedef struct {
	char *file, *name; int compression; uint8_t active, mandatory; uint64_t size, chunk; int64_t index;
	char **hashes; int nhashes;
} mh_info;

typedef struct { uint32_t threads; int priority; } mh_pool;
typedef struct { mh_pool download, decompression; } mh_pools;
typedef struct { uint64_t max_range; uint8_t measure; double threshold; uint64_t idle; } mh_download;
typedef struct { uint64_t in, out, threshold; } mh_decompression;
typedef struct { mh_download *download; mh_decompression *decompression; } mh_isettings;

enum { S_INST, S_TEMP, S_PLATFORM, S_GAMEVERSION, S_PROFILE, S_QA, S_CLIENT, S_PANDORA, S_IRIS1, S_IRIS2, S_COUNT };
typedef struct {
	char *s[S_COUNT]; int prefix; uint8_t fed;
	mh_pools pools; mh_download download; mh_decompression decompression;
	char **ids; int nids;
} mh_settings;

static inline mh_info *mh_info_new(const char *file, const char *name, uint64_t size, int64_t index, uint8_t mandatory)
{
	mh_info *i = calloc(1, sizeof *i);
	i->file = ne_strdup(file); i->name = ne_strdup(name); i->size = size; i->chunk = size; i->index = index;
	i->active = file != NULL; i->mandatory = mandatory;
	return i;
}
static inline mh_info *mh_info_copy(const mh_info *o)
{
	mh_info *i = mh_info_new(o->file, o->name, o->size, o->index, o->mandatory);
	i->compression = o->compression; i->active = o->active; i->chunk = o->chunk;
	i->hashes = calloc(o->nhashes + 1, sizeof(char *));
	for (i->nhashes = 0; i->nhashes < o->nhashes; i->nhashes++) i->hashes[i->nhashes] = ne_strdup(o->hashes[i->nhashes]);
	return i;
}
#endif

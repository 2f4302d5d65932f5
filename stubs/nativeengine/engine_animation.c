/* Stand-in for the native engine: the records of the run-time batcher and the run-time animation binder.
   Batcher: each bake of a layer set with meshes makes one batch (shadow or standard) holding meshes x buffers
   vertex buffers; resetting bindings drops the batches (they are baked again).
   Binder: animation files (.bdae) are not read here: each bound file is one clip named by the file's name (no folder,
   no extension), 1 s long; setting a clip plays it from 0; time, speed, loop, blending settings are stored and read
   back; while active, time advances by the scaled delta; past the clip's end a looping clip wraps and fires "clipEnd"
   (each time round), another stops at its end and fires "clipEnd" once, through the animation event callback the
   managed layer registers. */
#include "nativeengine.h"

typedef struct {
	void *owner;
	int tint;
	int standard_batches, standard_buffers, shadow_batches, shadow_buffers;
} ne_batcher;

NE_EXPORT void *RunTimeBatcherComponent_Construct(void) { return calloc(1, sizeof(ne_batcher)); }
NE_EXPORT void RunTimeBatcherComponent_Destruct(ne_batcher *b) { free(b); }
NE_EXPORT void RunTimeBatcherComponent_SetOwner_private(ne_batcher *b, void *go) { b->owner = go; }
NE_EXPORT void RunTimeBatcherComponent_SetTintBatch_private(ne_batcher *b, char v) { b->tint = v != 0; }
NE_EXPORT char RunTimeBatcherComponent_GetTintBatch_private(ne_batcher *b) { return (char)b->tint; }
NE_EXPORT int RunTimeBatcherComponent_GetStandardBatchCount_private(ne_batcher *b) { return b->standard_batches; }
NE_EXPORT int RunTimeBatcherComponent_GetStandardVRAMUsage_private(ne_batcher *b) { return b->standard_buffers; }
NE_EXPORT int RunTimeBatcherComponent_GetShadowBatchCount_private(ne_batcher *b) { return b->shadow_batches; }
NE_EXPORT int RunTimeBatcherComponent_GetShadowVRAMUsage_private(ne_batcher *b) { return b->shadow_buffers; }

NE_EXPORT void RunTimeBatcherComponent_Bake_private(ne_batcher *b, int layer_count, const int *layers, int mesh_count, void **meshes, int buffer_count, int cast_shadow)
{
	if (mesh_count <= 0) return;
	if (cast_shadow) { b->shadow_batches++; b->shadow_buffers += mesh_count * buffer_count; }
	else { b->standard_batches++; b->standard_buffers += mesh_count * buffer_count; }
}

NE_EXPORT void RunTimeBatcherComponent_ResetBindings_private(ne_batcher *b, int mesh_count, void **meshes)
{
	if (mesh_count <= 0) return;
	b->standard_batches = b->standard_buffers = b->shadow_batches = b->shadow_buffers = 0;
}

typedef struct {
	void (*destroy)(void *self); /* frees the clip names with the record (SceneNodeComponent_Destruct calls it) */
	void *node;
	char **clips; /* one clip a bound file, named by the file's name without folder and extension */
	int clip_count, current_clip, interpolation, loop, bind_to_children, active, ended;
	float time, time_ms, time_scale, transition_length;
} ne_binder;

#define NE_CLIP_LENGTH_MS 1000.0f

/* The managed layer's animation event callback: the animator's record, the event name, a value. */
typedef void (*ne_anim_event_fn)(void *self, const char *name, int value);
static ne_anim_event_fn anim_event;

NE_EXPORT void BaseAnimatorComponent_SetDispatchEventCallback(ne_anim_event_fn fn) { anim_event = fn; }

static void binder_clear(ne_binder *b)
{
	for (int i = 0; i < b->clip_count; i++) free(b->clips[i]);
	free(b->clips);
	b->clips = NULL;
	b->clip_count = 0;
}

static void binder_destroy(void *self)
{
	binder_clear(self);
	free(self);
}

static int binder_valid(ne_binder *b, int idx) { return idx >= 0 && idx < b->clip_count; }

static void binder_set_time_ms(ne_binder *b, float ms)
{
	b->time_ms = ms;
	b->time = ms / 1000.0f;
	b->ended = 0;
}

NE_EXPORT void *RuntimeAnimationBinderComponent_Construct(void)
{
	ne_binder *b = calloc(1, sizeof(ne_binder));
	b->destroy = binder_destroy;
	b->current_clip = -1;
	b->time_scale = 1.0f;
	return b;
}

NE_EXPORT void RuntimeAnimationBinderComponent_Destruct(ne_binder *b) { binder_destroy(b); }

NE_EXPORT int RuntimeAnimationBinderComponent_GetClipIndex(ne_binder *b, const char *name);

NE_EXPORT void RuntimeAnimationBinderComponent_BindAnimationToNode_private(ne_binder *b, void *go, const char **files, unsigned int count)
{
	b->node = go;
	binder_clear(b);
	for (unsigned int i = 0; i < count; i++) {
		const char *base = files[i], *slash = strrchr(base, '/'), *back = strrchr(base, '\\');
		if (slash) base = slash + 1;
		if (back && back + 1 > base) base = back + 1;
		char *name = ne_strdup(base), *dot = strrchr(name, '.');
		if (dot && dot != name) *dot = 0;
		if (RuntimeAnimationBinderComponent_GetClipIndex(b, name) >= 0) { free(name); continue; }
		b->clips = realloc(b->clips, (b->clip_count + 1) * sizeof(char *));
		b->clips[b->clip_count++] = name;
	}
}

NE_EXPORT int RuntimeAnimationBinderComponent_GetClipCount(ne_binder *b) { return b->clip_count; }
NE_EXPORT const char *RuntimeAnimationBinderComponent_GetClipName(ne_binder *b, int idx) { return binder_valid(b, idx) ? b->clips[idx] : NULL; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetClipIndex(ne_binder *b, const char *name)
{
	for (int i = 0; name && i < b->clip_count; i++)
		if (!strcmp(b->clips[i], name)) return i;
	return -1;
}
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipStartTime(ne_binder *b, int idx) { return 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipEndTime(ne_binder *b, int idx) { return binder_valid(b, idx) ? NE_CLIP_LENGTH_MS : 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipLength(ne_binder *b, int idx) { return binder_valid(b, idx) ? NE_CLIP_LENGTH_MS : 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetCurrentClipLength(ne_binder *b) { return RuntimeAnimationBinderComponent_GetClipLength(b, b->current_clip); }
NE_EXPORT void RuntimeAnimationBinderComponent_SetCurrentClip_private(ne_binder *b, int idx) { b->current_clip = idx; binder_set_time_ms(b, 0); }
NE_EXPORT int RuntimeAnimationBinderComponent_GetCurrentClip_private(ne_binder *b) { return b->current_clip; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetInterpolationMode(ne_binder *b, int v) { b->interpolation = v; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetInterpolationMode(ne_binder *b) { return b->interpolation; }
NE_EXPORT char RuntimeAnimationBinderComponent_HasMaterialAnimationTrack(ne_binder *b) { return 0; }
NE_EXPORT char RuntimeAnimationBinderComponent_HasAnimationTrackOfType(ne_binder *b, int type) { return 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTimeMS(ne_binder *b, float v) { binder_set_time_ms(b, v); }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTimeMS(ne_binder *b) { return b->time_ms; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTimeMSMin(ne_binder *b) { return 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTime(ne_binder *b, float v) { binder_set_time_ms(b, v * 1000.0f); }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTime(ne_binder *b) { return b->time; }
NE_EXPORT char RuntimeAnimationBinderComponent_GetLoop_private(ne_binder *b) { return (char)b->loop; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetLoop_private(ne_binder *b, char v) { b->loop = v != 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTimeScale(ne_binder *b) { return b->time_scale; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTimeScale(ne_binder *b, float v) { b->time_scale = v; }
NE_EXPORT char RuntimeAnimationBinderComponent_GetBindAnimationToChildBDAEs(ne_binder *b) { return (char)b->bind_to_children; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetBindAnimationToChildBDAEs(ne_binder *b, char v) { b->bind_to_children = v != 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_Activate_private(ne_binder *b) { b->active = 1; }
NE_EXPORT void RuntimeAnimationBinderComponent_Deactivate_private(ne_binder *b) { b->active = 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTransitionLength(ne_binder *b, float v) { b->transition_length = v; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTransitionLength(ne_binder *b) { return b->transition_length; }

/* Moves the current clip on by the scaled delta; past its end a looping clip wraps and fires "clipEnd", another stops
   at its end and fires "clipEnd" once, through the managed layer's callback. */
NE_EXPORT void RuntimeAnimationBinderComponent_UpdateBlending(ne_binder *b, float delta_ms)
{
	if (!b->active || b->ended || !binder_valid(b, b->current_clip)) return;
	float t = b->time_ms + delta_ms * b->time_scale;
	if (t < NE_CLIP_LENGTH_MS) { b->time_ms = t; b->time = t / 1000.0f; return; }
	if (b->loop)
	{
		binder_set_time_ms(b, t - NE_CLIP_LENGTH_MS * (int)(t / NE_CLIP_LENGTH_MS));
		if (anim_event) anim_event(b, "clipEnd", 0);
		return;
	}
	b->time_ms = NE_CLIP_LENGTH_MS;
	b->time = NE_CLIP_LENGTH_MS / 1000.0f;
	b->ended = 1;
	if (anim_event) anim_event(b, "clipEnd", 0);
}

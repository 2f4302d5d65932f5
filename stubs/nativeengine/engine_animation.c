/* Stand-in for the native engine: the records of the run-time batcher and the run-time animation binder.
   Batcher: each bake of a layer set with meshes makes one batch (shadow or standard) holding meshes x buffers
   vertex buffers; resetting bindings drops the batches (they are baked again).
   Binder: animation files (.bdae) are not read here, so a bound node has no clips; time, speed, loop, blending
   settings are stored and read back, and time advances by the blended delta while active. */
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
	void (*destroy)(void *self); /* NULL: SceneNodeComponent_Destruct frees the record plainly */
	void *node;
	int current_clip, interpolation, loop, bind_to_children, active;
	float time, time_ms, time_scale, transition_length;
} ne_binder;

NE_EXPORT void *RuntimeAnimationBinderComponent_Construct(void)
{
	ne_binder *b = calloc(1, sizeof(ne_binder));
	b->current_clip = -1;
	b->time_scale = 1.0f;
	return b;
}

NE_EXPORT void RuntimeAnimationBinderComponent_Destruct(ne_binder *b) { free(b); }
NE_EXPORT void RuntimeAnimationBinderComponent_BindAnimationToNode_private(ne_binder *b, void *go, const char **files, unsigned int count) { b->node = go; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetClipCount(ne_binder *b) { return 0; }
NE_EXPORT const char *RuntimeAnimationBinderComponent_GetClipName(ne_binder *b, int idx) { return NULL; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetClipIndex(ne_binder *b, const char *name) { return -1; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipStartTime(ne_binder *b, int idx) { return 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipEndTime(ne_binder *b, int idx) { return 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetClipLength(ne_binder *b, int idx) { return 0; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetCurrentClipLength(ne_binder *b) { return 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetCurrentClip_private(ne_binder *b, int idx) { b->current_clip = idx; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetCurrentClip_private(ne_binder *b) { return b->current_clip; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetInterpolationMode(ne_binder *b, int v) { b->interpolation = v; }
NE_EXPORT int RuntimeAnimationBinderComponent_GetInterpolationMode(ne_binder *b) { return b->interpolation; }
NE_EXPORT char RuntimeAnimationBinderComponent_HasMaterialAnimationTrack(ne_binder *b) { return 0; }
NE_EXPORT char RuntimeAnimationBinderComponent_HasAnimationTrackOfType(ne_binder *b, int type) { return 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTimeMS(ne_binder *b, float v) { b->time_ms = v; b->time = v / 1000.0f; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTimeMS(ne_binder *b) { return b->time_ms; }
NE_EXPORT float RuntimeAnimationBinderComponent_GetTimeMSMin(ne_binder *b) { return 0; }
NE_EXPORT void RuntimeAnimationBinderComponent_SetTime(ne_binder *b, float v) { b->time = v; b->time_ms = v * 1000.0f; }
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

NE_EXPORT void RuntimeAnimationBinderComponent_UpdateBlending(ne_binder *b, float delta_ms)
{
	if (!b->active) return;
	b->time_ms += delta_ms * b->time_scale;
	b->time = b->time_ms / 1000.0f;
}

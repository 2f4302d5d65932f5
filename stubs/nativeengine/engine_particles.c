/* Stand-in for the native engine: a particle system component's record. Birth rate, maximum particle count, lifetime,
   time scale and animation schedule are stored and read back. The emitter's time runs from its last reset by the
   deltas it is updated with (scaled by the time scale); a warm-up runs it one lifetime on. The particles alive are
   those born in the last lifetime at the birth rate, capped at the maximum. Its materials are the handles set into its
   slots (its effect file, which would give the first ones, is not read here). Nothing is drawn.
   The record is freed through SceneNodeComponent_Destruct, which calls the record's first member (its destroy). */
#include "nativeengine.h"

typedef struct {
	float start_time, duration;
	int loop;
} ne_particle_schedule;

typedef struct {
	void (*destroy)(void *self);
	float birth_rate, lifetime, time_scale, time;
	unsigned int maximum;
	ne_particle_schedule schedule;
	void **materials;
	int material_count;
} ne_particles;

static void particles_destroy(void *self)
{
	ne_particles *p = self;
	free(p->materials);
	free(p);
}

static int particles_alive(const ne_particles *p)
{
	float span = p->time < p->lifetime ? p->time : p->lifetime;
	float born = p->birth_rate * span;
	if (born <= 0) return 0;
	if (born >= (float)p->maximum) return (int)p->maximum;
	return (int)born;
}

NE_EXPORT void *ParticleSystemComponent_Construct(void)
{
	ne_particles *p = calloc(1, sizeof(ne_particles));
	p->destroy = particles_destroy;
	p->time_scale = 1.0f;
	return p;
}

NE_EXPORT float ParticleSystemComponent_GetBirthRate(ne_particles *p) { return p->birth_rate; }
NE_EXPORT void ParticleSystemComponent_SetBirthRate(ne_particles *p, float v) { p->birth_rate = v; }
NE_EXPORT unsigned int ParticleSystemComponent_GetMaximumParticles(ne_particles *p) { return p->maximum; }
NE_EXPORT void ParticleSystemComponent_SetMaximumParticles(ne_particles *p, unsigned int v) { p->maximum = v; }
NE_EXPORT float ParticleSystemComponent_GetLifetime(ne_particles *p) { return p->lifetime; }
NE_EXPORT void ParticleSystemComponent_SetLifetime(ne_particles *p, float v) { p->lifetime = v; }
NE_EXPORT float ParticleSystemComponent_GetTimeScale(ne_particles *p) { return p->time_scale; }
NE_EXPORT void ParticleSystemComponent_SetTimeScale(ne_particles *p, float v) { p->time_scale = v; }
NE_EXPORT ne_particle_schedule ParticleSystemComponent_GetAnimationSchedule(ne_particles *p) { return p->schedule; }
NE_EXPORT void ParticleSystemComponent_SetAnimationSchedule(ne_particles *p, ne_particle_schedule v) { p->schedule = v; }
NE_EXPORT int ParticleSystemComponent_GetParticlesCount(ne_particles *p) { return particles_alive(p); }
NE_EXPORT char ParticleSystemComponent_GetHasParticlesAlive(ne_particles *p) { return particles_alive(p) > 0; }

NE_EXPORT int ParticleSystemComponent_GetMaterialCount_private(ne_particles *p) { return p->material_count; }

NE_EXPORT void *ParticleSystemComponent_GetMaterial_private(ne_particles *p, int i)
{
	return i >= 0 && i < p->material_count ? p->materials[i] : NULL;
}

NE_EXPORT void ParticleSystemComponent_SetMaterial_private(ne_particles *p, int i, void *material)
{
	if (i < 0) return;
	if (i >= p->material_count) {
		p->materials = realloc(p->materials, (i + 1) * sizeof(void *));
		memset(p->materials + p->material_count, 0, (i + 1 - p->material_count) * sizeof(void *));
		p->material_count = i + 1;
	}
	p->materials[i] = material;
}

NE_EXPORT void ParticleSystemComponent_Update_private(ne_particles *p, float dt_ms) { p->time += dt_ms / 1000.0f * p->time_scale; }
NE_EXPORT void ParticleSystemComponent_Warmup_private(ne_particles *p) { p->time += p->lifetime; }
NE_EXPORT void ParticleSystemComponent_Reset_private(ne_particles *p) { p->time = 0; }
/* Nothing to draw, and the engine's frame clock that would step the emitter here is not part of the stand-in. */
NE_EXPORT void ParticleSystemComponent_OnPostUpdate_private(ne_particles *p) { }
NE_EXPORT void ParticleSystemComponent_OnRender_private(ne_particles *p) { }

/* Stand-in for the native engine: Collada databases (the engine's binary scenes) and their materials. No database file
   is read here: the managed ColladaManager hands out no database (its handle is zero), so a database has no root nodes,
   materials or clips, builds no scene, animator or package, and no Collada material record is ever made. */
#include "nativeengine.h"

NE_EXPORT void ColladaDatabase_Destruct(void *db) { free(db); }
NE_EXPORT int ColladaDatabase_GetRootChildren_private(void *db, void *out, int max) { return 0; }
NE_EXPORT int ColladaDatabase_GetRootChildrenExt_private(void **dbs, int amount, void *out, int max) { return 0; }
NE_EXPORT int ColladaDatabase_GetNodeChildren_private(void *node, void *out, int max) { return 0; }
NE_EXPORT int ColladaDatabase_GetSceneNodeUIDs_private(void *scene, void *out, int max) { return 0; }
/* Components attach to the scene node itself. */
NE_EXPORT void *ColladaDatabase_GetComponentSceneNode_private(void *parent) { return parent; }
NE_EXPORT void *ColladaDatabase_ConstructScene_private(void *db, void *world) { return NULL; }
NE_EXPORT void ColladaDatabase_ReleaseScene_private(void *scene) { }
NE_EXPORT void ColladaDatabase_ReparentChildNodes_private(void *old_parent, void *new_parent) { }
NE_EXPORT void *ColladaDatabase_ConstructAnimator_private(void *db) { return NULL; }
NE_EXPORT void *ColladaDatabase_ConstructAnimationPackage_private(void *db) { return NULL; }
NE_EXPORT void *ColladaDatabase_GetMaterial_private(void *db, const char *uid) { return NULL; }
NE_EXPORT void *ColladaDatabase_CreateMaterial_private(void *db, void *material) { return NULL; }
/* No shader is compiled here. */
NE_EXPORT void ColladaDatabase_PreloadShaders_private(void *db) { }
NE_EXPORT int ColladaDatabase_GetAnimationClipCount_private(void *db) { return 0; }
NE_EXPORT const char *ColladaDatabase_GetAnimationClip_private(void *db, int i) { return NULL; }

/* A Collada material: its name, whether it is the default one, whether it blends alpha, and its base colour text. */
typedef struct {
	char *name, *base_color;
	int alpha, is_default;
} ne_collada_material;

NE_EXPORT void ColladaMaterial_Destruct(ne_collada_material *m)
{
	if (!m) return;
	free(m->name);
	free(m->base_color);
	free(m);
}

NE_EXPORT const char *ColladaMaterial_GetName_private(ne_collada_material *m) { return m->name; }
NE_EXPORT char ColladaMaterial_IsDefault_private(ne_collada_material *m) { return (char)m->is_default; }
NE_EXPORT char ColladaMaterial_GetAlpha_private(ne_collada_material *m) { return (char)m->alpha; }
NE_EXPORT const char *ColladaMaterial_GetBaseColor_private(ne_collada_material *m) { return m->base_color; }

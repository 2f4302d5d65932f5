/* Stand-in for the native engine: the records of engine components and systems. A Construct allocates the record,
   Destruct frees it; a setter stores and the getter returns it; callbacks are stored (the menu manager's are called
   only when the project's own code asks). */
#include "nativeengine.h"

NE_EXPORT void ne_free(void *p) { free(p); }

/* A scene node component's node. Every record made for a SceneNodeComponent (its own or a subclass's Construct) starts
   with its destroy function, or NULL when a plain free does; Destruct calls it. */
typedef void (*ne_destroy_fn)(void *self);
typedef struct { ne_destroy_fn destroy; } ne_scene_node_component;

NE_EXPORT void *SceneNodeComponent_Construct(void) { return calloc(1, sizeof(ne_scene_node_component)); }

NE_EXPORT void SceneNodeComponent_Destruct(void *self)
{
	ne_scene_node_component *c = self;
	if (c && c->destroy) c->destroy(self);
	else free(self);
}

/* The menu manager (the UI library's host). */
typedef struct {
	void *before_render, *after_render, *get_file, *begin_loading, *end_loading, *get_texture;
	void *push_zip, *pop_zip, *screen_connected, *screen_disconnected;
	int initialized, low_res, glyph_texture_size, invert_rtl, exit_requested, plus_one_status;
	float font_scale;
	char *init_params, *language;
} ne_menu_manager;

NE_EXPORT void *MenuManager_Construct(void)
{
	ne_menu_manager *m = calloc(1, sizeof(ne_menu_manager));
	m->font_scale = 1.0f;
	m->glyph_texture_size = 1024;
	return m;
}

NE_EXPORT void MenuManager_Destruct(ne_menu_manager *m)
{
	if (!m) return;
	free(m->init_params);
	free(m->language);
	free(m);
}

NE_EXPORT void MenuManager_Initialize_private(ne_menu_manager *m) { m->initialized = 1; }
NE_EXPORT void MenuManager_ClearFonts(ne_menu_manager *m) { }
NE_EXPORT void MenuManager_SetOnGameSwfRenderEventProc(ne_menu_manager *m, void *before, void *after) { m->before_render = before; m->after_render = after; }
NE_EXPORT void MenuManager_SetOnGetFile_private(ne_menu_manager *m, void *f) { m->get_file = f; }
NE_EXPORT void MenuManager_SetOnLoading(ne_menu_manager *m, void *begin, void *end) { m->begin_loading = begin; m->end_loading = end; }
NE_EXPORT void MenuManager_SetGetTextureProc(ne_menu_manager *m, void *f) { m->get_texture = f; }
NE_EXPORT void MenuManager_SetPushZip(ne_menu_manager *m, void *f) { m->push_zip = f; }
NE_EXPORT void MenuManager_SetPopZip(ne_menu_manager *m, void *f) { m->pop_zip = f; }
NE_EXPORT void MenuManager_SetScreenConnectionCallbacks(ne_menu_manager *m, void *c, void *d) { m->screen_connected = c; m->screen_disconnected = d; }

/* The parameters are kept as given (a JSON text); an empty or missing text is refused. */
NE_EXPORT char MenuManager_SetInitializationParameters_private(ne_menu_manager *m, const char *params)
{
	free(m->init_params);
	m->init_params = ne_strdup(params);
	return params && *params;
}

NE_EXPORT void MenuManager_ExitApp(ne_menu_manager *m) { m->exit_requested = 1; }
NE_EXPORT void MenuManager_ShowCannotGoBack(ne_menu_manager *m) { }
NE_EXPORT void MenuManager_RestartAppAndroid(ne_menu_manager *m) { }
NE_EXPORT void MenuManager_MinimizeAppAndroid(ne_menu_manager *m) { }
NE_EXPORT void MenuManager_SetUseLowResMenu(ne_menu_manager *m, char v) { m->low_res = v != 0; }
NE_EXPORT char MenuManager_GetUseLowResMenu(ne_menu_manager *m) { return (char)m->low_res; }
NE_EXPORT int MenuManager_GetGlyphTextureSize(ne_menu_manager *m) { return m->glyph_texture_size; }
NE_EXPORT void MenuManager_SetGlyphTextureSize(ne_menu_manager *m, int v) { m->glyph_texture_size = v; }
NE_EXPORT float MenuManager_GetFontScale(ne_menu_manager *m) { return m->font_scale; }
NE_EXPORT void MenuManager_SetFontScale(ne_menu_manager *m, float v) { m->font_scale = v; }
NE_EXPORT void MenuManager_SetInvertAlignmentRTL(ne_menu_manager *m, char v) { m->invert_rtl = v != 0; }
NE_EXPORT char MenuManager_GetInvertAlignmentRTL(ne_menu_manager *m) { return (char)m->invert_rtl; }

NE_EXPORT void MenuManager_SetLanguage_private(ne_menu_manager *m, const char *language)
{
	free(m->language);
	m->language = ne_strdup(language);
}

/* No social button exists here. */
NE_EXPORT char MenuManager_showPlusOneButton(ne_menu_manager *m, int size, int annotation, int left, int top) { return 0; }
NE_EXPORT void MenuManager_hidePlusOneButton(ne_menu_manager *m) { }
NE_EXPORT int MenuManager_getPlusOneButtonStatus(ne_menu_manager *m) { return m->plus_one_status; }

/* The device event dispatcher: it keeps the callbacks for a text alert's answer and for URLs the app is opened with.
   There is no device dialog here: an alert asked for is answered at once with no text typed. */
typedef void (*ne_text_cb)(const char *text);
typedef void (*ne_url_cb)(const char *url, const char *source_app);
typedef struct { ne_text_cb show_text_alert; ne_url_cb open_url; } ne_device_events;

NE_EXPORT void *DeviceEventDispatcherComponent_Construct(ne_text_cb show_text_alert, ne_url_cb open_url)
{
	ne_device_events *d = calloc(1, sizeof(ne_device_events));
	d->show_text_alert = show_text_alert;
	d->open_url = open_url;
	return d;
}

NE_EXPORT void DeviceEventDispatcherComponent_Destruct(ne_device_events *d) { free(d); }

NE_EXPORT void DeviceEventDispatcherComponent_ShowEmailAlert_private(ne_device_events *d)
{
	if (d->show_text_alert) d->show_text_alert("");
}

/* A planar shadow: the light direction, shadow colour, plane and flags are stored; the occluders (mesh records) are
   kept in order. Nothing is drawn, so an update has nothing to project. */
typedef struct { float x, y, z; } ne_shadow_vec3;
typedef struct { float r, g, b, a; } ne_shadow_color;

typedef struct {
	ne_destroy_fn destroy;
	ne_shadow_vec3 light_direction, plane_normal, plane_offset;
	ne_shadow_color color;
	int snap_to_game_object, use_spritifier;
	void **occluders;
	int occluder_count;
} ne_planar_shadow;

static void planar_shadow_destroy(void *self)
{
	ne_planar_shadow *p = self;
	free(p->occluders);
	free(p);
}

NE_EXPORT void *PlanarShadowComponent_Construct(void)
{
	ne_planar_shadow *p = calloc(1, sizeof(ne_planar_shadow));
	p->destroy = planar_shadow_destroy;
	p->plane_normal.y = 1;
	return p;
}

NE_EXPORT void PlanarShadowComponent_SetLightDirection_private(ne_planar_shadow *p, const ne_shadow_vec3 *v) { p->light_direction = *v; }

NE_EXPORT void PlanarShadowComponent_AddOccluder_private(ne_planar_shadow *p, void *mesh)
{
	p->occluders = realloc(p->occluders, (p->occluder_count + 1) * sizeof(void *));
	p->occluders[p->occluder_count++] = mesh;
}

NE_EXPORT void PlanarShadowComponent_ClearOccluders_private(ne_planar_shadow *p) { p->occluder_count = 0; }
NE_EXPORT void PlanarShadowComponent_Update_private(ne_planar_shadow *p) { }
NE_EXPORT void PlanarShadowComponent_GetShadowColor(ne_planar_shadow *p, ne_shadow_color *r) { *r = p->color; }
NE_EXPORT void PlanarShadowComponent_SetShadowColor(ne_planar_shadow *p, const ne_shadow_color *v) { p->color = *v; }
NE_EXPORT void PlanarShadowComponent_GetPlaneNormal(ne_planar_shadow *p, ne_shadow_vec3 *r) { *r = p->plane_normal; }
NE_EXPORT void PlanarShadowComponent_SetPlaneNormal(ne_planar_shadow *p, const ne_shadow_vec3 *v) { p->plane_normal = *v; }
NE_EXPORT void PlanarShadowComponent_GetPlaneOffset(ne_planar_shadow *p, ne_shadow_vec3 *r) { *r = p->plane_offset; }
NE_EXPORT void PlanarShadowComponent_SetPlaneOffset(ne_planar_shadow *p, const ne_shadow_vec3 *v) { p->plane_offset = *v; }
NE_EXPORT char PlanarShadowComponent_GetSnapToGameObject(ne_planar_shadow *p) { return (char)p->snap_to_game_object; }
NE_EXPORT void PlanarShadowComponent_SetSnapToGameObject(ne_planar_shadow *p, char v) { p->snap_to_game_object = v != 0; }
NE_EXPORT char PlanarShadowComponent_GetUseSpritifier(ne_planar_shadow *p) { return (char)p->use_spritifier; }
NE_EXPORT void PlanarShadowComponent_SetUseSpritifier(ne_planar_shadow *p, char v) { p->use_spritifier = v != 0; }

/* A node binder: its node bindings are read from the model bound to the object's node; no model file is read here,
   so it has none. */
typedef struct { void *game_object; } ne_node_binder;

NE_EXPORT void *NodeBinderComponent_Construct(void *game_object)
{
	ne_node_binder *b = calloc(1, sizeof(ne_node_binder));
	b->game_object = game_object;
	return b;
}

NE_EXPORT void NodeBinderComponent_Destruct(ne_node_binder *b) { free(b); }
NE_EXPORT int NodeBinderComponent_GetNumberOfNodeBindings_private(ne_node_binder *b) { return 0; }
NE_EXPORT const char *NodeBinderComponent_GetNodeBindingName_private(ne_node_binder *b, int i) { return NULL; }
NE_EXPORT int NodeBinderComponent_GetNumberOfBindingData_private(ne_node_binder *b, int i) { return 0; }
NE_EXPORT const char *NodeBinderComponent_GetBindingDataURL_private(ne_node_binder *b, int i, int j) { return NULL; }
NE_EXPORT const char *NodeBinderComponent_GetBindingDataTag_private(ne_node_binder *b, int i, int j) { return NULL; }
NE_EXPORT float NodeBinderComponent_GetBindingDataWeight_private(ne_node_binder *b, int i, int j) { return 0; }
NE_EXPORT char NodeBinderComponent_GetBindingDataActive_private(ne_node_binder *b, int i, int j) { return 0; }

/* The paths settings: where the engine keeps the settings files it exports (relative to the project's folder). */
NE_EXPORT void PathsSettingsComponent_Destruct(void *self) { free(self); }
NE_EXPORT const char *PathsSettingsComponent_GetGlueFilePath_private(void) { return "settings/glue.json"; }
NE_EXPORT const char *PathsSettingsComponent_GetGlfMakeConfigFilePath_private(void) { return "settings/glf_make.json"; }
NE_EXPORT const char *PathsSettingsComponent_GetGlitchConfigFilePath_private(void) { return "settings/glitch.json"; }
NE_EXPORT const char *PathsSettingsComponent_GetEngineConfigFilePath_private(void) { return "engine.config"; }
NE_EXPORT const char *PathsSettingsComponent_GetiOSAssetCatalogFilePath_private(void) { return "settings/AssetCatalogs.path"; }

/* The texture policy: the process-wide count of mip levels skipped, and the custom selector kept for the texture
   loader (no texture is loaded here, so it is not called). */
typedef int (*ne_mipmap_selector)(const char *texture_name);
static int skip_mipmap_levels;
static ne_mipmap_selector custom_mipmap_selector;

NE_EXPORT void TexturePolicySelector_Destruct(void *self) { free(self); }
NE_EXPORT int TexturePolicySelector_GetSkipMipmapLevelCount(void) { return skip_mipmap_levels; }
NE_EXPORT void TexturePolicySelector_SetSkipMipmapLevelCount(int count) { skip_mipmap_levels = count; }
NE_EXPORT void TexturePolicySelector_SetCustomMipmapSelector(ne_mipmap_selector fn) { custom_mipmap_selector = fn; }

/* Stand-in for the native engine: the records of engine components and systems. A Construct allocates the record,
   Destruct frees it; a setter stores and the getter returns it; callbacks are stored (the menu manager's are called
   only when the project's own code asks). */
#include "nativeengine.h"

NE_EXPORT void ne_free(void *p) { free(p); }

/* A scene node component's node. */
typedef struct { int kind; } ne_scene_node_component;

NE_EXPORT void *SceneNodeComponent_Construct(void) { return calloc(1, sizeof(ne_scene_node_component)); }
NE_EXPORT void SceneNodeComponent_Destruct(void *self) { free(self); }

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

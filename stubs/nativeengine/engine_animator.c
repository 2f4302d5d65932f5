/* Stand-in for the native engine: the state-machine animator (AnimatorComponent) and animation sets (AnimationSet).
   Animator: animation databases (.bdae) are not read here, so a loaded database lists no characters, packages, state
   machines or dictionaries, and the root context plays no clips. The context (database, object, character, package,
   state machine), the dictionaries applied and the targets ignored are stored. Animation variables are declared by
   name on their first lookup (no state machine graph is read to declare them); a setter stores the value at the
   variable's index and the getter returns it. Raised events are kept until the next update. The dumps (states,
   variables, events, clips, weight tables) are fresh C-heap strings the caller frees.
   The record is freed through SceneNodeComponent_Destruct, which calls the record's first member (its destroy).
   AnimationSet: keeps the libraries added; each animator it makes is a record it frees with itself. */
#include "nativeengine.h"
#include <stdio.h>
#include <stdarg.h>

typedef struct { char **items; int count; } ne_names;

static int names_find(const ne_names *l, const char *s)
{
	for (int i = 0; i < l->count; i++)
		if (!strcmp(l->items[i], s)) return i;
	return -1;
}

static int names_add(ne_names *l, const char *s)
{
	l->items = realloc(l->items, (l->count + 1) * sizeof(char *));
	l->items[l->count] = ne_strdup(s ? s : "");
	return l->count++;
}

static void names_clear(ne_names *l)
{
	for (int i = 0; i < l->count; i++) free(l->items[i]);
	free(l->items);
	l->items = NULL;
	l->count = 0;
}

enum { V_NONE, V_BOOL, V_INT, V_UINT, V_FLOAT, V_VEC2, V_VEC3, V_QUAT, V_COLOR, V_STRING };

typedef struct {
	int type;
	int i;
	unsigned int u;
	float f[4];
	char *s;
} ne_anim_value;

typedef struct {
	void (*destroy)(void *self);
	void *anim_system;
	char *database;
	int has_context;
	char *context_database, *actor, *package, *state_machine;
	void *game_object;
	float global_time_scale;
	ne_names variables;
	ne_anim_value *values;
	ne_names dictionaries, ignored_targets, events;
} ne_animator;

static void animator_reset_context(ne_animator *a)
{
	a->has_context = 0;
	a->game_object = NULL;
	free(a->context_database); free(a->actor); free(a->package); free(a->state_machine);
	a->context_database = a->actor = a->package = a->state_machine = NULL;
}

static void animator_destroy(void *self)
{
	ne_animator *a = self;
	animator_reset_context(a);
	free(a->database);
	for (int i = 0; i < a->variables.count; i++) free(a->values[i].s);
	free(a->values);
	names_clear(&a->variables);
	names_clear(&a->dictionaries);
	names_clear(&a->ignored_targets);
	names_clear(&a->events);
	free(a);
}

NE_EXPORT void *AnimatorComponent_Construct(void)
{
	ne_animator *a = calloc(1, sizeof(ne_animator));
	a->destroy = animator_destroy;
	a->global_time_scale = 1.0f;
	return a;
}

NE_EXPORT void AnimatorComponent_SetAnimSystem_private(ne_animator *a, void *anim_system) { a->anim_system = anim_system; }

NE_EXPORT void AnimatorComponent_LoadDatabase_private(ne_animator *a, const char *path)
{
	free(a->database);
	a->database = ne_strdup(path);
}

/* The loaded file is not read again: there is nothing in it to take. */
NE_EXPORT void AnimatorComponent_Reload(ne_animator *a, const char *path) { }
NE_EXPORT char AnimatorComponent_IsDatabaseWatcherSupported(void) { return 0; }
/* The graph editor is not part of the game. */
NE_EXPORT void AnimatorComponent_OpenGlitchAGE(const char *path) { }

NE_EXPORT void AnimatorComponent_CreateRootContext_private(ne_animator *a, const char *path, void *game_object, const char *actor, const char *package)
{
	animator_reset_context(a);
	a->has_context = 1;
	a->context_database = ne_strdup(path);
	a->game_object = game_object;
	a->actor = ne_strdup(actor);
	a->package = ne_strdup(package);
}

NE_EXPORT void AnimatorComponent_ResetRootContext_private(ne_animator *a) { animator_reset_context(a); }

NE_EXPORT void AnimatorComponent_SetStateMachine_private(ne_animator *a, const char *name)
{
	if (!a->has_context) return;
	free(a->state_machine);
	a->state_machine = ne_strdup(name);
}

/* What a database lists: nothing is read from it. */
NE_EXPORT unsigned int AnimatorComponent_GetCharacterCount(ne_animator *a, const char *path) { return 0; }
NE_EXPORT const char *AnimatorComponent_GetCharacterName(ne_animator *a, const char *path, unsigned int i) { return NULL; }
NE_EXPORT unsigned int AnimatorComponent_GetAnimationPackageCount(ne_animator *a) { return 0; }
NE_EXPORT const char *AnimatorComponent_GetAnimationPackageName(ne_animator *a, unsigned int i) { return NULL; }
NE_EXPORT unsigned int AnimatorComponent_GetAnimationStateMachineCount(ne_animator *a) { return 0; }
NE_EXPORT const char *AnimatorComponent_GetAnimationStateMachineName(ne_animator *a, unsigned int i) { return NULL; }
NE_EXPORT unsigned int AnimatorComponent_GetAnimationDictionaryCount(ne_animator *a) { return 0; }
NE_EXPORT const char *AnimatorComponent_GetAnimationDictionaryName(ne_animator *a, unsigned int i) { return NULL; }

/* Dictionaries applied since the last restore (they override no clip: the context has none). */
NE_EXPORT void AnimatorComponent_RestoreClips_private(ne_animator *a) { names_clear(&a->dictionaries); }
NE_EXPORT void AnimatorComponent_OverrideClips_private(ne_animator *a, const char *name) { names_add(&a->dictionaries, name); }
NE_EXPORT void AnimatorComponent_ResolveDictionaryClips_private(ne_animator *a) { }

NE_EXPORT void AnimatorComponent_IgnoreTarget_private(ne_animator *a, const char *name)
{
	if (names_find(&a->ignored_targets, name) < 0) names_add(&a->ignored_targets, name);
}

NE_EXPORT void AnimatorComponent_ResetAnimationFilter_private(ne_animator *a) { names_clear(&a->ignored_targets); }

NE_EXPORT float AnimatorComponent_GetGlobalTimeScale_private(ne_animator *a) { return a->global_time_scale; }
NE_EXPORT void AnimatorComponent_SetGlobalTimeScale_private(ne_animator *a, float v) { a->global_time_scale = v; }

NE_EXPORT void AnimatorComponent_RaiseEvent(ne_animator *a, const char *name) { names_add(&a->events, name); }

/* An update takes the events raised before it. */
NE_EXPORT void AnimatorComponent_Update_private(ne_animator *a, float dt_ms) { names_clear(&a->events); }

NE_EXPORT int AnimatorComponent_GetVariableIndex(ne_animator *a, const char *name)
{
	int i;
	if (!name) return -1;
	i = names_find(&a->variables, name);
	if (i >= 0) return i;
	a->values = realloc(a->values, (a->variables.count + 1) * sizeof(ne_anim_value));
	memset(&a->values[a->variables.count], 0, sizeof(ne_anim_value));
	return names_add(&a->variables, name);
}

static ne_anim_value *value_at(ne_animator *a, int idx, int type)
{
	if (idx < 0 || idx >= a->variables.count) return NULL;
	if (type != V_NONE) {
		free(a->values[idx].s);
		memset(&a->values[idx], 0, sizeof(ne_anim_value));
		a->values[idx].type = type;
	}
	return &a->values[idx];
}

static void set_floats(ne_animator *a, int idx, int type, const float *v, int n)
{
	ne_anim_value *x = value_at(a, idx, type);
	if (x) memcpy(x->f, v, n * sizeof(float));
}

static void get_floats(ne_animator *a, int idx, float *r, int n)
{
	ne_anim_value *x = value_at(a, idx, V_NONE);
	if (x) memcpy(r, x->f, n * sizeof(float));
}

NE_EXPORT void AnimatorComponent_SetBoolValue(ne_animator *a, int idx, char v) { ne_anim_value *x = value_at(a, idx, V_BOOL); if (x) x->i = v != 0; }
NE_EXPORT void AnimatorComponent_SetIntValue(ne_animator *a, int idx, int v) { ne_anim_value *x = value_at(a, idx, V_INT); if (x) x->i = v; }
NE_EXPORT void AnimatorComponent_SetUIntValue(ne_animator *a, int idx, unsigned int v) { ne_anim_value *x = value_at(a, idx, V_UINT); if (x) x->u = v; }
NE_EXPORT void AnimatorComponent_SetFloatValue(ne_animator *a, int idx, float v) { set_floats(a, idx, V_FLOAT, &v, 1); }
NE_EXPORT void AnimatorComponent_SetVector2Value(ne_animator *a, int idx, const float *v) { set_floats(a, idx, V_VEC2, v, 2); }
NE_EXPORT void AnimatorComponent_SetVector3Value(ne_animator *a, int idx, const float *v) { set_floats(a, idx, V_VEC3, v, 3); }
NE_EXPORT void AnimatorComponent_SetQuaternionValue(ne_animator *a, int idx, const float *v) { set_floats(a, idx, V_QUAT, v, 4); }
NE_EXPORT void AnimatorComponent_SetColorValue(ne_animator *a, int idx, const float *v) { set_floats(a, idx, V_COLOR, v, 4); }

NE_EXPORT void AnimatorComponent_SetStringValue(ne_animator *a, int idx, const char *v)
{
	ne_anim_value *x = value_at(a, idx, V_STRING);
	if (x) x->s = ne_strdup(v);
}

NE_EXPORT char AnimatorComponent_GetBoolValue(ne_animator *a, int idx) { ne_anim_value *x = value_at(a, idx, V_NONE); return x ? (char)(x->i != 0) : 0; }
NE_EXPORT int AnimatorComponent_GetIntValue(ne_animator *a, int idx) { ne_anim_value *x = value_at(a, idx, V_NONE); return x ? x->i : 0; }
NE_EXPORT unsigned int AnimatorComponent_GetUIntValue(ne_animator *a, int idx) { ne_anim_value *x = value_at(a, idx, V_NONE); return x ? x->u : 0; }
NE_EXPORT float AnimatorComponent_GetFloatValue(ne_animator *a, int idx) { ne_anim_value *x = value_at(a, idx, V_NONE); return x ? x->f[0] : 0; }
NE_EXPORT void AnimatorComponent_GetVector2Value(ne_animator *a, int idx, float *r) { get_floats(a, idx, r, 2); }
NE_EXPORT void AnimatorComponent_GetVector3Value(ne_animator *a, int idx, float *r) { get_floats(a, idx, r, 3); }
NE_EXPORT void AnimatorComponent_GetQuaternionValue(ne_animator *a, int idx, float *r) { get_floats(a, idx, r, 4); }
NE_EXPORT void AnimatorComponent_GetColorValue(ne_animator *a, int idx, float *r) { get_floats(a, idx, r, 4); }
NE_EXPORT const char *AnimatorComponent_GetStringValue(ne_animator *a, int idx) { ne_anim_value *x = value_at(a, idx, V_NONE); return x ? x->s : NULL; }

/* A growing C-heap text. */
typedef struct { char *s; size_t len; } ne_text;

static void text_add(ne_text *t, const char *fmt, ...)
{
	va_list ap;
	int n;
	va_start(ap, fmt);
	n = vsnprintf(NULL, 0, fmt, ap);
	va_end(ap);
	t->s = realloc(t->s, t->len + n + 1);
	va_start(ap, fmt);
	vsnprintf(t->s + t->len, n + 1, fmt, ap);
	va_end(ap);
	t->len += n;
}

static char *names_text(const ne_names *l)
{
	ne_text t = { NULL, 0 };
	text_add(&t, "");
	for (int i = 0; i < l->count; i++) text_add(&t, "%s\n", l->items[i]);
	return t.s;
}

NE_EXPORT char *AnimatorComponent_GetCurrentStates_private(ne_animator *a)
{
	return ne_strdup(a->has_context && a->state_machine ? a->state_machine : "");
}

/* One line a variable: its name and value. */
NE_EXPORT char *AnimatorComponent_GetAnimationVariables_private(ne_animator *a)
{
	ne_text t = { NULL, 0 };
	text_add(&t, "");
	for (int i = 0; i < a->variables.count; i++) {
		ne_anim_value *x = &a->values[i];
		text_add(&t, "%s=", a->variables.items[i]);
		switch (x->type) {
		case V_BOOL: text_add(&t, "%s", x->i ? "true" : "false"); break;
		case V_INT: text_add(&t, "%d", x->i); break;
		case V_UINT: text_add(&t, "%u", x->u); break;
		case V_FLOAT: text_add(&t, "%g", x->f[0]); break;
		case V_VEC2: text_add(&t, "%g,%g", x->f[0], x->f[1]); break;
		case V_VEC3: text_add(&t, "%g,%g,%g", x->f[0], x->f[1], x->f[2]); break;
		case V_QUAT: case V_COLOR: text_add(&t, "%g,%g,%g,%g", x->f[0], x->f[1], x->f[2], x->f[3]); break;
		case V_STRING: text_add(&t, "%s", x->s ? x->s : ""); break;
		}
		text_add(&t, "\n");
	}
	return t.s;
}

NE_EXPORT char *AnimatorComponent_GetAnimationEvents_private(ne_animator *a) { return names_text(&a->events); }
/* The context plays no clips and so weighs no tracks. */
NE_EXPORT char *AnimatorComponent_GetCurrentClips_private(ne_animator *a) { return ne_strdup(""); }
NE_EXPORT char *AnimatorComponent_GetAnimationTrackWeightTables_private(ne_animator *a) { return ne_strdup(""); }

typedef struct {
	void **libraries;
	int library_count;
	int compiled;
	void **animators;
	int animator_count;
} ne_animation_set;

typedef struct { ne_animation_set *set; } ne_set_animator;

NE_EXPORT void *AnimationSet_Create_private(void) { return calloc(1, sizeof(ne_animation_set)); }

NE_EXPORT void AnimationSet_Destruct(ne_animation_set *s)
{
	if (!s) return;
	for (int i = 0; i < s->animator_count; i++) free(s->animators[i]);
	free(s->animators);
	free(s->libraries);
	free(s);
}

NE_EXPORT void AnimationSet_AddAnimationLibrary_private(ne_animation_set *s, void *database)
{
	s->libraries = realloc(s->libraries, (s->library_count + 1) * sizeof(void *));
	s->libraries[s->library_count++] = database;
	s->compiled = 0;
}

NE_EXPORT void AnimationSet_Compile_private(ne_animation_set *s) { s->compiled = 1; }

NE_EXPORT void *AnimationSet_CreateAnimator_private(ne_animation_set *s)
{
	ne_set_animator *an = calloc(1, sizeof(ne_set_animator));
	an->set = s;
	s->animators = realloc(s->animators, (s->animator_count + 1) * sizeof(void *));
	s->animators[s->animator_count++] = an;
	return an;
}

/* Stand-in for the native engine: a world's record, and a GameObject's scene node: its name, node id, parent,
   enabled flag, user data, and local transform (position, rotation, scale); the world transform is composed
   through the parents. Vectors are 3 floats, quaternions 4 (x, y, z, w), as the managed side lays them out. */
#include "nativeengine.h"
#include <math.h>

typedef struct { float x, y, z; } ne_vec3;
typedef struct { float x, y, z, w; } ne_quat;

typedef struct ne_node {
	char *name;
	char *node_id;
	struct ne_node *parent;
	void *world;
	void *bound_node;
	void *user_data;
	int enabled;
	ne_vec3 pos, scale;
	ne_quat rot;
} ne_node;

typedef struct { int alive; void *anim_system; } ne_world;

static ne_quat q_mul(ne_quat a, ne_quat b)
{
	ne_quat r;
	r.x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y;
	r.y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x;
	r.z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w;
	r.w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z;
	return r;
}

static ne_quat q_inv(ne_quat q)
{
	float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
	ne_quat r = { -q.x / n, -q.y / n, -q.z / n, q.w / n };
	if (n == 0) { r.x = r.y = r.z = 0; r.w = 1; }
	return r;
}

static ne_vec3 q_rot(ne_quat q, ne_vec3 v)
{
	/* v + 2w(u x v) + 2 u x (u x v) */
	ne_vec3 u = { q.x, q.y, q.z }, t, r;
	t.x = 2 * (u.y * v.z - u.z * v.y);
	t.y = 2 * (u.z * v.x - u.x * v.z);
	t.z = 2 * (u.x * v.y - u.y * v.x);
	r.x = v.x + q.w * t.x + (u.y * t.z - u.z * t.y);
	r.y = v.y + q.w * t.y + (u.z * t.x - u.x * t.z);
	r.z = v.z + q.w * t.z + (u.x * t.y - u.y * t.x);
	return r;
}

static void world_of(const ne_node *n, ne_vec3 *pos, ne_quat *rot, ne_vec3 *scale)
{
	if (!n->parent) {
		*pos = n->pos; *rot = n->rot; *scale = n->scale;
		return;
	}
	ne_vec3 pp, ps; ne_quat pr;
	world_of(n->parent, &pp, &pr, &ps);
	ne_vec3 s = { n->pos.x * ps.x, n->pos.y * ps.y, n->pos.z * ps.z };
	ne_vec3 r = q_rot(pr, s);
	pos->x = pp.x + r.x; pos->y = pp.y + r.y; pos->z = pp.z + r.z;
	*rot = q_mul(pr, n->rot);
	scale->x = ps.x * n->scale.x; scale->y = ps.y * n->scale.y; scale->z = ps.z * n->scale.z;
}

static ne_vec3 to_world(const ne_node *n, ne_vec3 v)
{
	ne_vec3 p, s; ne_quat r;
	world_of(n, &p, &r, &s);
	ne_vec3 sv = { v.x * s.x, v.y * s.y, v.z * s.z };
	ne_vec3 o = q_rot(r, sv);
	o.x += p.x; o.y += p.y; o.z += p.z;
	return o;
}

static ne_vec3 to_object(const ne_node *n, ne_vec3 v)
{
	ne_vec3 p, s; ne_quat r;
	world_of(n, &p, &r, &s);
	ne_vec3 d = { v.x - p.x, v.y - p.y, v.z - p.z };
	ne_vec3 o = q_rot(q_inv(r), d);
	o.x = s.x != 0 ? o.x / s.x : 0; o.y = s.y != 0 ? o.y / s.y : 0; o.z = s.z != 0 ? o.z / s.z : 0;
	return o;
}

static void reset(ne_node *n)
{
	n->pos.x = n->pos.y = n->pos.z = 0;
	n->scale.x = n->scale.y = n->scale.z = 1;
	n->rot.x = n->rot.y = n->rot.z = 0; n->rot.w = 1;
}

NE_EXPORT void *World_Construct(void)
{
	ne_world *w = calloc(1, sizeof(ne_world));
	w->alive = 1;
	return w;
}

NE_EXPORT void World_Destruct(void *w)
{
	ne_world *world = w;
	if (world) free(world->anim_system);
	free(world);
}

/* The world's animation system record, made on first ask and freed with the world. */
NE_EXPORT void *World_GetAnimSystem(ne_world *w)
{
	if (!w->anim_system) w->anim_system = calloc(1, 16);
	return w->anim_system;
}

NE_EXPORT void *GameObject_Construct(void)
{
	ne_node *n = calloc(1, sizeof(ne_node));
	n->enabled = 1;
	reset(n);
	return n;
}

NE_EXPORT void GameObject_Destruct(ne_node *n)
{
	if (!n) return;
	free(n->name);
	free(n->node_id);
	free(n);
}

NE_EXPORT void GameObject_BindToNewSceneNode_private(ne_node *n, void *world)
{
	n->world = world;
	n->bound_node = NULL;
	reset(n);
}

NE_EXPORT void GameObject_BindToExistingSceneNode_private(ne_node *n, void *scene_node, char keep_children)
{
	n->bound_node = scene_node;
}

NE_EXPORT void GameObject_OnParentChanged_private(ne_node *n, ne_node *parent) { n->parent = parent; }

NE_EXPORT void GameObject_OnNameChanged_private(ne_node *n, const char *name)
{
	free(n->name);
	n->name = ne_strdup(name);
}

NE_EXPORT const char *GameObject_GetNodeNameId(ne_node *n) { return n->name; }
NE_EXPORT const char *GameObject_GetNodeId_private(ne_node *n) { return n->node_id; }

NE_EXPORT void GameObject_SetNodeId_private(ne_node *n, const char *id)
{
	free(n->node_id);
	n->node_id = ne_strdup(id);
}

/* The node's user data: the one set, else the node itself stands for it. */
NE_EXPORT void *GameObject_GetSceneNodeUserData_private(ne_node *n) { return n->user_data ? n->user_data : n; }
NE_EXPORT void GameObject_SetSceneNodeUserData(ne_node *n, void *data) { n->user_data = data; }

NE_EXPORT void GameObject_SetEnabled_private(ne_node *n, char v) { n->enabled = v != 0; }
NE_EXPORT char GameObject_IsEnabled_private(ne_node *n) { return (char)n->enabled; }

NE_EXPORT void GameObject_SetLocalPosition_private(ne_node *n, const ne_vec3 *v) { n->pos = *v; }
NE_EXPORT void GameObject_GetLocalPosition_private(ne_node *n, ne_vec3 *r) { *r = n->pos; }
NE_EXPORT void GameObject_SetLocalRotation_private(ne_node *n, const ne_quat *v) { n->rot = *v; }
NE_EXPORT void GameObject_GetLocalRotation_private(ne_node *n, ne_quat *r) { *r = n->rot; }
NE_EXPORT void GameObject_SetLocalScale_private(ne_node *n, const ne_vec3 *v) { n->scale = *v; }
NE_EXPORT void GameObject_GetLocalScale_private(ne_node *n, ne_vec3 *r) { *r = n->scale; }

NE_EXPORT void GameObject_GetWorldPosition_private(ne_node *n, ne_vec3 *r)
{
	ne_vec3 s; ne_quat q;
	world_of(n, r, &q, &s);
}

NE_EXPORT void GameObject_GetWorldRotation_private(ne_node *n, ne_quat *r)
{
	ne_vec3 p, s;
	world_of(n, &p, r, &s);
}

NE_EXPORT void GameObject_GetWorldScale_private(ne_node *n, ne_vec3 *r)
{
	ne_vec3 p; ne_quat q;
	world_of(n, &p, &q, r);
}

/* World setters store the local value that gives it under the current parent. */
NE_EXPORT void GameObject_SetWorldPosition_private(ne_node *n, const ne_vec3 *v)
{
	n->pos = n->parent ? to_object(n->parent, *v) : *v;
}

NE_EXPORT void GameObject_SetWorldRotation_private(ne_node *n, const ne_quat *v)
{
	ne_vec3 p, s; ne_quat pr;
	if (!n->parent) { n->rot = *v; return; }
	world_of(n->parent, &p, &pr, &s);
	n->rot = q_mul(q_inv(pr), *v);
}

NE_EXPORT void GameObject_SetWorldScale_private(ne_node *n, const ne_vec3 *v)
{
	ne_vec3 p, s; ne_quat q;
	if (!n->parent) { n->scale = *v; return; }
	world_of(n->parent, &p, &q, &s);
	n->scale.x = s.x != 0 ? v->x / s.x : 0;
	n->scale.y = s.y != 0 ? v->y / s.y : 0;
	n->scale.z = s.z != 0 ? v->z / s.z : 0;
}

NE_EXPORT void GameObject_ObjectToWorld(ne_node *n, const ne_vec3 *v, ne_vec3 *r) { *r = to_world(n, *v); }
NE_EXPORT void GameObject_WorldToObject(ne_node *n, const ne_vec3 *v, ne_vec3 *r) { *r = to_object(n, *v); }

NE_EXPORT void GameObject_RotateObjectToWorld(ne_node *n, const ne_vec3 *v, ne_vec3 *r)
{
	ne_vec3 p, s; ne_quat q;
	world_of(n, &p, &q, &s);
	*r = q_rot(q, *v);
}

NE_EXPORT void GameObject_RotateWorldToObject(ne_node *n, const ne_vec3 *v, ne_vec3 *r)
{
	ne_vec3 p, s; ne_quat q;
	world_of(n, &p, &q, &s);
	*r = q_rot(q_inv(q), *v);
}

NE_EXPORT void GameObject_ObjectToWorld_private(ne_node *n, ne_vec3 *vs, int count)
{
	for (int i = 0; i < count; i++) vs[i] = to_world(n, vs[i]);
}

NE_EXPORT void GameObject_WorldToObject_private(ne_node *n, ne_vec3 *vs, int count)
{
	for (int i = 0; i < count; i++) vs[i] = to_object(n, vs[i]);
}

NE_EXPORT void GameObject_RotateObjectToWorld_private(ne_node *n, ne_vec3 *vs, int count)
{
	ne_vec3 p, s; ne_quat q;
	world_of(n, &p, &q, &s);
	for (int i = 0; i < count; i++) vs[i] = q_rot(q, vs[i]);
}

/* The transform from the node's space to root's (to the world's when root is null or not an ancestor), as a
   row-major matrix for row vectors (v' = v M): scale, then rotation, then translation, node by node upwards. */
static void local_matrix(const ne_node *n, float m[16])
{
	ne_quat q = n->rot;
	float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
	float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
	/* rows: the images of the x, y and z axes */
	float r[9] = {
		1 - 2 * (yy + zz), 2 * (xy + wz), 2 * (xz - wy),
		2 * (xy - wz), 1 - 2 * (xx + zz), 2 * (yz + wx),
		2 * (xz + wy), 2 * (yz - wx), 1 - 2 * (xx + yy) };
	float s[3] = { n->scale.x, n->scale.y, n->scale.z };
	for (int i = 0; i < 3; i++) {
		for (int j = 0; j < 3; j++) m[i * 4 + j] = s[i] * r[i * 3 + j];
		m[i * 4 + 3] = 0;
	}
	m[12] = n->pos.x; m[13] = n->pos.y; m[14] = n->pos.z; m[15] = 1;
}

static void mat_mul(const float a[16], const float b[16], float out[16])
{
	float t[16];
	for (int i = 0; i < 4; i++)
		for (int j = 0; j < 4; j++) {
			float v = 0;
			for (int k = 0; k < 4; k++) v += a[i * 4 + k] * b[k * 4 + j];
			t[i * 4 + j] = v;
		}
	memcpy(out, t, sizeof t);
}

NE_EXPORT void GameObject_GetRelativeTransformation_private(ne_node *n, float *out, ne_node *root)
{
	float m[16] = { 1,0,0,0, 0,1,0,0, 0,0,1,0, 0,0,0,1 }, l[16];
	for (const ne_node *c = n; c && c != root; c = c->parent) {
		local_matrix(c, l);
		mat_mul(m, l, m);
	}
	memcpy(out, m, sizeof m);
}

/* No Collada materials are bound to stand-in nodes. */
NE_EXPORT void *GameObject_GetColladaMaterial_private(ne_node *n, const char *name) { return NULL; }
NE_EXPORT char GameObject_SetColladaMaterial_private(ne_node *n, const char *name, void *material) { return 0; }

/* Sets each node's world transform from its matrix (laid out as GetRelativeTransformation gives it): the translation
   is the last row, the scale the lengths of the axis rows, the rotation those rows made unit. */
/* The square root by Newton's steps, falling from above (the library is not linked with the maths library). */
static float root(float v)
{
	double x = v > 1 ? v : 1, y;
	if (v <= 0) return 0;
	for (int i = 0; i < 200; i++) {
		y = 0.5 * (x + v / x);
		if (y >= x) break;
		x = y;
	}
	return (float)x;
}

static void set_world_matrix(ne_node *n, const float *m)
{
	ne_vec3 pos = { m[12], m[13], m[14] }, scale;
	float r[3][3], *s = &scale.x;
	for (int i = 0; i < 3; i++) {
		s[i] = root(m[i * 4] * m[i * 4] + m[i * 4 + 1] * m[i * 4 + 1] + m[i * 4 + 2] * m[i * 4 + 2]);
		for (int j = 0; j < 3; j++) r[i][j] = s[i] != 0 ? m[i * 4 + j] / s[i] : 0;
	}
	/* r's rows are the images of the axes: r[i][j] is the column-vector rotation's element (j, i). */
	ne_quat q;
	float t = r[0][0] + r[1][1] + r[2][2];
	if (t > 0) {
		float k = root(t + 1) * 2;
		q.w = k / 4; q.x = (r[1][2] - r[2][1]) / k; q.y = (r[2][0] - r[0][2]) / k; q.z = (r[0][1] - r[1][0]) / k;
	} else if (r[0][0] > r[1][1] && r[0][0] > r[2][2]) {
		float k = root(1 + r[0][0] - r[1][1] - r[2][2]) * 2;
		q.w = (r[1][2] - r[2][1]) / k; q.x = k / 4; q.y = (r[1][0] + r[0][1]) / k; q.z = (r[2][0] + r[0][2]) / k;
	} else if (r[1][1] > r[2][2]) {
		float k = root(1 + r[1][1] - r[0][0] - r[2][2]) * 2;
		q.w = (r[2][0] - r[0][2]) / k; q.x = (r[1][0] + r[0][1]) / k; q.y = k / 4; q.z = (r[2][1] + r[1][2]) / k;
	} else {
		float k = root(1 + r[2][2] - r[0][0] - r[1][1]) * 2;
		q.w = (r[0][1] - r[1][0]) / k; q.x = (r[2][0] + r[0][2]) / k; q.y = (r[2][1] + r[1][2]) / k; q.z = k / 4;
	}
	GameObject_SetWorldScale_private(n, &scale);
	GameObject_SetWorldRotation_private(n, &q);
	GameObject_SetWorldPosition_private(n, &pos);
}

NE_EXPORT void GameObject_SetTransforms(ne_node **nodes, const float *world_transforms, int count)
{
	for (int i = 0; i < count; i++)
		if (nodes[i]) set_world_matrix(nodes[i], world_transforms + i * 16);
}

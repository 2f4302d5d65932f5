/* Stand-in for the native engine library: shared helpers. */
#include "nativeengine.h"
#include <stdio.h>
#include <ctype.h>
#include <sys/stat.h>

char *ne_strdup(const char *s)
{
	size_t n;
	char *r;
	if (!s)
		return NULL;
	n = strlen(s) + 1;
	r = malloc(n);
	memcpy(r, s, n);
	return r;
}

/* copies a file; 0 when done */
int ne_copy_file(const char *from, const char *to)
{
	char buf[65536];
	size_t n;
	FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
	if (out)
		while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
	if (in) fclose(in);
	return out ? fclose(out) : -1;
}

/* a file's bytes, with a 0 after them (and their count in *size when asked); NULL when it can't be read */
char *ne_read_file(const char *path, long *size)
{
	FILE *f = path ? fopen(path, "rb") : NULL;
	char *r;
	long n;
	if (!f) return NULL;
	fseek(f, 0, SEEK_END); n = ftell(f); fseek(f, 0, SEEK_SET);
	r = malloc(n + 1);
	n = (long)fread(r, 1, n, f); r[n] = 0;
	fclose(f);
	if (size) *size = n;
	return r;
}

/* makes a folder and the folders above it */
void ne_make_dirs(const char *dir)
{
	char *p = ne_strdup(dir);
	for (char *s = p + 1; *s; s++)
		if (*s == '/') { *s = 0; mkdir(p, 0755); *s = '/'; }
	mkdir(p, 0755);
	free(p);
}

/* the raw text of a JSON value after "key": (a string unquoted, an object or array whole; NULL when absent) */
char *ne_json_value(const char *json, const char *key)
{
	size_t k = strlen(key);
	for (const char *p = json; p && (p = strchr(p, '"')); p++) {
		const char *v;
		if (strncmp(p + 1, key, k) || p[k + 1] != '"')
			continue;
		for (v = p + k + 2; isspace((unsigned char)*v); v++) ;
		if (*v != ':')
			continue;
		for (v++; isspace((unsigned char)*v); v++) ;
		if (*v == '"') {
			char *r = malloc(strlen(v)), *o = r;
			for (v++; *v && *v != '"'; v++) *o++ = (*v == '\\' && v[1]) ? *++v : *v;
			*o = 0;
			return r;
		} else if (*v == '{' || *v == '[') {
			const char *e = v;
			int depth = 0, str = 0;
			for (; *e; e++) {
				if (str) { if (*e == '\\' && e[1]) e++; else if (*e == '"') str = 0; continue; }
				if (*e == '"') str = 1;
				else if (*e == '{' || *e == '[') depth++;
				else if ((*e == '}' || *e == ']') && --depth == 0) { e++; break; }
			}
			char *r = malloc(e - v + 1);
			memcpy(r, v, e - v); r[e - v] = 0;
			return r;
		} else {
			size_t n = strcspn(v, ",}] \t\r\n");
			char *r = malloc(n + 1);
			memcpy(r, v, n); r[n] = 0;
			return r;
		}
	}
	return NULL;
}

/* replaces a stored string with a copy of another */
void ne_set_str(char **p, const char *v) { free(*p); *p = ne_strdup(v); }

/* is the URL's host this machine (localhost, *.localhost, 127.x, [::1])? */
int ne_local_url(const char *url)
{
	const char *h = strstr(url, "://"), *e;
	size_t n;
	h = h ? h + 3 : url;
	if (!strncmp(h, "[::1]", 5)) return 1;
	for (e = h; *e && *e != ':' && *e != '/' && *e != '?'; e++) ;
	n = e - h;
	return (n == 9 && !strncmp(h, "localhost", 9)) || (n > 10 && !strncmp(e - 10, ".localhost", 10))
		|| (n > 4 && !strncmp(h, "127.", 4));
}

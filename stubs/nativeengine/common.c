/* Stand-in for the native engine library: shared helpers. */
#include "nativeengine.h"
#include <stdio.h>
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

/* makes a folder and the folders above it */
void ne_make_dirs(const char *dir)
{
	char *p = ne_strdup(dir);
	for (char *s = p + 1; *s; s++)
		if (*s == '/') { *s = 0; mkdir(p, 0755); *s = '/'; }
	mkdir(p, 0755);
	free(p);
}

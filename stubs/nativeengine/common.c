/* Stand-in for the native engine library: shared helpers. */
#include "nativeengine.h"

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

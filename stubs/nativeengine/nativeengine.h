/* Stand-in for the native engine library that every DllImport names ("nativeengine").
   Shared helpers of the stand-in's C files. */
#ifndef NATIVEENGINE_H
#define NATIVEENGINE_H
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#define NE_EXPORT __attribute__((visibility("default")))
char *ne_strdup(const char *s);
int ne_copy_file(const char *from, const char *to);
char *ne_read_file(const char *path, long *size);
void ne_make_dirs(const char *dir);
void ne_set_str(char **p, const char *v);
char *ne_json_value(const char *json, const char *key);
int ne_local_url(const char *url);
#endif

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
void ne_make_dirs(const char *dir);
#endif

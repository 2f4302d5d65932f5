/* Stand-in for the native package-settings record behind lannelia's Settings
   (ManhattanSettingsAdapter_*): it keeps the seven values it is constructed with, is valid when
   none is empty, and names its files from the profile, platform and game version
   ("<profile>_<platform>_<version>" + ".toc" for the index, ".meta" for the metadata, "_qagc" for
   the QA file; "qa_users_<profile>" for the QA users list asset). */
#include "nativeengine.h"
#include <stdio.h>

enum { MS_INSTALL, MS_TEMP, MS_CLIENT, MS_VERSION, MS_PROFILE, MS_PLATFORM, MS_PANDORA, MS_N };
typedef struct { char *v[MS_N]; char *index, *meta, *qagc, *qa_users; } ms_settings;

static char *ms_name(ms_settings *s, const char *prefix, const char *suffix, int full)
{
	const char *p = s->v[MS_PROFILE] ? s->v[MS_PROFILE] : "", *pl = s->v[MS_PLATFORM] ? s->v[MS_PLATFORM] : "", *v = s->v[MS_VERSION] ? s->v[MS_VERSION] : "";
	char *r = malloc(strlen(prefix) + strlen(p) + strlen(pl) + strlen(v) + strlen(suffix) + 3);
	if (full) sprintf(r, "%s%s_%s_%s%s", prefix, p, pl, v, suffix);
	else sprintf(r, "%s%s%s", prefix, p, suffix);
	return r;
}
NE_EXPORT ms_settings *ManhattanSettingsAdapter_Construct_string_string_string_string_string_string_string(const char *install, const char *temp,
	const char *client, const char *version, const char *profile, const char *platform, const char *pandora)
{
	ms_settings *s = calloc(1, sizeof *s);
	const char *v[MS_N] = { install, temp, client, version, profile, platform, pandora };
	for (int i = 0; i < MS_N; i++) s->v[i] = v[i] ? ne_strdup(v[i]) : NULL;
	s->index = ms_name(s, "", ".toc", 1);
	s->meta = ms_name(s, "", ".meta", 1);
	s->qagc = ms_name(s, "", "_qagc", 1);
	s->qa_users = ms_name(s, "qa_users_", "", 0);
	return s;
}
NE_EXPORT void ManhattanSettingsAdapter_Destruct(ms_settings *s)
{
	for (int i = 0; i < MS_N; i++) free(s->v[i]);
	free(s->index); free(s->meta); free(s->qagc); free(s->qa_users); free(s);
}
NE_EXPORT const char *ManhattanSettingsAdapter_GetInstallationFolder(ms_settings *s) { return s->v[MS_INSTALL]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetTempFolder(ms_settings *s) { return s->v[MS_TEMP]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetClientId(ms_settings *s) { return s->v[MS_CLIENT]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetGameVersion(ms_settings *s) { return s->v[MS_VERSION]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetProfileName(ms_settings *s) { return s->v[MS_PROFILE]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetPlatform(ms_settings *s) { return s->v[MS_PLATFORM]; }
NE_EXPORT const char *ManhattanSettingsAdapter_GetPandoraUrl(ms_settings *s) { return s->v[MS_PANDORA]; }
NE_EXPORT uint8_t ManhattanSettingsAdapter_GetIsValid(ms_settings *s)
{
	for (int i = 0; i < MS_N; i++) if (!s->v[i] || !*s->v[i]) return 0;
	return 1;
}
NE_EXPORT const char *ManhattanSettingsAdapter_ComputeIndexFileName(ms_settings *s) { return s->index; }
NE_EXPORT const char *ManhattanSettingsAdapter_ComputeMetaDataFileName(ms_settings *s) { return s->meta; }
NE_EXPORT const char *ManhattanSettingsAdapter_ComputeQAGCFilename(ms_settings *s) { return s->qagc; }
NE_EXPORT const char *ManhattanSettingsAdapter_ComputeQAUsersListAssetName(ms_settings *s) { return s->qa_users; }

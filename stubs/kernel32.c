/*
 * Stand-in for GetPrivateProfileString of the Windows kernel32.dll, which mono does not have.
 * Built into libkernel32.so beside RsnKChk.exe; the dllmap in RsnKChk.exe.config points
 * kernel32.dll at it. It reads "[section]" and "key=value" lines (names compared without case);
 * a bare file name is read from the working directory, which stands for the Windows folder.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;

    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

static int copy_out(const char *value, char *ret, int size)
{
    int len;

    if (ret == NULL || size <= 0)
        return 0;
    len = (int)strlen(value);
    if (len > size - 1)
        len = size - 1;
    memcpy(ret, value, (size_t)len);
    ret[len] = '\0';
    return len;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *file)
{
    char line[4096];
    int in_section = 0;
    FILE *fp = fopen(file, "r");

    if (def == NULL)
        def = "";
    if (fp == NULL)
        return copy_out(def, ret, size);

    while (fgets(line, sizeof line, fp) != NULL) {
        char *text = trim(line);
        char *eq;

        if (*text == '[') {
            char *close = strchr(text, ']');
            if (close != NULL) {
                *close = '\0';
                in_section = strcasecmp(trim(text + 1), section) == 0;
            }
            continue;
        }
        eq = strchr(text, '=');
        if (!in_section || *text == ';' || eq == NULL)
            continue;
        *eq = '\0';
        if (strcasecmp(trim(text), key) == 0) {
            fclose(fp);
            return copy_out(trim(eq + 1), ret, size);
        }
    }
    fclose(fp);
    return copy_out(def, ret, size);
}

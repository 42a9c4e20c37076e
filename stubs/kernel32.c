/* Stand-in for the two Windows API calls of kernel32 that CIniFileRW imports
 * (GetPrivateProfileString, WritePrivateProfileString), absent under Mono. Built to
 * libkernel32.so beside PrivaTor.exe, where Mono looks for [DllImport("kernel32")].
 * Files are "[section]" lines followed by "key=value" lines; section and key names match
 * without regard to case, names and values are trimmed, and a "\" in a path is taken as "/". */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *end = s + strlen(s);
    while (isspace((unsigned char)*s))
        s++;
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* Reads the whole file into memory; NULL when it can't be opened. */
static char *read_all(const char *path)
{
    char *file = unix_path(path), *text = NULL;
    FILE *f = fopen(file, "rb");
    free(file);
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    text = malloc(n + 1);
    n = (long)fread(text, 1, n, f);
    text[n] = '\0';
    fclose(f);
    return text;
}

/* Reads one line of text into buf: a "[name]" line sets is_section and key to the name, a
 * key=value line sets the trimmed key and value. Returns the start of the next line. */
static char *next_line(char *line, char *buf, size_t size, int *is_section, char **key, char **value)
{
    char *end = strchr(line, '\n');
    size_t len = end ? (size_t)(end - line) : strlen(line);
    if (len >= size)
        len = size - 1;
    memcpy(buf, line, len);
    buf[len] = '\0';
    char *s = trim(buf), *eq;
    *is_section = 0;
    *key = *value = NULL;
    if (s[0] == '[' && strchr(s, ']')) {
        *strchr(s, ']') = '\0';
        *key = s + 1;
        *is_section = 1;
    } else if ((eq = strchr(s, '=')) != NULL) {
        *eq = '\0';
        *key = trim(s);
        *value = trim(eq + 1);
    }
    return end ? end + 1 : line + strlen(line);
}

long GetPrivateProfileString(const char *section, const char *key, const char *def,
                             char *ret, int size, const char *path)
{
    const char *found = def ? def : "";
    char *text = read_all(path), *line = text, buf[4096], *k, *v;
    int in_section = 0, is_section;
    while (line && *line) {
        line = next_line(line, buf, sizeof buf, &is_section, &k, &v);
        if (is_section)
            in_section = strcasecmp(k, section) == 0;
        else if (in_section && v && strcasecmp(k, key) == 0) {
            found = v;
            break;
        }
    }
    long n = 0;
    if (size > 0) {
        n = (long)strlen(found);
        if (n > size - 1)
            n = size - 1;
        memcpy(ret, found, n);
        ret[n] = '\0';
    }
    free(text);
    return n;
}

/* Sets key=value in section (adding the key, or the section at the end, when missing); a NULL
 * value deletes the key and a NULL key the whole section. Returns 0 when the file can't be
 * written. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *text = read_all(path), *line, *start, buf[4096], *k, *v;
    char *file = unix_path(path);
    FILE *f = fopen(file, "wb");
    free(file);
    if (!f) {
        free(text);
        return 0;
    }
    int in_section = 0, is_section, seen = 0, done = 0;
    for (line = text; line && *line;) {
        start = line;
        line = next_line(line, buf, sizeof buf, &is_section, &k, &v);
        if (is_section) {
            if (in_section && !done && key && value) {
                fprintf(f, "%s=%s\n", key, value);
                done = 1;
            }
            in_section = strcasecmp(k, section) == 0;
            seen |= in_section;
            if (in_section && !key)
                continue;
        } else if (in_section && (!key || (v && strcasecmp(k, key) == 0))) {
            if (key && value && !done)
                fprintf(f, "%s=%s\n", key, value);
            done = 1;
            continue;
        }
        fwrite(start, 1, line - start, f);
        if (line[-1] != '\n')
            fputc('\n', f);
    }
    if (key && value && !done) {
        if (!seen)
            fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, value);
    }
    free(text);
    fclose(f);
    return 1;
}

/*
 * Stand-in for the Windows profile (INI file) functions of kernel32, built as libkernel32.so.
 * OperateINI calls them by DllImport("kernel32"); under Mono on Linux there is no kernel32, so Mono
 * loads this library from the folder of Utils.dll and passes the strings as UTF-8. Only the three
 * functions that OperateINI calls, with the Windows behaviour that it relies on, working on the file.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file, NUL-terminated; NULL where it can't be read. */
static char *load(const char *file)
{
    FILE *f = fopen(file, "rb");
    char *text;
    long len;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    len = ftell(f);
    rewind(f);
    text = malloc(len + 1);
    text[fread(text, 1, len, f)] = 0;
    fclose(f);
    return text;
}

/* Moves [*s, *e) in past the spaces around it. */
static void trim(const char **s, const char **e)
{
    while (*s < *e && isspace((unsigned char)**s))
        (*s)++;
    while (*e > *s && isspace((unsigned char)(*e)[-1]))
        (*e)--;
}

/* Whether [s, e) is name, without regard to case. */
static int same(const char *s, const char *e, const char *name)
{
    return strlen(name) == (size_t)(e - s) && strncasecmp(s, name, e - s) == 0;
}

/* The line at p ends at *end, before its line break; returns the start of the next line. */
static const char *line(const char *p, const char **end)
{
    const char *n = strchr(p, '\n');
    if (!n)
        n = p + strlen(p);
    *end = n > p && n[-1] == '\r' ? n - 1 : n;
    return *n ? n + 1 : n;
}

/* The start of the line after the header of [section], *stop the start of the next header or the end; NULL where it is not there. */
static const char *find_section(const char *text, const char *section, const char **stop)
{
    const char *p = text, *body = NULL;
    while (*p)
    {
        const char *s = p, *e, *c, *next = line(p, &e);
        trim(&s, &e);
        if (s < e && *s == '[')
        {
            if (body)
                break;
            c = memchr(s, ']', e - s);
            s++;
            if (c)
            {
                trim(&s, &c);
                if (same(s, c, section))
                    body = next;
            }
        }
        p = next;
    }
    *stop = p;
    return body;
}

/* The start of key's line in [body, stop), its value trimmed in [*vs, *ve); NULL where it is not there. */
static const char *find_key(const char *body, const char *stop, const char *key, const char **vs, const char **ve)
{
    const char *p = body, *e, *eq, *ks, *ke, *next;
    for (; p < stop; p = next)
    {
        next = line(p, &e);
        ks = p;
        ke = eq = memchr(p, '=', e - p);
        if (eq)
        {
            trim(&ks, &ke);
            if (same(ks, ke, key))
            {
                *vs = eq + 1;
                *ve = e;
                trim(vs, ve);
                return p;
            }
        }
    }
    return NULL;
}

/* The value of key in [section], else the default: at most size-1 bytes, NUL-terminated; returns the count copied. */
unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, unsigned int size, const char *file)
{
    char *text = load(file);
    const char *stop, *body = text ? find_section(text, section, &stop) : NULL;
    const char *vs = def ? def : "", *ve = vs + strlen(vs);
    size_t n;
    if (body)
        find_key(body, stop, key, &vs, &ve);
    n = (size_t)(ve - vs) < size ? (size_t)(ve - vs) : size - 1;
    memcpy(buffer, vs, n);
    buffer[n] = 0;
    free(text);
    return n;
}

/* Each key=value line of [section], NUL-terminated, and one more NUL; returns the count without that last NUL. */
unsigned int GetPrivateProfileSection(const char *section, char *buffer, unsigned int size, const char *file)
{
    char *text = load(file);
    const char *stop, *p = text ? find_section(text, section, &stop) : NULL, *s, *e, *next;
    size_t n = 0;
    for (; p && p < stop; p = next)
    {
        next = line(p, &e);
        s = p;
        trim(&s, &e);
        if (!memchr(s, '=', e - s))
            continue;
        if (n + (e - s) + 2 > size)
        {
            n = size - 2;
            break;
        }
        memcpy(buffer + n, s, e - s);
        n += e - s;
        buffer[n++] = 0;
    }
    buffer[n] = 0;
    free(text);
    return n;
}

/* Sets key=value in [section]: replaces the key's line, or adds it to the section, or the section to the file; keeps every other line. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *text = load(file);
    const char *all = text ? text : "", *stop, *body = find_section(all, section, &stop), *vs, *ve, *e;
    const char *from = all + strlen(all), *to, *p, *next, *at = body ? find_key(body, stop, key, &vs, &ve) : NULL;
    FILE *f;
    if (at)
        line(at, &to);
    else if (body)
    {
        for (from = p = body; p < stop; p = next)
        {
            next = line(p, &e);
            vs = p;
            trim(&vs, &e);
            if (vs < e)
                from = next;
        }
    }
    if (!at)
        at = to = from;
    f = fopen(file, "wb");
    if (f)
    {
        fwrite(all, 1, at - all, f);
        if (at > all && at[-1] != '\n')
            fputc('\n', f);
        if (!body)
            fprintf(f, "[%s]\n", section);
        fprintf(f, to == at ? "%s=%s\n" : "%s=%s", key, value);
        fputs(to, f);
        fclose(f);
    }
    free(text);
    return f != NULL;
}

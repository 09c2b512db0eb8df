/* Stand-in for the Win32 kernel32 private profile (INI) reader, for running under Mono on Linux:
   only GetPrivateProfileStringW, the one entry point the project calls (015's InfFile). Mono finds
   this library as libkernel32.so beside the assemblies for [DllImport("kernel32")]. Strings are
   UTF-16 as the Unicode P/Invoke passes them; the file is read as UTF-16 (with its BOM) or as
   8-bit text. Names match case-insensitively, keys and values are trimmed and one pair of
   surrounding quotes is taken off a value, as the Win32 function does. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wch;

static size_t wlen(const wch *s) { size_t n = 0; while (s[n]) n++; return n; }
static wch wlow(wch c) { return (c >= 'A' && c <= 'Z') ? (wch)(c + 32) : c; }
static int wsp(wch c) { return c == ' ' || c == '\t' || c == '\r'; }

static int weq(const wch *a, size_t an, const wch *b)
{
    size_t i;
    if (wlen(b) != an) return 0;
    for (i = 0; i < an; i++) if (wlow(a[i]) != wlow(b[i])) return 0;
    return 1;
}

/* Reads the whole file as UTF-16; returns NULL when it cannot be opened. */
static wch *load(const wch *wpath, size_t *count)
{
    char path[4096];
    size_t i, o = 0, n;
    unsigned char *raw;
    wch *text;
    FILE *f;
    for (i = 0; wpath[i] && o < sizeof(path) - 4; i++) {
        wch c = wpath[i];
        if (c < 0x80) path[o++] = (char)c;
        else if (c < 0x800) { path[o++] = (char)(0xC0 | (c >> 6)); path[o++] = (char)(0x80 | (c & 0x3F)); }
        else { path[o++] = (char)(0xE0 | (c >> 12)); path[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); path[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    path[o] = 0;
    f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = (size_t)ftell(f);
    fseek(f, 0, SEEK_SET);
    raw = malloc(n + 2);
    n = fread(raw, 1, n, f);
    fclose(f);
    text = malloc((n + 1) * sizeof(wch));
    o = 0;
    if (n >= 2 && raw[0] == 0xFF && raw[1] == 0xFE) {
        for (i = 2; i + 1 < n; i += 2) text[o++] = (wch)(raw[i] | (raw[i + 1] << 8));
    } else {
        i = (n >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF) ? 3 : 0;
        for (; i < n; i++) text[o++] = raw[i];
    }
    free(raw);
    text[o] = 0;
    *count = o;
    return text;
}

/* Appends one name and its terminating NUL to a name list; 0 once the buffer is full. */
static int put_name(wch *ret, uint32_t size, uint32_t *at, const wch *s, size_t n)
{
    size_t i;
    if (*at + n + 2 > size) {
        for (i = 0; *at + 2 < size && i < n; i++) ret[(*at)++] = s[i];
        return 0;
    }
    for (i = 0; i < n; i++) ret[(*at)++] = s[i];
    ret[(*at)++] = 0;
    return 1;
}

uint32_t GetPrivateProfileStringW(const wch *app, const wch *key, const wch *def,
                                  wch *ret, uint32_t size, const wch *file)
{
    static const wch none[1] = { 0 };
    const wch *value = def ? def : none;
    size_t value_len = wlen(value), count = 0, pos = 0;
    int in_section = 0, full = 0;
    uint32_t at = 0;
    wch *text;

    if (size < 2) return 0;
    text = load(file, &count);

    while (text && pos < count && !full) {
        size_t s = pos, e = pos, eq, ke, vs, ve;
        while (e < count && text[e] != '\n') e++;
        pos = e + 1;
        while (s < e && wsp(text[s])) s++;
        while (e > s && wsp(text[e - 1])) e--;
        if (s == e || text[s] == ';') continue;
        if (text[s] == '[') {
            size_t c = s + 1;
            while (c < e && text[c] != ']') c++;
            if (!app) full = !put_name(ret, size, &at, text + s + 1, c - s - 1);
            else in_section = weq(text + s + 1, c - s - 1, app);
            continue;
        }
        if (!app || !in_section) continue;
        eq = s;
        while (eq < e && text[eq] != '=') eq++;
        ke = eq;
        while (ke > s && wsp(text[ke - 1])) ke--;
        if (!key) { full = !put_name(ret, size, &at, text + s, ke - s); continue; }
        if (!weq(text + s, ke - s, key)) continue;
        vs = eq < e ? eq + 1 : e;
        ve = e;
        while (vs < ve && wsp(text[vs])) vs++;
        if (ve - vs >= 2 && (text[vs] == '"' || text[vs] == '\'') && text[ve - 1] == text[vs]) { vs++; ve--; }
        value = text + vs;
        value_len = ve - vs;
        break;
    }

    if (!app || !key) {
        /* A name list ends with a second NUL; a list cut short returns size - 2. */
        if (full) at = size - 2;
        ret[at] = 0;
        ret[at + 1] = 0;
        free(text);
        return at;
    }
    if (value_len > size - 1) value_len = size - 1;
    memcpy(ret, value, value_len * sizeof(wch));
    ret[value_len] = 0;
    free(text);
    return (uint32_t)value_len;
}

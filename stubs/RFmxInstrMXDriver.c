/*
 * Stand-in for the native instrument driver that RFmxInstrMXNativeMethods calls. No instrument
 * and no driver exist here, so this file keeps each session's state in memory and answers from
 * what the caller set, loaded or opened. It simulates no signal and no hardware, starts no
 * thread and never calls the callbacks it is given.
 *
 * Its own choices:
 * - Error codes, taken from the library's exception tables: -380598 the handle is no open
 *   session; -380210 a bad argument; -380213 a value out of range; -380232 an attribute read as
 *   another type than it holds; -380000 a timeout (outside the three bands).
 * - Session handles count up from 0x10000. Analyzer handles are 0x1000 plus the index of the
 *   instrument name, in the order the names were first opened.
 * - Self-calibration steps are bits 0 to 5 (all steps: 0x3F). The device temperature is 25.0.
 * - Power units: 0 dBm, 1 W, 2 dBm/Hz.
 * - Table types: 0 scalar, 1 S-parameter. Interpolation: 0 nearest (the default), 1 linear,
 *   2 spline (computed linearly). S-parameter orientation 0 reads S21, any other S12.
 * - Ports and paths are "<instrument>/port0" and "<instrument>/path0".
 * - Attribute type numbers: 1 I8, 2 U8, 3 I16, 4 U16, 5 I32, 6 U32, 7 I64, 8 U64, 9 F32,
 *   10 F64, 11 string, 12 ComplexSingle, 13 ComplexDouble; +32 for an array.
 * - The saved JSON layout:
 *   {"signals":[{"name":"S","personality":1,"result":"R"}],
 *    "lists":[{"name":"L","personality":2}],
 *    "attributes":[{"selector":"","id":7,"type":5,"values":[3]},
 *                  {"selector":"","id":8,"type":11,"value":"text"}],
 *    "settings":[{"selector":"","name":"frequencyReferenceSource","value":"PXI_Clk"}]}
 *   Complex values are written as real, imaginary pairs.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define E_HANDLE (-380598)
#define E_ARG (-380210)
#define E_RANGE (-380213)
#define E_TYPE (-380232)
#define E_TIMEOUT (-380000)
#define CAL_STEPS 6
#define CAL_ALL 0x3F
#define DEVICE_TEMPERATURE 25.0
#define ANALYZER_BASE 0x1000
#define ARRAY 32
#define VERSION "RFmxInstrMX driver stand-in 1.0"

enum { T_I8 = 1, T_U8, T_I16, T_U16, T_I32, T_U32, T_I64, T_U64, T_F32, T_F64, T_STR, T_CS, T_CD };
static const int size_of[] = { 0, 1, 1, 2, 2, 4, 4, 8, 8, 4, 8, 0, 8, 16 };

typedef struct { float re, im; } cs_t;
typedef struct { double re, im; } cd_t;

/* One entry of any of a session's lists. Which fields hold what depends on the list:
 * attribute: sel, id, type, count, data (text for a string);   setting: sel, name, text;
 * signal: name, type (personality), text (result name), stamp;  list: name, type;
 * table: name, type, count, x, y (scalar) or data (S-parameters), id (ports), aux (orientation),
 *        mode (interpolation);                                  plane: name, id (enabled);
 * snapshot: name (signal), type, text (result), sel (identifier), stamp, id and more (error). */
typedef struct Item {
    struct Item *next;
    char *name, *sel, *text, *more;
    int32_t id, type, count, mode, aux;
    uint64_t stamp;
    double *x, *y;
    void *data;
} Item;

typedef struct Session {
    struct Session *next;
    intptr_t handle;
    char *resource, *options, *active;
    char **inst;
    int32_t ninst, opens, code, done, started, cb_kept, cb_count, cb_version;
    char desc[512];
    Item *attrs, *settings, *signals, *lists, *tables, *planes, *snaps, *cache;
    uint64_t cache_handle;
    time_t cal[CAL_STEPS];
    void *cb_context;
    void **cb;
} Session;

static Session *sessions;
static intptr_t next_handle = 0x10000;
static int32_t g_code;
static char g_desc[512];
static char **analyzers;
static int32_t nanalyzers;
static Item *interest;
static uint64_t clock_count, snapshot_count, cache_count;

/* ---- text ---- */

typedef struct { char *p; size_t n, cap; } Buf;

static void bput(Buf *b, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    int len = vsnprintf(NULL, 0, fmt, ap);
    va_end(ap);
    if (b->n + len + 1 > b->cap) {
        b->cap = (b->n + len + 1) * 2;
        b->p = realloc(b->p, b->cap);
    }
    va_start(ap, fmt);
    vsnprintf(b->p + b->n, len + 1, fmt, ap);
    va_end(ap);
    b->n += len;
}

static const char *S(const char *s) { return s ? s : ""; }
static void *copy(const void *from, size_t bytes) { return bytes ? memcpy(malloc(bytes), from, bytes) : calloc(1, 1); }
static char *dup(const char *s) { return strdup(S(s)); }
static int eq(const char *a, const char *b) { return strcmp(S(a), S(b)) == 0; }

/* Writes s into a caller buffer of size characters; returns the size s needs. */
static int32_t put_str(char *buf, int32_t size, const char *s)
{
    int32_t need = (int32_t)strlen(s) + 1;
    if (buf && size > 0) {
        int32_t n = need < size ? need - 1 : size - 1;
        memcpy(buf, s, n);
        buf[n] = 0;
    }
    return need;
}

/* Splits a comma-separated list into trimmed, non-empty names. */
static int32_t split(const char *csv, char ***out)
{
    int32_t n = 0;
    char *copy = dup(csv), *save = NULL;
    *out = NULL;
    for (char *t = strtok_r(copy, ",", &save); t; t = strtok_r(NULL, ",", &save)) {
        while (isspace((unsigned char)*t)) t++;
        char *end = t + strlen(t);
        while (end > t && isspace((unsigned char)end[-1])) *--end = 0;
        if (!*t) continue;
        *out = realloc(*out, (n + 1) * sizeof(char *));
        (*out)[n++] = strdup(t);
    }
    free(copy);
    return n;
}

static void free_names(char **names, int32_t n)
{
    for (int32_t i = 0; i < n; i++) free(names[i]);
    free(names);
}

/* ---- errors ---- */

static const char *err_text(int32_t code)
{
    switch (code) {
    case E_HANDLE: return "The handle is not an open session.";
    case E_ARG: return "Invalid argument.";
    case E_RANGE: return "Value out of range.";
    case E_TYPE: return "The attribute holds a value of another type.";
    case E_TIMEOUT: return "The operation timed out.";
    }
    return NULL;
}

/* Keeps the error as the session's (when there is one) and the global last error. */
static int32_t fail(Session *s, int32_t code, const char *fmt, ...)
{
    char detail[384];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(detail, sizeof detail, fmt, ap);
    va_end(ap);
    snprintf(g_desc, sizeof g_desc, "%s %s", err_text(code), detail);
    g_code = code;
    if (s) {
        s->code = code;
        strcpy(s->desc, g_desc);
    }
    return code;
}

static Session *get(intptr_t handle)
{
    for (Session *s = sessions; s; s = s->next)
        if (s->handle == handle) return s;
    return NULL;
}

#define SESSION(h) \
    Session *s = get(h); \
    if (!s) return fail(NULL, E_HANDLE, "Handle 0x%llx.", (unsigned long long)(h))

/* ---- lists ---- */

/* The link that holds the entry matching sel (unless NULL), name (unless NULL) and, without a
 * name, id; or the list's terminating link, where a new entry is appended. */
static Item **slot(Item **l, const char *sel, const char *name, int32_t id)
{
    for (; *l; l = &(*l)->next)
        if ((!sel || eq((*l)->sel, sel)) && (name ? eq((*l)->name, name) : (*l)->id == id)) return l;
    return l;
}

static Item *find_or_add(Item **l, const char *sel, const char *name, int32_t id)
{
    Item **p = slot(l, sel, name, id);
    if (!*p) {
        *p = calloc(1, sizeof(Item));
        (*p)->sel = sel ? dup(sel) : NULL;
        (*p)->name = name ? dup(name) : NULL;
        (*p)->id = id;
    }
    return *p;
}

static void item_free(Item *i)
{
    free(i->name); free(i->sel); free(i->text); free(i->more);
    free(i->x); free(i->y); free(i->data);
    free(i);
}

static void unlink_free(Item **p)
{
    Item *d = *p;
    *p = d->next;
    item_free(d);
}

static void clear(Item **l)
{
    while (*l) unlink_free(l);
}

static char *join(Item *l)
{
    Buf b = { 0 };
    bput(&b, "");
    for (Item *i = l; i; i = i->next) bput(&b, i == l ? "%s" : ",%s", i->name);
    return b.p;
}

static int32_t put_list(Item *l, char *buf, int32_t size)
{
    char *names = join(l);
    int32_t n = put_str(buf, size, names);
    free(names);
    return n;
}

/* ---- sessions ---- */

static intptr_t analyzer(const char *name)
{
    int32_t i = 0;
    while (i < nanalyzers && strcmp(analyzers[i], name)) i++;
    if (i == nanalyzers) {
        analyzers = realloc(analyzers, (nanalyzers + 1) * sizeof(char *));
        analyzers[nanalyzers++] = strdup(name);
    }
    return ANALYZER_BASE + i;
}

static const char *analyzer_name(intptr_t handle)
{
    intptr_t i = handle - ANALYZER_BASE;
    return i >= 0 && i < nanalyzers ? analyzers[i] : NULL;
}

static void clear_callbacks(Session *s)
{
    free(s->cb);
    s->cb = NULL;
    s->cb_kept = s->cb_count = 0;
}

static void reset_entire(Session *s)
{
    clear(&s->attrs); clear(&s->settings); clear(&s->signals); clear(&s->lists);
    clear(&s->tables); clear(&s->planes); clear(&s->snaps); clear(&s->cache);
    free(s->active);
    s->active = NULL;
    s->cache_handle = 0;
    s->done = s->started = 0;
    memset(s->cal, 0, sizeof s->cal);
    clear_callbacks(s);
}

int32_t Initialize(const char *resourceName, const char *optionString, intptr_t *instrumentHandle, int32_t *isNewSession)
{
    *instrumentHandle = 0;
    *isNewSession = 0;
    if (!*S(resourceName)) return fail(NULL, E_ARG, "The resource name is empty.");
    Session **p = &sessions;
    for (; *p; p = &(*p)->next)
        if (eq((*p)->resource, resourceName)) {
            (*p)->opens++;
            *instrumentHandle = (*p)->handle;
            return 0;
        }
    Session *s = *p = calloc(1, sizeof(Session));
    s->handle = next_handle++;
    s->resource = dup(resourceName);
    s->options = dup(optionString);
    s->opens = 1;
    s->ninst = split(resourceName, &s->inst);
    for (int32_t i = 0; i < s->ninst; i++) analyzer(s->inst[i]);
    *instrumentHandle = s->handle;
    *isNewSession = 1;
    return 0;
}

int32_t InitializeFromNIRFSASession(intptr_t niRfsaHandle, intptr_t *instrumentHandle)
{
    int32_t isNew;
    *instrumentHandle = 0;
    if (!analyzer_name(niRfsaHandle)) return fail(NULL, E_ARG, "Unknown analyzer handle %lld.", (long long)niRfsaHandle);
    return Initialize(analyzer_name(niRfsaHandle), "", instrumentHandle, &isNew);
}

/* The instrument names of analyzer handles, joined by commas; NULL when one is unknown. */
static char *analyzer_names(const uint32_t *handles, int32_t n)
{
    Buf b = { 0 };
    bput(&b, "");
    for (int32_t i = 0; i < n; i++) {
        const char *name = analyzer_name(handles[i]);
        if (!name) {
            fail(NULL, E_ARG, "Unknown analyzer handle %u.", handles[i]);
            free(b.p);
            return NULL;
        }
        bput(&b, i ? ",%s" : "%s", name);
    }
    return b.p;
}

int32_t InitializeFromNIRFSASessionArray(const uint32_t *analyzerHandles, int32_t numberOfAnalyzers, intptr_t *instrumentHandle)
{
    int32_t isNew;
    *instrumentHandle = 0;
    char *names = analyzer_names(analyzerHandles, numberOfAnalyzers);
    if (!names) return g_code;
    int32_t status = Initialize(names, "", instrumentHandle, &isNew);
    free(names);
    return status;
}

int32_t Close(intptr_t instrumentHandle, int32_t forceDestroy)
{
    SESSION(instrumentHandle);
    if (!forceDestroy && --s->opens > 0) return 0;
    Session **p = &sessions;
    while (*p != s) p = &(*p)->next;
    *p = s->next;
    reset_entire(s);
    free(s->resource); free(s->options);
    free_names(s->inst, s->ninst);
    free(s);
    return 0;
}

int32_t GetError(intptr_t instrumentHandle, int32_t *errorCode, char **errorDescription)
{
    *errorCode = 0;
    *errorDescription = NULL;
    if (!instrumentHandle) {
        *errorCode = g_code;
        *errorDescription = dup(g_desc);
        return 0;
    }
    SESSION(instrumentHandle);
    *errorCode = s->code;
    *errorDescription = dup(s->desc);
    return 0;
}

int32_t GetErrorString(intptr_t instrumentHandle, int32_t errorCode, char **errorDescription)
{
    char unknown[64];
    snprintf(unknown, sizeof unknown, "Unknown error code %d.", errorCode);
    *errorDescription = dup(err_text(errorCode) ? err_text(errorCode) : unknown);
    return 0;
}

int32_t GetNIRFSASession(intptr_t instrumentHandle, intptr_t *nIRFSASession)
{
    SESSION(instrumentHandle);
    *nIRFSASession = s->ninst ? analyzer(s->inst[0]) : 0;
    return 0;
}

int32_t GetNIRfsaSessionArray(intptr_t instrumentHandle, uint32_t *niRfsaHandles, int32_t arraySize, int32_t *actualArraySize)
{
    SESSION(instrumentHandle);
    for (int32_t i = 0; niRfsaHandles && i < arraySize && i < s->ninst; i++) niRfsaHandles[i] = (uint32_t)analyzer(s->inst[i]);
    *actualArraySize = s->ninst;
    return 0;
}

int32_t GetNIRfsaResourceDescriptor(intptr_t rfsaHandle, char **rfsaResourceDescriptor)
{
    *rfsaResourceDescriptor = NULL;
    if (!analyzer_name(rfsaHandle)) return fail(NULL, E_ARG, "Unknown analyzer handle %lld.", (long long)rfsaHandle);
    *rfsaResourceDescriptor = dup(analyzer_name(rfsaHandle));
    return 0;
}

int32_t GetNIRfsaResourceDescriptors(const uint32_t *niRfsaHandles, int32_t numberOfelements, int32_t arraySize, char *rfsaResourceDescriptors)
{
    char *names = analyzer_names(niRfsaHandles, numberOfelements);
    if (!names) return g_code;
    int32_t n = put_str(rfsaResourceDescriptors, arraySize, names);
    free(names);
    return n;
}

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

int32_t GetSessionUniqueIdentifier(const char *resourceName, const char *optionString, int32_t arraySize, char *sessionUniqueIdentifier)
{
    char **names;
    Buf b = { 0 };
    if (!*S(resourceName)) return fail(NULL, E_ARG, "The resource name is empty.");
    int32_t n = split(resourceName, &names);
    qsort(names, n, sizeof(char *), by_name);
    bput(&b, "");
    for (int32_t i = 0; i < n; i++) bput(&b, i ? ",%s" : "%s", names[i]);
    int32_t need = put_str(sessionUniqueIdentifier, arraySize, b.p);
    free_names(names, n);
    free(b.p);
    return need;
}

static void json_string(Buf *b, const char *s)
{
    bput(b, "\"");
    for (const unsigned char *c = (const unsigned char *)S(s); *c; c++) {
        if (*c == '"' || *c == '\\') bput(b, "\\%c", *c);
        else if (*c < 0x20) bput(b, "\\u%04x", *c);
        else bput(b, "%c", *c);
    }
    bput(b, "\"");
}

int32_t GetOpenSessionsInformation(const char *resourceName, int32_t arraySize, char *infoJson)
{
    Buf b = { 0 };
    bput(&b, "[");
    for (Session *s = sessions; s; s = s->next) {
        if (!strstr(s->resource, S(resourceName))) continue;
        bput(&b, b.n > 1 ? ",{\"resourceName\":" : "{\"resourceName\":");
        json_string(&b, s->resource);
        bput(&b, ",\"optionString\":");
        json_string(&b, s->options);
        bput(&b, ",\"openCount\":%d}", s->opens);
    }
    bput(&b, "]");
    int32_t n = put_str(infoJson, arraySize, b.p);
    free(b.p);
    return n;
}

/* ---- attributes ---- */

static int32_t set_attr(intptr_t h, const char *sel, int32_t id, int32_t type, const void *value, int32_t count)
{
    SESSION(h);
    Item *a = find_or_add(&s->attrs, S(sel), NULL, id);
    free(a->data); free(a->text);
    a->data = NULL;
    a->text = NULL;
    a->type = type;
    a->count = count;
    if (type == T_STR) a->text = dup(value);
    else a->data = copy(value, (size_t)count * size_of[type & ~ARRAY]);
    return 0;
}

/* Reads an attribute into value: a scalar, a driver-allocated string, or up to size elements
 * of an array with the element count in count. An attribute never set reads as zero or empty. */
static int32_t get_attr(intptr_t h, const char *sel, int32_t id, int32_t type, void *value, int32_t size, int32_t *count)
{
    if (type == T_STR) *(char **)value = NULL;
    SESSION(h);
    Item *a = *slot(&s->attrs, S(sel), NULL, id);
    if (a && a->type != type) return fail(s, E_TYPE, "Attribute %d holds type %d and was read as type %d.", id, a->type, type);
    int32_t n = a ? a->count : 0, elem = size_of[type & ~ARRAY];
    if (type == T_STR) *(char **)value = dup(a ? a->text : "");
    else if (!(type & ARRAY)) {
        if (a && n) memcpy(value, a->data, elem);
        else memset(value, 0, elem);
    } else {
        *count = n;
        if (value && size > 0 && n > 0) memcpy(value, a->data, (size < n ? size : n) * elem);
    }
    return 0;
}

#define SCALAR(N, T, TAG) \
    int32_t SetAttribute##N(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, T attrVal) \
    { return set_attr(instrumentHandle, selectorString, attributeId, TAG, &attrVal, 1); } \
    int32_t GetAttribute##N(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, T *attrVal) \
    { return get_attr(instrumentHandle, selectorString, attributeId, TAG, attrVal, 1, NULL); } \
    int32_t GetAttributeDesired##N(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, T *attrVal) \
    { return get_attr(instrumentHandle, selectorString, attributeId, TAG, attrVal, 1, NULL); }

SCALAR(I8, int8_t, T_I8)
SCALAR(U8, uint8_t, T_U8)
SCALAR(I16, int16_t, T_I16)
SCALAR(U16, uint16_t, T_U16)
SCALAR(I32, int32_t, T_I32)
SCALAR(U32, uint32_t, T_U32)
SCALAR(I64, int64_t, T_I64)
SCALAR(F32, float, T_F32)
SCALAR(F64, double, T_F64)

int32_t SetAttributeString(intptr_t intrumentHandle, const char *selectorString, int32_t attributeId, const char *attrVal)
{
    return set_attr(intrumentHandle, selectorString, attributeId, T_STR, attrVal, 0);
}

int32_t GetAttributeString(intptr_t intrumentHandle, const char *selectorString, int32_t attributeId, char **attrVal)
{
    return get_attr(intrumentHandle, selectorString, attributeId, T_STR, attrVal, 0, NULL);
}

int32_t GetAttributeDesiredString(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, char **attrVal)
{
    return get_attr(instrumentHandle, selectorString, attributeId, T_STR, attrVal, 0, NULL);
}

#define ARRAYS(N, T, TAG) \
    int32_t InstrSetAttribute##N##Array(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, const T *attrVal, int32_t arraySize) \
    { return set_attr(instrumentHandle, selectorString, attributeId, TAG | ARRAY, attrVal, arraySize); } \
    int32_t InstrGetAttribute##N##Array(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, T *attrVal, int32_t arraySize, int32_t *numberOfElements) \
    { return get_attr(instrumentHandle, selectorString, attributeId, TAG | ARRAY, attrVal, arraySize, numberOfElements); } \
    int32_t GetAttributeDesired##N##Array(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, T *attrVal, int32_t arraySize, int32_t *numberOfElements) \
    { return get_attr(instrumentHandle, selectorString, attributeId, TAG | ARRAY, attrVal, arraySize, numberOfElements); }

ARRAYS(I8, int8_t, T_I8)
ARRAYS(U8, uint8_t, T_U8)
ARRAYS(I32, int32_t, T_I32)
ARRAYS(U32, uint32_t, T_U32)
ARRAYS(I64, int64_t, T_I64)
ARRAYS(U64, uint64_t, T_U64)
ARRAYS(F32, float, T_F32)
ARRAYS(F64, double, T_F64)
ARRAYS(ComplexSingle, cs_t, T_CS)
ARRAYS(ComplexDouble, cd_t, T_CD)

int32_t GetAttributeAuthor(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId, int32_t *author)
{
    SESSION(instrumentHandle);
    *author = *slot(&s->attrs, S(selectorString), NULL, attributeId) != NULL;
    return 0;
}

int32_t ResetAttribute(intptr_t instrumentHandle, const char *selectorString, int32_t attributeId)
{
    SESSION(instrumentHandle);
    Item **p = slot(&s->attrs, S(selectorString), NULL, attributeId);
    if (*p) unlink_free(p);
    return 0;
}

/* ---- settings ---- */

static void put_setting(Session *s, const char *sel, const char *name, const char *fmt, ...)
{
    va_list ap;
    Item *i = find_or_add(&s->settings, S(sel), name, 0);
    free(i->text);
    va_start(ap, fmt);
    if (vasprintf(&i->text, fmt, ap) < 0) i->text = NULL;
    va_end(ap);
}

static int32_t setting_of(Session *s, const char *sel, const char *name)
{
    Item *i = *slot(&s->settings, S(sel), name, 0);
    return i ? atoi(i->text) : 0;
}

int32_t ConfigureFrequencyReference(intptr_t instrumentHandle, const char *selectorString, const char *frequencyReferenceSource, double frequencyReferenceFrequency)
{
    SESSION(instrumentHandle);
    if (!*S(frequencyReferenceSource)) return fail(s, E_ARG, "The frequency reference source is empty.");
    put_setting(s, selectorString, "frequencyReferenceSource", "%s", frequencyReferenceSource);
    put_setting(s, selectorString, "frequencyReferenceFrequency", "%.17g", frequencyReferenceFrequency);
    return 0;
}

int32_t ConfigureMechanicalAttenuation(intptr_t instrumentHandle, const char *selectorString, int32_t mechanicalAttenuationAuto, double mechanicalAttenuationValue)
{
    SESSION(instrumentHandle);
    put_setting(s, selectorString, "mechanicalAttenuationAuto", "%d", mechanicalAttenuationAuto);
    put_setting(s, selectorString, "mechanicalAttenuationValue", "%.17g", mechanicalAttenuationValue);
    return 0;
}

int32_t ConfigureRFAttenuation(intptr_t instrumentHandle, const char *selectorString, int32_t attenuationAuto, double attenuationValue)
{
    SESSION(instrumentHandle);
    put_setting(s, selectorString, "attenuationAuto", "%d", attenuationAuto);
    put_setting(s, selectorString, "attenuationValue", "%.17g", attenuationValue);
    return 0;
}

int32_t ExportSignal(intptr_t instrumentHandle, int32_t exportSignalSource, const char *exportSignalOutputTerminal)
{
    SESSION(instrumentHandle);
    if (!*S(exportSignalOutputTerminal)) return fail(s, E_ARG, "The output terminal is empty.");
    put_setting(s, "", "exportSignalSource", "%d", exportSignalSource);
    put_setting(s, "", "exportSignalOutputTerminal", "%s", exportSignalOutputTerminal);
    return 0;
}

#define INT_SETTING(F, SEL, NAME) \
    int32_t F \
    { \
        SESSION(instrumentHandle); \
        put_setting(s, SEL, #NAME, "%d", NAME); \
        return 0; \
    }

INT_SETTING(ConfigureAutomaticSGSASharedLO(intptr_t instrumentHandle, const char *selectorString, int32_t automaticSGSASharedLO), selectorString, automaticSGSASharedLO)
INT_SETTING(ConfigureSParameterExternalAttenuationType(intptr_t instrumentHandle, const char *selectorString, int32_t sParameterType), selectorString, sParameterType)
INT_SETTING(ConfigureSParameterExternalAttenuationPowerCompensationEnabled(intptr_t instrumentHandle, const char *selectorString, int32_t powerCompensationEnabled), selectorString, powerCompensationEnabled)
INT_SETTING(SetForceAllTracesEnabled(intptr_t instrumentHandle, const char *selectorString, int32_t allTracesEnabled), selectorString, allTracesEnabled)
INT_SETTING(RequestPrivilege(intptr_t instrumentHandle, int32_t privilegeLevel), "", privilegeLevel)

int32_t SetIOTraceStatus(intptr_t intrumentHandle, int32_t IOTraceStatus)
{
    SESSION(intrumentHandle);
    put_setting(s, "", "IOTraceStatus", "%d", IOTraceStatus);
    return 0;
}

int32_t GetSParameterExternalAttenuationType(intptr_t instrumentHandle, const char *selectorString, int32_t *sParameterType)
{
    SESSION(instrumentHandle);
    *sParameterType = setting_of(s, selectorString, "sParameterType");
    return 0;
}

int32_t GetForceAllTracesEnabled(intptr_t instrumentHandle, const char *selectorString, int32_t *allTracesEnabled)
{
    SESSION(instrumentHandle);
    *allTracesEnabled = setting_of(s, selectorString, "allTracesEnabled");
    return 0;
}

int32_t GetTracesInfoForMonitorSnapshot(intptr_t instrumentHandle, const char *selectorString, int32_t *allTracesEnabled)
{
    return GetForceAllTracesEnabled(instrumentHandle, selectorString, allTracesEnabled);
}

int32_t GetPrivilegeLevel(intptr_t instrumentHandle, int32_t *isConnectionAlive, int32_t *privilegeLevel)
{
    SESSION(instrumentHandle);
    *isConnectionAlive = 1;
    *privilegeLevel = setting_of(s, "", "privilegeLevel");
    return 0;
}

/* ---- acquisition and snapshots ---- */

int32_t SendSoftwareEdgeStartTrigger(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    s->done = s->started = 1;
    for (Item *g = s->signals; g; g = g->next) {
        Item **old = slot(&s->snaps, NULL, g->name, 0);
        if (*old) unlink_free(old);
        Item *snap = find_or_add(&s->snaps, NULL, g->name, 0);
        char id[32];
        snprintf(id, sizeof id, "snapshot%llu", (unsigned long long)++snapshot_count);
        snap->type = g->type;
        snap->text = dup(g->text);
        snap->sel = dup(id);
        snap->stamp = g->stamp;
        snap->id = s->code;
        snap->more = dup(s->desc);
    }
    return 0;
}

int32_t SendSoftwareEdgeAdvanceTrigger(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    return s->started ? 0 : fail(s, E_ARG, "No acquisition was started.");
}

int32_t CheckAcquisitionStatus(intptr_t instrumentHandle, int32_t *done)
{
    SESSION(instrumentHandle);
    *done = s->done;
    return 0;
}

int32_t WaitForAcquisitionComplete(intptr_t instrumentHandle, double timeout)
{
    SESSION(instrumentHandle);
    if (s->done) return 0;
    if (timeout > 0) {
        struct timespec t = { (time_t)timeout, (long)((timeout - (time_t)timeout) * 1e9) };
        nanosleep(&t, NULL);
    }
    return fail(s, E_TIMEOUT, "No acquisition completed within %g s.", timeout);
}

/* Copies one snapshot, or all from it on, for the cache. */
static Item *copy_snaps(Item *from, int all)
{
    Item *first = NULL, **tail = &first;
    for (Item *i = from; i; i = all ? i->next : NULL) {
        Item *c = *tail = calloc(1, sizeof(Item));
        c->name = dup(i->name); c->text = dup(i->text); c->sel = dup(i->sel); c->more = dup(i->more);
        c->type = i->type; c->stamp = i->stamp; c->id = i->id;
        tail = &c->next;
    }
    return first;
}

static void cache(Session *s, Item *snaps)
{
    clear(&s->cache);
    s->cache = snaps;
    s->cache_handle = snaps ? ++cache_count : 0;
}

static int32_t snapshot_info(Item *l, int32_t *personalityIDArray, int32_t numberOfElements, int32_t *numberOfInitiatedSnapshots,
                             char **signalNames, int32_t *numberOfElementsSignalNamesOut, char **resultNames, int32_t *numberOfElementsResultNamesOut,
                             char **snapshotIdentifiers, int32_t *numberOfElementsSnapshotIdentifiersOut, uint64_t *signalTimestampArray,
                             int32_t numberOfElementsSignalTimestampArray, int32_t *numberOfSignalTimestampsOut)
{
    Buf names = { 0 }, results = { 0 }, ids = { 0 };
    int32_t n = 0;
    bput(&names, ""); bput(&results, ""); bput(&ids, "");
    for (Item *i = l; i; i = i->next, n++) {
        const char *sep = n ? "," : "";
        bput(&names, "%s%s", sep, i->name);
        bput(&results, "%s%s", sep, S(i->text));
        bput(&ids, "%s%s", sep, i->sel);
        if (personalityIDArray && n < numberOfElements) personalityIDArray[n] = i->type;
        if (signalTimestampArray && n < numberOfElementsSignalTimestampArray) signalTimestampArray[n] = i->stamp;
    }
    *numberOfInitiatedSnapshots = *numberOfSignalTimestampsOut = n;
    *signalNames = names.p; *numberOfElementsSignalNamesOut = (int32_t)names.n + 1;
    *resultNames = results.p; *numberOfElementsResultNamesOut = (int32_t)results.n + 1;
    *snapshotIdentifiers = ids.p; *numberOfElementsSnapshotIdentifiersOut = (int32_t)ids.n + 1;
    return 0;
}

int32_t GetInitiaitedSnapshotStrings(intptr_t instrumentHandle, uint64_t *snapshotHandle, int32_t *personalityIDArray, int32_t numberOfElements,
                                     int32_t *numberOfInitiatedSnapshots, char **signalNames, int32_t numberOfElementsSignalNames,
                                     int32_t *numberOfElementsSignalNamesOut, char **resultNames, int32_t numberOfElementsResultNames,
                                     int32_t *numberOfElementsResultNamesOut, char **snapshotIdentifiers, int32_t numberOfElementsSnapshotIdentifiers,
                                     int32_t *numberOfElementsSnapshotIdentifiersOut, uint64_t *signalTimestampArray,
                                     int32_t numberOfElementsSignalTimestampArray, int32_t *numberOfSignalTimestampsOut)
{
    *signalNames = *resultNames = *snapshotIdentifiers = NULL;
    SESSION(instrumentHandle);
    cache(s, copy_snaps(s->snaps, 1));
    *snapshotHandle = s->cache_handle;
    return snapshot_info(s->snaps, personalityIDArray, numberOfElements, numberOfInitiatedSnapshots, signalNames, numberOfElementsSignalNamesOut,
                         resultNames, numberOfElementsResultNamesOut, snapshotIdentifiers, numberOfElementsSnapshotIdentifiersOut,
                         signalTimestampArray, numberOfElementsSignalTimestampArray, numberOfSignalTimestampsOut);
}

int32_t GetSnapshotInfoFromCache(intptr_t instrumentHandle, uint64_t snapshotHandle, int32_t *personalityIDArray, int32_t numberOfElements,
                                 int32_t *numberOfInitiatedSnapshots, char **signalNames, int32_t numberOfElementsSignalNames,
                                 int32_t *numberOfElementsSignalNamesOut, char **resultNames, int32_t numberOfElementsResultNames,
                                 int32_t *numberOfElementsResultNamesOut, char **snapshotIdentifiers, int32_t numberOfElementsSnapshotIdentifiers,
                                 int32_t *numberOfElementsSnapshotIdentifiersOut, uint64_t *signalTimestampArray,
                                 int32_t numberOfElementsSignalTimestampArray, int32_t *numberOfSignalTimestampsOut)
{
    *signalNames = *resultNames = *snapshotIdentifiers = NULL;
    SESSION(instrumentHandle);
    if (!snapshotHandle || snapshotHandle != s->cache_handle) return fail(s, E_ARG, "Unknown snapshot cache handle %llu.", (unsigned long long)snapshotHandle);
    return snapshot_info(s->cache, personalityIDArray, numberOfElements, numberOfInitiatedSnapshots, signalNames, numberOfElementsSignalNamesOut,
                         resultNames, numberOfElementsResultNamesOut, snapshotIdentifiers, numberOfElementsSnapshotIdentifiersOut,
                         signalTimestampArray, numberOfElementsSignalTimestampArray, numberOfSignalTimestampsOut);
}

int32_t GetLatestConfigurationSnapshot(intptr_t instrumentHandle, uint64_t *snapshotHandle, int32_t *personalityID, char **signalNames,
                                       int32_t numberOfElementsSignalNames, int32_t *numberOfElementsSignalNamesOut, char **snapshotIdentifier,
                                       int32_t numberOfElementsSnapshotIdentifier, int32_t *numberOfElementsSnapshotIdentifierOut,
                                       int32_t *signalConfigurationState, uint64_t *signalTimestamp)
{
    *signalNames = *snapshotIdentifier = NULL;
    SESSION(instrumentHandle);
    Item *last = s->snaps;
    while (last && last->next) last = last->next;
    cache(s, copy_snaps(last, 0));
    Item *signal = last ? *slot(&s->signals, NULL, last->name, 0) : NULL;
    *snapshotHandle = s->cache_handle;
    *personalityID = last ? last->type : 0;
    *signalNames = dup(last ? last->name : "");
    *numberOfElementsSignalNamesOut = (int32_t)strlen(*signalNames) + 1;
    *snapshotIdentifier = dup(last ? last->sel : "");
    *numberOfElementsSnapshotIdentifierOut = (int32_t)strlen(*snapshotIdentifier) + 1;
    *signalConfigurationState = signal && signal->type == last->type;
    *signalTimestamp = last ? last->stamp : 0;
    return 0;
}

int32_t GetSnapshotState(intptr_t instrumentHandle, int32_t personality, const char *selectorString, int32_t *snapshotState)
{
    SESSION(instrumentHandle);
    Item *snap = *slot(&s->snaps, NULL, S(selectorString), 0);
    *snapshotState = snap && snap->type == personality;
    return 0;
}

#define SNAPSHOT(sel) \
    Item **snap = slot(&s->snaps, NULL, S(sel), 0); \
    if (!*snap) return fail(s, E_ARG, "No snapshot of signal '%s'.", S(sel))

int32_t GetErrorInfoFromSnapshot(intptr_t instrumentHandle, int32_t personality, const char *selectorString, int32_t *errorCode, char **errorDescription)
{
    *errorDescription = NULL;
    SESSION(instrumentHandle);
    SNAPSHOT(selectorString);
    *errorCode = (*snap)->id;
    *errorDescription = dup((*snap)->more);
    return 0;
}

int32_t DeleteSnapshot(intptr_t instrumentHandle, int32_t personalityID, const char *selectorString)
{
    SESSION(instrumentHandle);
    SNAPSHOT(selectorString);
    unlink_free(snap);
    return 0;
}

int32_t StopMonitoringAndClearAllSnapshots(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    clear(&s->snaps);
    cache(s, NULL);
    return 0;
}

int32_t GetDebugForNamedResultsEnabled(intptr_t instrumentHandle, int32_t *debugForNamedResultsEnabled)
{
    SESSION(instrumentHandle);
    *debugForNamedResultsEnabled = 0;
    return 0;
}

static int32_t interest_change(const char *resourceName, int32_t change)
{
    Item *i = find_or_add(&interest, NULL, S(resourceName), 0);
    if (i->id + change < 0) return fail(NULL, E_ARG, "No snapshot interest is registered for '%s'.", S(resourceName));
    i->id += change;
    return 0;
}

int32_t RegisterSpecialClientSnapshotInterest(const char *resourceName) { return interest_change(resourceName, 1); }
int32_t UnregisterSpecialClientSnapshotInterest(const char *resourceName) { return interest_change(resourceName, -1); }

/* ---- signals and lists ---- */

int32_t CreateDefaultSignalConfiguration(intptr_t instrumentHandle, const char *signalName, int32_t personalityID)
{
    SESSION(instrumentHandle);
    if (!*S(signalName)) return fail(s, E_ARG, "The signal name is empty.");
    Item *g = find_or_add(&s->signals, NULL, signalName, 0);
    free(g->text);
    g->text = NULL;
    g->type = personalityID;
    g->stamp = ++clock_count;
    return 0;
}

static int32_t exists(Item *l, const char *name, int32_t *found, int32_t *localPersonality)
{
    Item *i = *slot(&l, NULL, S(name), 0);
    *found = i != NULL;
    *localPersonality = i ? i->type : 0;
    return 0;
}

int32_t CheckIfSignalExists(intptr_t instrumentHandle, const char *signalName, int32_t *signalConfigurationExists, int32_t *localPersonality)
{
    SESSION(instrumentHandle);
    return exists(s->signals, signalName, signalConfigurationExists, localPersonality);
}

int32_t CheckIfListExists(intptr_t instrumentHandle, const char *listName, int32_t *listExists, int32_t *localPersonality)
{
    SESSION(instrumentHandle);
    return exists(s->lists, listName, listExists, localPersonality);
}

static int32_t names_by_personality(Item *l, int32_t filter, char *names, int32_t arraySize, int32_t *required,
                                    int32_t *personality, int32_t numberOfPersonalitiesInput, int32_t *numberOfPersonalitiesOut)
{
    Buf b = { 0 };
    int32_t n = 0;
    bput(&b, "");
    for (Item *i = l; i; i = i->next) {
        if (!(i->type & filter)) continue;
        bput(&b, n ? ",%s" : "%s", i->name);
        if (personality && n < numberOfPersonalitiesInput) personality[n] = i->type;
        n++;
    }
    *numberOfPersonalitiesOut = n;
    *required = put_str(names, arraySize, b.p);
    free(b.p);
    return *required;
}

int32_t GetSignalConfigurationNames(intptr_t instrumentHandle, const char *selectorString, int32_t personalityFilter, char *signalNames, int32_t arraySize,
                                    int32_t *numberOfSignalConfigurationsRequired, int32_t *personality, int32_t numberOfPersonalitiesInput,
                                    int32_t *numberOfPersonalitiesOut)
{
    SESSION(instrumentHandle);
    return names_by_personality(s->signals, personalityFilter, signalNames, arraySize, numberOfSignalConfigurationsRequired,
                                personality, numberOfPersonalitiesInput, numberOfPersonalitiesOut);
}

int32_t GetListNames(intptr_t instrumentHandle, const char *selectorString, int32_t personalityFilter, char *listNames, int32_t arraySize,
                     int32_t *numberOfListsRequired, int32_t *personality, int32_t numberOfPersonalitiesInput, int32_t *numberOfPersonalitiesOut)
{
    SESSION(instrumentHandle);
    return names_by_personality(s->lists, personalityFilter, listNames, arraySize, numberOfListsRequired,
                                personality, numberOfPersonalitiesInput, numberOfPersonalitiesOut);
}

int32_t GetAllLoadedPersonalities(intptr_t instrumentHandle, const char *selectorString, int32_t *personality, int32_t arraySize, int32_t *numberOfPersonalitiesOut)
{
    SESSION(instrumentHandle);
    Item *both[2] = { s->signals, s->lists };
    int32_t n = 0, found = 1;
    int64_t last = INT64_MIN;
    while (found) {
        int32_t next = 0;
        found = 0;
        for (int l = 0; l < 2; l++)
            for (Item *i = both[l]; i; i = i->next)
                if (i->type > last && (!found || i->type < next)) {
                    next = i->type;
                    found = 1;
                }
        if (found) {
            if (personality && n < arraySize) personality[n] = next;
            n++;
            last = next;
        }
    }
    *numberOfPersonalitiesOut = n;
    return 0;
}

static int32_t signal_state(intptr_t instrumentHandle, const char *signalName, int32_t personality, int32_t *signalState, uint64_t *timeStamp)
{
    SESSION(instrumentHandle);
    Item *g = *slot(&s->signals, NULL, S(signalName), 0);
    *signalState = g && g->type == personality;
    *timeStamp = g ? g->stamp : 0;
    return 0;
}

int32_t GetSignalConfigurationState(intptr_t instrumentHandle, const char *signalName, int32_t personality, int32_t *signalState, uint32_t *timeStamp)
{
    uint64_t stamp = 0;
    int32_t status = signal_state(instrumentHandle, signalName, personality, signalState, &stamp);
    *timeStamp = (uint32_t)stamp;
    return status;
}

int32_t GetSignalConfigurationState64(intptr_t instrumentHandle, const char *signalName, int32_t personality, int32_t *signalState, uint64_t *timeStamp)
{
    return signal_state(instrumentHandle, signalName, personality, signalState, timeStamp);
}

int32_t GetActiveResultName(intptr_t instrumentHandle, const char *signalName, int32_t personality, int32_t arraySize, char *resultOutput,
                            int32_t *numberOfElements, int32_t *resultState)
{
    SESSION(instrumentHandle);
    Item *g = *slot(&s->signals, NULL, S(signalName), 0);
    if (!g) return fail(s, E_ARG, "Unknown signal '%s'.", S(signalName));
    *resultState = *S(g->text) != 0;
    *numberOfElements = put_str(resultOutput, arraySize, S(g->text));
    return *numberOfElements;
}

/* ---- save and load ---- */

/* Number j of an attribute's values, in JSON. Complex values count two numbers each. */
static void json_number(Buf *b, int32_t type, const void *data, int32_t j)
{
    switch (type) {
    case T_I8: bput(b, "%d", ((const int8_t *)data)[j]); break;
    case T_U8: bput(b, "%u", ((const uint8_t *)data)[j]); break;
    case T_I16: bput(b, "%d", ((const int16_t *)data)[j]); break;
    case T_U16: bput(b, "%u", ((const uint16_t *)data)[j]); break;
    case T_I32: bput(b, "%d", ((const int32_t *)data)[j]); break;
    case T_U32: bput(b, "%u", ((const uint32_t *)data)[j]); break;
    case T_I64: bput(b, "%lld", (long long)((const int64_t *)data)[j]); break;
    case T_U64: bput(b, "%llu", (unsigned long long)((const uint64_t *)data)[j]); break;
    case T_F32: case T_CS: bput(b, "%.9g", ((const float *)data)[j]); break;
    default: bput(b, "%.17g", ((const double *)data)[j]); break;
    }
}

static void read_number(int32_t type, void *data, int32_t j, const char *text)
{
    switch (type) {
    case T_I8: ((int8_t *)data)[j] = (int8_t)strtoll(text, NULL, 10); break;
    case T_U8: ((uint8_t *)data)[j] = (uint8_t)strtoull(text, NULL, 10); break;
    case T_I16: ((int16_t *)data)[j] = (int16_t)strtoll(text, NULL, 10); break;
    case T_U16: ((uint16_t *)data)[j] = (uint16_t)strtoull(text, NULL, 10); break;
    case T_I32: ((int32_t *)data)[j] = (int32_t)strtoll(text, NULL, 10); break;
    case T_U32: ((uint32_t *)data)[j] = (uint32_t)strtoull(text, NULL, 10); break;
    case T_I64: ((int64_t *)data)[j] = strtoll(text, NULL, 10); break;
    case T_U64: ((uint64_t *)data)[j] = strtoull(text, NULL, 10); break;
    case T_F32: case T_CS: ((float *)data)[j] = strtof(text, NULL); break;
    default: ((double *)data)[j] = strtod(text, NULL); break;
    }
}

static int is_complex(int32_t type) { return (type & ~ARRAY) == T_CS || (type & ~ARRAY) == T_CD; }

/* The saved configuration; signals filtered by a comma-separated list of names ("" all). */
static char *save_json(Session *s, const char *signalNames)
{
    Buf b = { 0 };
    char **wanted;
    int32_t nwanted = split(signalNames, &wanted), n = 0;
    bput(&b, "{\"signals\":[");
    for (Item *g = s->signals; g; g = g->next) {
        int keep = !nwanted;
        for (int32_t k = 0; k < nwanted; k++) keep |= eq(wanted[k], g->name);
        if (!keep) continue;
        bput(&b, n++ ? ",{\"name\":" : "{\"name\":");
        json_string(&b, g->name);
        bput(&b, ",\"personality\":%d,\"result\":", g->type);
        json_string(&b, g->text);
        bput(&b, "}");
    }
    bput(&b, "],\"lists\":[");
    for (Item *l = s->lists; l; l = l->next) {
        bput(&b, l == s->lists ? "{\"name\":" : ",{\"name\":");
        json_string(&b, l->name);
        bput(&b, ",\"personality\":%d}", l->type);
    }
    bput(&b, "],\"attributes\":[");
    for (Item *a = s->attrs; a; a = a->next) {
        bput(&b, a == s->attrs ? "{\"selector\":" : ",{\"selector\":");
        json_string(&b, a->sel);
        bput(&b, ",\"id\":%d,\"type\":%d,", a->id, a->type);
        if (a->type == T_STR) {
            bput(&b, "\"value\":");
            json_string(&b, a->text);
        } else {
            bput(&b, "\"values\":[");
            for (int32_t j = 0; j < a->count * (is_complex(a->type) ? 2 : 1); j++) {
                if (j) bput(&b, ",");
                json_number(&b, a->type & ~ARRAY, a->data, j);
            }
            bput(&b, "]");
        }
        bput(&b, "}");
    }
    bput(&b, "],\"settings\":[");
    for (Item *i = s->settings; i; i = i->next) {
        bput(&b, i == s->settings ? "{\"selector\":" : ",{\"selector\":");
        json_string(&b, i->sel);
        bput(&b, ",\"name\":");
        json_string(&b, i->name);
        bput(&b, ",\"value\":");
        json_string(&b, i->text);
        bput(&b, "}");
    }
    bput(&b, "]}");
    free_names(wanted, nwanted);
    return b.p;
}

/* A parsed JSON value: t is '{', '[', 's' (string) or 'n' (number or literal, as text in s). */
typedef struct J {
    char t;
    char *s, *k;
    struct J *kid, *next;
} J;

static void jfree(J *j)
{
    while (j) {
        J *next = j->next;
        jfree(j->kid);
        free(j->s); free(j->k); free(j);
        j = next;
    }
}

static const char *ws(const char *p)
{
    while (isspace((unsigned char)*p)) p++;
    return p;
}

static char *jstring(const char **pp)
{
    const char *p = *pp + 1;
    Buf b = { 0 };
    bput(&b, "");
    for (; *p && *p != '"'; p++) {
        if (*p != '\\') {
            bput(&b, "%c", *p);
            continue;
        }
        switch (*++p) {
        case 'n': bput(&b, "\n"); break;
        case 't': bput(&b, "\t"); break;
        case 'r': bput(&b, "\r"); break;
        case 'b': bput(&b, "\b"); break;
        case 'f': bput(&b, "\f"); break;
        case 'u': {
            unsigned c = 0;
            if (sscanf(p + 1, "%4x", &c) != 1) goto bad;
            p += 4;
            if (c < 0x80) bput(&b, "%c", c);
            else if (c < 0x800) bput(&b, "%c%c", 0xC0 | c >> 6, 0x80 | (c & 0x3F));
            else bput(&b, "%c%c%c", 0xE0 | c >> 12, 0x80 | (c >> 6 & 0x3F), 0x80 | (c & 0x3F));
            break;
        }
        case 0: goto bad;
        default: bput(&b, "%c", *p); break;
        }
    }
    if (*p != '"') goto bad;
    *pp = p + 1;
    return b.p;
bad:
    free(b.p);
    return NULL;
}

static J *jparse(const char **pp)
{
    const char *p = ws(*pp);
    J *j = calloc(1, sizeof(J));
    if (*p == '{' || *p == '[') {
        char close = *p == '{' ? '}' : ']';
        J **tail = &j->kid;
        j->t = *p;
        p = ws(p + 1);
        if (*p == close) p++;
        else for (;;) {
            char *key = NULL;
            if (j->t == '{') {
                if (*p != '"' || !(key = jstring(&p))) goto bad;
                p = ws(p);
                if (*p++ != ':') { free(key); goto bad; }
            }
            J *kid = jparse(&p);
            if (!kid) { free(key); goto bad; }
            kid->k = key;
            *tail = kid;
            tail = &kid->next;
            p = ws(p);
            if (*p == ',') { p = ws(p + 1); continue; }
            if (*p++ == close) break;
            goto bad;
        }
    } else if (*p == '"') {
        j->t = 's';
        if (!(j->s = jstring(&p))) goto bad;
    } else {
        size_t n = strspn(p, "+-.0123456789eEtruefalsn");
        if (!n) goto bad;
        j->t = 'n';
        j->s = strndup(p, n);
        p += n;
    }
    *pp = p;
    return j;
bad:
    jfree(j);
    return NULL;
}

static J *jget(J *o, const char *key)
{
    for (J *k = o ? o->kid : NULL; k; k = k->next)
        if (eq(k->k, key)) return k;
    return NULL;
}

static const char *jtext(J *o, const char *key) { J *v = jget(o, key); return v && v->s ? v->s : ""; }
static int32_t jint(J *o, const char *key) { return atoi(jtext(o, key)); }
static J *jkids(J *o, const char *key) { J *v = jget(o, key); return v ? v->kid : NULL; }

/* Loads a saved configuration: signals and lists, and with all also attributes and settings. */
static int32_t load_json(Session *s, const char *text, int all)
{
    const char *p = text;
    J *root = text ? jparse(&p) : NULL;
    int ok = root && root->t == '{' && !*ws(p);
    for (J *a = ok ? jkids(root, "attributes") : NULL; a; a = a->next) {
        int32_t type = jint(a, "type"), base = type & ~ARRAY;
        ok &= base >= T_I8 && base <= T_CD && (type == base || base != T_STR);
    }
    if (!ok) {
        jfree(root);
        return fail(s, E_ARG, "The configuration cannot be read.");
    }
    clear(&s->signals);
    clear(&s->lists);
    for (J *g = jkids(root, "signals"); g; g = g->next) {
        Item *i = find_or_add(&s->signals, NULL, jtext(g, "name"), 0);
        i->type = jint(g, "personality");
        i->text = *jtext(g, "result") ? dup(jtext(g, "result")) : NULL;
        i->stamp = ++clock_count;
    }
    for (J *l = jkids(root, "lists"); l; l = l->next) find_or_add(&s->lists, NULL, jtext(l, "name"), 0)->type = jint(l, "personality");
    if (all) {
        clear(&s->attrs);
        clear(&s->settings);
        for (J *a = jkids(root, "attributes"); a; a = a->next) {
            int32_t type = jint(a, "type"), n = 0, j = 0;
            if (type == T_STR) {
                set_attr(s->handle, jtext(a, "selector"), jint(a, "id"), type, jtext(a, "value"), 0);
                continue;
            }
            for (J *v = jkids(a, "values"); v; v = v->next) n++;
            void *data = calloc(n ? n : 1, size_of[type & ~ARRAY] ? size_of[type & ~ARRAY] : 1);
            for (J *v = jkids(a, "values"); v; v = v->next) read_number(type & ~ARRAY, data, j++, S(v->s));
            set_attr(s->handle, jtext(a, "selector"), jint(a, "id"), type, data, is_complex(type) ? n / 2 : n);
            free(data);
        }
        for (J *i = jkids(root, "settings"); i; i = i->next) put_setting(s, jtext(i, "selector"), jtext(i, "name"), "%s", jtext(i, "value"));
    }
    jfree(root);
    return 0;
}

static int32_t save_file(intptr_t instrumentHandle, const char *filePath)
{
    SESSION(instrumentHandle);
    FILE *f = fopen(S(filePath), "w");
    if (!f) return fail(s, E_ARG, "Cannot write '%s'.", S(filePath));
    char *json = save_json(s, "");
    fputs(json, f);
    fclose(f);
    free(json);
    return 0;
}

static int32_t load_file(intptr_t instrumentHandle, const char *filePath, int all)
{
    SESSION(instrumentHandle);
    FILE *f = fopen(S(filePath), "r");
    if (!f) return fail(s, E_ARG, "Cannot read '%s'.", S(filePath));
    Buf b = { 0 };
    char chunk[4096];
    size_t n;
    bput(&b, "");
    while ((n = fread(chunk, 1, sizeof chunk - 1, f)) > 0) {
        chunk[n] = 0;
        bput(&b, "%s", chunk);
    }
    fclose(f);
    int32_t status = load_json(s, b.p, all);
    free(b.p);
    return status;
}

int32_t SaveAllConfigurations(intptr_t instrumentHandle, const char *filePath) { return save_file(instrumentHandle, filePath); }
int32_t SaveAllForRevert(intptr_t instrumentHandle, const char *filePath) { return save_file(instrumentHandle, filePath); }
int32_t LoadAllForRevert(intptr_t instrumentHandle, const char *filePath) { return load_file(instrumentHandle, filePath, 1); }

int32_t LoadAllConfigurations(intptr_t instrumentHandle, const char *filePath, int32_t loadRFInstrConfiguration)
{
    return load_file(instrumentHandle, filePath, loadRFInstrConfiguration);
}

int32_t SaveConfigurationsToJson(intptr_t instrumentHandle, const char *signalNames, char *jsonString, int32_t jsonStringLength, int32_t *jsonStringOutLength)
{
    SESSION(instrumentHandle);
    char *json = save_json(s, signalNames);
    *jsonStringOutLength = put_str(jsonString, jsonStringLength, json);
    free(json);
    return *jsonStringOutLength;
}

/* jsonStringLength counts UTF-16 characters, not bytes, so the text is read up to its end. */
int32_t LoadConfigurationsFromJson(intptr_t intrumentHandle, const char *jsonString, int32_t jsonStringLength)
{
    SESSION(intrumentHandle);
    return load_json(s, jsonString, 1);
}

int32_t ResetToDefault(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    clear(&s->attrs);
    clear(&s->settings);
    return 0;
}

int32_t ResetDriver(intptr_t instrumentHandle) { return ResetToDefault(instrumentHandle); }

int32_t ResetEntireSession(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    reset_entire(s);
    return 0;
}

/* ---- external attenuation ---- */

#define TABLE(name) \
    Item *t = *slot(&s->tables, NULL, S(name), 0); \
    if (!t) return fail(s, E_ARG, "Unknown external attenuation table '%s'.", S(name))

/* The table of that name, made or emptied, holding n frequencies. */
static Item *set_table(Session *s, const char *tableName, int32_t type, const double *frequency, int32_t n)
{
    Item *t = find_or_add(&s->tables, NULL, tableName, 0);
    free(t->x); free(t->y); free(t->data);
    t->y = NULL;
    t->data = NULL;
    t->type = type;
    t->count = n;
    t->x = copy(frequency, n * sizeof(double));
    return t;
}

int32_t CfgExternalAttenuationTable(intptr_t instrumentHandle, const char *selectorString, const char *tableName, const double *frequency,
                                    const double *externalAttenuation, int32_t calibrationDataSize)
{
    SESSION(instrumentHandle);
    if (!*S(tableName)) return fail(s, E_ARG, "The table name is empty.");
    Item *t = set_table(s, tableName, 0, frequency, calibrationDataSize);
    t->y = copy(externalAttenuation, calibrationDataSize * sizeof(double));
    return 0;
}

int32_t ConfigureSParameterExternalAttenuationTable(intptr_t instrumentHandle, const char *selectorString, const char *tableName, const double *frequency,
                                                    int32_t numberOfFrequency, const cd_t *sParameters, int32_t numberOfSParameters,
                                                    int32_t numberOfPorts, int32_t sParameterOrientation)
{
    SESSION(instrumentHandle);
    if (!*S(tableName)) return fail(s, E_ARG, "The table name is empty.");
    if (numberOfPorts < 1 || numberOfSParameters != numberOfFrequency * numberOfPorts * numberOfPorts)
        return fail(s, E_ARG, "%d S-parameters do not fill %d frequencies of %d ports.", numberOfSParameters, numberOfFrequency, numberOfPorts);
    Item *t = set_table(s, tableName, 1, frequency, numberOfFrequency);
    t->data = copy(sParameters, numberOfSParameters * sizeof(cd_t));
    t->id = numberOfPorts;
    t->aux = sParameterOrientation;
    return 0;
}

int32_t LoadSParameterExternalAttenuationTableFromS2pFile(intptr_t instrumentHandle, const char *selectorString, const char *tableName,
                                                          const char *s2pFilePath, int32_t sParameterOrientation)
{
    static const int position[4] = { 0, 2, 1, 3 }; /* S11 S21 S12 S22 in a [row][column] 2x2 */
    SESSION(instrumentHandle);
    if (!*S(tableName)) return fail(s, E_ARG, "The table name is empty.");
    FILE *f = fopen(S(s2pFilePath), "r");
    if (!f) return fail(s, E_ARG, "Cannot read '%s'.", S(s2pFilePath));
    double scale = 1e9, *freq = NULL;
    cd_t *sp = NULL;
    char line[1024], format = 'M';
    int32_t n = 0, bad = 0;
    while (!bad && fgets(line, sizeof line, f)) {
        char *p = line + strcspn(line, "!");
        *p = 0;
        p = line + strspn(line, " \t\r\n");
        if (!*p) continue;
        if (*p == '#') {
            for (char *tok = strtok(p + 1, " \t\r\n"); tok; tok = strtok(NULL, " \t\r\n")) {
                if (!strcasecmp(tok, "HZ")) scale = 1;
                else if (!strcasecmp(tok, "KHZ")) scale = 1e3;
                else if (!strcasecmp(tok, "MHZ")) scale = 1e6;
                else if (!strcasecmp(tok, "GHZ")) scale = 1e9;
                else if (!strcasecmp(tok, "RI") || !strcasecmp(tok, "MA") || !strcasecmp(tok, "DB")) format = toupper((unsigned char)tok[0]);
            }
            continue;
        }
        double v[9];
        if (sscanf(p, "%lf %lf %lf %lf %lf %lf %lf %lf %lf", &v[0], &v[1], &v[2], &v[3], &v[4], &v[5], &v[6], &v[7], &v[8]) != 9) {
            bad = 1;
            break;
        }
        freq = realloc(freq, (n + 1) * sizeof(double));
        sp = realloc(sp, (n + 1) * 4 * sizeof(cd_t));
        freq[n] = v[0] * scale;
        for (int k = 0; k < 4; k++) {
            double a = v[1 + 2 * k], b = v[2 + 2 * k], mag = format == 'D' ? pow(10, a / 20) : a, angle = b * M_PI / 180;
            cd_t z = { format == 'R' ? a : mag * cos(angle), format == 'R' ? b : mag * sin(angle) };
            sp[n * 4 + position[k]] = z;
        }
        n++;
    }
    fclose(f);
    int32_t status = bad || !n ? fail(s, E_ARG, "'%s' is not a readable Touchstone 2-port file.", S(s2pFilePath))
                               : ConfigureSParameterExternalAttenuationTable(instrumentHandle, selectorString, tableName, freq, n, sp, n * 4, 2, sParameterOrientation);
    free(freq);
    free(sp);
    return status;
}

int32_t SelectActiveExternalAttenuationTable(intptr_t instrumentHandle, const char *selectorString, const char *tableName)
{
    SESSION(instrumentHandle);
    TABLE(tableName);
    free(s->active);
    s->active = dup(tableName);
    return 0;
}

int32_t DeleteExternalAttenuationTable(intptr_t instrumentHandle, const char *selectorString, const char *tableName)
{
    SESSION(instrumentHandle);
    TABLE(tableName);
    if (eq(s->active, tableName)) {
        free(s->active);
        s->active = NULL;
    }
    unlink_free(slot(&s->tables, NULL, t->name, 0));
    return 0;
}

int32_t DeleteAllExternalAttenuationTables(intptr_t instrumentHandle, const char *selectorString)
{
    SESSION(instrumentHandle);
    clear(&s->tables);
    free(s->active);
    s->active = NULL;
    return 0;
}

int32_t GetExternalAttenuationTableNames(intptr_t instrumentHandle, const char *selectorString, int32_t arraySize, char *externalAttenuationTableNames)
{
    SESSION(instrumentHandle);
    return put_list(s->tables, externalAttenuationTableNames, arraySize);
}

int32_t GetActiveTableName(intptr_t instrumentHandle, const char *selectorString, int32_t arraySize, char *activeTableName)
{
    SESSION(instrumentHandle);
    return put_str(activeTableName, arraySize, S(s->active));
}

int32_t GetExternalAttenuationTableType(intptr_t instrumentHandle, const char *selectorString, const char *tableName, int32_t *calibrationTableType)
{
    SESSION(instrumentHandle);
    TABLE(tableName);
    *calibrationTableType = t->type;
    return 0;
}

static int32_t interpolation(intptr_t instrumentHandle, const char *tableName, int32_t mode)
{
    SESSION(instrumentHandle);
    TABLE(tableName);
    t->mode = mode;
    return 0;
}

int32_t ConfigureExternalAttenuationInterpolationNearest(intptr_t instrumentHandle, const char *selectorString, const char *tableName)
{
    return interpolation(instrumentHandle, tableName, 0);
}

int32_t ConfigureExternalAttenuationInterpolationLinear(intptr_t instrumentHandle, const char *selectorString, const char *tableName, int32_t format)
{
    return interpolation(instrumentHandle, tableName, 1);
}

int32_t ConfigureExternalAttenuationInterpolationSpline(intptr_t instrumentHandle, const char *selectorString, const char *tableName)
{
    return interpolation(instrumentHandle, tableName, 2);
}

/* The attenuation of point k: the scalar value, or the loss in dB of the transmission term. */
static double attenuation(Item *t, int32_t k)
{
    if (!t->type) return t->y[k];
    int32_t p = t->id, row = p > 1 && !t->aux, column = p > 1 && t->aux;
    cd_t z = ((cd_t *)t->data)[k * p * p + row * p + column];
    return -20 * log10(hypot(z.re, z.im));
}

int32_t GetExternalAttenuationTableActualValue(intptr_t intrumentHandle, const char *selectorString, double *externalAttenuation)
{
    SESSION(intrumentHandle);
    Item *t = *slot(&s->tables, NULL, S(s->active), 0);
    if (!s->active || !t || !t->count) return fail(s, E_ARG, "No active external attenuation table with points.");
    double low = t->x[0], high = t->x[0];
    for (int32_t k = 1; k < t->count; k++) {
        if (t->x[k] < low) low = t->x[k];
        if (t->x[k] > high) high = t->x[k];
    }
    double middle = (low + high) / 2;
    int32_t below = -1, above = -1, nearest = 0;
    for (int32_t k = 0; k < t->count; k++) {
        if (t->x[k] <= middle && (below < 0 || t->x[k] > t->x[below])) below = k;
        if (t->x[k] >= middle && (above < 0 || t->x[k] < t->x[above])) above = k;
        if (fabs(t->x[k] - middle) < fabs(t->x[nearest] - middle)) nearest = k;
    }
    if (t->mode == 0) *externalAttenuation = attenuation(t, nearest);
    else if (t->x[above] == t->x[below]) *externalAttenuation = attenuation(t, below);
    else *externalAttenuation = attenuation(t, below) + (attenuation(t, above) - attenuation(t, below)) * (middle - t->x[below]) / (t->x[above] - t->x[below]);
    return 0;
}

/* ---- calibration planes ---- */

static int32_t plane(intptr_t instrumentHandle, const char *selectorString, int32_t enabled)
{
    SESSION(instrumentHandle);
    if (!*S(selectorString)) return fail(s, E_ARG, "The calibration plane name is empty.");
    find_or_add(&s->planes, NULL, selectorString, 0)->id = enabled;
    return 0;
}

int32_t EnableCalibrationPlane(intptr_t instrumentHandle, const char *selectorString) { return plane(instrumentHandle, selectorString, 1); }
int32_t DisableCalibrationPlane(intptr_t instrumentHandle, const char *selectorString) { return plane(instrumentHandle, selectorString, 0); }

int32_t GetCalibrationPlaneNames(intptr_t instrumentHandle, const char *selectorString, int32_t arraySize, char *calibrationPlaneNames)
{
    SESSION(instrumentHandle);
    return put_list(s->planes, calibrationPlaneNames, arraySize);
}

int32_t GetCalibrationPlaneEnabled(intptr_t instrumentHandle, const char *selectorString, int32_t *calibrationPlaneEnabled)
{
    SESSION(instrumentHandle);
    Item *p = *slot(&s->planes, NULL, S(selectorString), 0);
    if (!p) return fail(s, E_ARG, "Unknown calibration plane '%s'.", S(selectorString));
    *calibrationPlaneEnabled = p->id;
    return 0;
}

/* ---- self-calibration ---- */

int32_t SelfCalibrate(intptr_t instrumentHandle, const char *selectorString, int32_t stepsToOmit)
{
    SESSION(instrumentHandle);
    for (int k = 0; k < CAL_STEPS; k++)
        if (!(stepsToOmit >> k & 1)) s->cal[k] = time(NULL);
    return 0;
}

int32_t SelfCalibrateRange(intptr_t instrumentHandle, const char *selectorString, int32_t stepsToOmit, double minimumFrequency, double maximumFrequency,
                           double minimumReferenceLevel, double maximumReferenceLevel)
{
    SESSION(instrumentHandle);
    if (minimumFrequency > maximumFrequency || minimumReferenceLevel > maximumReferenceLevel)
        return fail(s, E_RANGE, "A minimum is above its maximum.");
    return SelfCalibrate(instrumentHandle, selectorString, stepsToOmit);
}

int32_t IsSelfCalibrateValid(intptr_t instrumentHandle, const char *selectorString, int32_t *selfCalibrateValid, int32_t *validSteps)
{
    SESSION(instrumentHandle);
    *validSteps = 0;
    for (int k = 0; k < CAL_STEPS; k++)
        if (s->cal[k]) *validSteps |= 1 << k;
    *selfCalibrateValid = *validSteps == CAL_ALL;
    return 0;
}

#define CALIBRATED_STEP(step) \
    int k = 0; \
    while (k < CAL_STEPS && (step) != (int64_t)1 << k) k++; \
    if (k == CAL_STEPS || !s->cal[k]) return fail(s, E_ARG, "Step 0x%llx is not a calibrated step.", (long long)(step))

int32_t GetSelfCalibrateLastDateAndTime(intptr_t instrumentHandle, const char *selectorString, int64_t selfCalibrateStep, int32_t *year, int32_t *month,
                                        int32_t *day, int32_t *hour, int32_t *minute)
{
    SESSION(instrumentHandle);
    CALIBRATED_STEP(selfCalibrateStep);
    struct tm t;
    localtime_r(&s->cal[k], &t);
    *year = t.tm_year + 1900;
    *month = t.tm_mon + 1;
    *day = t.tm_mday;
    *hour = t.tm_hour;
    *minute = t.tm_min;
    return 0;
}

int32_t GetSelfCalibrateLastTemperature(intptr_t instrumentHandle, const char *selectorString, int64_t selfCalibrateStep, double *temperature)
{
    SESSION(instrumentHandle);
    CALIBRATED_STEP(selfCalibrateStep);
    *temperature = DEVICE_TEMPERATURE;
    return 0;
}

/* ---- the rest ---- */

int32_t PingServer(intptr_t instrumentHandle, int32_t *isConnectionAlive)
{
    SESSION(instrumentHandle);
    *isConnectionAlive = 1;
    return 0;
}

int32_t GetRFmxVersion(intptr_t instrumentHandle, char **RFmxVersion)
{
    *RFmxVersion = NULL;
    SESSION(instrumentHandle);
    *RFmxVersion = dup(VERSION);
    return 0;
}

static int32_t per_instrument(intptr_t instrumentHandle, const char *suffix, int32_t arraySize, char *names)
{
    SESSION(instrumentHandle);
    Buf b = { 0 };
    bput(&b, "");
    for (int32_t i = 0; i < s->ninst; i++) bput(&b, i ? ",%s/%s" : "%s/%s", s->inst[i], suffix);
    int32_t n = put_str(names, arraySize, b.p);
    free(b.p);
    return n;
}

int32_t GetAvailablePorts(intptr_t instrumentHandle, const char *selectorString, int32_t arraySize, char *availablePorts)
{
    return per_instrument(instrumentHandle, "port0", arraySize, availablePorts);
}

int32_t GetAvailablePaths(intptr_t instrumentHandle, const char *selectorString, int32_t arraySize, char *availablePaths)
{
    return per_instrument(instrumentHandle, "path0", arraySize, availablePaths);
}

int32_t GetNIVnasdiSession(intptr_t instrumentHandle, int32_t *NIVnasdiSession)
{
    SESSION(instrumentHandle);
    *NIVnasdiSession = 0;
    return 0;
}

int32_t ConvertForPowerUnitsUtility(intptr_t intrumentHandle, double referenceOrTriggerLevelIn, int32_t inputPowerUnits, int32_t outputPowerUnits,
                                    int32_t terminalConfiguration, double bandwidth, double *referenceOrTriggerLevelOut)
{
    SESSION(intrumentHandle);
    if (inputPowerUnits < 0 || inputPowerUnits > 2 || outputPowerUnits < 0 || outputPowerUnits > 2 ||
        ((inputPowerUnits == 2 || outputPowerUnits == 2) && !(bandwidth > 0)))
        return fail(s, E_RANGE, "Units %d to %d with bandwidth %g.", inputPowerUnits, outputPowerUnits, bandwidth);
    double in = referenceOrTriggerLevelIn;
    double dBm = inputPowerUnits == 0 ? in : inputPowerUnits == 1 ? 10 * log10(in * 1000) : in + 10 * log10(bandwidth);
    *referenceOrTriggerLevelOut = outputPowerUnits == 0 ? dBm : outputPowerUnits == 1 ? pow(10, dBm / 10) / 1000 : dBm - 10 * log10(bandwidth);
    return 0;
}

int32_t RegisterExternalRFSubsystemCallbacks(intptr_t instrumentHandle, void *externalRFSubsystemContext, void **callbacks, int32_t numberOfPointers,
                                             int32_t callbackVersion)
{
    SESSION(instrumentHandle);
    clear_callbacks(s);
    s->cb = copy(callbacks, numberOfPointers * sizeof(void *));
    s->cb_context = externalRFSubsystemContext;
    s->cb_count = numberOfPointers;
    s->cb_version = callbackVersion;
    s->cb_kept = 1;
    return 0;
}

int32_t UnRegisterExternalRFSubsystemCallbacks(intptr_t instrumentHandle)
{
    SESSION(instrumentHandle);
    if (!s->cb_kept) return fail(s, E_ARG, "No external RF subsystem callbacks are registered.");
    clear_callbacks(s);
    return 0;
}

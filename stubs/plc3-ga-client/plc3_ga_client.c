/*
 * Stand-in for the native PLC3 client library libplc3-ga-client, which is not here. It exports
 * every function that Plc3.Ga.Client/src/plc3_ga_client.cs imports (a C# bool is an int here,
 * Dim is returned by value) and talks over TCP to the controller stand-in plc3_controller.c.
 *
 * The variable table comes from the controller: members give offsets relative to their parent
 * and the memory base of their top-level variable. Get and Set act on the client's local process
 * image, one block of memory a memory base; Read and Write go straight to the controller; Synch
 * copies the blocks of a memory list between the two.
 */
#include <netdb.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

enum { ERROR_NONE = 0, ERROR_IO = 1, ERROR_FAILED = 2 };

typedef struct Dim { int from; int to; } Dim;

typedef struct Var {
    char name[128], attribute[128];
    int access, dataType, constant, globalConstant, dimensionCount, childCount;
    unsigned size, offset, memoryBase;
    Dim dimensions[8];
    struct Var **children;
} Var;

typedef struct Image { unsigned memoryBase, size; unsigned char *data; struct Image *next; } Image;

typedef struct Client {
    FILE *in, *out;
    int connected, variableCount;
    Var **variables;
    Image *images;
    char answer[1 << 20], name[256], version[256];
    unsigned char *readBuffer;
} Client;

typedef struct MemInfo { unsigned memoryBase, offset, size; } MemInfo;

typedef struct MemInfoList { int count; MemInfo **items; } MemInfoList;

static const char *type_names[] = { "", "BOOL", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT",
    "REAL", "LREAL", "STRING", "BYTE", "WORD", "DWORD", "LWORD", "WSTRING", "STRUCT", "ARRAY", "UDT", "FB",
    "TYPEID", "ENUM", "TIME", "DATE", "TIME_OF_DAY", "DATE_AND_TIME" };

/* Sends one request line; gives the text after "OK" of the answer, or NULL. */
static char *request(Client *c, const char *format, ...)
{
    va_list args;
    if (!c || !c->connected)
        return NULL;
    va_start(args, format);
    vfprintf(c->out, format, args);
    va_end(args);
    fputc('\n', c->out);
    if (fflush(c->out) != 0 || !fgets(c->answer, sizeof c->answer, c->in)) {
        c->connected = 0;
        return NULL;
    }
    c->answer[strcspn(c->answer, "\r\n")] = 0;
    if (strncmp(c->answer, "OK", 2) != 0)
        return NULL;
    return c->answer[2] == ' ' ? c->answer + 3 : c->answer + 2;
}

static void free_var(Var *v)
{
    int i;
    for (i = 0; i < v->childCount; i++)
        free_var(v->children[i]);
    free(v->children);
    free(v);
}

static void free_table(Client *c)
{
    Image *next;
    while (c->variableCount > 0)
        free_var(c->variables[--c->variableCount]);
    free(c->variables);
    c->variables = NULL;
    for (; c->images; c->images = next) {
        next = c->images->next;
        free(c->images->data);
        free(c->images);
    }
}

/* One table line: "depth name type size offset [base=N] [dims=a..b,c..d] [access=N] [const]
 * [gconst] [attr=text]"; a type node without a name of its own is named "-". */
static Var *parse_var(char *line, int *depth)
{
    char type[32], *token;
    int n = 0, i;
    Var *v = calloc(1, sizeof *v);
    if (sscanf(line, "%d %127s %31s %u %u %n", depth, v->name, type, &v->size, &v->offset, &n) < 5) {
        free(v);
        return NULL;
    }
    if (!strcmp(v->name, "-"))
        v->name[0] = 0;
    for (i = 1; i < (int)(sizeof type_names / sizeof *type_names); i++)
        if (!strcmp(type, type_names[i]))
            v->dataType = i;
    v->access = 4;
    for (token = strtok(line + n, " "); token; token = strtok(NULL, " ")) {
        if (!strncmp(token, "base=", 5))
            v->memoryBase = (unsigned)strtoul(token + 5, NULL, 0);
        else if (!strncmp(token, "access=", 7))
            v->access = atoi(token + 7);
        else if (!strncmp(token, "attr=", 5))
            snprintf(v->attribute, sizeof v->attribute, "%s", token + 5);
        else if (!strcmp(token, "const"))
            v->constant = 1;
        else if (!strcmp(token, "gconst"))
            v->constant = v->globalConstant = 1;
        else if (!strncmp(token, "dims=", 5)) {
            char *dim = token + 5;
            while (v->dimensionCount < 8 && sscanf(dim, "%d..%d", &v->dimensions[v->dimensionCount].from,
                       &v->dimensions[v->dimensionCount].to) == 2) {
                v->dimensionCount++;
                if (!(dim = strchr(dim, ',')))
                    break;
                dim++;
            }
        }
    }
    return v;
}

static Image *image(Client *c, unsigned memoryBase)
{
    Image *i;
    for (i = c->images; i; i = i->next)
        if (i->memoryBase == memoryBase)
            return i;
    return NULL;
}

/* The image block asked for, or NULL when it lies outside its memory base. */
static unsigned char *image_block(Client *c, unsigned memoryBase, unsigned offset, unsigned size)
{
    Image *i = c ? image(c, memoryBase) : NULL;
    if (!i || offset > i->size || size > i->size - offset)
        return NULL;
    return i->data + offset;
}

/* Asks the controller for its variable table and builds the tree and the process image. */
static int load_table(Client *c)
{
    Var *parents[64];
    int count, n, depth;
    char *answer = request(c, "TABLE");
    if (!answer)
        return ERROR_IO;
    count = atoi(answer);
    free_table(c);
    c->variables = calloc(count > 0 ? count : 1, sizeof *c->variables);
    for (n = 0; n < count; n++) {
        Var *v;
        if (!fgets(c->answer, sizeof c->answer, c->in)) {
            c->connected = 0;
            return ERROR_IO;
        }
        c->answer[strcspn(c->answer, "\r\n")] = 0;
        if (!(v = parse_var(c->answer, &depth)) || depth < 0 || depth >= 64 || (depth > 0 && !parents[depth - 1])) {
            if (v)
                free(v);
            return ERROR_FAILED;
        }
        if (depth == 0) {
            Image *i = image(c, v->memoryBase);
            c->variables[c->variableCount++] = v;
            if (!i) {
                i = calloc(1, sizeof *i);
                i->memoryBase = v->memoryBase;
                i->next = c->images;
                c->images = i;
            }
            if (v->offset + v->size > i->size) {
                i->data = realloc(i->data, v->offset + v->size);
                memset(i->data + i->size, 0, v->offset + v->size - i->size);
                i->size = v->offset + v->size;
            }
        } else {
            Var *parent = parents[depth - 1];
            v->memoryBase = parent->memoryBase;
            parent->children = realloc(parent->children, (parent->childCount + 1) * sizeof *parent->children);
            parent->children[parent->childCount++] = v;
        }
        parents[depth] = v;
        if (depth + 1 < 64)
            parents[depth + 1] = NULL;
    }
    return ERROR_NONE;
}

void *Plc3GaClient_open(const char *host, int port)
{
    struct addrinfo hints, *addresses, *a;
    char service[16];
    int fd = -1;
    Client *c;
    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    snprintf(service, sizeof service, "%d", port);
    if (!host || port <= 0 || port > 65535 || getaddrinfo(host, service, &hints, &addresses) != 0)
        return NULL;
    for (a = addresses; a && fd < 0; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd >= 0 && connect(fd, a->ai_addr, a->ai_addrlen) != 0) {
            close(fd);
            fd = -1;
        }
    }
    freeaddrinfo(addresses);
    if (fd < 0)
        return NULL;
    c = calloc(1, sizeof *c);
    c->in = fdopen(fd, "r");
    c->out = fdopen(dup(fd), "w");
    c->connected = 1;
    if (load_table(c) != ERROR_NONE) {
        free_table(c);
        fclose(c->in);
        fclose(c->out);
        free(c);
        return NULL;
    }
    return c;
}

void Plc3GaClient_close(Client *c)
{
    if (!c)
        return;
    free_table(c);
    fclose(c->in);
    fclose(c->out);
    free(c->readBuffer);
    free(c);
}

int Plc3GaClient_isConnected(Client *c) { return c && c->connected; }

int Plc3GaClient_reload(Client *c) { return c ? load_table(c) : ERROR_FAILED; }

int Plc3GaClient_start(Client *c) { return request(c, "START") ? ERROR_NONE : ERROR_FAILED; }

int Plc3GaClient_stop(Client *c) { return request(c, "STOP") ? ERROR_NONE : ERROR_FAILED; }

/* Asks the controller for a line of text, kept in buffer until the next such question. */
static const char *ask_text(Client *c, const char *question, char *buffer, size_t size)
{
    char *answer = request(c, question);
    if (!answer)
        return NULL;
    snprintf(buffer, size, "%s", answer);
    return buffer;
}

const char *Plc3GaClient_deviceName(Client *c) { return c ? ask_text(c, "NAME", c->name, sizeof c->name) : NULL; }

const char *Plc3GaClient_deviceVersion(Client *c) { return c ? ask_text(c, "VERSION", c->version, sizeof c->version) : NULL; }

int Plc3GaClient_deviceStatus(Client *c)
{
    char *answer = request(c, "STATE");
    return answer ? atoi(answer) : 0;
}

int Plc3GaClient_variableCount(Client *c) { return c ? c->variableCount : 0; }

Var *Plc3GaClient_variable(Client *c, int index)
{
    return c && index >= 0 && index < c->variableCount ? c->variables[index] : NULL;
}

unsigned Plc3GaClient_variableOffset(Client *c, Var *v) { return v ? v->offset : 0; }

unsigned Plc3GaClient_memoryBase(Client *c, Var *v) { return v ? v->memoryBase : 0; }

unsigned char *Plc3GaClient_get(Client *c, unsigned memoryBase, unsigned offset)
{
    return image_block(c, memoryBase, offset, 1);
}

int Plc3GaClient_set(Client *c, unsigned memoryBase, unsigned offset, const unsigned char *data, unsigned size)
{
    unsigned char *block = image_block(c, memoryBase, offset, size);
    if (!block)
        return ERROR_FAILED;
    memcpy(block, data, size);
    return ERROR_NONE;
}

unsigned char *Plc3GaClient_read(Client *c, unsigned memoryBase, unsigned offset, unsigned size)
{
    unsigned i;
    char hex[3] = "";
    char *answer = request(c, "READ %u %u %u", memoryBase, offset, size);
    if (!answer || strlen(answer) != 2 * (size_t)size)
        return NULL;
    c->readBuffer = realloc(c->readBuffer, size + 1);
    for (i = 0; i < size; i++) {
        memcpy(hex, answer + 2 * i, 2);
        c->readBuffer[i] = (unsigned char)strtoul(hex, NULL, 16);
    }
    return c->readBuffer;
}

int Plc3GaClient_write(Client *c, unsigned memoryBase, unsigned offset, const unsigned char *data, unsigned size)
{
    unsigned i;
    if (!c || !c->connected)
        return ERROR_IO;
    fprintf(c->out, "WRITE %u %u ", memoryBase, offset);
    for (i = 0; i < size; i++)
        fprintf(c->out, "%02x", data[i]);
    return request(c, "") ? ERROR_NONE : ERROR_FAILED;
}

int Plc3GaClient_synch(Client *c, MemInfoList *list, int read)
{
    int i;
    for (i = 0; list && i < list->count; i++) {
        MemInfo *m = list->items[i];
        unsigned char *block = image_block(c, m->memoryBase, m->offset, m->size), *data;
        if (!block)
            return ERROR_FAILED;
        if (read) {
            if (!(data = Plc3GaClient_read(c, m->memoryBase, m->offset, m->size)))
                return ERROR_FAILED;
            memcpy(block, data, m->size);
        } else if (Plc3GaClient_write(c, m->memoryBase, m->offset, block, m->size) != ERROR_NONE)
            return ERROR_FAILED;
    }
    return ERROR_NONE;
}

MemInfo *Plc3GaMemInfo_create(void) { return calloc(1, sizeof(MemInfo)); }
void Plc3GaMemInfo_destroy(MemInfo *m) { free(m); }
unsigned Plc3GaMemInfo_memoryBase(MemInfo *m) { return m->memoryBase; }
void Plc3GaMemInfo_setMemoryBase(MemInfo *m, unsigned memoryBase) { m->memoryBase = memoryBase; }
unsigned Plc3GaMemInfo_offset(MemInfo *m) { return m->offset; }
void Plc3GaMemInfo_setOffset(MemInfo *m, unsigned offset) { m->offset = offset; }
unsigned Plc3GaMemInfo_size(MemInfo *m) { return m->size; }
void Plc3GaMemInfo_setSize(MemInfo *m, unsigned size) { m->size = size; }

MemInfoList *Plc3GaMemInfoList_create(void) { return calloc(1, sizeof(MemInfoList)); }

void Plc3GaMemInfoList_destroy(MemInfoList *l)
{
    free(l->items);
    free(l);
}

int Plc3GaMemInfoList_count(MemInfoList *l) { return l->count; }

void Plc3GaMemInfoList_add(MemInfoList *l, MemInfo *m)
{
    l->items = realloc(l->items, (l->count + 1) * sizeof *l->items);
    l->items[l->count++] = m;
}

/* Removes the entry at index, as MemoryList.Remove(int) calls it. */
void Plc3GaMemInfoList_at(MemInfoList *l, int index)
{
    if (index < 0 || index >= l->count)
        return;
    memmove(l->items + index, l->items + index + 1, (l->count - index - 1) * sizeof *l->items);
    l->count--;
}

int Plc3GaMemInfoList_find(MemInfoList *l, MemInfo *m)
{
    int i;
    for (i = 0; i < l->count; i++)
        if (l->items[i] == m)
            return i;
    return -1;
}

void Plc3GaMemInfoList_remove(MemInfoList *l, MemInfo *m) { Plc3GaMemInfoList_at(l, Plc3GaMemInfoList_find(l, m)); }

void Plc3GaMemInfoList_clear(MemInfoList *l) { l->count = 0; }

const char *Plc3GaVariable_name(Var *v) { return v ? v->name : NULL; }
const char *Plc3GaVariable_attribute(Var *v) { return v ? v->attribute : NULL; }
int Plc3GaVariable_access(Var *v) { return v ? v->access : 0; }
int Plc3GaVariable_dataType(Var *v) { return v ? v->dataType : 0; }
unsigned Plc3GaVariable_size(Var *v) { return v ? v->size : 0; }
int Plc3GaVariable_childCount(Var *v) { return v ? v->childCount : 0; }
Var *Plc3GaVariable_child(Var *v, int index) { return v && index >= 0 && index < v->childCount ? v->children[index] : NULL; }
int Plc3GaVariable_dimensionCount(Var *v) { return v ? v->dimensionCount : 0; }
int Plc3GaVariable_isConstant(Var *v) { return v && v->constant; }
int Plc3GaVariable_isGlobalConstant(Var *v) { return v && v->globalConstant; }

Dim Plc3GaVariable_dimension(Var *v, int index)
{
    Dim none = { 0, 0 };
    return v && index >= 0 && index < v->dimensionCount ? v->dimensions[index] : none;
}

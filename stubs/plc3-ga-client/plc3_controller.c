/*
 * Stand-in for a PLC3 controller, which is a device and not here. It serves, on 127.0.0.1 at the
 * port it is given, a device name, version and state, the variable table of a text file and the
 * memory of each memory base, to the client library stand-in plc3_ga_client.c.
 *
 * Usage: plc3-controller PORT TABLE-FILE [DEVICE-NAME [DEVICE-VERSION]]
 *
 * Protocol: one request line, one answer line "OK ..." or "ERR ...".
 *   NAME, VERSION, STATE, START, STOP
 *   TABLE                      -> "OK n", then the n variable lines of the table file
 *   READ base offset size      -> "OK hex-bytes"
 *   WRITE base offset hex      -> "OK"
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define STATE_RUN 5
#define STATE_STOP 6
#define REQUEST_MAX (1 << 20)

typedef struct Memory { unsigned base, size; unsigned char *data; struct Memory *next; } Memory;

static const char *table_file, *device_name = "PLC3 controller stand-in", *device_version = "1.0.0";
static int state = STATE_RUN;
static Memory *memories;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Memory *memory(unsigned base)
{
    Memory *m;
    for (m = memories; m; m = m->next)
        if (m->base == base)
            return m;
    m = calloc(1, sizeof *m);
    m->base = base;
    m->next = memories;
    memories = m;
    return m;
}

/*
 * Reads the table's variable lines and gives their count, -1 when the file can't be read; each
 * memory base grows to hold its top-level variables.
 */
static int load_table(char ***table)
{
    char line[1024], **lines = NULL;
    int count = 0;
    FILE *f = fopen(table_file, "r");
    if (!f)
        return -1;
    while (fgets(line, sizeof line, f)) {
        int depth;
        unsigned size, offset;
        char *base;
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || sscanf(line, "%d %*s %*s %u %u", &depth, &size, &offset) != 3)
            continue;
        lines = realloc(lines, (count + 1) * sizeof *lines);
        lines[count++] = strdup(line);
        base = strstr(line, " base=");
        if (depth == 0 && base) {
            Memory *m = memory((unsigned)strtoul(base + 6, NULL, 0));
            if (offset + size > m->size) {
                m->data = realloc(m->data, offset + size);
                memset(m->data + m->size, 0, offset + size - m->size);
                m->size = offset + size;
            }
        }
    }
    fclose(f);
    *table = lines;
    return count;
}

/* The memory block asked for, or NULL when it lies outside its memory base. */
static unsigned char *block(unsigned base, unsigned offset, unsigned size)
{
    Memory *m;
    for (m = memories; m; m = m->next)
        if (m->base == base)
            return offset <= m->size && size <= m->size - offset ? m->data + offset : NULL;
    return NULL;
}

static void answer(FILE *out, char *request)
{
    char cmd[16] = "", hex[3] = "";
    unsigned base, offset, size, i;
    int pos = 0, n = 0;
    unsigned char *data;
    sscanf(request, "%15s %n", cmd, &pos);
    if (!strcmp(cmd, "NAME"))
        fprintf(out, "OK %s\n", device_name);
    else if (!strcmp(cmd, "VERSION"))
        fprintf(out, "OK %s\n", device_version);
    else if (!strcmp(cmd, "STATE"))
        fprintf(out, "OK %d\n", state);
    else if (!strcmp(cmd, "START") || !strcmp(cmd, "STOP")) {
        state = cmd[2] == 'A' ? STATE_RUN : STATE_STOP;
        fprintf(out, "OK\n");
    } else if (!strcmp(cmd, "TABLE")) {
        char **lines = NULL;
        int count = load_table(&lines);
        if (count < 0) {
            fprintf(out, "ERR no table\n");
            return;
        }
        fprintf(out, "OK %d\n", count);
        for (n = 0; n < count; n++) {
            fprintf(out, "%s\n", lines[n]);
            free(lines[n]);
        }
        free(lines);
    } else if (!strcmp(cmd, "READ") && sscanf(request + pos, "%u %u %u", &base, &offset, &size) == 3) {
        if (!(data = block(base, offset, size))) {
            fprintf(out, "ERR out of memory range\n");
            return;
        }
        fprintf(out, "OK ");
        for (i = 0; i < size; i++)
            fprintf(out, "%02x", data[i]);
        fprintf(out, "\n");
    } else if (!strcmp(cmd, "WRITE") && sscanf(request + pos, "%u %u %n", &base, &offset, &n) == 2) {
        char *text = request + pos + n;
        size = (unsigned)strlen(text) / 2;
        if (!(data = block(base, offset, size))) {
            fprintf(out, "ERR out of memory range\n");
            return;
        }
        for (i = 0; i < size; i++) {
            memcpy(hex, text + 2 * i, 2);
            data[i] = (unsigned char)strtoul(hex, NULL, 16);
        }
        fprintf(out, "OK\n");
    } else
        fprintf(out, "ERR unknown request\n");
}

static void *serve(void *arg)
{
    int fd = (int)(long)arg;
    FILE *in = fdopen(fd, "r"), *out = fdopen(dup(fd), "w");
    char *line = malloc(REQUEST_MAX);
    while (fgets(line, REQUEST_MAX, in)) {
        line[strcspn(line, "\r\n")] = 0;
        pthread_mutex_lock(&lock);
        answer(out, line);
        pthread_mutex_unlock(&lock);
        fflush(out);
    }
    free(line);
    fclose(in);
    fclose(out);
    return NULL;
}

int main(int argc, char **argv)
{
    struct sockaddr_in addr;
    int server, one = 1, n;
    char **lines = NULL;
    if (argc < 3) {
        fprintf(stderr, "usage: %s PORT TABLE-FILE [DEVICE-NAME [DEVICE-VERSION]]\n", argv[0]);
        return 2;
    }
    table_file = argv[2];
    if (argc > 3)
        device_name = argv[3];
    if (argc > 4)
        device_version = argv[4];
    if ((n = load_table(&lines)) < 0) {
        fprintf(stderr, "cannot read %s\n", table_file);
        return 1;
    }
    while (n > 0)
        free(lines[--n]);
    free(lines);
    server = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(server, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons((unsigned short)atoi(argv[1]));
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(server, (struct sockaddr *)&addr, sizeof addr) || listen(server, 16)) {
        perror("plc3-controller");
        return 1;
    }
    printf("plc3-controller listening on 127.0.0.1:%s\n", argv[1]);
    fflush(stdout);
    for (;;) {
        pthread_t thread;
        int fd = accept(server, NULL, NULL);
        if (fd < 0)
            continue;
        pthread_create(&thread, NULL, serve, (void *)(long)fd);
        pthread_detach(thread);
    }
}

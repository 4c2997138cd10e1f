/* Stand-in for the native network library "u2netsdk" behind src/NetDll.cs: named task loops on
 * threads, an HTTP loop (requests to http://host:port/path, replies queued under a 32-character id)
 * and a WebSocket client loop (RFC 6455) whose events and messages are queued the same way.
 * Build: gcc -shared -fPIC -O2 -o libu2netsdk.so u2netsdk.c -lpthread */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <poll.h>
#include <netdb.h>
#include <sys/socket.h>

typedef struct task {
	struct task *next;
	char id[33], type[32];
	int ok;
	long long code;
	char *url, *data; /* outgoing: url + body; incoming: body, error text or message */
	int len, method;
} task;

typedef struct loop {
	struct loop *next;
	char name[64], url[512];
	int ws, running, wanted, stop, quiet, sock, paused, joinable;
	pthread_t th;
	pthread_mutex_t mu, sendmu;
	pthread_cond_t cv;
	task *out, *in; /* out: pending HTTP requests; in: replies/events for the game */
} loop;

static loop *loops;
static pthread_mutex_t gmu = PTHREAD_MUTEX_INITIALIZER;
static unsigned long long counter;

static loop *find(const char *name)
{
	loop *l;
	pthread_mutex_lock(&gmu);
	for (l = loops; l && strcmp(l->name, name); l = l->next);
	pthread_mutex_unlock(&gmu);
	return l;
}

static task *newtask(const char *type)
{
	task *t = calloc(1, sizeof(task));
	pthread_mutex_lock(&gmu);
	snprintf(t->id, sizeof t->id, "%08x%08x%016llx", (unsigned)rand(), (unsigned)getpid(), ++counter);
	pthread_mutex_unlock(&gmu);
	snprintf(t->type, sizeof t->type, "%s", type);
	return t;
}

static void append(task **q, task *t)
{
	while (*q) q = &(*q)->next;
	*q = t;
}

static void pushin(loop *l, task *t)
{
	pthread_mutex_lock(&l->mu);
	append(&l->in, t);
	pthread_mutex_unlock(&l->mu);
}

static void pushevent(loop *l, const char *type, const char *text)
{
	task *t = newtask(type);
	t->data = strdup(text);
	t->len = strlen(text);
	pushin(l, t);
}

static void freetask(task *t)
{
	free(t->url);
	free(t->data);
	free(t);
}

/* splits scheme://host[:port][/path] */
static void parseurl(const char *url, char *host, char *port, char *path)
{
	const char *p = strstr(url, "://"), *s, *c;
	p = p ? p + 3 : url;
	s = strchr(p, '/');
	if (!s) s = p + strlen(p);
	c = memchr(p, ':', s - p);
	snprintf(host, 256, "%.*s", (int)((c ? c : s) - p), p);
	if (c) snprintf(port, 16, "%.*s", (int)(s - c - 1), c + 1);
	else strcpy(port, "80");
	snprintf(path, 512, "%s", *s ? s : "/");
}

static int dial(const char *host, const char *port)
{
	struct addrinfo hints = {0}, *res, *a;
	int fd = -1;
	hints.ai_socktype = SOCK_STREAM;
	if (getaddrinfo(host, port, &hints, &res)) return -1;
	for (a = res; a; a = a->ai_next) {
		fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
		if (fd < 0) continue;
		if (!connect(fd, a->ai_addr, a->ai_addrlen)) break;
		close(fd);
		fd = -1;
	}
	freeaddrinfo(res);
	return fd;
}

static int sendall(int fd, const void *buf, size_t n)
{
	const char *p = buf;
	while (n) {
		ssize_t k = send(fd, p, n, MSG_NOSIGNAL);
		if (k <= 0) return -1;
		p += k;
		n -= k;
	}
	return 0;
}

static int recvall(int fd, void *buf, size_t n)
{
	char *p = buf;
	while (n) {
		ssize_t k = recv(fd, p, n, 0);
		if (k <= 0) return -1;
		p += k;
		n -= k;
	}
	return 0;
}

/* ---------- HTTP ---------- */

static void fail(task *t, const char *text)
{
	t->data = strdup(text);
	t->len = strlen(text);
}

static void httprequest(task *t)
{
	static const char *methods[] = {"GET", "POST", "PUT", "DELETE"};
	char host[256], port[16], path[512], head[1024], *buf = NULL, *body = NULL;
	const char *content = t->url + strlen(t->url) + 1; /* the body is kept after the url */
	size_t cap = 0, n = 0, blen = strlen(content);
	ssize_t k;
	int fd;
	parseurl(t->url, host, port, path);
	if ((fd = dial(host, port)) < 0) {
		fail(t, "connect failed");
		return;
	}
	/* HTTP/1.0: the server closes after the reply, so the body runs to the end of the stream */
	snprintf(head, sizeof head, "%s %s HTTP/1.0\r\nHost: %s:%s\r\nContent-Type: application/json\r\nContent-Length: %zu\r\n\r\n",
		methods[t->method & 3], path, host, port, blen);
	if (sendall(fd, head, strlen(head)) == 0 && sendall(fd, content, blen) == 0) {
		for (;;) {
			if (n + 4097 > cap) buf = realloc(buf, cap = cap * 2 + 8192);
			if ((k = recv(fd, buf + n, 4096, 0)) <= 0) break;
			n += k;
		}
	}
	close(fd);
	if (buf) {
		buf[n] = 0;
		body = strstr(buf, "\r\n\r\n");
	}
	if (!body || n < 12) {
		free(buf);
		fail(t, "no reply");
		return;
	}
	body += 4;
	t->code = atoi(buf + 9);
	t->ok = t->code >= 200 && t->code < 300;
	t->len = n - (body - buf);
	t->data = malloc(t->len + 1);
	memcpy(t->data, body, t->len + 1);
	free(buf);
}

static void *httploop(void *arg)
{
	loop *l = arg;
	task *t;
	for (;;) {
		pthread_mutex_lock(&l->mu);
		while (!l->stop && (l->paused || !l->out)) pthread_cond_wait(&l->cv, &l->mu);
		if (l->stop) {
			pthread_mutex_unlock(&l->mu);
			return NULL;
		}
		t = l->out;
		l->out = t->next;
		t->next = NULL;
		pthread_mutex_unlock(&l->mu);
		httprequest(t);
		pushin(l, t);
	}
}

/* ---------- WebSocket ---------- */

static void base64(const unsigned char *in, int n, char *out)
{
	static const char *tab = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
	int i;
	for (i = 0; i < n; i += 3) {
		unsigned v = in[i] << 16 | (i + 1 < n ? in[i + 1] << 8 : 0) | (i + 2 < n ? in[i + 2] : 0);
		*out++ = tab[v >> 18 & 63];
		*out++ = tab[v >> 12 & 63];
		*out++ = i + 1 < n ? tab[v >> 6 & 63] : '=';
		*out++ = i + 2 < n ? tab[v & 63] : '=';
	}
	*out = 0;
}

static int handshake(loop *l, int fd, const char *host, const char *port, const char *path)
{
	unsigned char key[16];
	char k64[32], req[1024], resp[4096];
	int i, n = 0;
	struct pollfd pfd = {fd, POLLIN, 0};
	for (i = 0; i < 16; i++) key[i] = rand();
	base64(key, 16, k64);
	snprintf(req, sizeof req, "GET %s HTTP/1.1\r\nHost: %s:%s\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
		"Sec-WebSocket-Key: %s\r\nSec-WebSocket-Version: 13\r\n\r\n", path, host, port, k64);
	if (sendall(fd, req, strlen(req))) return -1;
	/* read the reply head byte by byte so no frame bytes are taken with it */
	while (n < (int)sizeof resp - 1 && (n < 4 || memcmp(resp + n - 4, "\r\n\r\n", 4))) {
		if (poll(&pfd, 1, 20) == 0) { /* a server that does not answer: wait, unless the loop is stopped */
			if (l->stop) return -1;
			continue;
		}
		if (recv(fd, resp + n++, 1, 0) != 1) return -1;
	}
	resp[n] = 0;
	return strncmp(resp + 8, " 101", 4) ? -1 : 0;
}

static int sendframe(loop *l, int opcode, const char *data, size_t n)
{
	unsigned char head[14], mask[4];
	char *buf;
	size_t i, h = 2;
	int r;
	head[0] = 0x80 | opcode;
	if (n < 126) head[1] = 0x80 | n;
	else if (n < 65536) {
		head[1] = 0x80 | 126;
		head[2] = n >> 8;
		head[3] = n;
		h = 4;
	} else {
		head[1] = 0x80 | 127;
		for (i = 0; i < 8; i++) head[2 + i] = (unsigned long long)n >> (56 - 8 * i);
		h = 10;
	}
	for (i = 0; i < 4; i++) head[h++] = mask[i] = rand();
	buf = malloc(h + n);
	memcpy(buf, head, h);
	for (i = 0; i < n; i++) buf[h + i] = data[i] ^ mask[i & 3];
	pthread_mutex_lock(&l->sendmu);
	r = l->sock < 0 ? -1 : sendall(l->sock, buf, h + n);
	pthread_mutex_unlock(&l->sendmu);
	free(buf);
	return r;
}

/* reads one frame; returns its opcode and fin flag, the payload in *data (malloc'd) */
static int readframe(int fd, char **data, size_t *len, int *fin)
{
	unsigned char h[8], mask[4];
	unsigned long long n;
	size_t i;
	int masked, op;
	if (recvall(fd, h, 2)) return -1;
	op = h[0] & 15;
	*fin = h[0] >> 7;
	masked = h[1] >> 7;
	n = h[1] & 127;
	if (n == 126) {
		if (recvall(fd, h, 2)) return -1;
		n = h[0] << 8 | h[1];
	} else if (n == 127) {
		if (recvall(fd, h, 8)) return -1;
		for (n = 0, i = 0; i < 8; i++) n = n << 8 | h[i];
	}
	if (masked && recvall(fd, mask, 4)) return -1;
	*data = malloc(n + 1);
	if (recvall(fd, *data, n)) {
		free(*data);
		return -1;
	}
	if (masked) for (i = 0; i < n; i++) (*data)[i] ^= mask[i & 3];
	*len = n;
	return op;
}

static void *wsloop(void *arg)
{
	loop *l = arg;
	char host[256], port[16], path[512], *data, *msg = NULL;
	size_t len, mlen = 0;
	int fd, op, fin, mop = 0;
	struct pollfd pfd;
	parseurl(l->url, host, port, path);
	fd = dial(host, port);
	if (fd >= 0 && handshake(l, fd, host, port, path)) {
		close(fd);
		fd = -1;
	}
	if (fd < 0) {
		pthread_mutex_lock(&l->mu);
		l->running = 0;
		pthread_mutex_unlock(&l->mu);
		if (!l->stop) pushevent(l, "OT_WsConnectErrorRST", "connect failed");
		else if (!l->quiet) pushevent(l, "OT_WsCloseRST", "closed");
		return NULL;
	}
	pthread_mutex_lock(&l->sendmu);
	l->sock = fd;
	pthread_mutex_unlock(&l->sendmu);
	pushevent(l, "OT_WsOpenRST", "");
	pfd.fd = fd;
	pfd.events = POLLIN;
	while (!l->stop) {
		if (poll(&pfd, 1, 20) <= 0) continue;
		op = readframe(fd, &data, &len, &fin);
		if (op < 0 || op == 8) {
			if (op == 8) free(data);
			break;
		}
		if (op == 9) sendframe(l, 10, data, len);
		if (op <= 2) { /* text, binary or a continuation: gather until the final frame */
			if (op) mop = op;
			msg = realloc(msg, mlen + len + 1);
			memcpy(msg + mlen, data, len);
			mlen += len;
			if (fin) {
				task *t = newtask(mop == 2 ? "OT_WsBinaryRST" : "OT_WsTextRST");
				msg[mlen] = 0;
				t->data = msg;
				t->len = mlen;
				t->ok = 1;
				pushin(l, t);
				msg = NULL;
				mlen = 0;
			}
		}
		free(data);
	}
	free(msg);
	if (l->stop) sendframe(l, 8, "", 0); /* our own close: say so to the server */
	pthread_mutex_lock(&l->sendmu);
	close(fd);
	l->sock = -1;
	pthread_mutex_unlock(&l->sendmu);
	pthread_mutex_lock(&l->mu);
	l->running = 0;
	pthread_mutex_unlock(&l->mu);
	if (!l->quiet) pushevent(l, "OT_WsCloseRST", l->stop ? "closed" : "closed by server");
	return NULL;
}

/* starts the loop's thread if it is not running; a finished thread is joined first */
static void start(loop *l)
{
	pthread_mutex_lock(&l->mu);
	if (l->running || (l->ws && !l->url[0])) {
		pthread_mutex_unlock(&l->mu);
		return;
	}
	pthread_mutex_unlock(&l->mu);
	if (l->joinable) pthread_join(l->th, NULL);
	l->stop = l->quiet = 0;
	l->running = l->joinable = 1;
	pthread_create(&l->th, NULL, l->ws ? wsloop : httploop, l);
}

static void stop(loop *l, int quiet)
{
	pthread_mutex_lock(&l->mu);
	l->stop = 1;
	l->quiet = quiet;
	pthread_cond_broadcast(&l->cv);
	pthread_mutex_unlock(&l->mu);
	if (l->joinable) pthread_join(l->th, NULL);
	l->joinable = l->running = 0;
}

/* ---------- entry points (NetDll.cs) ---------- */

int u2_init(const char *gameName)
{
	srand(time(NULL) ^ getpid());
	return 0;
}

int u2_destroy(void)
{
	loop *l;
	for (l = loops; l; l = l->next) stop(l, 1);
	return 0;
}

int u2_createTaskLoop(const char *type, const char *name)
{
	loop *l;
	if (find(name)) return 0;
	l = calloc(1, sizeof(loop));
	snprintf(l->name, sizeof l->name, "%s", name);
	l->ws = strstr(type, "Ws") != NULL;
	l->sock = -1;
	pthread_mutex_init(&l->mu, NULL);
	pthread_mutex_init(&l->sendmu, NULL);
	pthread_cond_init(&l->cv, NULL);
	pthread_mutex_lock(&gmu);
	l->next = loops;
	loops = l;
	pthread_mutex_unlock(&gmu);
	return 0;
}

int u2_runTaskLoop(const char *name)
{
	loop *l = find(name);
	if (!l) return -1;
	l->wanted = 1;
	l->paused = 0; /* running a loop again ends a pause the game did not resume */
	start(l);
	return 0;
}

int u2_quitTaskLoop(const char *name)
{
	loop *l = find(name);
	if (!l) return -1;
	l->wanted = 0;
	stop(l, 1);
	return 0;
}

int u2_pauseTaskLoop(const char *name)
{
	loop *l = find(name);
	if (!l) return -1;
	pthread_mutex_lock(&l->mu);
	l->paused = 1;
	pthread_mutex_unlock(&l->mu);
	if (l->ws) stop(l, 0); /* closes the socket and queues a close task */
	return 0;
}

int u2_resumeTaskLoop(const char *name)
{
	loop *l = find(name);
	if (!l) return -1;
	pthread_mutex_lock(&l->mu);
	l->paused = 0;
	pthread_cond_broadcast(&l->cv);
	pthread_mutex_unlock(&l->mu);
	if (l->wanted) start(l);
	return 0;
}

int u2_getTaskLoopQueueSize(const char *name, int *queueSize)
{
	loop *l = find(name);
	task *t;
	*queueSize = 0;
	if (!l) return -1;
	pthread_mutex_lock(&l->mu);
	for (t = l->out; t; t = t->next) ++*queueSize;
	pthread_mutex_unlock(&l->mu);
	return 0;
}

/* queues a request; the task id goes into outbuffer, its length is returned */
int u2_postHttpTask(const char *name, int httpType, const char *url, const char *content, char *outbuffer, int len)
{
	loop *l = find(name);
	task *t;
	size_t ul = strlen(url), cl = content ? strlen(content) : 0;
	int n;
	if (!l) return 0;
	t = newtask("OT_HttpRST");
	t->method = httpType;
	t->url = malloc(ul + cl + 2); /* url, then the body after its terminator */
	memcpy(t->url, url, ul + 1);
	memcpy(t->url + ul + 1, content ? content : "", cl + 1);
	n = len < 32 ? len : 32;
	memcpy(outbuffer, t->id, n);
	pthread_mutex_lock(&l->mu);
	append(&l->out, t);
	pthread_cond_broadcast(&l->cv);
	pthread_mutex_unlock(&l->mu);
	return n;
}

int u2_setWebSocketUrl(const char *name, const char *url)
{
	loop *l = find(name);
	if (!l) return -1;
	snprintf(l->url, sizeof l->url, "%s", url);
	return 0;
}

int u2_postWebSocketTask(const char *name, const char *content, int isBinary)
{
	loop *l = find(name);
	if (!l) return -1;
	return sendframe(l, isBinary ? 2 : 1, content, strlen(content));
}

int u2_getRecvTaskCount(const char *name)
{
	loop *l = find(name);
	task *t;
	int n = 0;
	if (!l) return 0;
	pthread_mutex_lock(&l->mu);
	for (t = l->in; t; t = t->next) n++;
	pthread_mutex_unlock(&l->mu);
	return n;
}

int u2_popRecvTask(const char *name)
{
	loop *l = find(name);
	task *t;
	if (!l) return -1;
	pthread_mutex_lock(&l->mu);
	t = l->in;
	if (t) l->in = t->next;
	pthread_mutex_unlock(&l->mu);
	if (t) freetask(t);
	return 0;
}

static task *lookup(const char *name, const char *guid)
{
	loop *l = find(name);
	task *t = NULL;
	if (!l) return NULL;
	pthread_mutex_lock(&l->mu);
	for (t = l->in; t && (guid ? strncmp(t->id, guid, 32) : 0); t = t->next);
	pthread_mutex_unlock(&l->mu);
	return t;
}

static int copyout(const char *src, int n, char *outbuffer, int len)
{
	if (n > len) n = len;
	memcpy(outbuffer, src, n);
	return n;
}

int u2_frontHttpRecvTask(const char *name, char *outbuffer, int len)
{
	task *t = lookup(name, NULL);
	return t ? copyout(t->id, 32, outbuffer, len) : 0;
}

int u2_frontHttpRecvTask_success(const char *name, const char *guid)
{
	task *t = lookup(name, guid);
	return t && t->ok;
}

long long u2_frontHttpRecvTask_resultCode(const char *name, const char *guid)
{
	task *t = lookup(name, guid);
	return t ? t->code : 0;
}

int u2_frontHttpRecvTask_error(const char *name, const char *guid, char *outbuffer, int len)
{
	task *t = lookup(name, guid);
	return t && !t->ok ? copyout(t->data, t->len, outbuffer, len) : 0;
}

int u2_frontHttpRecvTask_content(const char *name, const char *guid, char *outbuffer, int len)
{
	task *t = lookup(name, guid);
	return t && t->ok ? copyout(t->data, t->len, outbuffer, len) : 0;
}

int u2_frontWebSocketRecvTask(const char *name, char *outbuffer, int len)
{
	return u2_frontHttpRecvTask(name, outbuffer, len);
}

int u2_frontWebSocketRecvTask_type(const char *name, const char *guid, char *outbuffer, int len)
{
	task *t = lookup(name, guid);
	return t ? copyout(t->type, strlen(t->type), outbuffer, len) : 0;
}

int u2_frontWebSocketRecvTask_content(const char *name, const char *guid, char *outbuffer, int len)
{
	task *t = lookup(name, guid);
	return t ? copyout(t->data, t->len, outbuffer, len) : 0;
}

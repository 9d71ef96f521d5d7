/*
 * Stand-in for uuirtdrv.dll, the driver library of the USB-UIRT infrared transceiver, which with its
 * device can't be had here. Built as libuuirtdrv.so beside USBUIRT.dll, where Mono's P/Invoke finds
 * it, it acts as one plugged-in device with only the exports USBUIRT.Control.Controller calls. Its
 * folder is $UUIRTDRV_DIR, else /tmp/uuirtdrv-<process id> (removed at exit), fixed at the first open:
 *   receive      a FIFO; each line written to it is a code the device receives. A running learn
 *                takes it as the learned code; otherwise it goes to every open handle's callback.
 *   transmitted  each transmit adds a line "<format> <repeat count> <code>".
 *   config       the LED config, as a number, written on every change.
 * A failing call returns 0 (or an invalid handle) and leaves the driver's error code in errno,
 * where Mono's Marshal.GetLastWin32Error reads it.
 */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define ERR_NO_RESP 0x20000002
#define CONFIG_LEDRX 0x01
#define CONFIG_LEDTX 0x02
#define MAX_HANDLES 16
#define CODE_SIZE 4096

typedef void (*receive_proc)(char *code, void *user);

typedef struct {
	unsigned int fwVersion;
	unsigned int protVersion;
	unsigned char fwDateDay;
	unsigned char fwDateMonth;
	unsigned char fwDateYear;
} uuinfo;

typedef struct {
	int open;
	receive_proc proc;
	void *user;
} handle;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t learned = PTHREAD_COND_INITIALIZER;
static handle handles[MAX_HANDLES];
static char dir[1024];
static int reader_started;
static unsigned int config = CONFIG_LEDRX | CONFIG_LEDTX;
static int learning;
static char learned_code[CODE_SIZE];

static void path(char *out, const char *name)
{
	snprintf(out, 1100, "%s/%s", dir, name);
}

static int fail(int code)
{
	errno = code;
	return 0;
}

static handle *valid(void *h)
{
	handle *hd = h;
	return (hd >= handles && hd < handles + MAX_HANDLES && hd->open) ? hd : NULL;
}

/* One code the device received: to the running learn, or to every handle's callback. */
static void received(const char *code)
{
	handle copy[MAX_HANDLES];
	char text[CODE_SIZE];
	int i;

	pthread_mutex_lock(&lock);
	if (learning) {
		snprintf(learned_code, CODE_SIZE, "%s", code);
		learning = 0;
		pthread_cond_broadcast(&learned);
		pthread_mutex_unlock(&lock);
		return;
	}
	memcpy(copy, handles, sizeof(handles));
	pthread_mutex_unlock(&lock);

	for (i = 0; i < MAX_HANDLES; i++)
		if (copy[i].open && copy[i].proc) {
			snprintf(text, CODE_SIZE, "%s", code);
			copy[i].proc(text, copy[i].user);
		}
}

/* Reads the receive FIFO line by line for the life of the process. */
static void *reader(void *fifo_path)
{
	char buf[CODE_SIZE], *line, *end;
	size_t len = 0;
	ssize_t n;
	/* opened for writing too, so the FIFO never reports end of file between writers */
	int fd = open(fifo_path, O_RDWR);

	while (fd >= 0 && (n = read(fd, buf + len, sizeof(buf) - 1 - len)) > 0) {
		len += n;
		buf[len] = '\0';
		line = buf;
		while ((end = strchr(line, '\n'))) {
			*end = '\0';
			if (end > line && end[-1] == '\r')
				end[-1] = '\0';
			if (*line)
				received(line);
			line = end + 1;
		}
		len -= line - buf;
		memmove(buf, line, len);
		if (len == sizeof(buf) - 1)
			len = 0;
	}
	return NULL;
}

static void remove_device(void)
{
	char file[1100];

	path(file, "receive");
	unlink(file);
	path(file, "transmitted");
	unlink(file);
	path(file, "config");
	unlink(file);
	rmdir(dir);
}

static int start_device(void)
{
	static char fifo[1100];
	const char *env = getenv("UUIRTDRV_DIR");
	pthread_t thread;

	if (reader_started)
		return 1;
	if (env && *env)
		snprintf(dir, sizeof(dir), "%s", env);
	else {
		snprintf(dir, sizeof(dir), "/tmp/uuirtdrv-%d", (int)getpid());
		atexit(remove_device);
	}
	mkdir(dir, 0777);
	path(fifo, "receive");
	unlink(fifo);
	if (mkfifo(fifo, 0666) != 0 || pthread_create(&thread, NULL, reader, fifo) != 0)
		return 0;
	pthread_detach(thread);
	reader_started = 1;
	return 1;
}

static void write_config(void)
{
	char file[1100];
	FILE *f;

	path(file, "config");
	if ((f = fopen(file, "w"))) {
		fprintf(f, "%u\n", config);
		fclose(f);
	}
}

int UUIRTGetDrvInfo(unsigned int *apiVersion)
{
	*apiVersion = 0x0100;
	return 1;
}

void *UUIRTOpen(void)
{
	int i;
	void *h = (void *)-1;

	pthread_mutex_lock(&lock);
	if (!start_device()) {
		pthread_mutex_unlock(&lock);
		errno = ERR_NO_RESP;
		return h;
	}
	for (i = 0; i < MAX_HANDLES; i++)
		if (!handles[i].open) {
			handles[i].open = 1;
			handles[i].proc = NULL;
			h = &handles[i];
			break;
		}
	pthread_mutex_unlock(&lock);
	if (h == (void *)-1)
		errno = ERR_NO_RESP;
	return h;
}

int UUIRTClose(void *h)
{
	handle *hd;

	pthread_mutex_lock(&lock);
	if ((hd = valid(h)))
		hd->open = 0;
	pthread_mutex_unlock(&lock);
	return hd ? 1 : fail(ERR_NO_RESP);
}

int UUIRTGetUUIRTInfo(void *h, uuinfo *info)
{
	if (!valid(h))
		return fail(ERR_NO_RESP);
	info->fwVersion = 0x0905;
	info->protVersion = 0x0201;
	info->fwDateDay = 14;
	info->fwDateMonth = 3;
	info->fwDateYear = 8;
	return 1;
}

int UUIRTGetUUIRTConfig(void *h, unsigned int *cfg)
{
	if (!valid(h))
		return fail(ERR_NO_RESP);
	pthread_mutex_lock(&lock);
	*cfg = config;
	pthread_mutex_unlock(&lock);
	return 1;
}

int UUIRTSetUUIRTConfig(void *h, unsigned int cfg)
{
	if (!valid(h))
		return fail(ERR_NO_RESP);
	pthread_mutex_lock(&lock);
	config = cfg;
	write_config();
	pthread_mutex_unlock(&lock);
	return 1;
}

int UUIRTSetReceiveCallback(void *h, receive_proc proc, void *user)
{
	handle *hd;

	pthread_mutex_lock(&lock);
	if ((hd = valid(h))) {
		hd->proc = proc;
		hd->user = user;
	}
	pthread_mutex_unlock(&lock);
	return hd ? 1 : fail(ERR_NO_RESP);
}

int UUIRTTransmitIR(void *h, char *code, int format, int repeatCount, int inactivityWaitTime,
	void *event, void *reserved0, void *reserved1)
{
	char file[1100];
	FILE *f;

	if (!valid(h) || !code || !*code || repeatCount < 1)
		return fail(ERR_NO_RESP);
	pthread_mutex_lock(&lock);
	path(file, "transmitted");
	if ((f = fopen(file, "a"))) {
		fprintf(f, "%d %d %s\n", format, repeatCount, code);
		fclose(f);
	}
	pthread_mutex_unlock(&lock);
	return f ? 1 : fail(ERR_NO_RESP);
}

/* Waits until a code is fed to the device or *abort is set. */
int UUIRTLearnIR(void *h, int format, char *code, void *progress, void *user, int *abort,
	unsigned int param1, void *reserved0, void *reserved1)
{
	struct timespec until;
	int got = 0;

	if (!valid(h))
		return fail(ERR_NO_RESP);
	pthread_mutex_lock(&lock);
	learning = 1;
	learned_code[0] = '\0';
	while (learning && !(abort && *abort)) {
		clock_gettime(CLOCK_REALTIME, &until);
		until.tv_nsec += 50000000;
		if (until.tv_nsec >= 1000000000) {
			until.tv_sec++;
			until.tv_nsec -= 1000000000;
		}
		pthread_cond_timedwait(&learned, &lock, &until);
	}
	if (!learning) {
		strcpy(code, learned_code);
		got = 1;
	}
	learning = 0;
	pthread_mutex_unlock(&lock);
	return got ? 1 : fail(ERR_NO_RESP);
}

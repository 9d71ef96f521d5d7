/*
 * Stand-in for the modem lines (DTR, RTS, CTS...) of a serial port, for the pseudo-terminals that
 * stand in for the phone's Bluetooth serial port. Mono's SerialPort reads the lines as it opens a
 * port and fails where they are missing; preloaded (LD_PRELOAD), this answers that read on a
 * pseudo-terminal as a port whose lines are all low. Every other ioctl goes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*next)(int, unsigned long, void *);
	va_list args;
	void *arg;
	int result;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (!next)
		next = (int (*)(int, unsigned long, void *)) dlsym(RTLD_NEXT, "ioctl");
	result = next(fd, request, arg);
	if (result == -1 && errno == ENOTTY && request == TIOCMGET) {
		*(int *) arg = 0;
		return 0;
	}
	return result;
}

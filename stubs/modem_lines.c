/* Stand-in for the modem lines of a serial port (see README), loaded with LD_PRELOAD.
 * Mono's SerialPort sets DTR and RTS when it opens a port; a pty from socat has no modem lines
 * and refuses that with ENOTTY. This answers TIOCMBIS, TIOCMBIC, TIOCMGET and TIOCMSET as a port
 * without modem lines would, when the real call fails so, and passes every other call through. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	va_start(args, request);
	void *arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	int result = real_ioctl(fd, request, arg);
	if (result == -1 && errno == ENOTTY) {
		switch (request) {
		case TIOCMGET:
			*(int *)arg = 0;
			return 0;
		case TIOCMBIS:
		case TIOCMBIC:
		case TIOCMSET:
			return 0;
		}
	}
	return result;
}

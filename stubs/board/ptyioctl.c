/* Stand-in helper for running SensorPal against the board stand-in (stubs/board) on Linux/Mono; not product code.
 * LD_PRELOAD library: Mono's SerialPort sets/reads the modem lines (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) on open; a pty
 * answers ENOTTY and Mono then fails. This wrapper reports success for those four requests when the real call fails with
 * ENOTTY (modem lines read as 0) and passes every other call through unchanged.
 * Build: gcc -shared -fPIC -o ptyioctl.so ptyioctl.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return rc;
}

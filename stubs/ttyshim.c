/*
 * Stand-in for a real serial port's modem-control lines (LD_PRELOAD shim).
 *
 * Mono's SerialPort.Open sets and reads the modem lines (TIOCMGET, TIOCMSET, TIOCMBIS,
 * TIOCMBIC). A pseudo-terminal refuses those with ENOTTY, so Open throws "Inappropriate ioctl
 * for device". This wrapper answers exactly those four requests, when the real ioctl fails
 * with ENOTTY, as a port with no lines raised; every other call goes through unchanged.
 *
 * Build: cc -shared -fPIC -o stubs/ttyshim.so stubs/ttyshim.c -ldl
 */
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
    int res;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    res = real_ioctl(fd, request, arg);
    if (res == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return res;
}

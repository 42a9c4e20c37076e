/* Stand-in for the modem lines (DTR, RTS) that a pseudo-terminal lacks. Mono's SerialPort.Open
 * sets them through ioctl, which a pty refuses with ENOTTY, so it can't open the socat ptys that
 * stand in for serial ports here. Preloaded (LD_PRELOAD=libptyfix.so) only against a pty, it
 * answers those ioctl calls as a port with no lines raised. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    if (rc < 0 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return rc;
}

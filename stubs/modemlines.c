/*
 * STAND-IN: the USB serial adapter's modem lines (DTR, RTS, ...). Mono 6.8 sets DTR and RTS
 * whenever it opens a serial port, and a pseudo-terminal refuses those ioctls, so
 * SerialPort.Open fails with "Inappropriate ioctl for device". Preloaded (LD_PRELOAD), this
 * library passes every ioctl to libc; where TIOCMGET, TIOCMSET, TIOCMBIS or TIOCMBIC fail with
 * ENOTTY or EINVAL it keeps the line bits in memory and succeeds.
 * Build: gcc -shared -fPIC -o modemlines.so modemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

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
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL)) {
        int *bits = arg;
        switch (request) {
        case TIOCMGET: *bits = lines; return 0;
        case TIOCMSET: lines = *bits; return 0;
        case TIOCMBIS: lines |= *bits; return 0;
        case TIOCMBIC: lines &= ~*bits; return 0;
        }
    }
    return rc;
}

/* Preload library for the meter stand-in (stubs/meter): lets Mono's System.IO.Ports.SerialPort open a
 * pseudo-terminal. Mono reads and sets the modem-control lines (RTS, DTR) with TIOCMGET/TIOCMSET/
 * TIOCMBIS/TIOCMBIC; a pseudo-terminal refuses these ioctls (ENOTTY), so Open() and RtsEnable/DtrEnable
 * throw. Where the real call refuses them, this keeps the line states per descriptor and reports success.
 * Build: gcc -shared -fPIC -O2 -o libptyfix.so ptyfix.c -ldl   (or: make -C stubs/meter)
 * Use:   LD_PRELOAD=/path/to/libptyfix.so mono ...                                                     */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL) && fd >= 0 && fd < 1024 &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        struct termios t;
        if (tcgetattr(fd, &t) != 0)
            return rc;                       /* not a terminal at all: leave the error */
        if (!lines[fd])
            lines[fd] = TIOCM_CTS | TIOCM_DSR | TIOCM_CAR | 0x10000;   /* 0x10000 marks "known" */
        if (request == TIOCMGET) *(int *)arg = lines[fd] & 0xFFFF;
        else if (request == TIOCMSET) lines[fd] = (*(int *)arg & 0xFFFF) | 0x10000;
        else if (request == TIOCMBIS) lines[fd] |= *(int *)arg & 0xFFFF;
        else lines[fd] &= ~(*(int *)arg & 0xFFFF);
        errno = 0;
        return 0;
    }
    return rc;
}

/* glibc's tcsetattr reads the settings back and fails with EINVAL when PARENB did not stick, which a
 * pseudo-terminal never keeps (8E1 ports: M-Bus, AmfloMAG): then set the rest without parity. */
int tcsetattr(int fd, int actions, const struct termios *t)
{
    static int (*real_tcsetattr)(int, int, const struct termios *) = 0;
    int rc;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    rc = real_tcsetattr(fd, actions, t);
    if (rc == -1 && errno == EINVAL && (t->c_cflag & PARENB)) {
        struct termios n = *t;
        n.c_cflag &= ~(PARENB | PARODD);
        rc = real_tcsetattr(fd, actions, &n);
    }
    return rc;
}

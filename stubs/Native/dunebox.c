/* Stand-in for the Dune plate's box. It opens a pseudo-terminal, prints the path of its serial
   end, and answers the Dune protocol: "Read n\r\n" gives the 20-byte reply
   "Read n\r\nn=HHHHHH\r\n> " with the reading of sensor n (1: (20, 0), 2: (40, H), 3: (0, H),
   in cm, H = 40 sin(pi/3): the corners of a triangle of side 40) for the centre and load of the
   PLATE_SCRIPT (plate_script.h), so that the weighted mean of the sensor positions is the centre;
   "Frequency", "Pga" and "Sysocal" are accepted without reply. The plate starts at the first
   command; a frame of three readings takes about 20 ms. Runs until killed, or until the program
   that started it ends. */
#define _XOPEN_SOURCE 600
#define _DEFAULT_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <sys/prctl.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>
#include "plate_script.h"

#define STANDING_LOAD 30000.0
#define H 34.641016 /* 40 sin(pi/3) */

static void reading(int n, char *out)
{
    double x, y, load, l;
    script_now(20, STANDING_LOAD, &x, &y, &load);
    l = n == 1 ? 1 - y / H : n == 2 ? (x - 20) / 40 + y / (2 * H) : (20 - x) / 40 + y / (2 * H);
    l = l < 0 ? 0 : load * l;
    if (l > 0xFFFFFF) l = 0xFFFFFF;
    sprintf(out, "Read %d\r\n%d=%06X\r\n> ", n, n, (unsigned)(l + 0.5));
}

int main(void)
{
    char buf[256], reply[32];
    size_t len = 0;
    int started = 0, master = posix_openpt(O_RDWR | O_NOCTTY), slave;
    struct termios tio;
    prctl(PR_SET_PDEATHSIG, SIGTERM);
    if (master < 0 || grantpt(master) || unlockpt(master)) { perror("pty"); return 1; }
    /* The box keeps its own end open so that the port can be opened and closed freely. */
    slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    tcgetattr(slave, &tio);
    cfmakeraw(&tio);
    tcsetattr(slave, TCSANOW, &tio);
    printf("%s\n", ptsname(master));
    fflush(stdout);
    for (;;) {
        ssize_t r = read(master, buf + len, sizeof buf - 1 - len);
        char *end;
        if (r <= 0) { usleep(10000); continue; }
        len += r;
        buf[len] = 0;
        while ((end = strstr(buf, "\r\n")) != NULL) {
            int n;
            *end = 0;
            if (!started) { script_start(STANDING_LOAD); started = 1; }
            if (sscanf(buf, "Read %d", &n) == 1 && n >= 1 && n <= 3) {
                usleep(6000);
                reading(n, reply);
                if (write(master, reply, 20) != 20) perror("write");
            }
            len -= end + 2 - buf;
            memmove(buf, end + 2, len + 1);
        }
        if (len >= sizeof buf - 1) len = 0;
    }
}

/* Stand-in for mcLib.dll, the acquisition card of the WinPod plate (48 x 48 sensors, card 1) and
   of the MediCapteur plates (card 32 or 40: that many sensors a side). mcReadPodo fills the grid,
   row by row, with two feet standing around the centre of the PLATE_SCRIPT (plate_script.h, in
   cells), their sensors sharing the scripted load; one reading every 20 ms. Returns 0. */
#include <math.h>
#include <string.h>
#include <unistd.h>
#include "plate_script.h"

#define PERIOD_MS 20.0
#define STANDING_LOAD (6.0 * side * side)

static int side = 48;
static double last_read_ms;

int mcInitialization(int card)
{
    side = (card == 1) ? 48 : card;
    script_start(STANDING_LOAD);
    last_read_ms = 0;
    return 0;
}

/* Weight of the cell centred on (px, py) in a foot centred on (fx, fy). */
static double foot(double px, double py, double fx, double fy)
{
    double a = side / 12.0, b = side / 5.0;
    double r = (px - fx) * (px - fx) / (a * a) + (py - fy) * (py - fy) / (b * b);
    return r < 1 ? 1 - r : 0;
}

int mcReadPodo(unsigned char *sensors)
{
    double x, y, load, sum = 0, w[64 * 64];
    int i, j, n = side * side;
    double wait = PERIOD_MS - (now_ms() - last_read_ms);
    if (wait > 0)
        usleep((useconds_t)(wait * 1000));
    last_read_ms = now_ms();
    script_now(side / 2.0, STANDING_LOAD, &x, &y, &load);
    for (i = 0; i < side; i++)
        for (j = 0; j < side; j++) {
            w[i * side + j] = foot(j + 0.5, i + 0.5, x - side / 8.0, y) + foot(j + 0.5, i + 0.5, x + side / 8.0, y);
            sum += w[i * side + j];
        }
    for (i = 0; i < n; i++) {
        double v = sum > 0 ? load * w[i] / sum : 0;
        sensors[i] = (unsigned char)(v > 255 ? 255 : v + 0.5);
    }
    return 0;
}

int mcRelease(void) { return 0; }

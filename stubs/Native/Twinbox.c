/* Stand-in for Twinbox.dll, the electronics of the WinPosturo plate. TWReadCG gives the centre of
   the PLATE_SCRIPT (plate_script.h) as the box does: mm from the centre of the 40 cm plate, +y
   forward, one sample every 20 ms (1 = a sample, 0 = none yet). */
#include "plate_script.h"

#define PAS_ERREUR 1
#define PERIOD_MS 20.0

static double last_sample_ms;

int TWInitPlate(int port_open)
{
    (void)port_open;
    script_start(1);
    last_sample_ms = 0;
    return PAS_ERREUR;
}

int TWStartAcquiCG(void) { return PAS_ERREUR; }
int TWStopAcquiCG(void) { return PAS_ERREUR; }

int TWReadCG(float *x, float *y)
{
    double cx, cy, load, t = now_ms();
    if (t - last_sample_ms < PERIOD_MS)
        return 0;
    last_sample_ms = t;
    script_now(20, 1, &cx, &cy, &load);
    *x = (float)(10 * (cx - 20));
    *y = (float)(10 * (20 - cy));
    return PAS_ERREUR;
}

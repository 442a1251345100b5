/* Shared by the platform stand-ins: the centre of pressure comes from the script file named by
   the environment variable PLATE_SCRIPT, lines "<ms> <x> <y> [<load>]": from <ms> ms after the
   plate starts, the centre is (x, y) in the plate's own frame and the total load is <load> in the
   device's raw units (0: nobody on the plate; left out: a standing patient's load). Without a
   script the centre stays in the middle of the plate. */
#ifndef PLATE_SCRIPT_H
#define PLATE_SCRIPT_H

#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#define SCRIPT_MAX 4096

typedef struct { long ms; double x, y, load; } script_line;

static script_line script[SCRIPT_MAX];
static int script_count;
static double script_start_ms;

static double now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

/* Reads the script again and starts the plate's clock. */
static void script_start(double default_load)
{
    const char *path = getenv("PLATE_SCRIPT");
    FILE *f = path && *path ? fopen(path, "r") : NULL;
    char line[256];
    script_count = 0;
    while (f && script_count < SCRIPT_MAX && fgets(line, sizeof line, f)) {
        script_line l;
        l.load = default_load;
        if (sscanf(line, "%ld %lf %lf %lf", &l.ms, &l.x, &l.y, &l.load) >= 3)
            script[script_count++] = l;
    }
    if (f) fclose(f);
    script_start_ms = now_ms();
}

/* The centre and load now; (middle, middle, default) before the first line or without script. */
static void script_now(double middle, double default_load, double *x, double *y, double *load)
{
    double t = now_ms() - script_start_ms;
    int i;
    *x = middle; *y = middle; *load = default_load;
    for (i = 0; i < script_count && script[i].ms <= t; i++) {
        *x = script[i].x; *y = script[i].y; *load = script[i].load;
    }
}

#endif

/*
 * Stand-in for the native QueAPI.dll, the client library of the navigation app that runs in the
 * background with the GPS receiver. That library, the app, its maps and the receiver cannot be had
 * here; this file replaces them with a plain world read from the text file that QUEAPI_WORLD names
 * (see shared/standin.md and the README). It exports exactly the functions that
 * src/Wrapper/ExportWrapper.cs imports. There is no screen: what the app would show is printed as
 * one line on standard output.
 */
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t QueErrT16;
enum {
    queErrOK, queErrNotOpen, queErrBadArg, queErrMemory, queErrNoData, queErrAlreadyOpen,
    queErrInvalidVersion, queErrComm, queErrCmndUnavail, queErrStillOpen, queErrFail, queErrCancel,
    queErrRelaunchNeeded
};

enum { queAppMenu = 8, queAppLaunchBackground, queAppCloseBackground, queAppCloseBackgroundDelay };

typedef void (*QueNotificationCallback)(uint8_t notification);

#define QUE_API_VERSION 0x00A5
#define MAX_SATS 12

/* The world: what the receiver sees and what the map holds. */
typedef struct { double lat, lon, alt, east, north, up, epe, eph, epv; } Fix;
typedef struct { int svid, snr, status; double azimuth, elevation; } Sat;
typedef struct { char street[64], city[64], state[64], country[64], postal[16]; double lat, lon; } Addr;
typedef struct { char name[64]; int symbol; double lat, lon; } Poi;

static struct {
    int hasFix;
    Fix fix;
    int satCount;
    Sat sats[MAX_SATS];
    int addrCount;
    Addr *addrs;
    int poiCount;
    Poi *pois;
} world;

/* The session. */
static QueNotificationCallback session;

static void show(const char *fmt, ...)
{
    va_list args;
    va_start(args, fmt);
    fputs("QueAPI stand-in: ", stdout);
    vprintf(fmt, args);
    putchar('\n');
    fflush(stdout);
    va_end(args);
}

/* Splits s at '|' into at most n fields; returns how many there are. */
static int split(char *s, char **fields, int n)
{
    int count = 0;
    while (count < n) {
        fields[count++] = s;
        s = strchr(s, '|');
        if (!s)
            break;
        *s++ = '\0';
    }
    return count;
}

static void copyField(char *to, size_t size, const char *from)
{
    snprintf(to, size, "%s", from);
}

static void readWorld(void)
{
    const char *path = getenv("QUEAPI_WORLD");
    FILE *file = path ? fopen(path, "r") : NULL;
    char line[512];
    free(world.addrs);
    free(world.pois);
    memset(&world, 0, sizeof world);
    if (!file)
        return;
    while (fgets(line, sizeof line, file)) {
        char *f[7];
        Fix x;
        Sat s;
        line[strcspn(line, "\r\n")] = '\0';
        if (sscanf(line, "gps %lf %lf %lf %lf %lf %lf %lf %lf %lf", &x.lat, &x.lon, &x.alt, &x.east,
                   &x.north, &x.up, &x.epe, &x.eph, &x.epv) == 9) {
            world.fix = x;
            world.hasFix = 1;
        } else if (sscanf(line, "sat %d %d %lf %lf %d", &s.svid, &s.snr, &s.azimuth, &s.elevation,
                          &s.status) == 5) {
            if (world.satCount < MAX_SATS)
                world.sats[world.satCount++] = s;
        } else if (strncmp(line, "addr ", 5) == 0 && split(line + 5, f, 7) == 7) {
            Addr *a;
            world.addrs = realloc(world.addrs, (world.addrCount + 1) * sizeof *world.addrs);
            a = &world.addrs[world.addrCount++];
            copyField(a->street, sizeof a->street, f[0]);
            copyField(a->city, sizeof a->city, f[1]);
            copyField(a->state, sizeof a->state, f[2]);
            copyField(a->country, sizeof a->country, f[3]);
            copyField(a->postal, sizeof a->postal, f[4]);
            a->lat = atof(f[5]);
            a->lon = atof(f[6]);
        } else if (strncmp(line, "poi ", 4) == 0 && split(line + 4, f, 4) == 4) {
            Poi *p;
            world.pois = realloc(world.pois, (world.poiCount + 1) * sizeof *world.pois);
            p = &world.pois[world.poiCount++];
            copyField(p->name, sizeof p->name, f[0]);
            p->symbol = atoi(f[1]);
            p->lat = atof(f[2]);
            p->lon = atof(f[3]);
        }
    }
    fclose(file);
}

/* ---- Common functions ---- */

EXPORT QueErrT16 QueLaunchApp(uint8_t app)
{
    static const char *pages[] = { "map", "Where To", "GPS", "turns", "trip information",
                                   "settings", "GPS settings", "Mark Waypoint", "menu" };
    if (app <= queAppMenu)
        show("shows the %s page", pages[app]);
    else if (app == queAppLaunchBackground)
        show("starts the app in the background");
    else if (app == queAppCloseBackground)
        show("closes the app in the background");
    else if (app == queAppCloseBackgroundDelay)
        show("closes the app in the background after a delay");
    else
        return queErrBadArg;
    return queErrOK;
}

EXPORT QueErrT16 QueAPIOpen(QueNotificationCallback callback)
{
    if (session)
        return queErrAlreadyOpen;
    if (!callback)
        return queErrBadArg;
    readWorld();
    session = callback;
    return queErrOK;
}

EXPORT QueErrT16 QueAPIClose(QueNotificationCallback callback)
{
    if (!session || callback != session)
        return queErrNotOpen;
    session = NULL;
    return queErrOK;
}

EXPORT uint16_t QueGetAPIVersion(void)
{
    return QUE_API_VERSION;
}

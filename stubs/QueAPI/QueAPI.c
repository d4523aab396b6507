/*
 * Stand-in for the native QueAPI.dll, the client library of the navigation app that runs in the
 * background with the GPS receiver. That library, the app, its maps and the receiver cannot be had
 * here; this file replaces them with a plain world read from the text file that QUEAPI_WORLD names
 * (see shared/standin.md and the README). It exports exactly the functions that
 * src/Wrapper/ExportWrapper.cs imports. There is no screen: what the app would show is printed as
 * one line on standard output.
 */
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <wctype.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t QueErrT16;
enum {
    queErrOK, queErrNotOpen, queErrBadArg, queErrMemory, queErrNoData, queErrAlreadyOpen,
    queErrInvalidVersion, queErrComm, queErrCmndUnavail, queErrStillOpen, queErrFail, queErrCancel,
    queErrRelaunchNeeded
};

enum { queAppMenu = 8, queAppLaunchBackground, queAppCloseBackground, queAppCloseBackgroundDelay };
enum { queModeChange = 4, queNavigationEvent = 8 };
enum { gpsModeOff, gpsModeNormal, gpsModeCount = 5 };
enum { gpsFixUnusable = 0, gpsFix3D = 3 };
enum { satEph = 1 };
enum { SYM_HOUSE = 10 };
enum { queRouteStatusNone = 0, queRouteStatusActive = 1, queRouteStatusArrived = 3 };
enum { queRouteSortNone = 0, queRouteSortAll = 1, queRouteSortIgnoreDest = 3, queRouteSortIgnoreStart = 5,
       queRouteSortIgnoreStartAndDest = 7 };
enum { queResetTrip = 1, queResetMaxSpeed = 2, queResetOdo = 4 };
enum { queOverrideRouteTo = 0x00000001, queOverrideAllMask = 0xFFFFFFFF, queAccessDisabled = 3 };

typedef void (*QueNotificationCallback)(uint8_t notification);

#define QUE_API_VERSION 0x00A5
#define MAX_SATS 12
#define EPH_SATS 24
#define INVALID_SVID 255
#define LEAP_SECONDS 18
#define PI 3.14159265358979323846
#define DEG (PI / 180.0)
#define EARTH_RADIUS 6371000.0
#define ORBIT_RADIUS 26560000.0
#define L1_WAVELENGTH 0.190294
#define UNIX_1990 631152000.0 /* 1 January 1990 00:00 UTC in Unix seconds */
#define UNIX_GPS_EPOCH 315964800.0 /* 6 January 1980 00:00 UTC in Unix seconds */
#define SECONDS_PER_WEEK 604800.0
#define JD_1990 2447892.5 /* the Julian date of 1 January 1990 00:00 UTC */
#define JD_2000 2451545.0 /* J2000.0 */
#define SUN_HORIZON -0.833
#define MOON_HORIZON 0.125
#define SCAN_STEP 5 /* minutes between the positions a rise and set scan computes */
#define TIME_INVALID 0xFFFFFFFFu
#define POINT_ID_LEN 25
#define ADDR_LEN 51
#define POSTAL_LEN 12
#define INVALID_ALTITUDE 1e25f
#define POINT_TAG0 'Q' /* the two-byte tag of a serialized point */
#define POINT_TAG1 'P'
#define ARRIVED_METRES 30.0
#define MOVING_SPEED 0.5 /* m/s: slower counts as standing */

/* The records ExportWrapper passes, in the layout .NET gives them. */
typedef struct { uint8_t mode, fix; int16_t filler2; float epe, eph, epv; } GPSStatusDataType;
typedef struct { uint32_t seconds, fracSeconds; } GPSTimeDataType;
typedef struct { int32_t lat, lon; float altMSL, altWGS84; } GPSPositionDataType;
typedef struct { float east, north, up, track, speed; } GPSVelocityDataType;
typedef struct { uint8_t svid, status; int16_t snr; float azimuth, elevation; } GPSSatDataType;
typedef struct {
    GPSStatusDataType status;
    GPSPositionDataType position;
    GPSVelocityDataType velocity;
    GPSTimeDataType time;
} GPSPVTDataType;
typedef struct {
    double pr;
    uint32_t cycles;
    uint16_t phse;
    uint8_t svid, snr_dbhz, slp_dtct, valid; /* managed bools: one byte each */
} GPSSatelliteInstRecordDataType;
typedef struct { int32_t epoch; uint32_t wrd; uint8_t svid; } GPSSatelliteEphInstDataType;
typedef struct { int32_t lat, lon; float altMSL; } QuePositionDataType;
typedef struct { uint8_t id[POINT_ID_LEN]; uint16_t smbl; QuePositionDataType posn; } QuePointType;
typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;
typedef struct { uint32_t rise, set; uint8_t isDay; } QueRiseSetType;
typedef struct {
    uint16_t streetAddress[ADDR_LEN], city[ADDR_LEN], state[ADDR_LEN], country[ADDR_LEN], postalCode[POSTAL_LEN];
} QueAddressType;
typedef struct { const uint16_t *streetAddress, *city, *state, *country, *postalCode; } QueSelectAddressType;
typedef struct {
    uint8_t routeStatus;
    float distanceToTurn, distanceToDest;
    uint32_t timeOfTurn, timeOfArrival;
    uint16_t destName[41];
} QueRouteInfoType;
typedef struct {
    uint16_t heading[9];
    float curSpeed, odo, trip, overallAvgSpeed, drivingAvgSpeed, maxSpeed;
    uint32_t totalTime, stopTime, driveTime;
} QueTripInfoType;
typedef struct {
    double lat, lon, tow;
    float alt, epe, eph, epv, msl, east, north, up;
    uint32_t pelmefen_days;
    uint16_t fix, leap_scnds;
} GPSCarrierPhaseOutputPositionDataType;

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
static uint8_t gpsMode;

/* What the session holds; it goes when the session closes. */
typedef struct { uint32_t handle; QuePointType record; } Point;
static struct {
    int pointCount;
    Point *points;
    int routeLength; /* 0: no route */
    QuePointType *route;
    double tripLast, driveTime, stopTime, totalTime, trip, odo, maxSpeed;
    uint8_t promptType[2]; /* for queOverrideRouteTo and queOverrideAllMask */
} held;
static uint32_t lastHandle; /* never reset, so no handle is handed out twice */
/* Guards held.points: .NET closes points from its finalizer thread while the caller works on. */
static pthread_mutex_t pointsLock = PTHREAD_MUTEX_INITIALIZER;

static double now(void);
static void widen(uint16_t *to, size_t size, const char *from);

static void dropSession(void)
{
    pthread_mutex_lock(&pointsLock);
    free(held.points);
    free(held.route);
    memset(&held, 0, sizeof held);
    held.tripLast = now();
    pthread_mutex_unlock(&pointsLock);
}

#define REQUIRE_SESSION() do { if (!session) return queErrNotOpen; } while (0)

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
    dropSession();
    session = callback;
    gpsMode = gpsModeNormal;
    return queErrOK;
}

EXPORT QueErrT16 QueAPIClose(QueNotificationCallback callback)
{
    if (!session || callback != session)
        return queErrNotOpen;
    session = NULL;
    dropSession();
    return queErrOK;
}

EXPORT uint16_t QueGetAPIVersion(void)
{
    return QUE_API_VERSION;
}

/* ---- The clock and the receiver ---- */

/* Seconds since 1 January 1970 UTC, with their fraction. */
static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* The GPS week number now; *tow gets the seconds into it, in GPS time (UTC plus the leap seconds). */
static uint16_t gpsWeek(double *tow)
{
    double gps = now() - UNIX_GPS_EPOCH + LEAP_SECONDS;
    double week = floor(gps / SECONDS_PER_WEEK);
    *tow = gps - week * SECONDS_PER_WEEK;
    return (uint16_t)week;
}

static int32_t semicircles(double degrees)
{
    return (int32_t)llround(degrees * 2147483648.0 / 180.0);
}

static int hasFix(void)
{
    return world.hasFix && gpsMode != gpsModeOff;
}

static double fixSpeed(void)
{
    return hasFix() ? hypot(world.fix.east, world.fix.north) : 0.0;
}

/* The direction of travel in radians clockwise from north, 0 to 2 pi. */
static double fixTrack(void)
{
    double track = atan2(world.fix.east, world.fix.north);
    return track < 0 ? track + 2 * PI : track;
}

EXPORT uint8_t GPSGetMaxSatellites(void)
{
    return MAX_SATS;
}

EXPORT QueErrT16 GPSGetPosition(GPSPositionDataType *position)
{
    REQUIRE_SESSION();
    if (!hasFix())
        return queErrNoData;
    position->lat = semicircles(world.fix.lat);
    position->lon = semicircles(world.fix.lon);
    position->altMSL = position->altWGS84 = (float)world.fix.alt;
    return queErrOK;
}

EXPORT QueErrT16 GPSGetVelocity(GPSVelocityDataType *velocity)
{
    REQUIRE_SESSION();
    if (!hasFix())
        return queErrNoData;
    velocity->east = (float)world.fix.east;
    velocity->north = (float)world.fix.north;
    velocity->up = (float)world.fix.up;
    velocity->track = (float)fixTrack();
    velocity->speed = (float)fixSpeed();
    return queErrOK;
}

EXPORT QueErrT16 GPSGetStatus(GPSStatusDataType *status)
{
    REQUIRE_SESSION();
    memset(status, 0, sizeof *status);
    status->mode = gpsMode;
    status->fix = gpsFixUnusable;
    if (hasFix()) {
        status->fix = gpsFix3D;
        status->epe = (float)world.fix.epe;
        status->eph = (float)world.fix.eph;
        status->epv = (float)world.fix.epv;
    }
    return queErrOK;
}

EXPORT QueErrT16 GPSGetTime(GPSTimeDataType *time)
{
    double since1990;
    REQUIRE_SESSION();
    since1990 = now() - UNIX_1990;
    time->seconds = (uint32_t)since1990;
    time->fracSeconds = (uint32_t)((since1990 - floor(since1990)) * 4294967296.0);
    return queErrOK;
}

EXPORT QueErrT16 GPSGetPVT(GPSPVTDataType *pvt)
{
    QueErrT16 result = GPSGetPosition(&pvt->position);
    if (result != queErrOK)
        return result;
    GPSGetVelocity(&pvt->velocity);
    GPSGetStatus(&pvt->status);
    return GPSGetTime(&pvt->time);
}

EXPORT QueErrT16 GPSGetSatellites(GPSSatDataType *sats)
{
    int i;
    REQUIRE_SESSION();
    memset(sats, 0, MAX_SATS * sizeof *sats);
    for (i = 0; i < MAX_SATS; i++) {
        sats[i].svid = INVALID_SVID;
        if (i < world.satCount) {
            sats[i].svid = (uint8_t)world.sats[i].svid;
            sats[i].status = (uint8_t)world.sats[i].status;
            sats[i].snr = (int16_t)world.sats[i].snr;
            sats[i].azimuth = (float)world.sats[i].azimuth;
            sats[i].elevation = (float)world.sats[i].elevation;
        }
    }
    return queErrOK;
}

EXPORT QueErrT16 GPSSetMode(uint8_t mode)
{
    REQUIRE_SESSION();
    if (mode >= gpsModeCount)
        return queErrBadArg;
    gpsMode = mode;
    session(queModeChange);
    return queErrOK;
}

EXPORT QueErrT16 GPSGetCPOPositionData(GPSCarrierPhaseOutputPositionDataType *position)
{
    REQUIRE_SESSION();
    if (!hasFix())
        return queErrNoData;
    position->lat = world.fix.lat * DEG;
    position->lon = world.fix.lon * DEG;
    gpsWeek(&position->tow);
    position->alt = position->msl = (float)world.fix.alt;
    position->epe = (float)world.fix.epe;
    position->eph = (float)world.fix.eph;
    position->epv = (float)world.fix.epv;
    position->east = (float)world.fix.east;
    position->north = (float)world.fix.north;
    position->up = (float)world.fix.up;
    position->pelmefen_days = (uint32_t)((now() - UNIX_1990) / 86400.0);
    position->fix = gpsFix3D;
    position->leap_scnds = LEAP_SECONDS;
    return queErrOK;
}

EXPORT QueErrT16 GPSGetSatelliteInstRecordData(double *rcvr_tow, uint16_t *rcvr_wn,
                                               GPSSatelliteInstRecordDataType *sats)
{
    int i;
    REQUIRE_SESSION();
    *rcvr_wn = gpsWeek(rcvr_tow);
    memset(sats, 0, MAX_SATS * sizeof *sats);
    for (i = 0; i < world.satCount; i++) {
        /* The range from a receiver on the Earth's surface to a satellite at that elevation. */
        double elevation = world.sats[i].elevation * DEG;
        double along = EARTH_RADIUS * cos(elevation);
        double range = sqrt(ORBIT_RADIUS * ORBIT_RADIUS - along * along) - EARTH_RADIUS * sin(elevation);
        double cycles = floor(range / L1_WAVELENGTH);
        sats[i].svid = (uint8_t)world.sats[i].svid;
        sats[i].snr_dbhz = (uint8_t)(world.sats[i].snr / 100);
        sats[i].pr = range;
        sats[i].cycles = (uint32_t)cycles;
        sats[i].phse = (uint16_t)((range / L1_WAVELENGTH - cycles) * 2048);
        sats[i].valid = 1;
    }
    return queErrOK;
}

EXPORT QueErrT16 GPSGetSatelliteEphInstData(GPSSatelliteEphInstDataType *eph_inst, uint8_t *valid_sats)
{
    int i;
    double tow;
    REQUIRE_SESSION();
    gpsWeek(&tow);
    memset(eph_inst, 0, EPH_SATS * sizeof *eph_inst);
    *valid_sats = 0;
    for (i = 0; i < world.satCount; i++) {
        if (world.sats[i].status & satEph) {
            eph_inst[*valid_sats].svid = (uint8_t)world.sats[i].svid;
            eph_inst[*valid_sats].epoch = (int32_t)tow;
            (*valid_sats)++;
        }
    }
    return queErrOK;
}

/* ---- Points ---- */

static double degrees(int32_t semicircles)
{
    return semicircles * 180.0 / 2147483648.0;
}

/* Great-circle distance in metres. */
static double distance(double lat1, double lon1, double lat2, double lon2)
{
    double a = pow(sin((lat2 - lat1) * DEG / 2), 2) +
               cos(lat1 * DEG) * cos(lat2 * DEG) * pow(sin((lon2 - lon1) * DEG / 2), 2);
    return 2 * EARTH_RADIUS * asin(sqrt(a));
}

/* Great-circle distance in metres from lat, lon (degrees) to a position. */
static double distanceTo(double lat, double lon, const QuePositionDataType *p)
{
    return distance(lat, lon, degrees(p->lat), degrees(p->lon));
}

static double distanceFromFix(const QuePositionDataType *p)
{
    return distanceTo(world.fix.lat, world.fix.lon, p);
}

/* Copies the record of the session's point to *record, and, when close is set, closes the point.
   Returns 0 for a handle the session does not hold. */
static int getPoint(uint32_t handle, QuePointType *record, int close)
{
    int i, found = 0;
    pthread_mutex_lock(&pointsLock);
    for (i = 0; i < held.pointCount && !found; i++) {
        if (held.points[i].handle == handle) {
            found = 1;
            if (record)
                *record = held.points[i].record;
            if (close)
                held.points[i] = held.points[--held.pointCount];
        }
    }
    pthread_mutex_unlock(&pointsLock);
    return found;
}

static uint32_t addPoint(const QuePointType *record)
{
    Point *p;
    uint32_t handle;
    pthread_mutex_lock(&pointsLock);
    held.points = realloc(held.points, (held.pointCount + 1) * sizeof *held.points);
    p = &held.points[held.pointCount++];
    handle = p->handle = ++lastHandle;
    p->record = *record;
    p->record.id[POINT_ID_LEN - 1] = '\0';
    pthread_mutex_unlock(&pointsLock);
    return handle;
}

EXPORT QueErrT16 QueCreatePoint(const QuePointType *point_data, uint32_t *point)
{
    REQUIRE_SESSION();
    *point = addPoint(point_data);
    return queErrOK;
}

EXPORT QueErrT16 QueGetPointInfo(uint32_t point, QuePointType *point_data)
{
    REQUIRE_SESSION();
    return getPoint(point, point_data, 0) ? queErrOK : queErrBadArg;
}

EXPORT QueErrT16 QueClosePoint(uint32_t point)
{
    REQUIRE_SESSION();
    return getPoint(point, NULL, 1) ? queErrOK : queErrBadArg;
}

EXPORT uint32_t QueSerializePoint(uint32_t point, void *point_data, uint32_t point_data_sz)
{
    QuePointType record;
    uint8_t *bytes = point_data;
    uint32_t length = 2 + sizeof record;
    if (!session || !getPoint(point, &record, 0) || (bytes && point_data_sz < length))
        return 0;
    if (bytes) {
        bytes[0] = POINT_TAG0;
        bytes[1] = POINT_TAG1;
        memcpy(bytes + 2, &record, sizeof record);
    }
    return length;
}

EXPORT QueErrT16 QueDeserializePoint(const void *point_data, uint32_t point_data_sz, uint32_t *point)
{
    const uint8_t *bytes = point_data;
    QuePointType record;
    REQUIRE_SESSION();
    if (!bytes || point_data_sz != 2 + sizeof record || bytes[0] != POINT_TAG0 || bytes[1] != POINT_TAG1)
        return queErrBadArg;
    memcpy(&record, bytes + 2, sizeof record);
    *point = addPoint(&record);
    return queErrOK;
}

EXPORT QueErrT16 QueSelectPointFromMap(void *parent, uint32_t orig, uint32_t *point)
{
    QuePointType spot;
    (void)parent;
    REQUIRE_SESSION();
    if (!getPoint(orig, &spot, 0))
        return queErrBadArg;
    show("the map opens at %.5f, %.5f and the user takes that spot", degrees(spot.posn.lat),
         degrees(spot.posn.lon));
    *point = addPoint(&spot);
    return queErrOK;
}

static QueErrT16 showPoint(uint32_t point, const char *where)
{
    QuePointType record;
    REQUIRE_SESSION();
    if (!getPoint(point, &record, 0))
        return queErrBadArg;
    show("%s point %s at %.5f, %.5f", where, (const char *)record.id, degrees(record.posn.lat),
         degrees(record.posn.lon));
    return queErrOK;
}

EXPORT QueErrT16 QueViewPointOnMap(uint32_t point)
{
    return showPoint(point, "the map shows");
}

EXPORT QueErrT16 QueViewPointDetails(uint32_t point)
{
    return showPoint(point, "the details page shows");
}

/* ---- Routes ---- */

/* Orders route[from..to) by nearest neighbour, starting at lat, lon. */
static void nearestNeighbour(int from, int to, double lat, double lon)
{
    int i, j;
    for (i = from; i < to; i++) {
        int best = i;
        double bestDistance = distanceTo(lat, lon, &held.route[i].posn);
        QuePointType swap;
        for (j = i + 1; j < to; j++) {
            double d = distanceTo(lat, lon, &held.route[j].posn);
            if (d < bestDistance)
                best = j, bestDistance = d;
        }
        swap = held.route[i];
        held.route[i] = held.route[best];
        held.route[best] = swap;
        lat = degrees(held.route[i].posn.lat);
        lon = degrees(held.route[i].posn.lon);
    }
}

EXPORT QueErrT16 QueRouteToVias(const uint32_t *points, uint32_t point_count, uint8_t sort_type)
{
    uint32_t i;
    int from = 0, to = (int)point_count;
    QuePointType *route;
    REQUIRE_SESSION();
    if (point_count == 0 || (sort_type != queRouteSortNone && sort_type != queRouteSortAll &&
                             sort_type != queRouteSortIgnoreDest && sort_type != queRouteSortIgnoreStart &&
                             sort_type != queRouteSortIgnoreStartAndDest))
        return queErrBadArg;
    route = malloc(point_count * sizeof *route);
    for (i = 0; i < point_count; i++) {
        if (!getPoint(points[i], &route[i], 0)) {
            free(route);
            return queErrBadArg;
        }
    }
    free(held.route);
    held.route = route;
    held.routeLength = (int)point_count;
    if (sort_type != queRouteSortNone) {
        if ((sort_type & 4) && from < to)
            from++; /* the first via stays first */
        if ((sort_type & 2) && from < to)
            to--; /* the last via stays last */
        if (from == 0 && hasFix())
            nearestNeighbour(from, to, world.fix.lat, world.fix.lon);
        else
            nearestNeighbour(from, to, degrees(held.route[0].posn.lat), degrees(held.route[0].posn.lon));
    }
    session(queNavigationEvent);
    return queErrOK;
}

EXPORT QueErrT16 QueRouteToPoint(uint32_t point)
{
    return QueRouteToVias(&point, 1, queRouteSortNone);
}

EXPORT QueErrT16 QueRouteIsActive(uint16_t *aIsActive)
{
    REQUIRE_SESSION();
    *aIsActive = held.routeLength > 0;
    return queErrOK;
}

EXPORT QueErrT16 QueRouteStop(void)
{
    REQUIRE_SESSION();
    free(held.route);
    held.route = NULL;
    held.routeLength = 0;
    session(queNavigationEvent);
    return queErrOK;
}

EXPORT QueErrT16 QueRouteDetour(float aDistance)
{
    REQUIRE_SESSION();
    if (!held.routeLength)
        return queErrCmndUnavail;
    if (!(aDistance > 0))
        return queErrBadArg;
    session(queNavigationEvent);
    return queErrOK;
}

/* The time format: high 16 bits days since 1 January 1990, low 16 bits minutes since midnight, UTC. */
static uint32_t queTime(double unixSeconds)
{
    double minutes = floor((unixSeconds - UNIX_1990) / 60);
    uint32_t days = (uint32_t)(minutes / 1440);
    return days << 16 | (uint32_t)(minutes - days * 1440.0);
}

static uint32_t arrivalTime(double metres)
{
    double speed = fixSpeed();
    return speed < MOVING_SPEED ? TIME_INVALID : queTime(now() + metres / speed);
}

/* The distance from the fix to the next via, and along the remaining vias to the destination. */
static void routeDistances(double *toTurn, double *toDest)
{
    int i;
    *toTurn = *toDest = distanceFromFix(&held.route[0].posn);
    for (i = 1; i < held.routeLength; i++)
        *toDest += distanceTo(degrees(held.route[i - 1].posn.lat), degrees(held.route[i - 1].posn.lon),
                              &held.route[i].posn);
}

EXPORT QueErrT16 QueGetRouteInformation(QueRouteInfoType *info)
{
    double toTurn, toDest;
    const uint8_t *dest;
    REQUIRE_SESSION();
    memset(info, 0, sizeof *info);
    info->routeStatus = queRouteStatusNone;
    info->timeOfTurn = info->timeOfArrival = TIME_INVALID;
    if (!held.routeLength)
        return queErrOK;
    if (!hasFix())
        return queErrNoData;
    routeDistances(&toTurn, &toDest);
    dest = held.route[held.routeLength - 1].id;
    info->routeStatus = distanceFromFix(&held.route[held.routeLength - 1].posn) <= ARRIVED_METRES
                            ? queRouteStatusArrived : queRouteStatusActive;
    info->distanceToTurn = (float)toTurn;
    info->distanceToDest = (float)toDest;
    info->timeOfTurn = arrivalTime(toTurn);
    info->timeOfArrival = arrivalTime(toDest);
    widen(info->destName, sizeof info->destName / sizeof *info->destName, (const char *)dest);
    return queErrOK;
}

/* The compass point of the fix's track: N, NE, E, SE, S, SW, W or NW. */
static const char *compassPoint(void)
{
    static const char *points[] = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
    return points[(int)floor(fixTrack() / (PI / 4) + 0.5) % 8];
}

EXPORT QueErrT16 QueGetDrvRteStatusString(char *aString, uint16_t aStringLen)
{
    double toTurn, toDest;
    REQUIRE_SESSION();
    if (!hasFix())
        return queErrNoData;
    if (held.routeLength) {
        routeDistances(&toTurn, &toDest);
        snprintf(aString, aStringLen, "%.1f km to %s", toDest / 1000,
                 (const char *)held.route[held.routeLength - 1].id);
    } else {
        snprintf(aString, aStringLen, "%.0f km/h %s", fixSpeed() * 3.6, compassPoint());
    }
    return queErrOK;
}

/* ---- Trip computer ---- */

/* Adds the time since the last reading to the trip computer. */
static void tripUpdate(void)
{
    double t = now(), elapsed = t - held.tripLast, speed = fixSpeed();
    held.tripLast = t;
    if (speed >= MOVING_SPEED) {
        held.driveTime += elapsed;
        held.trip += speed * elapsed;
        held.odo += speed * elapsed;
    } else {
        held.stopTime += elapsed;
    }
    held.totalTime += elapsed;
    if (speed > held.maxSpeed)
        held.maxSpeed = speed;
}

EXPORT QueErrT16 QueGetTripInfo(QueTripInfoType *tripInfo)
{
    REQUIRE_SESSION();
    tripUpdate();
    memset(tripInfo, 0, sizeof *tripInfo);
    widen(tripInfo->heading, sizeof tripInfo->heading / sizeof *tripInfo->heading,
          hasFix() ? compassPoint() : "");
    tripInfo->curSpeed = (float)fixSpeed();
    tripInfo->odo = (float)held.odo;
    tripInfo->trip = (float)held.trip;
    tripInfo->maxSpeed = (float)held.maxSpeed;
    tripInfo->overallAvgSpeed = held.totalTime > 0 ? (float)(held.trip / held.totalTime) : 0;
    tripInfo->drivingAvgSpeed = held.driveTime > 0 ? (float)(held.trip / held.driveTime) : 0;
    tripInfo->totalTime = (uint32_t)held.totalTime;
    tripInfo->stopTime = (uint32_t)held.stopTime;
    tripInfo->driveTime = (uint32_t)held.driveTime;
    return queErrOK;
}

EXPORT QueErrT16 QueResetTripComputer(uint8_t resetType)
{
    REQUIRE_SESSION();
    if (resetType == 0 || resetType > (queResetTrip | queResetMaxSpeed | queResetOdo))
        return queErrBadArg;
    tripUpdate();
    if (resetType & queResetTrip)
        held.trip = held.totalTime = held.stopTime = held.driveTime = 0;
    if (resetType & queResetMaxSpeed)
        held.maxSpeed = 0;
    if (resetType & queResetOdo)
        held.odo = 0;
    return queErrOK;
}

/* ---- Configure ---- */

EXPORT QueErrT16 QueSetOnlinePromptType(uint32_t overrideType, uint8_t promptType)
{
    REQUIRE_SESSION();
    if ((overrideType != queOverrideRouteTo && overrideType != queOverrideAllMask) ||
        promptType > queAccessDisabled)
        return queErrBadArg;
    held.promptType[overrideType == queOverrideAllMask] = promptType;
    return queErrOK;
}

/* ---- Addresses and places ---- */

/* UTF-8 to UTF-16 (the Basic Multilingual Plane), zero-terminated within size units. */
static void widen(uint16_t *to, size_t size, const char *from)
{
    const unsigned char *s = (const unsigned char *)from;
    size_t n = 0;
    while (*s && n + 1 < size) {
        if (*s < 0x80)
            to[n++] = *s++;
        else if ((*s & 0xE0) == 0xC0 && s[1])
            to[n++] = (uint16_t)((s[0] & 0x1F) << 6 | (s[1] & 0x3F)), s += 2;
        else if ((*s & 0xF0) == 0xE0 && s[1] && s[2])
            to[n++] = (uint16_t)((s[0] & 0x0F) << 12 | (s[1] & 0x3F) << 6 | (s[2] & 0x3F)), s += 3;
        else
            to[n++] = '?', s++;
    }
    if (size)
        to[n] = 0;
}

/* UTF-16 to UTF-8, zero-terminated within size bytes; a null string becomes "". */
static void narrow(char *to, size_t size, const uint16_t *from)
{
    size_t n = 0;
    for (; from && *from; from++) {
        uint16_t c = *from;
        size_t need = c < 0x80 ? 1 : c < 0x800 ? 2 : 3;
        if (n + need >= size)
            break;
        if (need == 1)
            to[n++] = (char)c;
        else if (need == 2)
            to[n++] = (char)(0xC0 | c >> 6), to[n++] = (char)(0x80 | (c & 0x3F));
        else
            to[n++] = (char)(0xE0 | c >> 12), to[n++] = (char)(0x80 | (c >> 6 & 0x3F)),
            to[n++] = (char)(0x80 | (c & 0x3F));
    }
    to[n] = '\0';
}

/* Whether the caller's field begins the map's, ignoring case; an empty or null field matches all. */
static int begins(const uint16_t *field, const char *mapField)
{
    uint16_t map[64];
    int i;
    widen(map, 64, mapField);
    for (i = 0; field && field[i]; i++)
        if (towlower(field[i]) != towlower(map[i]))
            return 0;
    return 1;
}

/* The map's entry nearest to the fix among those that match, or the first without a fix; -1: none. */
static int nearest(int count, double (*lat)(int), double (*lon)(int), int (*matches)(int, const void *),
                   const void *filter)
{
    int i, best = -1;
    double bestDistance = 0;
    for (i = 0; i < count; i++) {
        double d = hasFix() ? distance(world.fix.lat, world.fix.lon, lat(i), lon(i)) : 0;
        if (matches(i, filter) && (best < 0 || d < bestDistance))
            best = i, bestDistance = d;
    }
    return best;
}

static double addrLat(int i) { return world.addrs[i].lat; }
static double addrLon(int i) { return world.addrs[i].lon; }
static double poiLat(int i) { return world.pois[i].lat; }
static double poiLon(int i) { return world.pois[i].lon; }
static int matchesAll(int i, const void *filter) { (void)i; (void)filter; return 1; }

static int addressMatches(int i, const void *filter)
{
    const QueSelectAddressType *f = filter;
    const Addr *a = &world.addrs[i];
    return begins(f->streetAddress, a->street) && begins(f->city, a->city) && begins(f->state, a->state) &&
           begins(f->country, a->country) && begins(f->postalCode, a->postal);
}

static int findAddress(const QueSelectAddressType *filter)
{
    return nearest(world.addrCount, addrLat, addrLon, addressMatches, filter);
}

static uint32_t pointAt(const char *id, int symbol, double lat, double lon)
{
    QuePointType record;
    memset(&record, 0, sizeof record);
    strncpy((char *)record.id, id, POINT_ID_LEN - 1);
    record.smbl = (uint16_t)symbol;
    record.posn.lat = semicircles(lat);
    record.posn.lon = semicircles(lon);
    record.posn.altMSL = INVALID_ALTITUDE;
    return addPoint(&record);
}

static uint32_t pointAtAddress(int i)
{
    return pointAt(world.addrs[i].street, SYM_HOUSE, world.addrs[i].lat, world.addrs[i].lon);
}

EXPORT QueErrT16 QueGetNearestAddress(QueAddressType *aAddress)
{
    QueSelectAddressType filter = { aAddress->streetAddress, aAddress->city, aAddress->state,
                                    aAddress->country, aAddress->postalCode };
    const Addr *a;
    int i;
    REQUIRE_SESSION();
    if ((i = findAddress(&filter)) < 0)
        return queErrNoData;
    a = &world.addrs[i];
    widen(aAddress->streetAddress, ADDR_LEN, a->street);
    widen(aAddress->city, ADDR_LEN, a->city);
    widen(aAddress->state, ADDR_LEN, a->state);
    widen(aAddress->country, ADDR_LEN, a->country);
    widen(aAddress->postalCode, POSTAL_LEN, a->postal);
    return queErrOK;
}

EXPORT QueErrT16 QueGetAddressString(char *aString, uint16_t aStringLen)
{
    const Addr *a;
    int i;
    REQUIRE_SESSION();
    if (!hasFix() || (i = nearest(world.addrCount, addrLat, addrLon, matchesAll, NULL)) < 0)
        return queErrNoData;
    a = &world.addrs[i];
    snprintf(aString, aStringLen, "%s, %s, %s %s, %s", a->street, a->city, a->state, a->postal, a->country);
    return queErrOK;
}

EXPORT QueErrT16 QueCreatePointFromAddress(const QueSelectAddressType *addr, uint32_t *point)
{
    int i;
    REQUIRE_SESSION();
    if ((i = findAddress(addr)) < 0)
        return queErrNoData;
    *point = pointAtAddress(i);
    return queErrOK;
}

EXPORT QueErrT16 QueSelectAddressFromFind(void *parent, const QueSelectAddressType *addrType, uint32_t *point)
{
    char street[160], city[160], state[160], country[160], postal[40];
    int i;
    (void)parent;
    REQUIRE_SESSION();
    narrow(street, sizeof street, addrType->streetAddress);
    narrow(city, sizeof city, addrType->city);
    narrow(state, sizeof state, addrType->state);
    narrow(country, sizeof country, addrType->country);
    narrow(postal, sizeof postal, addrType->postalCode);
    show("the address dialog opens with street \"%s\", city \"%s\", state \"%s\", country \"%s\", postal code \"%s\"",
         street, city, state, country, postal);
    if ((i = findAddress(addrType)) < 0)
        return queErrCancel;
    show("the user picks %s, %s", world.addrs[i].street, world.addrs[i].city);
    *point = pointAtAddress(i);
    return queErrOK;
}

EXPORT QueErrT16 QueSelectPointFromFind(void *parent, uint32_t *point)
{
    int i;
    (void)parent;
    REQUIRE_SESSION();
    show("the place search opens");
    if ((i = nearest(world.poiCount, poiLat, poiLon, matchesAll, NULL)) < 0)
        return queErrCancel;
    show("the user picks %s", world.pois[i].name);
    *point = pointAt(world.pois[i].name, world.pois[i].symbol, world.pois[i].lat, world.pois[i].lon);
    return queErrOK;
}

/* One coordinate as degrees, minutes and seconds to a tenth, with its hemisphere letter. */
static int dms(char *to, size_t size, int32_t semicircle, char positive, char negative)
{
    double value = degrees(semicircle);
    long tenths = lround(fabs(value) * 36000);
    return snprintf(to, size, "%ld %ld %.1f%c", tenths / 36000, tenths % 36000 / 600, tenths % 600 / 10.0,
                    value < 0 ? negative : positive);
}

EXPORT QueErrT16 QueGetStringFromLocation(const QuePositionDataType *aPosn, uint16_t *aString, int16_t aStringLen)
{
    char text[64];
    int n;
    REQUIRE_SESSION();
    if (aStringLen <= 0)
        return queErrBadArg;
    n = dms(text, sizeof text, aPosn->lat, 'N', 'S');
    text[n++] = ' ';
    dms(text + n, sizeof text - n, aPosn->lon, 'E', 'W');
    widen(aString, (size_t)aStringLen, text);
    return queErrOK;
}

/* ---- Time conversions ---- */

/* Days from 1 January 1990 to the given date of the Gregorian calendar. */
static long daysFrom1990(long year, long month, long day)
{
    long y = month <= 2 ? year - 1 : year;
    long era = (y >= 0 ? y : y - 399) / 400;
    long yoe = y - era * 400;
    long doy = (153 * (month > 2 ? month - 3 : month + 9) + 2) / 5 + day - 1;
    long doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468 - 7305; /* 719468: 0000-03-01 to 1970; 7305: 1970 to 1990 */
}

static int daysInMonth(long year, long month)
{
    static const int days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int leap = (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
    return days[month - 1] + (month == 2 && leap);
}

EXPORT QueErrT16 QueConvertGarminToSystemTime(uint32_t input, SYSTEMTIME *output)
{
    long days = input >> 16, minutes = input & 0xFFFF, year = 1990, month = 1;
    REQUIRE_SESSION();
    if (input == TIME_INVALID || minutes > 1439)
        return queErrBadArg;
    while (days >= 365 + (daysInMonth(year, 2) == 29))
        days -= 365 + (daysInMonth(year, 2) == 29), year++;
    while (days >= daysInMonth(year, month))
        days -= daysInMonth(year, month), month++;
    memset(output, 0, sizeof *output);
    output->wYear = (uint16_t)year;
    output->wMonth = (uint16_t)month;
    output->wDay = (uint16_t)(days + 1);
    output->wDayOfWeek = (uint16_t)(((input >> 16) + 1) % 7); /* 1 January 1990 was a Monday */
    output->wHour = (uint16_t)(minutes / 60);
    output->wMinute = (uint16_t)(minutes % 60);
    return queErrOK;
}

EXPORT QueErrT16 QueConvertSystemToGarminTime(const SYSTEMTIME *input, uint32_t *output)
{
    long days;
    REQUIRE_SESSION();
    if (input->wYear < 1990 || input->wMonth < 1 || input->wMonth > 12 || input->wDay < 1 ||
        input->wDay > daysInMonth(input->wYear, input->wMonth) || input->wHour * 60 + input->wMinute > 1439)
        return queErrBadArg;
    days = daysFrom1990(input->wYear, input->wMonth, input->wDay);
    if (days > 0xFFFF)
        return queErrBadArg;
    *output = (uint32_t)days << 16 | (uint32_t)(input->wHour * 60 + input->wMinute);
    return queErrOK;
}

/* ---- Sun and moon rise and set ---- */

/* A body's right ascension and declination, in radians, at a Julian date: low precision. */
typedef void BodyPosition(double jd, double *ra, double *dec);

static double obliquity(double jd)
{
    return (23.439 - 0.0000004 * (jd - JD_2000)) * DEG;
}

static void equatorial(double jd, double lambda, double beta, double *ra, double *dec)
{
    double e = obliquity(jd);
    *ra = atan2(sin(lambda) * cos(e) - tan(beta) * sin(e), cos(lambda));
    *dec = asin(sin(beta) * cos(e) + cos(beta) * sin(e) * sin(lambda));
}

static void sunPosition(double jd, double *ra, double *dec)
{
    double n = jd - JD_2000;
    double g = (357.528 + 0.9856003 * n) * DEG;
    double lambda = (280.460 + 0.9856474 * n + 1.915 * sin(g) + 0.020 * sin(2 * g)) * DEG;
    equatorial(jd, lambda, 0, ra, dec);
}

static void moonPosition(double jd, double *ra, double *dec)
{
    double t = (jd - JD_2000) / 36525;
#define S(a, b) sin(((a) + (b) * t) * DEG)
    double lambda = 218.32 + 481267.881 * t + 6.29 * S(135.0, 477198.87) - 1.27 * S(259.3, -413335.36) +
                    0.66 * S(235.7, 890534.22) + 0.21 * S(269.9, 954397.74) - 0.19 * S(357.5, 35999.05) -
                    0.11 * S(186.5, 966404.03);
    double beta = 5.13 * S(93.3, 483202.02) + 0.28 * S(228.2, 960400.89) - 0.28 * S(318.3, 6003.15) -
                  0.17 * S(217.6, -407332.21);
#undef S
    equatorial(jd, lambda * DEG, beta * DEG, ra, dec);
}

/* The body's altitude in degrees at a Julian date, seen from lat, lon (degrees, east positive). */
static double altitude(BodyPosition *body, double jd, double lat, double lon)
{
    double ra, dec, hourAngle;
    body(jd, &ra, &dec);
    hourAngle = (280.46061837 + 360.98564736629 * (jd - JD_2000) + lon) * DEG - ra;
    return asin(sin(lat * DEG) * sin(dec) + cos(lat * DEG) * cos(dec) * cos(hourAngle)) / DEG;
}

/* Steps through the day of aDate, finding where the body crosses its horizon up (rise) and down (set). */
static QueErrT16 riseSet(BodyPosition *body, double horizon, const QuePositionDataType *aPosition,
                         const uint32_t *aDate, QueRiseSetType *aRiseSet)
{
    double lat = degrees(aPosition->lat), lon = degrees(aPosition->lon);
    double day = JD_1990 + (*aDate >> 16), before, after;
    int minute;
    REQUIRE_SESSION();
    if (*aDate == TIME_INVALID || (*aDate & 0xFFFF) > 1439)
        return queErrBadArg;
    aRiseSet->rise = aRiseSet->set = TIME_INVALID;
    before = altitude(body, day, lat, lon) - horizon;
    for (minute = SCAN_STEP; minute <= 1440; minute += SCAN_STEP, before = after) {
        uint32_t *event;
        double at;
        after = altitude(body, day + minute / 1440.0, lat, lon) - horizon;
        if ((before < 0) == (after < 0))
            continue;
        event = after >= 0 ? &aRiseSet->rise : &aRiseSet->set;
        at = minute - SCAN_STEP + SCAN_STEP * before / (before - after);
        if (*event == TIME_INVALID)
            *event = queTime(UNIX_1990 + ((*aDate >> 16) * 1440.0 + floor(at + 0.5)) * 60);
    }
    aRiseSet->isDay = altitude(body, day + (*aDate & 0xFFFF) / 1440.0, lat, lon) > horizon;
    return queErrOK;
}

EXPORT QueErrT16 QueGetSunRiseSet(const QuePositionDataType *aPosition, const uint32_t *aDate,
                                  QueRiseSetType *aRiseSet)
{
    return riseSet(sunPosition, SUN_HORIZON, aPosition, aDate, aRiseSet);
}

EXPORT QueErrT16 QueGetMoonRiseSet(const QuePositionDataType *aPosition, const uint32_t *aDate,
                                   QueRiseSetType *aRiseSet)
{
    return riseSet(moonPosition, MOON_HORIZON, aPosition, aDate, aRiseSet);
}

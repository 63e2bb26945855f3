/*
 * Stand-in for the native VFDawnSDKPlugin library (not its code): every function VFPluginManager
 * imports, doing plain work on this machine. The head pose is identity unless a host sets it, the
 * "render thread" is the caller's thread, and the media player decodes nothing: its position runs
 * on the clock while started, and every movie lasts MEDIA_DURATION_MS.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MEDIA_DURATION_MS 60000

typedef void (*TalkAgent)(int cmd);
typedef void (*RunCallbackFn)(void);
typedef void (*MediaEventFn)(void *javaPlayer, int what, int arg1, int arg2);

/* Media events, as the MediaPlayer stand-in numbers them. */
enum { EV_PREPARED = 1, EV_COMPLETION, EV_SEEK_COMPLETE, EV_VIDEO_SIZE, EV_ERROR };
/* Player states, as VFMoviePlayer numbers them. */
enum { ST_IDLE, ST_STARTED, ST_PAUSED, ST_FINISHED, ST_STOPPED, ST_END, ST_ERROR };

static TalkAgent talk_agent;
static RunCallbackFn run_callback;
static MediaEventFn media_event;
static char device_model[64];
static int async_timewarp, sensor_on, frames_ended;
static float pose[4] = {0, 0, 0, 1};
static pthread_mutex_t vsync_lock = PTHREAD_MUTEX_INITIALIZER;
static long long vsync_count;
static double last_vsync;

static double now(void) {
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* Sensors and pose. */
void VFSensorCreate(void) { sensor_on = 0; }
void VFSensorStart(void) { sensor_on = 1; }
void VFSensorSuspend(void) { sensor_on = 0; }
void VFSensorStop(void) { sensor_on = 0; }
void StartSensorCalibration(void) {}
void StopSensorCalibration(void) {}
void VFSensorReset(void) { pose[0] = pose[1] = pose[2] = 0; pose[3] = 1; }
void Q0(float *x, float *y, float *z, float *w) { *x = pose[0]; *y = pose[1]; *z = pose[2]; *w = pose[3]; }
/* For the host: the device's pose, and whether the sensor runs. */
void VFStubSetPose(float x, float y, float z, float w) { pose[0] = x; pose[1] = y; pose[2] = z; pose[3] = w; }
int VFStubSensorOn(void) { return sensor_on; }

/* Timing and vsync. */
void NativeVsync(long long frameTimeNanos) {
    pthread_mutex_lock(&vsync_lock);
    vsync_count++;
    last_vsync = frameTimeNanos / 1e9;
    pthread_mutex_unlock(&vsync_lock);
}
double Second(void) { return now(); }
double WaitUntilTimePoint(double second) {
    double wait = second - now();
    if (wait > 0) usleep((useconds_t)(wait * 1e6));
    return now();
}
double GetNextVsyncTimePoint(void) {
    pthread_mutex_lock(&vsync_lock);
    double next = last_vsync + 1 / 60.0;
    pthread_mutex_unlock(&vsync_lock);
    return next;
}
/* Vsyncs so far, with the part of a 60 Hz frame since the last one. */
double GetFractionalVsync(void) {
    pthread_mutex_lock(&vsync_lock);
    double part = vsync_count ? (now() - last_vsync) * 60 : 0;
    double v = vsync_count + (part < 0 ? 0 : part > 1 ? 1 : part);
    pthread_mutex_unlock(&vsync_lock);
    return v;
}
/* CPU0's current clock in kHz, 0 where the system does not say. */
double GetCPUFreq(void) {
    double khz = 0;
    FILE *f = fopen("/sys/devices/system/cpu/cpu0/cpufreq/scaling_cur_freq", "r");
    if (f) {
        if (fscanf(f, "%lf", &khz) != 1) khz = 0;
        fclose(f);
    }
    return khz;
}

/* Timewarp: six quaternions, all the current pose. */
void InitTimewarp(const char *model, int isAsyncTimewarp) {
    snprintf(device_model, sizeof device_model, "%s", model ? model : "");
    async_timewarp = isAsyncTimewarp;
}
void PerpareTimewarp(float info[24]) {
    for (int i = 0; i < 6; i++) memcpy(info + 4 * i, pose, sizeof pose);
}
void EndRendering(void) { frames_ended++; }

/* The render thread: runs the managed callback at once. */
void VFSetFrameworkEnv(TalkAgent talkagent, RunCallbackFn callbackInvoke) {
    talk_agent = talkagent;
    run_callback = callbackInvoke;
}
void RunOnGLThread(void) {
    if (run_callback) run_callback();
}

/* Surfaces over movie textures. */
typedef struct { int texid, width, height; } Surface;
void *VFGrapihcSurfaceSize(int texid, int width, int height) {
    Surface *s = calloc(1, sizeof *s);
    s->texid = texid;
    s->width = width;
    s->height = height;
    return s;
}
void *VFGrapihcSurface(int texid) { return VFGrapihcSurfaceSize(texid, 0, 0); }
void VFGraphicSurfaceUpdate(void *handle) { (void)handle; }
void VFGraphicSurfaceRelease(void *handle) { free(handle); }

/* The media player. */
typedef struct {
    void *java;
    int status;
    long long base_ms;
    double started_at;
} Player;

void VFStubSetMediaPlayerCallback(MediaEventFn fn) { media_event = fn; }

static void report(Player *p, int what, int arg1, int arg2) {
    if (media_event) media_event(p->java, what, arg1, arg2);
}

/* The position now; reaching the end finishes playback and reports completion. */
static long long position(Player *p) {
    if (p->status != ST_STARTED) return p->base_ms;
    long long pos = p->base_ms + (long long)((now() - p->started_at) * 1000);
    if (pos < MEDIA_DURATION_MS) return pos;
    p->base_ms = MEDIA_DURATION_MS;
    p->status = ST_FINISHED;
    report(p, EV_COMPLETION, 0, 0);
    return MEDIA_DURATION_MS;
}

void *VFCreateMediaPlayer(void *mediaplayerObj) {
    Player *p = calloc(1, sizeof *p);
    p->java = mediaplayerObj;
    return p;
}

/* Opens url on the surface: a missing local file is an I/O error, anything else is prepared. */
void VFMediaPlayerPlay(void *player, void *mediasurface, const char *url) {
    Player *p = player;
    Surface *s = mediasurface;
    if (!p) return;
    p->status = ST_IDLE;
    p->base_ms = 0;
    if (strncmp(url, "http://", 7) && strncmp(url, "https://", 8) && access(url, R_OK)) {
        report(p, EV_ERROR, 1, -1004);
        return;
    }
    report(p, EV_VIDEO_SIZE, s ? s->width : 0, s ? s->height : 0);
    report(p, EV_PREPARED, 0, 0);
}

void VFMediaPlayerOnPrepared(void *player) {
    Player *p = player;
    if (!p) return;
    p->status = ST_STARTED;
    p->started_at = now();
}

void VFMediaPlayerPause(void *player) {
    Player *p = player;
    if (!p) return;
    long long pos = position(p);
    if (p->status != ST_STARTED) return;
    p->base_ms = pos;
    p->status = ST_PAUSED;
}

void VFMediaPlayerResume(void *player) {
    Player *p = player;
    if (!p || p->status != ST_PAUSED) return;
    p->status = ST_STARTED;
    p->started_at = now();
}

void VFMediaPlayerRelease(void *player) { free(player); }

void VFMediaPlayerSeek(void *player, int pos) {
    Player *p = player;
    if (!p) return;
    p->base_ms = pos < 0 ? 0 : pos > MEDIA_DURATION_MS ? MEDIA_DURATION_MS : pos;
    p->started_at = now();
    report(p, EV_SEEK_COMPLETE, 0, 0);
}

long long VFMediaPlayerGetPosition(void *player) { return player ? position(player) : 0; }
long long VFMediaPlayerGetDuration(void *player) { return player ? MEDIA_DURATION_MS : 0; }

void VFMediaPlayerStop(void *player) {
    Player *p = player;
    if (!p) return;
    p->status = ST_STOPPED;
    p->base_ms = 0;
}

void VFMediaPlayerGetReset(void *player) {
    Player *p = player;
    if (!p) return;
    p->status = ST_IDLE;
    p->base_ms = 0;
}

void VFMediaPlayerOnComplete(void *player) {
    Player *p = player;
    if (p) p->status = ST_FINISHED;
}

int VFMediaPlayerStatus(void *player) {
    Player *p = player;
    if (!p) return ST_IDLE;
    position(p);
    return p->status;
}

int VFMediaPlayerGetIsPlay(void *player) { return VFMediaPlayerStatus(player) == ST_STARTED; }

int VFMediaPlayerOnError(void *player, int what, int extra) {
    Player *p = player;
    (void)what;
    (void)extra;
    if (p) p->status = ST_ERROR;
    return 0;
}

/* The distortion mesh: a GRID x GRID quad grid over -1..1, ten floats a vertex (position, normal,
 * uv, tangent, uv2, two each). */
#define GRID 8
static float verts[(GRID + 1) * (GRID + 1) * 10];
static int indices[GRID * GRID * 6];

typedef struct {
    float *vertbuffer;
    int *indexbuffer;
    int vertcount, indexcount, attribCount;
} VFMeshDesc;

void GetDistortionBufferDesc(VFMeshDesc *desc) {
    int n = 0, k = 0;
    for (int y = 0; y <= GRID; y++)
        for (int x = 0; x <= GRID; x++) {
            float u = (float)x / GRID, v = (float)y / GRID;
            float vertex[10] = {u * 2 - 1, v * 2 - 1, 0, 0, u, v, 1, 0, u, v};
            memcpy(verts + 10 * n++, vertex, sizeof vertex);
        }
    for (int y = 0; y < GRID; y++)
        for (int x = 0; x < GRID; x++) {
            int i = y * (GRID + 1) + x;
            int quad[6] = {i, i + GRID + 1, i + 1, i + GRID + 1, i + GRID + 2, i + 1};
            memcpy(indices + k, quad, sizeof quad);
            k += 6;
        }
    desc->vertbuffer = verts;
    desc->indexbuffer = indices;
    desc->vertcount = n;
    desc->indexcount = k;
    desc->attribCount = 10;
}

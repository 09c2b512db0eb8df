/* Plain stand-in for the native voice/video engine libTOVoicemeeting.dll, for running the managed
   wrappers (017's VoiceMeeting, ECMiddleWare, SubVideo; 016's TOVMAdapter) under Mono on Linux.
   It sends and receives no media: every entry point the wrappers call returns success, a setter
   keeps its value for the getter that reads it back, and the registered state callbacks hear
   each state change (create, init, connect, hangup, exit). Mono finds it as libTOVoicemeeting.so
   beside the assemblies (its probing drops the ".dll" of the imported name). Booleans are 4-byte
   ints (the default P/Invoke marshalling of bool), strings are 8-bit except where noted. */
#include <stdint.h>
#include <string.h>

typedef void (*state_cb)(int state, int error);
typedef void (*notice_cb)(const char *message);
typedef void (*int_cb)(int value);
typedef void (*sb_state_cb)(int call, int state, int error);
typedef void (*sb_notice_cb)(int call, const char *message);

/* VoiceMeetingState / SubVideoState / ECanState / TOVDTState values the stand-in passes through. */
enum { VM_NONE = 0, VM_CREATED = 1, VM_INITIALIZED = 2, VM_CONNECTED = 9, VM_TERMINATED = 17, VM_STOPPED = 20 };
enum { SB_CREATED = 1, SB_INITIALIZED = 2, SB_CONNECTED = 7, SB_TERMINATED = 15, SB_STOPPED = 18 };
enum { EC_CREATED = 1, EC_INITIALIZED = 2, EC_STARTED = 3 };
enum { VDT_NONE = 0, VDT_CREATED = 1, VDT_STARTED = 2 };

/* Statistics the engine would measure; nothing is measured here, so they stay zero. */
static int64_t zero_block[512];

static struct {
    state_cb on_state;
    int state;
    int echo, agc, speaker_muted, mic_muted, speaker_level, mic_level;
    float mic_gain;
    int audio_dir, video_dir, video_enabled, capture_running, receive_rate;
    char mic[256], speaker[256], camera[256];
} vm = { 0, VM_NONE, 0, 0, 0, 0, 100, 100, 0.0f, 0, 0, 0, 0, 0, "", "", "" };

static void vm_set_state(int state)
{
    vm.state = state;
    if (vm.on_state) vm.on_state(state, 0);
}

static void keep(char *dst, const char *src)
{
    strncpy(dst, src ? src : "", 255);
    dst[255] = 0;
}

static int give(const char *src, char *buf, unsigned size)
{
    if (!buf || size == 0) return -1;
    strncpy(buf, src, size - 1);
    buf[size - 1] = 0;
    return 0;
}

/* ---- main voice meeting ---- */
int TOVoicemeetingCreate(state_cb cb, notice_cb message, int_cb net, int_cb common)
{
    (void)message; (void)net; (void)common;
    vm.on_state = cb;
    vm_set_state(VM_CREATED);
    return 0;
}
int TOVoicemeetingInit(int video, unsigned short a, unsigned short b, unsigned short udp, unsigned short tcp, unsigned short tls)
{
    (void)a; (void)b; (void)udp; (void)tcp; (void)tls;
    vm.video_enabled = video;
    vm_set_state(VM_INITIALIZED);
    return 0;
}
static int vm_connect(void) { vm_set_state(VM_CONNECTED); return 0; }
int TOVoicemeetingConnect(const char *h, const char *i, const char *p, const char *c) { (void)h; (void)i; (void)p; (void)c; return vm_connect(); }
int TOVoicemeetingConnectSD(const char *h, const char *i, const char *p, const char *c) { (void)h; (void)i; (void)p; (void)c; return vm_connect(); }
int TOVoicemeetingConnectHD(const char *h, const char *i, const char *p, const char *c) { (void)h; (void)i; (void)p; (void)c; return vm_connect(); }
int TOVoicemeetingConnectDS(const char *h, const char *i, const char *p, const char *c) { (void)h; (void)i; (void)p; (void)c; return vm_connect(); }
int TOVoicemeetingConnectAS_NEW(const char *h, const char *i, const char *p, const char *c, unsigned w, int mode,
                                int desktop, void *size_cb, unsigned pid, int tree, int audio)
{
    (void)h; (void)i; (void)p; (void)c; (void)w; (void)mode; (void)desktop; (void)size_cb; (void)pid; (void)tree; (void)audio;
    return vm_connect();
}
int TOVoicemeetingReConnect(int quality, int core) { (void)quality; (void)core; return vm_connect(); }
int TOVoicemeetingHangup(void) { vm_set_state(VM_TERMINATED); return 0; }
void TOVoicemeetingExit(void) { vm_set_state(VM_STOPPED); }
void TOVoicemeetingDestroy(void) { vm.on_state = 0; vm.state = VM_NONE; }
int TOVoicemeetingGetState(void) { return vm.state; }
int LHGetState(void) { return vm.state; }

void TOVoicemeetingSetInfoCallback(void *cb) { (void)cb; }
void TOVoicemeetingChangeVConf(const char *conf) { (void)conf; }
int TOVoicemeetingSetTunnelSettings(int use, const char *host, unsigned short port, const char *proxy, unsigned short pport,
                                    const char *name, const char *pass)
{
    (void)use; (void)host; (void)port; (void)proxy; (void)pport; (void)name; (void)pass;
    return 0;
}
int TOVoicemeetingSetVP8EncCpuused(const char *cpuused) { (void)cpuused; return 0; }
int TOVoicemeetingIsSupportAudioCapture(void) { return 1; }

int TOVoicemeetingSetSpeakerDevice(const char *id) { keep(vm.speaker, id); return 0; }
int TOVoicemeetingSetMicDevice(const char *id, int mutestart) { keep(vm.mic, id); vm.mic_muted = mutestart; return 0; }
int TOVoicemeetingGetSpeakerDevice(char *buf, unsigned size) { return give(vm.speaker, buf, size); }
int TOVoicemeetingGetMicDevice(char *buf, unsigned size) { return give(vm.mic, buf, size); }
int TOVoicemeetingSetVideoDevice(const char *name, const char *mf, const char *ds, int core) { (void)mf; (void)ds; (void)core; keep(vm.camera, name); return 0; }
int TOVoicemeetingGetVideoDevice(char *buf, unsigned size) { return give(vm.camera, buf, size); }
int TOVoicemeetingShowPropertyVideoDevice(const char *name) { (void)name; return 0; }

void TOVoicemeetingSetEchoCanceling(int echo, int delay) { (void)delay; vm.echo = echo; }
int TOVoicemeetingGetEchoCancelingEnabled(void) { return vm.echo; }
void TOVoicemeetingSetAgc(int mic, int from, int to, int mode, int target, int speaker, int limiter, int level)
{
    (void)from; (void)to; (void)mode; (void)target; (void)speaker; (void)limiter; (void)level;
    vm.agc = mic;
}
int TOVoicemeetingGetAgcEnabled(void) { return vm.agc; }
void TOVoicemeetingSetHP(int on) { (void)on; }
void TOVoicemeetingSetNS(int on, int level) { (void)on; (void)level; }
int TOVoicemeetingSetSpeakerAgcTarget(int target) { (void)target; return 0; }

void TOVoicemeetingSetSpeakerMute(int muted) { vm.speaker_muted = muted; }
int TOVoicemeetingIsSpeakerMuted(void) { return vm.speaker_muted; }
void TOVoicemeetingSetMicMute(int muted) { vm.mic_muted = muted; }
int TOVoicemeetingIsMicMuted(void) { return vm.mic_muted; }
void TOVoicemeetingSetSpeakerLevel(int level) { vm.speaker_level = level; }
int TOVoicemeetingGetSpeakerLevel(void) { return vm.speaker_level; }
void TOVoicemeetingSetMicLevel(int level) { vm.mic_level = level; }
int TOVoicemeetingGetMicLevel(void) { return vm.mic_level; }
void TOVoicemeetingSetMicGain(float gain) { vm.mic_gain = gain; }
float TOVoicemeetingGetMicGain(void) { return vm.mic_gain; }
void TOVoicemeetingSetLimitBandwidth(int limit) { (void)limit; }

int TOVoicemeetingSetAudioDirection(int dir) { vm.audio_dir = dir; return 0; }
int TOVoicemeetingGetAudioDirection(void) { return vm.audio_dir; }
int TOVoicemeetingSetVideoDirection(int dir) { vm.video_dir = dir; return 0; }
int TOVoicemeetingGetVideoDirection(void) { return vm.video_dir; }
int TOVoicemeetingSetVideoEnable(int on) { vm.video_enabled = on; return 1; }
int TOVoicemeetingIsVideoEnabled(void) { return vm.video_enabled; }
int TOVoicemeetingSetVideoCaptureEnable(int on, int core) { (void)core; vm.capture_running = on; return 0; }
int TOVoicemeetingIsVideoCaptureRunning(void) { return vm.capture_running; }
int TOVoicmeetingSetVideoHandle(void *main, void *self, int core) { (void)main; (void)self; (void)core; return 0; }
int TOVoicemeetingSetDesktopCapture(void) { return 0; }
int TOVoicemeetingSetApplicationCapture(unsigned w) { (void)w; return 0; }
int TOVoicemeetingStopUICapture(void) { return 0; }

void TOVoiceMeetingConfig_SetJSON(const char *json) { (void)json; }
void RegisterName(const char *name) { (void)name; }
void TOVoiceMeeting_SendDTMFTONE(char tone, int ms) { (void)tone; (void)ms; }
void SetMJPGHIDEFlag(int hide) { (void)hide; }
int TOVoicemeetingSendtVideoFir(void) { return 0; }
void TOVoicemeetingResetManually(void) { }
int TOVoicemeetingSetReceiveRate(int rate) { vm.receive_rate = rate; return 0; }
int TOVoicemeetingSetReceiveRateParam_Force(int rate) { vm.receive_rate = rate; return 0; }
int TOVoicemeetingGetReceiveRate(void) { return vm.receive_rate; }
int TOVoicemeetingGetLastMode(void) { return 0; }
float TOVoicemeetingGetCurrentQuality(void) { return 0.0f; }
void *TOVoicemeetingGetBitrate(void) { return zero_block; }
void *TOVoicemeetingGetMainBitrate(void) { return zero_block; }

int TOVoicemeetingSetCameraPicture(void *jpeg, int size, int core) { (void)jpeg; (void)size; (void)core; return 1; }
int TOVoicemeetingSetBgMask(int on, float a, float b, void *pic, int w, int h, int bits, int core)
{
    (void)on; (void)a; (void)b; (void)pic; (void)w; (void)h; (void)bits; (void)core;
    return 1;
}
/* file and mutex names arrive as UTF-16 (CharSet.Unicode) */
int TOVoicemeetingStartRecording(const uint16_t *file, int mode, void *image, const uint16_t *mutex, int w, int h, float fps, unsigned bps)
{
    (void)file; (void)mode; (void)image; (void)mutex; (void)w; (void)h; (void)fps; (void)bps;
    return 1;
}
int TOVoicemeetingStopRecording(void) { return 1; }
int TOVoicemeetingStartAppAudioCapture(unsigned pid) { (void)pid; return 1; }
int TOVoicemeetingStopAppAudioCapture(void) { return 1; }

/* ---- echo-canceller test ---- */
static int_cb ec_on_state;
static void ec_set_state(int state) { if (ec_on_state) ec_on_state(state); }
int TOECCreate(int_cb cb, void *info, void *common) { (void)info; (void)common; ec_on_state = cb; ec_set_state(EC_CREATED); return 0; }
int TOECInit(void) { ec_set_state(EC_INITIALIZED); return 0; }
int TOECTestEC(void *result) { (void)result; ec_set_state(EC_STARTED); return 0; }
void TOECEndTestEC(void) { }
int TOECDestroy(void) { ec_on_state = 0; return 0; }
int TOECSetSpeakerDevice(const char *id) { (void)id; return 0; }
int TOECSetMicDevice(const char *id) { (void)id; return 0; }
int TOECChangeTestStep(int step) { (void)step; return 0; }
void TOECUpdateVoiceTesterFilePath(const char *path) { (void)path; }
void TOECSetAgc(int mic, int from, int to, int mode, int target, int speaker, int limiter, int level)
{
    (void)mic; (void)from; (void)to; (void)mode; (void)target; (void)speaker; (void)limiter; (void)level;
}
void TOECSetHP(int on) { (void)on; }
void TOECSetNS(int on, int level) { (void)on; (void)level; }
void TOECSetMicLevel(int level) { (void)level; }
void TOECSetToneFrequency(int hz) { (void)hz; }
void TOECSetSilentMode(int silent) { (void)silent; }

/* ---- video device test ---- */
static int_cb vdt_on_state;
int TOVideoDevTestCreate(int_cb cb, void *common) { (void)common; vdt_on_state = cb; if (cb) cb(VDT_CREATED); return 0; }
int TOVideoDevTestEnable(int on) { if (vdt_on_state) vdt_on_state(on ? VDT_STARTED : VDT_CREATED); return 0; }
void TOVideoDevTestDestroy(void) { vdt_on_state = 0; }

/* ---- sub-video calls, one slot per call number ---- */
#define SB_SLOTS 32
static struct sb { int used, call, state, receive_rate; sb_state_cb on_state; } sb[SB_SLOTS];

static struct sb *sb_slot(int call)
{
    int i, free_at = -1;
    for (i = 0; i < SB_SLOTS; i++) {
        if (sb[i].used && sb[i].call == call) return &sb[i];
        if (!sb[i].used && free_at < 0) free_at = i;
    }
    if (free_at < 0) return &sb[0];
    memset(&sb[free_at], 0, sizeof sb[free_at]);
    sb[free_at].used = 1;
    sb[free_at].call = call;
    return &sb[free_at];
}
static int sb_set_state(int call, int state)
{
    struct sb *s = sb_slot(call);
    s->state = state;
    if (s->on_state) s->on_state(call, state, 0);
    return 0;
}
int TOSBCreate(int call, sb_state_cb cb, sb_notice_cb message) { (void)message; sb_slot(call)->on_state = cb; return sb_set_state(call, SB_CREATED); }
int TOSBInit(int call, int video, unsigned short a, unsigned short b, unsigned short udp, unsigned short tcp, unsigned short tls)
{
    (void)video; (void)a; (void)b; (void)udp; (void)tcp; (void)tls;
    return sb_set_state(call, SB_INITIALIZED);
}
int TOSBSetTunnelSettings(int call, int use, const char *host, unsigned short port, const char *proxy, unsigned short pport,
                          const char *name, const char *pass)
{
    (void)call; (void)use; (void)host; (void)port; (void)proxy; (void)pport; (void)name; (void)pass;
    return 0;
}
int TOSBConnect(int call, const char *i, const char *p, const char *c) { (void)i; (void)p; (void)c; return sb_set_state(call, SB_CONNECTED); }
int TOSBHangup(int call) { return sb_set_state(call, SB_TERMINATED); }
void TOSBExit(int call) { sb_set_state(call, SB_STOPPED); }
void TOSBDestroy(int call) { sb_slot(call)->used = 0; }
int TOSBSetVideoDirection(int call, int dir) { (void)call; (void)dir; return 0; }
void TOSBSetVideoHandle(int call, void *handle) { (void)call; (void)handle; }
void *TOSBGetBitrate(int call) { (void)call; return zero_block; }
void TOSBResetManually(int call) { (void)call; }
int TOSBSetReceiveRate(int call, int rate) { sb_slot(call)->receive_rate = rate; return 0; }
int TOSBSetReceiveRateParam_Force(int call, int rate) { sb_slot(call)->receive_rate = rate; return 0; }
int TOSBGetReceiveRate(int call) { return sb_slot(call)->receive_rate; }
float TOSBGetCurrentQuality(int call) { (void)call; return 0.0f; }
void RegisterNameSB(int call, const char *name) { (void)call; (void)name; }
int TOSBVoicemeetingSendtVideoFir(int call) { (void)call; return 0; }

/* ---- statistics read by 016's TOVMAdapter: nothing is measured, so all zero ---- */
void *LHGetBitrate(void) { return zero_block; }
void *LHGetLIMITATION(void) { return zero_block; }
void *LHGetHackInfo(void) { return zero_block; }
int LHGetCpuScore(void) { return 0; }
unsigned LHGetSleepTime(void) { return 0; }
void *TOVoicemeetingGetOrtpQueueInfo(void) { return zero_block; }
int TOVoicemeetingGetAecAvailTime(void) { return 0; }
int TOVoicemeetingGetAecAvailMinTime(void) { return 0; }
void *TOVoicemeetingGetWebRTCAECRunningInfo(void) { return zero_block; }
void *TOVoicemeetingGetOpusEcnRunningInfo(void) { return zero_block; }

/*
 * Stand-in for TMGIOLUSBIF20_271.DLL, the Windows driver library of the IO-Link USB master
 * (product code "USB20020F") that JALVARIO wraps through P/Invoke.
 *
 * It exports the 18 of the entry points JALVARIO imports that the program calls (through the JALVARIO
 * methods it uses), with the packed (Pack = 1) layouts of clsTMGIOLUSBIF20_DLL, and simulates
 * one USB master with two ports; port 0 carries one IO-Link valve electronic (the IO-Link type
 * of the shipped device catalogue): Direct Parameter Page 1
 * with vendor and device id, an ISDU store by index and subindex (written values are read back,
 * unknown indexes answer ISDU error 0x8011), system commands, device passwords, process data
 * (4 bytes out: control word and setpoint, 8 bytes in: status word, actual value and two monitor
 * channels), events, the firmware update state sequence and data logging into a buffer.
 *
 * Built by JALVARIO/JALVARIO.csproj as libTMGIOLUSBIF20_271.DLL.so, the name .NET probes for
 * on Linux, and copied next to every assembly that references JALVARIO.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

/* eError of clsTMGIOLUSBIF20 */
#define RET_OK 0
#define RET_INTERNAL_ERROR (-1)
#define RET_DEVICE_NOT_AVAILABLE (-2)
#define RET_NO_EVENT (-8)
#define RET_UNKNOWN_HANDLE (-7)
#define RET_WRONG_PARAMETER (-10)
#define RET_STATE_CONFLICT (-12)

/* eFwUpdateReturnValue */
#define FW_RET_OK 0
#define FW_WRONG_VENDORID 2
#define FW_WRONG_HWKEY 4
#define FW_BLOB_ERROR 8

/* eFwUpdateState */
enum { FW_IDLE, FW_IDENTIFICATION, FW_VERIFICATION, FW_PASSWORD, FW_SWITCHTOBOOTLOADER, FW_WAITREBOOT,
       FW_STARTDOWNLOAD, FW_DOWNLOADFIRMWARE, FW_ACTIVATENEWFIRMWARE, FW_WAITACTIVATE, FW_CHECKNEWFIRMWARE, FW_ERROR };

#pragma pack(push, 1)
typedef struct { uint8_t PortModeDetails, TargetMode, CRID, DSConfigure, Synchronisation; uint8_t FunctionID[2];
                 uint8_t InspectionLevel; uint8_t VendorID[2]; uint8_t DeviceID[3]; uint8_t SerialNumber[16];
                 uint8_t InputLength, OutputLength; } TPortConfiguration;
typedef struct { uint8_t COM[10]; uint8_t DirectParameterPage[16]; uint8_t ActualMode, DeviceStatus, CurrentBaudrate; } TInfoEx;
typedef struct { char Version[13]; uint8_t Major, Minor, Build, MajorStack, MinorStack, BuildStack; } TMasterInfo;
typedef struct { uint8_t Result[256]; uint16_t Index; uint8_t SubIndex, Length, ErrorCode, AdditionalCode; } TParameter;
typedef struct { uint16_t Number, Port, EventCode; uint8_t Instance, Mode, Type, PDValid, LocalGenerated; } TEvent;
typedef struct { uint16_t vendorID; uint8_t fwPasswordRequired; char hwKey[65]; uint32_t pFirmware, fwLength; } TFwUpdateInfo;
typedef struct { uint8_t executedState, errorCode, additionalCode; int32_t dllReturnValue; uint32_t Position;
                 uint8_t PercentComplete, nextState; } TBLOBStatus;
typedef struct { uint8_t executedState, errorCode, additionalCode; int32_t dllReturnValue, blobReturnValue;
                 uint8_t nextState; TBLOBStatus BlobStatus; } TFWUpdateState;
#pragma pack(pop)

/* ---- the simulated device on port 0 ---- */
#define VENDOR_ID 0x0123
#define DEVICE_ID 0x004567
#define PD_IN_LEN 8
#define PD_OUT_LEN 4
#define HW_KEY "VE-IOL-HW1"

#define ACC_RO 1
#define ACC_WO 2
#define ACC_RW 3

typedef struct { uint16_t index; uint8_t sub; uint8_t access; uint8_t max; uint8_t len; uint8_t data[64]; uint8_t dflt[64]; uint8_t dlen; } Isdu;

/* Indexes 16..24 and 36 are the IO-Link standard identification and status objects, 2 is the
   standard system command; 64..70 are the valve's parameters as the shipped catalogue lists them
   for device id 17767 / vendor id 291; 3516 and 3517 select the measurement points of the two
   monitor channels; the rest are the valve's system command and password objects. */
static Isdu isdu[] = {
    { 2, 0, ACC_WO, 1 },                      /* SystemCommand */
    { 16, 0, ACC_RO, 32 }, { 17, 0, ACC_RO, 32 }, { 18, 0, ACC_RO, 32 }, { 19, 0, ACC_RO, 32 },
    { 20, 0, ACC_RO, 32 }, { 21, 0, ACC_RO, 16 }, { 22, 0, ACC_RO, 16 }, { 23, 0, ACC_RO, 16 },
    { 24, 0, ACC_RW, 32 },                    /* application specific tag */
    { 36, 0, ACC_RO, 1 },                     /* device status */
    { 64, 0, ACC_RW, 1 },                     /* ramp type */
    { 65, 0, ACC_RW, 2 }, { 66, 0, ACC_RW, 2 },  /* ramp up / down time, ms */
    { 67, 0, ACC_RW, 1 },                     /* device local (boolean) */
    { 68, 0, ACC_RW, 2 },                     /* offset adjustment, 0.1 % */
    { 70, 0, ACC_RO, 2 },                     /* error mask: bit 8 solenoid fault */
    { 85, 0, ACC_WO, 1 },                     /* calculate checksum */
    { 3516, 0, ACC_RW, 1 }, { 3517, 0, ACC_RW, 1 },
    { 4001, 0, ACC_WO, 1 },                   /* vendor system command */
    { 4002, 0, ACC_WO, 16 },                  /* production password */
    { 4003, 0, ACC_WO, 16 },                  /* firmware password */
    { 4961, 0, ACC_WO, 1 },                   /* calculate linearization */
    { 10001, 0, ACC_WO, 1 },                  /* update customer area */
    { 10002, 0, ACC_WO, 16 },                 /* customer area password */
};
#define ISDU_COUNT (sizeof(isdu) / sizeof(isdu[0]))

static const char *production_password = "valve-prod";
static const char *customer_password = "Kunde2026";          /* the catalogue's customer area */
static const char *firmware_password = "firmware";

static Isdu *find(uint16_t index, uint8_t sub, int *indexKnown)
{
    *indexKnown = 0;
    for (size_t i = 0; i < ISDU_COUNT; i++)
    {
        if (isdu[i].index == index)
        {
            *indexKnown = 1;
            if (isdu[i].sub == sub)
                return &isdu[i];
        }
    }
    return NULL;
}

static void put(uint16_t index, uint8_t sub, const void *data, uint8_t len)
{
    int known;
    Isdu *p = find(index, sub, &known);
    if (p == NULL)
        return;
    memcpy(p->data, data, len);
    p->len = len;
}

static void put_str(uint16_t index, const char *s) { put(index, 0, s, (uint8_t)strlen(s)); }

static void put_u16(uint16_t index, uint8_t sub, int v)
{
    uint8_t b[2] = { (uint8_t)((v >> 8) & 0xFF), (uint8_t)(v & 0xFF) };
    put(index, sub, b, 2);
}

static char firmware_revision[17] = "1.2.0";
static uint8_t fault;
static const uint8_t failure = 4;                       /* device status "failure" */
static uint16_t event_code_pending[16];
static uint8_t event_type_pending[16];
static uint8_t event_mode_pending[16];
static int events;

static void queue_event(uint16_t code, uint8_t type, uint8_t mode)
{
    if (events < 16)
    {
        event_code_pending[events] = code;
        event_type_pending[events] = type;
        event_mode_pending[events] = mode;
        events++;
    }
}

static void load_defaults(void)
{
    uint8_t one = 1, zero = 0;
    put_str(16, "Valve Electronics");
    put_str(17, "Hydraulic valve electronics");
    put_str(18, "IOL-DFP-01");
    put_str(19, "4567");
    put_str(20, "Proportional valve amplifier, IO-Link");
    put_str(21, "SN000123");
    put_str(22, "HW1");
    put_str(23, firmware_revision);
    put_str(24, "***");
    put(36, 0, &zero, 1);
    put(64, 0, &zero, 1);
    put_u16(65, 0, 100);
    put_u16(66, 0, 100);
    put(67, 0, &one, 1);
    put_u16(68, 0, 0);
    put_u16(70, 0, 0);
    put(3516, 0, &zero, 1);
    put(3517, 0, &one, 1);
    for (size_t i = 0; i < ISDU_COUNT; i++)
    {
        memcpy(isdu[i].dflt, isdu[i].data, isdu[i].len);
        isdu[i].dlen = isdu[i].len;
    }
}

static void restore_defaults(void)
{
    for (size_t i = 0; i < ISDU_COUNT; i++)
    {
        if (isdu[i].access == ACC_RW)
        {
            memcpy(isdu[i].data, isdu[i].dflt, isdu[i].dlen);
            isdu[i].len = isdu[i].dlen;
        }
    }
}

/* ---- master state ---- */
#define MASTER_NAME "TMG0001"
static int handle;                 /* 0 = not created */
static int port_mode[2];           /* target mode per port, 0 = NC */
static uint8_t pd_out[2][32];      /* outputs written by the master (control word, setpoint) */
static uint8_t pd_in[PD_IN_LEN];   /* inputs read from the device */
static int pd_out_valid;

static int logging_port = -1;
static uint32_t logging_sample_us;
static struct timespec logging_last;

/* firmware update */
static int fw_state = FW_IDLE;
static int fw_percent;
static char fw_new_revision[17];
static uint32_t fw_length;

static int operating(uint32_t port) { return port == 0 && (port_mode[0] == 0x0C || port_mode[0] == 0x0A); }

/* One cycle of the valve: the status word follows the control word, the actual value moves
   halfway to the setpoint, channel 1 shows the setpoint, channel 2 the deviation. A setpoint
   beyond +-10000 while active is a solenoid fault (error mask bit 8, error event 0x7710) until the
   control word's R bit resets it. */
static void device_cycle(void)
{
    uint8_t cw = pd_out[0][0];
    int target = (int16_t)((pd_out[0][2] << 8) | pd_out[0][3]);
    int actual = (int16_t)((pd_in[2] << 8) | pd_in[3]);
    if ((cw & 0x08) && fault)
    {
        fault = 0;                                      /* R: reset fault */
        put_u16(70, 0, 0);
        put(36, 0, &fault, 1);
        queue_event(0x7710, 0x30, 0x80);
    }
    if ((cw & 0x04) && !(cw & 0x03) && !fault && pd_out_valid && (target > 10000 || target < -10000))
    {
        fault = 1;
        put_u16(70, 0, 0x0100);
        put(36, 0, &failure, 1);
        queue_event(0x7710, 0x30, 0xC0);
    }
    uint8_t sw0 = 0, sw1 = 0x20 | 0x40;                 /* HW enable, UB H-bridge */
    if (cw & 0x01)
        sw0 |= 0x01;                                    /* D: disabled */
    else if (cw & 0x02)
        sw0 |= 0x02;                                    /* H: hold */
    else if ((cw & 0x04) && !fault && pd_out_valid)
        sw0 |= 0x04 | 0x10;                             /* M: active, control */
    if (!fault)
        sw0 |= 0x08;                                    /* ready */
    if (sw0 & 0x04)
    {
        int step = (target - actual) / 2;
        if (step != 0)
            sw1 |= 0x01;                                /* ramping */
        actual += step == 0 ? target - actual : step;
    }
    if (actual == target)
        sw1 |= 0x80;                                    /* position ok */
    pd_in[0] = sw0;
    pd_in[1] = sw1;
    pd_in[2] = (uint8_t)((actual >> 8) & 0xFF);
    pd_in[3] = (uint8_t)(actual & 0xFF);
    pd_in[4] = (uint8_t)((target >> 8) & 0xFF);
    pd_in[5] = (uint8_t)(target & 0xFF);
    pd_in[6] = (uint8_t)(((target - actual) >> 8) & 0xFF);
    pd_in[7] = (uint8_t)((target - actual) & 0xFF);
}

static uint32_t state_byte(uint32_t port)
{
    if (!operating(port))
        return 0x80;                                    /* valid, device lost */
    uint32_t s = 0x80 | (port_mode[0] == 0x0C ? 0x01 : 0x02) | 0x08;
    if (events > 0)
        s |= 0x04;
    return s;
}

static int check(int h) { return handle != 0 && h == handle ? RET_OK : RET_UNKNOWN_HANDLE; }

EXPORT int IOL_GetUSBDevices(uint8_t *entries, int max)
{
    if (max < 1)
        return 0;
    memset(entries, 0, 124);
    strcpy((char *)entries, MASTER_NAME);
    strcpy((char *)entries + 8, "USB20020F");
    strcpy((char *)entries + 24, "USB IO-Link Master (simulated)");
    return 1;
}

EXPORT int IOL_Create(const char *device)
{
    if (device == NULL || strcmp(device, MASTER_NAME) != 0)
        return 0;
    handle = 0x4711;
    memset(port_mode, 0, sizeof(port_mode));
    memset(pd_out, 0, sizeof(pd_out));
    memset(pd_in, 0, sizeof(pd_in));
    pd_out_valid = 0;
    events = 0;
    fault = 0;
    fw_state = FW_IDLE;
    logging_port = -1;
    load_defaults();
    return handle;
}

EXPORT int IOL_Destroy(int h)
{
    int r = check(h);
    if (r == RET_OK)
        handle = 0;
    return r;
}

EXPORT int IOL_GetMasterInfo(int h, TMasterInfo *info)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    memset(info, 0, sizeof(*info));
    strcpy(info->Version, "V2.71");
    info->Major = 2; info->Minor = 7; info->Build = 1;
    info->MajorStack = 1; info->MinorStack = 1; info->BuildStack = 2;
    return RET_OK;
}

EXPORT int IOL_SetPortConfig(int h, uint32_t port, TPortConfiguration *cfg)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (port > 1)
        return RET_WRONG_PARAMETER;
    port_mode[port] = cfg->TargetMode;
    if (port == 0 && cfg->TargetMode == 0)
        pd_out_valid = 0;
    return RET_OK;
}

EXPORT int IOL_GetModeEx(int h, uint32_t port, TInfoEx *info, int onlyStatus)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (port > 1)
        return RET_WRONG_PARAMETER;
    memset(info, 0, sizeof(*info));
    info->DeviceStatus = (uint8_t)state_byte(port);
    if (!operating(port))
        return RET_OK;
    info->ActualMode = 0x01;                            /* IOLINK */
    info->CurrentBaudrate = 2;                          /* COM2 */
    uint8_t *dpp = info->DirectParameterPage;
    dpp[1] = 0x20;                                      /* master cycle time 3.2 ms */
    dpp[2] = 0x10;                                      /* min cycle time 1.6 ms */
    dpp[3] = 0x2B;
    dpp[4] = 0x11;                                      /* revision 1.1 */
    dpp[5] = 0x80 | (PD_IN_LEN - 1);
    dpp[6] = 0x80 | (PD_OUT_LEN - 1);
    dpp[7] = (VENDOR_ID >> 8) & 0xFF;
    dpp[8] = VENDOR_ID & 0xFF;
    dpp[9] = (DEVICE_ID >> 16) & 0xFF;
    dpp[10] = (DEVICE_ID >> 8) & 0xFF;
    dpp[11] = DEVICE_ID & 0xFF;
    return RET_OK;
}

EXPORT int IOL_SetCommand(int h, uint32_t port, uint32_t cmd)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (!operating(port))
        return RET_STATE_CONFLICT;
    if (cmd == 6)
        pd_out_valid = 1;
    else if (cmd == 7)
        pd_out_valid = 0;
    else if (cmd != 5 && cmd != 9)                      /* FALLBACK, RESTART */
        return -11;                                     /* WRONG_COMMAND */
    return RET_OK;
}

EXPORT int IOL_DS_Command(int h, uint32_t port, uint32_t cmd)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (!operating(port))
        return RET_STATE_CONFLICT;
    return cmd >= 1 && cmd <= 3 ? RET_OK : -11;
}

EXPORT int IOL_TransferProcessData(int h, uint32_t port, uint8_t *out, uint32_t lenOut, uint8_t *in, uint32_t *lenIn, uint32_t *status)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (!operating(port))
        return RET_STATE_CONFLICT;
    if (*lenIn < PD_IN_LEN)
        return RET_WRONG_PARAMETER;
    memcpy(pd_out[port], out, lenOut < PD_OUT_LEN ? lenOut : PD_OUT_LEN);   /* bytes beyond the device's output length are ignored */
    device_cycle();
    memcpy(in, pd_in, PD_IN_LEN);
    *lenIn = PD_IN_LEN;
    *status = state_byte(port);
    return RET_OK;
}

/* ---- ISDU ---- */
static int isdu_error(TParameter *p, uint8_t additional)
{
    p->ErrorCode = 0x80;
    p->AdditionalCode = additional;
    p->Length = 0;
    return RET_OK;
}

static int password_matches(const TParameter *p, const char *password)
{
    return p->Length == strlen(password) && memcmp(p->Result, password, p->Length) == 0;
}

/* Checks handle and port and finds the object; a missing object or one that refuses the access
   answers an ISDU error (index / subindex not available, access denied) and gives NULL. */
static Isdu *lookup(int h, uint32_t port, TParameter *p, int refusedAccess, int *ret)
{
    *ret = check(h) != RET_OK ? RET_UNKNOWN_HANDLE : !operating(port) ? RET_STATE_CONFLICT : RET_OK;
    if (*ret != RET_OK)
        return NULL;
    p->ErrorCode = 0;
    p->AdditionalCode = 0;
    int known;
    Isdu *e = find(p->Index, p->SubIndex, &known);
    if (e == NULL)
        isdu_error(p, known ? 0x12 : 0x11);
    else if (e->access == refusedAccess)
        isdu_error(p, 0x23);
    return e == NULL || e->access == refusedAccess ? NULL : e;
}

EXPORT int IOL_ReadReq(int h, uint32_t port, TParameter *p)
{
    int ret;
    Isdu *e = lookup(h, port, p, ACC_WO, &ret);
    if (e == NULL)
        return ret;
    memcpy(p->Result, e->data, e->len);
    p->Length = e->len;
    return RET_OK;
}

EXPORT int IOL_WriteReq(int h, uint32_t port, TParameter *p)
{
    int ret;
    Isdu *e = lookup(h, port, p, ACC_RO, &ret);
    if (e == NULL)
        return ret;
    if (p->Length > e->max)
        return isdu_error(p, 0x33);                     /* length overrun */
    switch (p->Index)
    {
        case 2:
            if (p->Result[0] == 0x81 || p->Result[0] == 0x82)
                restore_defaults();                     /* restore customer area / factory */
            else if (p->Result[0] != 0x05 && p->Result[0] != 0x80 && p->Result[0] != 0x83)
                return isdu_error(p, 0x36);             /* function not available */
            return RET_OK;
        case 4001:
            if (p->Result[0] < 1 || p->Result[0] > 6)
                return isdu_error(p, 0x30);             /* value out of range */
            return RET_OK;
        case 85:
        case 4961:
        case 10001:
            return RET_OK;
        case 4002:
            return password_matches(p, production_password) ? RET_OK : isdu_error(p, 0x23);
        case 4003:
            return password_matches(p, firmware_password) ? RET_OK : isdu_error(p, 0x23);
        case 10002:
            return password_matches(p, customer_password) ? RET_OK : isdu_error(p, 0x23);
    }
    if (e->max <= 2 && p->Length != e->max)
        return isdu_error(p, p->Length > e->max ? 0x33 : 0x34);
    memcpy(e->data, p->Result, p->Length);
    e->len = p->Length;
    queue_event(0xFF91, 0x10, 0x40);                          /* data storage upload request */
    return RET_OK;
}

EXPORT int IOL_ReadEvent(int h, TEvent *ev, uint32_t *status)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (events == 0)
    {
        *status = state_byte(0);
        return RET_NO_EVENT;
    }
    memset(ev, 0, sizeof(*ev));
    ev->Number = 1;
    ev->Port = 0;
    ev->EventCode = event_code_pending[0];
    ev->Instance = 4;                                   /* APP */
    ev->Mode = event_mode_pending[0];
    ev->Type = event_type_pending[0];
    ev->PDValid = 1;
    memmove(event_code_pending, event_code_pending + 1, sizeof(event_code_pending[0]) * (size_t)(events - 1));
    memmove(event_type_pending, event_type_pending + 1, sizeof(event_type_pending[0]) * (size_t)(events - 1));
    memmove(event_mode_pending, event_mode_pending + 1, sizeof(event_mode_pending[0]) * (size_t)(events - 1));
    events--;
    *status = state_byte(0);
    return RET_OK;
}

/* ---- data logging: one entry per sample time elapsed since the last read ---- */
EXPORT int IOL_StartDataLoggingInBuffer(int h, uint32_t port, uint32_t bufferSize, uint32_t mode, uint32_t *sampleUs)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (!operating(port))
        return RET_STATE_CONFLICT;
    if (*sampleUs < 1000)
        *sampleUs = 1000;                               /* the master samples at most every 1 ms */
    logging_port = (int)port;
    logging_sample_us = *sampleUs;
    clock_gettime(CLOCK_MONOTONIC, &logging_last);
    return RET_OK;
}

EXPORT int IOL_ReadLoggingBuffer(int h, uint32_t *size, uint8_t *data, uint32_t *status)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    if (logging_port < 0)
        return RET_STATE_CONFLICT;
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    long long us = (now.tv_sec - logging_last.tv_sec) * 1000000LL + (now.tv_nsec - logging_last.tv_nsec) / 1000;
    long long samples = us / logging_sample_us;
    const uint32_t entry = 1 + 1 + PD_IN_LEN + 1 + 1 + PD_OUT_LEN;
    uint32_t n = 0;
    while (samples > 0 && n + entry <= *size)
    {
        device_cycle();
        data[n++] = (uint8_t)logging_port;
        data[n++] = PD_IN_LEN + 1;
        memcpy(data + n, pd_in, PD_IN_LEN);
        n += PD_IN_LEN;
        data[n++] = 0;                                  /* inputs valid */
        data[n++] = PD_OUT_LEN;
        memcpy(data + n, pd_out[logging_port], PD_OUT_LEN);
        n += PD_OUT_LEN;
        samples--;
        long long ns = logging_last.tv_nsec + (long long)logging_sample_us * 1000;
        logging_last.tv_sec += ns / 1000000000LL;
        logging_last.tv_nsec = ns % 1000000000LL;
    }
    if (samples > 0)
        logging_last = now;                             /* buffer full: older samples are lost */
    *size = n;
    *status = state_byte((uint32_t)logging_port);
    return RET_OK;
}

EXPORT int IOL_StopDataLogging(int h)
{
    if (check(h) != RET_OK)
        return RET_UNKNOWN_HANDLE;
    logging_port = -1;
    return RET_OK;
}

/* ---- firmware update ---- */
static void fw_report(TFWUpdateState *s, int executed, int next, int blobRet)
{
    memset(s, 0, sizeof(*s));
    s->executedState = (uint8_t)executed;
    s->nextState = (uint8_t)next;
    s->blobReturnValue = blobRet;
    s->BlobStatus.executedState = executed == FW_DOWNLOADFIRMWARE ? 2 : 0;
    s->BlobStatus.nextState = next == FW_DOWNLOADFIRMWARE ? 2 : 0;
    s->BlobStatus.PercentComplete = (uint8_t)fw_percent;
    s->BlobStatus.Position = (uint32_t)((uint64_t)fw_length * (uint32_t)fw_percent / 100);
}

/* Copies the value of attribute name="..." from text into out; 0 when it is missing. */
static int attribute(const char *text, const char *name, char *out, size_t size)
{
    char key[32];
    snprintf(key, sizeof(key), "%s=\"", name);
    const char *p = strstr(text, key);
    if (p == NULL)
        return 0;
    p += strlen(key);
    size_t n = 0;
    while (p[n] != '"' && p[n] != 0 && n + 1 < size)
        n++;
    memcpy(out, p, n);
    out[n] = 0;
    return 1;
}

EXPORT int IOL_FwUpdateStartByMetafile(int h, uint32_t port, const char *file, TFwUpdateInfo *info, TFWUpdateState *s)
{
    fw_percent = 0;
    if (check(h) != RET_OK || !operating(port))
    {
        fw_report(s, FW_IDENTIFICATION, FW_ERROR, 0);
        s->dllReturnValue = check(h) != RET_OK ? RET_UNKNOWN_HANDLE : RET_STATE_CONFLICT;
        return FW_BLOB_ERROR;
    }
    FILE *f = file != NULL ? fopen(file, "rb") : NULL;
    if (f == NULL)
    {
        fw_report(s, FW_IDENTIFICATION, FW_ERROR, 5);   /* CHECKBLOBINFO_FAILED */
        return FW_BLOB_ERROR;
    }
    char text[8192];
    size_t n = fread(text, 1, sizeof(text) - 1, f);
    fseek(f, 0, SEEK_END);
    fw_length = (uint32_t)ftell(f);
    fclose(f);
    text[n] = 0;
    char value[80];
    memset(info, 0, sizeof(*info));
    info->vendorID = VENDOR_ID;
    info->fwPasswordRequired = 1;
    strcpy(info->hwKey, HW_KEY);
    info->fwLength = fw_length;
    if (!attribute(text, "fwRevision", fw_new_revision, sizeof(fw_new_revision)))
    {
        fw_report(s, FW_IDENTIFICATION, FW_ERROR, 5);
        return FW_BLOB_ERROR;
    }
    if (attribute(text, "vendorId", value, sizeof(value)) && strtol(value, NULL, 0) != VENDOR_ID)
    {
        fw_report(s, FW_IDENTIFICATION, FW_ERROR, 0);
        return FW_WRONG_VENDORID;
    }
    if (attribute(text, "hwKey", value, sizeof(value)) && strcmp(value, HW_KEY) != 0)
    {
        fw_report(s, FW_IDENTIFICATION, FW_ERROR, 0);
        return FW_WRONG_HWKEY;
    }
    fw_state = FW_PASSWORD;
    fw_report(s, FW_IDENTIFICATION, FW_PASSWORD, 0);
    return FW_RET_OK;
}

/* Each call executes the pending state and names the next; the download moves 25 % per call. */
EXPORT int IOL_FwUpdateContinue(int h, uint32_t port, const char *password, TFWUpdateState *s)
{
    if (check(h) != RET_OK || fw_state == FW_IDLE || fw_state == FW_ERROR)
    {
        fw_report(s, fw_state, fw_state, 4);            /* STATECONFLICT */
        s->dllReturnValue = RET_STATE_CONFLICT;
        return FW_BLOB_ERROR;
    }
    int executed = fw_state;
    switch (fw_state)
    {
        case FW_PASSWORD:
            if (password == NULL || strcmp(password, firmware_password) != 0)
            {
                fw_state = FW_ERROR;
                fw_report(s, executed, FW_ERROR, 0);
                s->errorCode = 0x80;
                s->additionalCode = 0x23;
                return FW_BLOB_ERROR;
            }
            fw_state = FW_SWITCHTOBOOTLOADER;
            break;
        case FW_SWITCHTOBOOTLOADER: fw_state = FW_WAITREBOOT; break;
        case FW_WAITREBOOT: fw_state = FW_STARTDOWNLOAD; break;
        case FW_STARTDOWNLOAD: fw_state = FW_DOWNLOADFIRMWARE; break;
        case FW_DOWNLOADFIRMWARE:
            fw_percent += 25;
            if (fw_percent >= 100)
            {
                fw_percent = 100;
                fw_state = FW_ACTIVATENEWFIRMWARE;
            }
            break;
        case FW_ACTIVATENEWFIRMWARE: fw_state = FW_WAITACTIVATE; break;
        case FW_WAITACTIVATE: fw_state = FW_CHECKNEWFIRMWARE; break;
        case FW_CHECKNEWFIRMWARE:
            strcpy(firmware_revision, fw_new_revision);
            put_str(23, firmware_revision);
            fw_state = FW_IDLE;
            break;
    }
    fw_report(s, executed, fw_state, 0);
    return FW_RET_OK;
}

EXPORT int IOL_FwUpdateAbort(int h, TFWUpdateState *s)
{
    if (check(h) != RET_OK)
        return FW_BLOB_ERROR;
    int executed = fw_state;
    fw_state = FW_IDLE;
    fw_report(s, executed, FW_IDLE, 8);                 /* BLOB_RET_ERROR_STOPPED */
    return FW_RET_OK;
}

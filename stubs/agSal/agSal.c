/* Stand-in for agSal.dll, the sensor's native access library, which this machine lacks: it
 * simulates on this machine the sensors listed in the file that AGSAL_SENSORS names, each seeing
 * one carrier, and serves AgSalLib.cs's entry points for them. It talks to no network, no server
 * and no device. Built into libagSal.so by src/AgSal/AgSal.csproj.
 *
 * Sensors file, one sensor a line ('#' lines and blank lines are skipped):
 *   name hostname latitude longitude elevation carrierHz [timeSyncAlarms [signalAnalyzerAlarms]]
 * the alarm words in hex. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { ERR_NONE = 0, ERR_PARAM = -8, ERR_INVALID_SENSOR_NAME = -14, ERR_INVALID_REQUEST = -16,
       ERR_NO_SENSORS = -20, ERR_DATA_CHANNEL_NOT_OPEN = -25, ERR_SENSOR_NOT_CONNECTED = -27,
       ERR_BUFFER_TOO_SMALL = -30, ERR_NO_SUCH_ANTENNAPATH = -13 };
enum { SERVICE_IQ = 1, SERVICE_NUM = 3 };
enum { UDP = 0, TCP = 1 };
enum { COMPLEX32 = 0, COMPLEX16 = 1 };
enum { MODE_STREAM = 0, MODE_BLOCK = 1 };
enum { STATE_INIT = 1, STATE_STOPPED, STATE_STREAMING, STATE_BLOCK_TRANSFER = 6 };
enum { MAX_SENSORS = 64, MAX_CONNECTIONS = 32, MAX_STREAMS = 32, MAX_LISTS = 8 };

/* The simulated sensor's attributes. */
#define SAMPLE_RATE_MAX 28e6
#define CENTER_FREQ_MIN 20e6
#define CENTER_FREQ_MAX 6e9
#define ATTENUATION_MIN 0
#define ATTENUATION_MAX 30
#define IQ_SAMPLES_MIN 16
#define IQ_SAMPLES_MAX_16BIT 2097152
#define IQ_SAMPLES_MAX_32BIT 1048576
#define XFER_MAX_TCP 32768
#define XFER_MAX_UDP 4096
#define ANTENNAS 4
#define DATA_FULL_SCALE 1.0
#define VERSION 0x00010000

typedef struct {
    double latitude, longitude, elevation;
    char geographicDatum[64];
    double x_offset, y_offset, z_offset;
    char xyz_unit[32];
    uint32_t latitudeType, longitudeType;
    double rotation;
} Location;

typedef struct {
    char name[64];
    int32_t lastHeardFrom;
    Location location;
    int16_t currentMode, timeSyncAlarms, signalAnalyzerAlarms, systemAlarms;
    char hostname[64];
} SensorStatus;

typedef struct {
    uint32_t version, timestampSeconds, timestampNSeconds, valid, changeIndicator;
    double latitude, longitude, altitude, speed, heading, trackAngle, magneticVariation;
} Gps;

typedef struct {
    uint32_t version, sequenceNumber, numSamples;
    int32_t dataType;
    uint32_t streamIdentifier, userStreamId, timestampSec, timestampNsec, stateEventIndicator,
        rfStatus, changeIndicator, antenna;
    double bandwidth, centerFrequency, scaleToVolts, dataFullScale, attenuation, sampleRate,
        temperature;
    Gps gps;
    int32_t pSamples, reserved;
} IqDataHeader;

typedef struct {
    uint32_t numSamples;
    double sampleRate, centerFrequency, attenuation;
    uint32_t preamp, antenna;
    int32_t iqMode, dataType;
    double maxBufferSeconds;
} IqParameters;

typedef struct { int32_t reserved1, reserved2, reserved3, id; } IqArg;

typedef struct {
    uint32_t type, time;
    char message[81], name[81];
} Event;

typedef int (*IqDataCallback)(IqDataHeader *header);
typedef void (*EventCallback)(Event *e, uint32_t workspace);

typedef struct {
    char name[64], hostname[64];
    double latitude, longitude, elevation, carrier;
    unsigned timeSyncAlarms, signalAnalyzerAlarms;
} Sensor;

typedef struct {
    int used, err, service;
    Sensor sensor;
    EventCallback onEvent;
    uint32_t eventWorkspace;
} Connection;

typedef struct {
    int used, protocol, state;
    uint32_t sensor;                      /* connection handle */
    IqDataCallback callback;
    IqParameters p;
    int32_t userStreamId;
    uint32_t sequence, changes;
    uint64_t sent, left;                  /* samples since start; left of the block */
    struct timespec start;
} Stream;

static Sensor sensors[MAX_SENSORS];
static int numSensors;
static int lists[MAX_LISTS];              /* next sensor of each open list, plus one; 0 = free */
static Connection connections[MAX_CONNECTIONS];
static Stream streams[MAX_STREAMS];
static char smsHost[256];
static short smsPort;

static const char *errorTexts[] = {
    "No error", "Not implemented", "Unknown error", "Busy", "Truncated", "Aborted",
    "No result from the remote call", "Remote call failed", "Invalid parameter",
    "Measurement in progress", "No result", "Sensor name exists", "Invalid calibration file",
    "No such antenna path", "Invalid sensor name", "Invalid measurement id", "Invalid request",
    "Missing map parameters", "Too late", "HTTP transport error", "No sensors",
    "Not enough time series", "Native error", "Bad sensor location", "Data channel open",
    "Data channel not open", "Socket error", "Sensor not connected", "No data available",
    "No spectrum monitoring server", "Buffer too small", "Diagnostic error", "Queue empty"
};

/* Reads the sensors file anew; answers how many sensors it lists. */
static int loadSensors(void)
{
    const char *path = getenv("AGSAL_SENSORS");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[512];
    numSensors = 0;
    if (!f)
        return 0;
    while (numSensors < MAX_SENSORS && fgets(line, sizeof line, f)) {
        Sensor *s = &sensors[numSensors];
        s->timeSyncAlarms = s->signalAnalyzerAlarms = 0;
        if (line[strspn(line, " \t")] != '#' &&
            sscanf(line, "%63s %63s %lf %lf %lf %lf %x %x", s->name, s->hostname, &s->latitude,
                   &s->longitude, &s->elevation, &s->carrier, &s->timeSyncAlarms,
                   &s->signalAnalyzerAlarms) >= 6)
            numSensors++;
    }
    fclose(f);
    return numSensors;
}

static Connection *connection(uint32_t handle)
{
    return handle >= 1 && handle <= MAX_CONNECTIONS && connections[handle - 1].used
        ? &connections[handle - 1] : NULL;
}

static Stream *stream(uint32_t handle)
{
    return handle >= 1 && handle <= MAX_STREAMS && streams[handle - 1].used
        ? &streams[handle - 1] : NULL;
}

/* Records err as the last error of the sensor's calls, and answers it. */
static int done(Connection *c, int err)
{
    if (c)
        c->err = err;
    return err;
}

static int acquiring(const Stream *s)
{
    return s->state == STATE_STREAMING || s->state == STATE_BLOCK_TRANSFER;
}

/* The protocol's maximum of samples a transfer, and the bytes of one sample. */
static int xferMax(const Stream *s)
{
    return s->protocol == TCP ? XFER_MAX_TCP : XFER_MAX_UDP;
}

static int sampleSize(const Stream *s)
{
    return s->p.dataType == COMPLEX16 ? 4 : 8;
}

static void raiseEvent(Stream *s, uint32_t type, const char *message)
{
    Connection *c = connection(s->sensor);
    Event e;
    if (!c->onEvent)
        return;
    memset(&e, 0, sizeof e);
    e.type = type;
    e.time = (uint32_t)time(NULL);
    snprintf(e.message, sizeof e.message, "%s", message);
    snprintf(e.name, sizeof e.name, "%s", c->sensor.name);
    c->onEvent(&e, c->eventWorkspace);
}

static int validAntenna(uint32_t antenna)
{
    return antenna < ANTENNAS ? ERR_NONE : ERR_NO_SUCH_ANTENNAPATH;
}

static int validCenterFrequency(double f)
{
    return f >= CENTER_FREQ_MIN && f <= CENTER_FREQ_MAX ? ERR_NONE : ERR_PARAM;
}

static int validAttenuation(double a)
{
    return a >= ATTENUATION_MIN && a <= ATTENUATION_MAX ? ERR_NONE : ERR_PARAM;
}

static int copyValue(void *buffer, int size, const void *value, int valueSize)
{
    if (size < valueSize)
        return ERR_BUFFER_TOO_SMALL;
    memcpy(buffer, value, valueSize);
    return ERR_NONE;
}

int salOpenSensorList(int *sensorList, int *count)
{
    int i;
    if (loadSensors() == 0)
        return ERR_NO_SENSORS;
    for (i = 0; i < MAX_LISTS && lists[i]; i++)
        ;
    if (i == MAX_LISTS)
        return ERR_PARAM;
    lists[i] = 1;
    *sensorList = i + 1;
    *count = numSensors;
    return ERR_NONE;
}

int salCloseSensorList(int sensorList)
{
    if (sensorList < 1 || sensorList > MAX_LISTS || !lists[sensorList - 1])
        return ERR_PARAM;
    lists[sensorList - 1] = 0;
    return ERR_NONE;
}

int salGetNextSensor(int sensorList, SensorStatus *status)
{
    const Sensor *s;
    int i;
    if (sensorList < 1 || sensorList > MAX_LISTS || !lists[sensorList - 1])
        return ERR_PARAM;
    if (lists[sensorList - 1] > numSensors)
        return ERR_NO_SENSORS;
    s = &sensors[lists[sensorList - 1]++ - 1];
    memset(status, 0, sizeof *status);
    snprintf(status->name, sizeof status->name, "%s", s->name);
    snprintf(status->hostname, sizeof status->hostname, "%s", s->hostname);
    status->lastHeardFrom = (int32_t)time(NULL);
    status->location.latitude = s->latitude;
    status->location.longitude = s->longitude;
    status->location.elevation = s->elevation;
    strcpy(status->location.geographicDatum, "WGS84");
    status->timeSyncAlarms = (int16_t)s->timeSyncAlarms;
    status->signalAnalyzerAlarms = (int16_t)s->signalAnalyzerAlarms;
    for (i = 0; i < MAX_STREAMS; i++)
        if (streams[i].used && acquiring(&streams[i]) &&
            strcmp(connection(streams[i].sensor)->sensor.name, s->name) == 0)
            status->currentMode = 2;      /* WaveformMonitoring */
    return ERR_NONE;
}

int salSetSMSAddress(const char *hostname, short port, const char *directory)
{
    (void)directory;
    if (!hostname || !*hostname)
        return ERR_PARAM;
    snprintf(smsHost, sizeof smsHost, "%s", hostname);
    smsPort = port;
    return ERR_NONE;
}

int salGetSensorAttribute(uint32_t sensorHandle, int attribute, void *value, int size)
{
    static const int ints[] = {
        (int)SAMPLE_RATE_MAX, 15, 1, 0, 0, 0, 0, 0, 0, 0, 0, ATTENUATION_MIN, ATTENUATION_MAX, 10, 0, 1,
        IQ_SAMPLES_MIN, IQ_SAMPLES_MAX_16BIT, IQ_SAMPLES_MAX_32BIT, XFER_MAX_TCP, XFER_MAX_UDP };
    static const double doubles[] = {
        0, 0, 0, 20e6, 15e6, 9e3, CENTER_FREQ_MAX, CENTER_FREQ_MIN, CENTER_FREQ_MAX,
        1.0 };
    Connection *c = connection(sensorHandle);
    char text[64];
    if (!c)
        return ERR_SENSOR_NOT_CONNECTED;
    switch (attribute) {
    case 3: case 4: case 5: case 6: case 7: case 8: case 9:
        return done(c, copyValue(value, size, &doubles[attribute], sizeof(double)));
    case 10: case 14:                     /* resampler and preamplifier: char */
        text[0] = 1;
        return done(c, copyValue(value, size, text, 1));
    case 21: case 22:
        if (attribute == 21)
            strcpy(text, "SIM-1");
        else
            snprintf(text, sizeof text, "SN-%s", c->sensor.name);
        return done(c, copyValue(value, size, text, (int)strlen(text) + 1));
    default:
        if (attribute < 0 || attribute > 20)
            return done(c, ERR_PARAM);
        return done(c, copyValue(value, size, &ints[attribute], sizeof(int)));
    }
}

int salGetErrno(uint32_t sensorHandle)
{
    Connection *c = connection(sensorHandle);
    return c ? c->err : ERR_SENSOR_NOT_CONNECTED;
}

int salGetErrorString(int error, int language, char *text, unsigned short length)
{
    if (language != 0 || error > 0 || error < -32)
        return ERR_PARAM;
    if (length > 0)
        snprintf(text, length, "%s", errorTexts[-error]);
    return ERR_NONE;
}

int salGetVersion(int *version)
{
    *version = VERSION;
    return ERR_NONE;
}

int salGetVersionString(char *text, int length)
{
    if (length > 0)
        snprintf(text, length, "agSal stand-in %d.%d (simulated sensors)", VERSION >> 16,
                 VERSION & 0xFFFF);
    return ERR_NONE;
}

int salRegisterEventHandler(uint32_t sensorHandle, EventCallback callback, uint32_t workspace)
{
    Connection *c = connection(sensorHandle);
    if (!c)
        return ERR_SENSOR_NOT_CONNECTED;
    c->onEvent = callback;
    c->eventWorkspace = workspace;
    return done(c, ERR_NONE);
}

int salConnectSensor(uint32_t *sensorHandle, const char *sensorName, const char *application,
                     int reserved)
{
    int i, n;
    (void)application;
    if (reserved != 0)
        return ERR_PARAM;
    n = loadSensors();
    for (i = 0; i < n && (!sensorName || strcmp(sensors[i].name, sensorName) != 0); i++)
        ;
    if (i == n)
        return ERR_INVALID_SENSOR_NAME;
    for (n = 0; n < MAX_CONNECTIONS && connections[n].used; n++)
        ;
    if (n == MAX_CONNECTIONS)
        return ERR_PARAM;
    memset(&connections[n], 0, sizeof connections[n]);
    connections[n].used = 1;
    connections[n].sensor = sensors[i];
    *sensorHandle = n + 1;
    return ERR_NONE;
}

int salDisconnectSensor(uint32_t sensorHandle)
{
    Connection *c = connection(sensorHandle);
    int i;
    if (!c)
        return ERR_SENSOR_NOT_CONNECTED;
    for (i = 0; i < MAX_STREAMS; i++)
        if (streams[i].sensor == sensorHandle)
            streams[i].used = 0;
    c->used = 0;
    return ERR_NONE;
}

int salValidSensorHandle(uint32_t sensorHandle)
{
    return connection(sensorHandle) ? ERR_NONE : ERR_SENSOR_NOT_CONNECTED;
}

int salSetService(uint32_t sensorHandle, int service)
{
    Connection *c = connection(sensorHandle);
    if (!c)
        return ERR_SENSOR_NOT_CONNECTED;
    if (service < 0 || service >= SERVICE_NUM)
        return done(c, ERR_PARAM);
    c->service = service;
    return done(c, ERR_NONE);
}

int salIqOpenDataStream(uint32_t *streamHandle, uint32_t sensorHandle, int protocol,
                        IqDataCallback callback, uint32_t workspace)
{
    Connection *c = connection(sensorHandle);
    int i;
    (void)workspace;
    if (!c)
        return ERR_SENSOR_NOT_CONNECTED;
    if (c->service != SERVICE_IQ)
        return done(c, ERR_INVALID_REQUEST);
    if (protocol != UDP && protocol != TCP)
        return done(c, ERR_PARAM);
    for (i = 0; i < MAX_STREAMS && streams[i].used; i++)
        ;
    if (i == MAX_STREAMS)
        return done(c, ERR_PARAM);
    memset(&streams[i], 0, sizeof streams[i]);
    streams[i].used = 1;
    streams[i].protocol = protocol;
    streams[i].state = STATE_INIT;
    streams[i].sensor = sensorHandle;
    streams[i].callback = callback;
    *streamHandle = i + 1;
    return done(c, ERR_NONE);
}

int salIqCloseDataStream(uint32_t streamHandle)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    s->used = 0;
    return done(connection(s->sensor), ERR_NONE);
}

int salIqSetParameters(uint32_t streamHandle, const IqParameters *p)
{
    Stream *s = stream(streamHandle);
    Connection *c;
    uint32_t maxSamples;
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    c = connection(s->sensor);
    maxSamples = p->dataType == COMPLEX16 ? IQ_SAMPLES_MAX_16BIT : IQ_SAMPLES_MAX_32BIT;
    if (p->numSamples < IQ_SAMPLES_MIN || p->numSamples > maxSamples || p->sampleRate <= 0 ||
        p->sampleRate > SAMPLE_RATE_MAX || validCenterFrequency(p->centerFrequency) ||
        validAttenuation(p->attenuation) || p->preamp > 1 || p->iqMode < MODE_STREAM ||
        p->iqMode > MODE_BLOCK || p->dataType < COMPLEX32 || p->dataType > COMPLEX16)
        return done(c, ERR_PARAM);
    if (validAntenna(p->antenna))
        return done(c, validAntenna(p->antenna));
    s->p = *p;
    s->state = STATE_STOPPED;
    return done(c, ERR_NONE);
}

int salIqStart(uint32_t streamHandle, const IqArg *arg)
{
    Stream *s = stream(streamHandle);
    Connection *c;
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    c = connection(s->sensor);
    if (s->state == STATE_INIT)
        return done(c, ERR_INVALID_REQUEST);
    if (arg->id < 0)
        return done(c, ERR_PARAM);
    s->userStreamId = arg->id;
    s->state = s->p.iqMode == MODE_BLOCK ? STATE_BLOCK_TRANSFER : STATE_STREAMING;
    s->sequence = 0;
    s->sent = 0;
    s->left = s->p.numSamples;
    s->changes = 0xFF;
    clock_gettime(CLOCK_REALTIME, &s->start);
    raiseEvent(s, 1, "IQ stream started");
    return done(c, ERR_NONE);
}

int salIqStop(uint32_t streamHandle)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    if (s->state == STATE_INIT)
        return done(connection(s->sensor), ERR_INVALID_REQUEST);
    s->state = STATE_STOPPED;
    raiseEvent(s, 2, "IQ stream stopped");
    return done(connection(s->sensor), ERR_NONE);
}

int salIqAdjustCenterFrequency(uint32_t streamHandle, double centerFrequency)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    if (validCenterFrequency(centerFrequency))
        return done(connection(s->sensor), ERR_PARAM);
    s->p.centerFrequency = centerFrequency;
    s->changes |= 0x02;
    return done(connection(s->sensor), ERR_NONE);
}

int salIqAdjustAttenuation(uint32_t streamHandle, double attenuation)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    if (validAttenuation(attenuation))
        return done(connection(s->sensor), ERR_PARAM);
    s->p.attenuation = attenuation;
    s->changes |= 0x10;
    return done(connection(s->sensor), ERR_NONE);
}

int salIqAdjustAntenna(uint32_t streamHandle, uint32_t antenna)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    if (validAntenna(antenna))
        return done(connection(s->sensor), validAntenna(antenna));
    s->p.antenna = antenna;
    s->changes |= 0x80;
    return done(connection(s->sensor), ERR_NONE);
}

int salIqSendCommand(uint32_t streamHandle, int command)
{
    Stream *s = stream(streamHandle);
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    if (command != 0)                     /* FlushBuffer */
        return done(connection(s->sensor), ERR_PARAM);
    if (s->state == STATE_BLOCK_TRANSFER) {
        s->left = 0;
        s->state = STATE_STOPPED;
    }
    return done(connection(s->sensor), ERR_NONE);
}

int salIqGetAttribute(uint32_t streamHandle, int attribute, void *value)
{
    Stream *s = stream(streamHandle);
    double d;
    int i;
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    switch (attribute) {
    case 0: d = s->p.maxBufferSeconds; break;
    case 1: d = 0; break;
    case 8: d = s->p.sampleRate; break;
    case 9: d = s->p.centerFrequency; break;
    case 10: d = s->p.attenuation; break;
    case 2: i = (int)s->sequence - 1; goto integer;
    case 3: i = s->state; goto integer;
    case 4: i = s->userStreamId; goto integer;
    case 5: i = xferMax(s); goto integer;
    case 6: i = xferMax(s) * sampleSize(s); goto integer;
    case 7: i = (int)s->p.numSamples; goto integer;
    case 11: i = (int)s->p.preamp; goto integer;
    case 12: i = (int)s->p.antenna; goto integer;
    case 13: i = s->p.iqMode; goto integer;
    case 14: i = s->p.dataType; goto integer;
    default: return done(connection(s->sensor), ERR_PARAM);
    }
    memcpy(value, &d, sizeof d);
    return done(connection(s->sensor), ERR_NONE);
integer:
    memcpy(value, &i, sizeof i);
    return done(connection(s->sensor), ERR_NONE);
}

int salIqGetData(uint32_t streamHandle, IqDataHeader *header, void *data, uint32_t maxDataBytes)
{
    Stream *s = stream(streamHandle);
    const Sensor *sensor;
    Connection *c;
    double fullScale, amplitude, step, t;
    uint64_t n, k;
    if (!s)
        return ERR_DATA_CHANNEL_NOT_OPEN;
    c = connection(s->sensor);
    sensor = &c->sensor;
    memset(header, 0, sizeof *header);
    if (!acquiring(s))
        return done(c, ERR_NONE);
    if (maxDataBytes < (uint32_t)sampleSize(s))
        return done(c, ERR_BUFFER_TOO_SMALL);
    n = s->p.iqMode == MODE_BLOCK ? s->left : s->p.numSamples;
    if (n > (uint64_t)xferMax(s))
        n = xferMax(s);
    if (n > maxDataBytes / sampleSize(s))
        n = maxDataBytes / sampleSize(s);

    /* One carrier: A·cos(φk) for I, A·sin(φk) for Q, 0 when it lies outside the band. */
    fullScale = s->p.dataType == COMPLEX16 ? 32767.0 : 2147483647.0;
    amplitude = fullScale / 2 * pow(10, -s->p.attenuation / 20);
    if (fabs(sensor->carrier - s->p.centerFrequency) > s->p.sampleRate / 2)
        amplitude = 0;
    step = 2 * M_PI * (sensor->carrier - s->p.centerFrequency) / s->p.sampleRate;
    for (k = 0; k < n; k++) {
        double phase = step * (double)(s->sent + k);
        long i = lround(amplitude * cos(phase)), q = lround(amplitude * sin(phase));
        if (s->p.dataType == COMPLEX16) {
            ((int16_t *)data)[2 * k] = (int16_t)i;
            ((int16_t *)data)[2 * k + 1] = (int16_t)q;
        } else {
            ((int32_t *)data)[2 * k] = (int32_t)i;
            ((int32_t *)data)[2 * k + 1] = (int32_t)q;
        }
    }

    t = s->start.tv_nsec / 1e9 + (double)s->sent / s->p.sampleRate;
    header->version = 1;
    header->sequenceNumber = s->sequence++;
    header->numSamples = (uint32_t)n;
    header->dataType = s->p.dataType;
    header->streamIdentifier = streamHandle;
    header->userStreamId = (uint32_t)s->userStreamId;
    header->timestampSec = (uint32_t)(s->start.tv_sec + (time_t)floor(t));
    header->timestampNsec = (uint32_t)((t - floor(t)) * 1e9);
    header->changeIndicator = s->changes;
    header->antenna = s->p.antenna;
    header->bandwidth = 0.8 * s->p.sampleRate;
    header->centerFrequency = s->p.centerFrequency;
    header->sampleRate = s->p.sampleRate;
    header->attenuation = s->p.attenuation;
    header->dataFullScale = DATA_FULL_SCALE;
    header->scaleToVolts = DATA_FULL_SCALE / fullScale;
    header->temperature = 40.0;
    header->gps.version = 1;
    header->gps.timestampSeconds = header->timestampSec;
    header->gps.timestampNSeconds = header->timestampNsec;
    header->gps.valid = 0x01 | 0x02 | 0x40;   /* GPS_INDICATOR_LATITUDE, _LONGITUDE and _ALTITUDE */
    header->gps.changeIndicator = s->sequence == 1 ? header->gps.valid : 0;
    header->gps.latitude = sensor->latitude;
    header->gps.longitude = sensor->longitude;
    header->gps.altitude = sensor->elevation;
    s->changes = 0;
    s->sent += n;
    if (s->p.iqMode == MODE_BLOCK) {
        s->left -= n;
        if (s->left == 0) {
            header->stateEventIndicator = 0x10;   /* salSTATE_LAST_BLOCK */
            s->state = STATE_STOPPED;
        }
    }
    if (s->callback)
        s->callback(header);
    return done(c, ERR_NONE);
}

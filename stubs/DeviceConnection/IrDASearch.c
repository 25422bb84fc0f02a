/*
 * Stand-in for the native IrDASearch.dll (P/Invoke from Device InfraredInterface.cs).
 * Own code, built by build.sh with gcc to libIrDASearch.so together with DeviceConnection.c,
 * whose M-Bus link functions it uses (Device never reads the error text of these functions).
 *
 * Infrared link
 *   Each meter the meter stand-in offers in front of the optical head is one link named
 *   IrDA<n> (n = 1, 2, ...) in the working folder (a pseudo-terminal, 2400 baud 8E1), as an
 *   IrDA discovery lists one device per partner in range. Point-to-point: one meter per link.
 *
 * initSearch(err) / tearDownSearch(err)   start / end a search (close the link, forget the list)
 * searchForIrDADevices(err, count)        discovery: the IrDA<n> links present (n = 1..99), by n
 * selectIrDADevice(err, index)            opens the link of device index (0-based)
 * send_REQ_UD2(err, primary)              10 5B <primary> CS 16 on the selected link
 * readMeter(err, mbusError, primary, secondary, version[2], maker[3], raw[262])
 *   waits up to 100 ms for the RSP_UD (68 L L 68 08 A 72 ID(4 BCD) maker(2) version medium
 *   access status signature(2) records CS 16); mbusError 0: read, primary = A, secondary =
 *   the ID as a number, version as two hex characters ("E0"), maker as three letters,
 *   raw = the whole frame; mbusError 1: no answer yet.
 * getDevice(err, index, ...)              REQ_UD2 to FE (every meter on a point-to-point link
 *                                         answers) on the selected link, then as readMeter
 * send_UD(err, digits[8])                 selection SND_UD A=FD CI=52: the 8 decimal digits of
 *                                         the secondary address (first the highest, 0F = any),
 *                                         maker/version/medium FF
 * send_NKE(err)                           SND_NKE to FD (ends the selection)
 * receive_UD(err, mbusError)              waits for the acknowledge: 0 = E5, 1 = none,
 *                                         2 = something else (collision)
 * setHighLevelDate(err, primary, day, month, year, hour, minute)
 *                                         SND_UD CI=51 04 6D <date/time type F>
 * setHighLevelBillingDate(err, primary, number, day, month, year)
 *                                         SND_UD CI=51 42 6C <date type G> (billing date 1,
 *                                         storage 1) or 82 01 6C <type G> (2, storage 2)
 * setHighLevelBaudrate(err, primary, baud) SND_UD CI=B8..BF (300..38400 baud), no data
 * appReset(err, primary)                  SND_UD CI=50, no data
 *   The commands expect E5, except to the broadcast address FF, which no meter answers.
 */
#include <glob.h>
#include <string.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

int mbus_error(int code, const char *format, ...);
int mbus_open(const char *device, int baud);
int mbus_send_short(int fd, int c, int address);
int mbus_send_long(int fd, int c, int address, int ci, const unsigned char *data, int length);
int mbus_receive(int fd, unsigned char *frame, int *length, int wait);
int mbus_answer_time(void);
int mbus_expect_ack(int fd);
int mbus_irda_links(glob_t *links);

static glob_t s_Links;
static int s_Searched = 0;
static int s_Fd = -1;

static void closeLink(void)
{
    if (s_Fd >= 0) close(s_Fd);
    s_Fd = -1;
}

EXPORT void initSearch(int *error)
{
    closeLink();
    if (s_Searched) globfree(&s_Links);
    s_Searched = 0;
    *error = 0;
}

EXPORT void tearDownSearch(int *error)
{
    initSearch(error);
}

EXPORT void searchForIrDADevices(int *error, int *count)
{
    initSearch(error);
    *count = 0;
    if (mbus_irda_links(&s_Links) == 0) {
        s_Searched = 1;
        *count = (int)s_Links.gl_pathc;
    }
}

EXPORT void selectIrDADevice(int *error, int index)
{
    closeLink();
    if (!s_Searched || index < 0 || index >= (int)s_Links.gl_pathc) {
        *error = mbus_error(13001, "Couldn't open COM-Port: no infrared device %d.", index);
        return;
    }
    int fd = mbus_open(s_Links.gl_pathv[index], 2400);
    *error = fd < 0 ? -fd : 0;
    if (fd >= 0) s_Fd = fd;
}

static int linkSelected(int *error)
{
    if (s_Fd < 0) *error = mbus_error(13002, "Couldn't send message: no infrared device selected.");
    return s_Fd >= 0;
}

EXPORT void send_REQ_UD2(int *error, int primary)
{
    if (linkSelected(error)) *error = mbus_send_short(s_Fd, 0x5B, primary);
}

static void readAnswer(int *error, int *mbusError, int wait, int *primary, int *secondary,
                       char *version, char *maker, unsigned char *raw)
{
    unsigned char frame[262];
    int length = 0;
    *mbusError = 1;
    if (!linkSelected(error)) return;
    *error = mbus_receive(s_Fd, frame, &length, wait);
    if (*error == 13007) { *error = 0; return; }
    if (*error) return;
    if (length < 21 || frame[6] != 0x72) { *error = mbus_error(13006, "Invalid M-Bus body: no RSP_UD."); return; }
    *primary = frame[5];
    *secondary = 0;
    for (int i = 10; i >= 7; i--)
        *secondary = *secondary * 100 + (frame[i] >> 4) * 10 + (frame[i] & 0x0F);
    int code = frame[11] | (frame[12] << 8);
    maker[0] = (char)('@' + ((code >> 10) & 0x1F));
    maker[1] = (char)('@' + ((code >> 5) & 0x1F));
    maker[2] = (char)('@' + (code & 0x1F));
    const char *hex = "0123456789ABCDEF";
    version[0] = hex[frame[13] >> 4];
    version[1] = hex[frame[13] & 0x0F];
    memset(raw, 0, 262);
    memcpy(raw, frame, length);
    *mbusError = 0;
}

EXPORT void readMeter(int *error, int *mbusError, int *primary, int *secondary,
                      char *version, char *maker, unsigned char *raw)
{
    readAnswer(error, mbusError, 100, primary, secondary, version, maker, raw);
}

EXPORT void getDevice(int *error, int index, int *primary, int *secondary,
                      char *version, char *maker, unsigned char *raw)
{
    int mbusError;
    send_REQ_UD2(error, 0xFE);
    if (*error) return;
    readAnswer(error, &mbusError, mbus_answer_time(), primary, secondary, version, maker, raw);
    if (!*error && mbusError)
        *error = mbus_error(13007, "No answer received from the device, command wasn't executed.");
}

EXPORT void send_UD(int *error, const unsigned char *digits)
{
    unsigned char data[8] = { 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF };
    for (int i = 0; i < 4; i++)
        data[3 - i] = (unsigned char)(((digits[2 * i] & 0x0F) << 4) | (digits[2 * i + 1] & 0x0F));
    if (linkSelected(error)) *error = mbus_send_long(s_Fd, 0x53, 0xFD, 0x52, data, 8);
}

EXPORT void send_NKE(int *error)
{
    if (linkSelected(error)) *error = mbus_send_short(s_Fd, 0x40, 0xFD);
}

EXPORT void receive_UD(int *error, int *mbusError)
{
    unsigned char frame[262];
    int length = 0;
    *mbusError = 1;
    if (!linkSelected(error)) return;
    int result = mbus_receive(s_Fd, frame, &length, mbus_answer_time());
    *error = 0;
    if (result == 0 && length == 1) *mbusError = 0;
    else if (result != 13007) *mbusError = 2;
}

static void command(int *error, int primary, int ci, const unsigned char *data, int length)
{
    if (!linkSelected(error)) return;
    *error = mbus_send_long(s_Fd, 0x53, primary, ci, data, length);
    if (!*error && primary != 0xFF) *error = mbus_expect_ack(s_Fd);
}

EXPORT void setHighLevelDate(int *error, int primary, int day, int month, int year, int hour, int minute)
{
    unsigned char data[6] = { 0x04, 0x6D, (unsigned char)(minute & 0x3F), (unsigned char)(hour & 0x1F),
                              (unsigned char)((day & 0x1F) | ((year & 0x07) << 5)),
                              (unsigned char)((month & 0x0F) | ((year & 0x78) << 1)) };
    command(error, primary, 0x51, data, 6);
}

EXPORT void setHighLevelBillingDate(int *error, int primary, int number, int day, int month, int year)
{
    unsigned char date[2] = { (unsigned char)((day & 0x1F) | ((year & 0x07) << 5)),
                              (unsigned char)((month & 0x0F) | ((year & 0x78) << 1)) };
    unsigned char data1[4] = { 0x42, 0x6C, date[0], date[1] };
    unsigned char data2[5] = { 0x82, 0x01, 0x6C, date[0], date[1] };
    if (number == 2) command(error, primary, 0x51, data2, 5);
    else command(error, primary, 0x51, data1, 4);
}

EXPORT void setHighLevelBaudrate(int *error, int primary, int baud)
{
    static const int rates[8] = { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400 };
    for (int i = 0; i < 8; i++)
        if (rates[i] == baud) { command(error, primary, 0xB8 + i, (const unsigned char *)"", 0); return; }
    *error = mbus_error(13008, "Baud rate %d is not an M-Bus baud rate.", baud);
}

EXPORT void appReset(int *error, int primary)
{
    command(error, primary, 0x50, (const unsigned char *)"", 0);
}

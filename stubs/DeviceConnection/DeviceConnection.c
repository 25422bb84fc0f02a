/*
 * Stand-in for the native DeviceConnection.dll (P/Invoke from DorreLia DorreLia.cs and
 * MatrixAdministrator MatrixAdministrator.cs; getLastErrorMessage also from Device InfraredInterface.cs).
 * Own code: speaks M-Bus (EN 13757-2/-3) on the serial link, built by build.sh with gcc
 * to libDeviceConnection.so. libIrDASearch.so (IrDASearch.c) is built with the link
 * functions here.
 *
 * Link
 *   category 0 (serial): the device name the host passes ("COM<n>", a link in the working
 *   folder made by the meter stand-in); category 1 (infrared): the links IrDA<n> in the
 *   working folder (one per meter in front of the optical head, see IrDASearch.c), the one
 *   whose meter answers the addressing below. termios 8E1 at the given baud rate.
 *   Answer timeout 300 ms + setTimeoutOffset() ms, then 100 ms between bytes.
 *
 * Frames (C field, A = address, CI, CS = sum of C..data, 0x16 stop)
 *   short  10 C A CS 16            SND_NKE C=40, REQ_UD2 C=5B/7B (FCB toggles)
 *   long   68 L L 68 C A CI data CS 16   L = 3 + data length; SND_UD C=53, RSP_UD C=08
 *   ack    E5
 *
 * initConnection(err, category, type, device, baud, primary, secondary)
 *   Opens the link. type 2 (secondary addressing): selection SND_UD A=FD CI=52 with
 *   secondary as 4 BCD bytes (low first), maker/version/medium FF FF FF FF (wildcards),
 *   answer E5; later frames go to A=FD. Other types: SND_NKE to the primary address,
 *   answer E5; later frames go to the primary address.
 * closeConnection(err)          closes the link.
 * LLFunction(err, answer, command, data, length)
 *   SND_UD CI=51, data 0F <command> <data...>  -> E5
 *   REQ_UD2                                    -> RSP_UD CI=72, 12-byte fixed header
 *                                                 (ID 4 BCD, maker 2, version, medium,
 *                                                 access no., status, signature 2),
 *                                                 0F <answer bytes...>
 *   The answer bytes (after 0F, up to 240) are copied to answer (the callers pass it zeroed).
 *   Manufacturer commands of the MySmartPage meter (DorreLia, AMT/E0):
 *     02 read page:  data <column> <row>; answer: the page as ASCII fields separated by ';':
 *        type;change lock level;current lock level;column;row;identifier;fields...;
 *        (the first five as hex text, type '0'-'9','A'-'C', see MySmartPage MyPageFactory.cs)
 *     03 write page: data <column> <row> <length> <ASCII value text, e.g. "12;">;
 *        answer: the page as stored after the write (same layout as 02).
 *   Commands of the VELNEFEN master (MatrixAdministrator PageHandler: SYSTEMROW, 8, 15, 24) answer at most
 *   20 bytes: PageHandler passes a 20-byte buffer.
 * LLRead(err, answer, matrix, channel, column, row)
 *   = LLFunction command 02 with data <matrix> <channel> <column> <row>;
 *   answer: the page telegram of MyPage (13 ';'-separated hex header fields, ...).
 * LLWrite(err, channel, column, row, data, length)
 *   = LLFunction command 03 with data <channel> <column> <row> <length> <data...>;
 *   the answer (the page as stored) is not handed back.
 * HLFunction(err, answerLength, answer, command, commandLength, doREQ_UD2)
 *   SND_UD CI=command[0], data command[1..] -> E5 (e.g. 51 01 7A <new primary address>);
 *   with doREQ_UD2 then REQ_UD2 -> RSP_UD; answer = its bytes from CI to before CS.
 * getLastErrorMessage(text)     last error text, at most 255 characters plus NUL.
 * enableLogger(on)              logs every frame (hex) to DeviceConnection.log.
 * setTimeoutOffset(ms)          extra answer time.
 *
 * Error codes: 13000 close, 13001 open, 13002 send, 13003 header not read, 13004 header
 * invalid, 13005 body not read, 13006 body invalid, 13007 no answer, 13008 not all sent.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <glob.h>
#include <poll.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

static char s_LastError[256] = "No Error";
static int s_Logger = 0;
static int s_TimeoutOffset = 0;

/* the connection of initConnection */
static int s_Fd = -1;
static int s_Address = 0xFE;
static int s_Fcb = 0;

int mbus_error(int code, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(s_LastError, sizeof(s_LastError), format, args);
    va_end(args);
    return code;
}

static void logFrame(const char *direction, const unsigned char *frame, int length)
{
    if (!s_Logger) return;
    FILE *log = fopen("DeviceConnection.log", "a");
    if (!log) return;
    fprintf(log, "%s", direction);
    for (int i = 0; i < length; i++) fprintf(log, " %02X", frame[i]);
    fprintf(log, "\n");
    fclose(log);
}

static speed_t speedOf(int baud)
{
    switch (baud) {
    case 300: return B300;
    case 600: return B600;
    case 1200: return B1200;
    case 4800: return B4800;
    case 9600: return B9600;
    case 19200: return B19200;
    case 38400: return B38400;
    default: return B2400;
    }
}

/* Opens a link 8E1 raw; returns the descriptor or -13001. */
int mbus_open(const char *device, int baud)
{
    int fd = open(device, O_RDWR | O_NOCTTY);
    if (fd < 0)
        return -mbus_error(13001, "Couldn't open %s: %s", device, strerror(errno));
    struct termios tio;
    if (tcgetattr(fd, &tio) == 0) {
        cfmakeraw(&tio);
        tio.c_cflag |= CS8 | PARENB | CLOCAL | CREAD;
        tio.c_cflag &= ~(PARODD | CSTOPB);
        tio.c_cc[VMIN] = 0;
        tio.c_cc[VTIME] = 0;
        cfsetispeed(&tio, speedOf(baud));
        cfsetospeed(&tio, speedOf(baud));
        tcsetattr(fd, TCSANOW, &tio);
    }
    tcflush(fd, TCIOFLUSH);
    return fd;
}

static int readByte(int fd, int timeout, unsigned char *byte)
{
    struct pollfd pfd = { fd, POLLIN, 0 };
    int ready;
    /* a signal (Mono's garbage collector stops threads with signals) is no timeout: wait again */
    while ((ready = poll(&pfd, 1, timeout)) < 0 && errno == EINTR) {}
    if (ready <= 0 || !(pfd.revents & POLLIN)) return 0;
    return read(fd, byte, 1) == 1;
}

static int writeFrame(int fd, const unsigned char *frame, int length)
{
    tcflush(fd, TCIFLUSH);
    logFrame(">", frame, length);
    int written = write(fd, frame, length);
    if (written < 0) return mbus_error(13002, "Couldn't send message: %s", strerror(errno));
    if (written != length) return mbus_error(13008, "Couldn't send the whole message.");
    tcdrain(fd);
    return 0;
}

int mbus_send_short(int fd, int c, int address)
{
    unsigned char frame[5] = { 0x10, (unsigned char)c, (unsigned char)address,
                               (unsigned char)(c + address), 0x16 };
    return writeFrame(fd, frame, 5);
}

int mbus_send_long(int fd, int c, int address, int ci, const unsigned char *data, int length)
{
    unsigned char frame[262];
    if (length < 0 || length > 252) return mbus_error(13008, "Message too long (%d bytes).", length);
    frame[0] = 0x68; frame[1] = frame[2] = (unsigned char)(length + 3); frame[3] = 0x68;
    frame[4] = (unsigned char)c; frame[5] = (unsigned char)address; frame[6] = (unsigned char)ci;
    memcpy(frame + 7, data, length);
    unsigned char sum = 0;
    for (int i = 4; i < 7 + length; i++) sum += frame[i];
    frame[7 + length] = sum;
    frame[8 + length] = 0x16;
    return writeFrame(fd, frame, length + 9);
}

/* Reads one answer: E5 (length 1) or a long frame; returns 0 and its length, or an error.
 * wait is the time for the first byte in ms. */
int mbus_receive(int fd, unsigned char *frame, int *length, int wait)
{
    unsigned char byte;
    *length = 0;
    if (!readByte(fd, wait, &byte))
        return mbus_error(13007, "No answer received from the device, command wasn't executed.");
    frame[0] = byte;
    if (byte == 0xE5) { *length = 1; logFrame("<", frame, 1); return 0; }
    if (byte != 0x68) return mbus_error(13004, "Invalid M-Bus header (start 0x%02X).", byte);
    for (int i = 1; i < 4; i++)
        if (!readByte(fd, 100, frame + i)) return mbus_error(13003, "Couldn't read M-Bus header.");
    if (frame[1] != frame[2] || frame[3] != 0x68 || frame[1] < 3)
        return mbus_error(13004, "Invalid M-Bus header.");
    int total = frame[1] + 6;
    for (int i = 4; i < total; i++)
        if (!readByte(fd, 100, frame + i)) return mbus_error(13005, "Couldn't read M-Bus body.");
    logFrame("<", frame, total);
    unsigned char sum = 0;
    for (int i = 4; i < total - 2; i++) sum += frame[i];
    if (frame[total - 2] != sum || frame[total - 1] != 0x16)
        return mbus_error(13006, "Invalid M-Bus body (checksum or stop byte).");
    *length = total;
    return 0;
}

int mbus_answer_time(void)
{
    return 300 + s_TimeoutOffset;
}

/* The infrared links IrDA<n> (n = 1..99, not the stand-in's IrDA<n>.state.json) in the working
 * folder, in the order of n. */
int mbus_irda_links(glob_t *links)
{
    return glob("IrDA{[0-9],[0-9][0-9]}", GLOB_BRACE, NULL, links);
}

/* Expects the single character acknowledge. */
int mbus_expect_ack(int fd)
{
    unsigned char frame[262];
    int length, error = mbus_receive(fd, frame, &length, mbus_answer_time());
    if (error) return error;
    if (length != 1) return mbus_error(13006, "Expected acknowledge (E5), got a long frame.");
    return 0;
}

/* Selection of a secondary address (BCD, wildcards for maker, version, medium). */
int mbus_select(int fd, int secondary)
{
    unsigned char data[8] = { 0, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF };
    for (int i = 0; i < 4; i++) {
        data[i] = (unsigned char)((secondary % 10) | ((secondary / 10 % 10) << 4));
        secondary /= 100;
    }
    int error = mbus_send_long(fd, 0x53, 0xFD, 0x52, data, 8);
    return error ? error : mbus_expect_ack(fd);
}

/* Opens the link and addresses the meter as initConnection describes. */
static int connectMeter(const char *device, int baud, int type, int primary, int secondary)
{
    int fd = mbus_open(device, baud);
    if (fd < 0) return -fd;
    int error = (type == 2) ? mbus_select(fd, secondary) : mbus_send_short(fd, 0x40, primary);
    if (!error && type != 2) error = mbus_expect_ack(fd);
    if (error) { close(fd); return error; }
    s_Fd = fd;
    s_Address = (type == 2) ? 0xFD : primary;
    s_Fcb = 0;
    return 0;
}

EXPORT void initConnection(int *error, int category, int type, const char *device, int baud,
                           int primary, int secondary)
{
    if (s_Fd >= 0) { close(s_Fd); s_Fd = -1; }
    if (category != 1) {
        *error = connectMeter(device, baud, type, primary, secondary);
        return;
    }
    glob_t links;
    *error = mbus_error(13001, "Couldn't open COM-Port: no infrared link IrDA<n> found.");
    if (mbus_irda_links(&links) == 0) {
        for (size_t i = 0; i < links.gl_pathc && *error; i++)
            *error = connectMeter(links.gl_pathv[i], baud, type, primary, secondary);
        globfree(&links);
    }
}

EXPORT void closeConnection(int *error)
{
    *error = 0;
    if (s_Fd >= 0 && close(s_Fd) != 0)
        *error = mbus_error(13000, "Couldn't close COM-Port: %s", strerror(errno));
    s_Fd = -1;
}

static int request(int ci, const unsigned char *data, int length, int doReqUd2,
                   unsigned char *frame, int *frameLength)
{
    if (s_Fd < 0) return mbus_error(13002, "Couldn't send message: no connection.");
    int error = mbus_send_long(s_Fd, 0x53, s_Address, ci, data, length);
    if (!error) error = mbus_expect_ack(s_Fd);
    if (error || !doReqUd2) return error;
    s_Fcb ^= 0x20;
    error = mbus_send_short(s_Fd, 0x5B | s_Fcb, s_Address);
    if (!error) error = mbus_receive(s_Fd, frame, frameLength, mbus_answer_time());
    if (!error && *frameLength < 9) return mbus_error(13006, "Expected RSP_UD, got acknowledge.");
    return error;
}

EXPORT void LLFunction(int *error, unsigned char *answer, unsigned char command,
                       const unsigned char *data, int length)
{
    unsigned char request_data[252], frame[262];
    int frameLength = 0;
    if (length < 0 || length > 250) { *error = mbus_error(13008, "Data too long."); return; }
    request_data[0] = 0x0F;
    request_data[1] = command;
    memcpy(request_data + 2, data, length);
    *error = request(0x51, request_data, length + 2, 1, frame, &frameLength);
    if (*error) return;
    /* 68 L L 68 C A CI(72) header(12) 0F answer... CS 16 */
    if (frameLength < 22 || frame[6] != 0x72 || frame[19] != 0x0F) {
        *error = mbus_error(13006, "Invalid M-Bus body: no manufacturer answer.");
        return;
    }
    int answerLength = frameLength - 22;
    if (answer) memcpy(answer, frame + 20, answerLength);
}

EXPORT void LLRead(int *error, unsigned char *answer, int matrix, int channel, int column, int row)
{
    unsigned char data[4] = { (unsigned char)matrix, (unsigned char)channel,
                              (unsigned char)column, (unsigned char)row };
    LLFunction(error, answer, 0x02, data, 4);
}

EXPORT void LLWrite(int *error, int channel, int column, int row, const unsigned char *value, int length)
{
    unsigned char data[250], answer[256];
    if (length < 0 || length > 246) { *error = mbus_error(13008, "Data too long."); return; }
    data[0] = (unsigned char)channel; data[1] = (unsigned char)column;
    data[2] = (unsigned char)row; data[3] = (unsigned char)length;
    memcpy(data + 4, value, length);
    LLFunction(error, answer, 0x03, data, length + 4);
}

EXPORT void HLFunction(int *error, int *answerLength, unsigned char *answer,
                       const unsigned char *command, int length, int doReqUd2)
{
    unsigned char frame[262];
    int frameLength = 0;
    *answerLength = 0;
    if (length < 1) { *error = mbus_error(13008, "No command."); return; }
    *error = request(command[0], command + 1, length - 1, doReqUd2, frame, &frameLength);
    if (!*error && doReqUd2) {
        *answerLength = frameLength - 8;
        memcpy(answer, frame + 6, *answerLength);
    }
}

EXPORT void getLastErrorMessage(char *text)
{
    strncpy(text, s_LastError, 255);
    text[255] = 0;
}

EXPORT void enableLogger(int enable)
{
    s_Logger = enable;
}

EXPORT void setTimeoutOffset(int timeoutOffset)
{
    s_TimeoutOffset = timeoutOffset;
}

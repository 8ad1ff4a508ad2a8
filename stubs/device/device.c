/*
 * Stand-in for the Bluebird handheld (Windows CE): the entry points of coredll.dll and
 * BTAPPDLL.dll that DalviTix reaches, built as one shared library that Mono loads under
 * each name the program uses (libcoredll.so, libCoreDll.so, libCoredll.so, libBTAPPDLL.so).
 * It is not a rebuild of Windows CE: it plays the serial smart-card reader, the receipt
 * printer and the device serial number.
 *
 * State lives in one folder, $DALVITIX_DEVICE (default ./device):
 *   card         present = a card in the slot; empty = a new blank card; else 64 memory
 *                bytes followed by the 3 PSC bytes
 *   serial       the device serial number (a default one when absent)
 *   printer.txt  every printed line is appended here
 *   nopaper      when present the printer reports no paper
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CARD_MEM 64
#define PSC_LEN 3
#define READER_HANDLE ((intptr_t)0x4343)
#define INVALID_HANDLE ((intptr_t)-1)
#define DEFAULT_SERIAL "BIP1300-000001"

static unsigned char reply[300];
static int reply_len;
static int verified;

static void state_path(char *out, size_t size, const char *name)
{
    const char *dir = getenv("DALVITIX_DEVICE");
    snprintf(out, size, "%s/%s", dir && *dir ? dir : "device", name);
}

static int state_exists(const char *name)
{
    char path[1024];
    FILE *f;
    state_path(path, sizeof path, name);
    f = fopen(path, "rb");
    if (!f)
        return 0;
    fclose(f);
    return 1;
}

/* Reads the card; a blank (empty) card gets its factory contents. Returns 0 when no card. */
static int card_load(unsigned char *card)
{
    char path[1024];
    FILE *f;
    size_t n;
    state_path(path, sizeof path, "card");
    f = fopen(path, "rb");
    if (!f)
        return 0;
    n = fread(card, 1, CARD_MEM + PSC_LEN, f);
    fclose(f);
    if (n < CARD_MEM + PSC_LEN) {
        static const unsigned char ident_tail[3] = {0xD2, 0x76, 0x00};
        memset(card, 0xFF, CARD_MEM + PSC_LEN);
        memcpy(card + 21, ident_tail, 3);
    }
    return 1;
}

static void card_save(const unsigned char *card)
{
    char path[1024];
    FILE *f;
    state_path(path, sizeof path, "card");
    f = fopen(path, "wb");
    if (!f)
        return;
    fwrite(card, 1, CARD_MEM + PSC_LEN, f);
    fclose(f);
}

/* Queues the reader's answer frame: 0x24, flags 0, length, data, xor checksum. */
static void answer(const unsigned char *data, int len)
{
    int i;
    unsigned char checksum = 0;
    reply[0] = 0x24;
    reply[1] = 0;
    reply[2] = (unsigned char)len;
    memcpy(reply + 3, data, len);
    for (i = 0; i < len + 3; i++)
        checksum ^= reply[i];
    reply[len + 3] = checksum;
    reply_len = len + 4;
}

static void answer_status(unsigned char sw1, unsigned char sw2)
{
    unsigned char data[3] = {0x00, sw1, sw2};
    answer(data, 3);
}

static void answer_no_card(void)
{
    unsigned char error = 0xFB;
    answer(&error, 1);
}

/* ISO 7816 APDU on the memory card: READ BINARY and VERIFY. */
static void exchange_apdu(const unsigned char *apdu, int len)
{
    unsigned char card[CARD_MEM + PSC_LEN];
    if (!card_load(card)) {
        answer_no_card();
        return;
    }
    if (len >= 5 && apdu[1] == 0xB0) {
        unsigned char data[CARD_MEM + 3];
        int offset = (apdu[2] << 8) | apdu[3];
        int count = apdu[4] ? apdu[4] : CARD_MEM;
        if (offset + count > CARD_MEM)
            count = offset < CARD_MEM ? CARD_MEM - offset : 0;
        data[0] = 0x00;
        memcpy(data + 1, card + offset, count);
        data[count + 1] = 0x90;
        data[count + 2] = 0x00;
        answer(data, count + 3);
    } else if (len >= 8 && apdu[1] == 0x20) {
        verified = memcmp(apdu + 5, card + CARD_MEM, PSC_LEN) == 0;
        if (verified)
            answer_status(0x90, 0x00);
        else
            answer_status(0x63, 0x00);
    } else {
        answer_status(0x6D, 0x00);
    }
}

/* ISO input: UPDATE BINARY of the memory (P1P2 = offset) or of the PSC (P1P2 = C001). */
static void iso_input(const unsigned char *cmd, int len)
{
    unsigned char card[CARD_MEM + PSC_LEN];
    int offset, count;
    if (!card_load(card)) {
        answer_no_card();
        return;
    }
    if (len < 5 || cmd[1] != 0xD0) {
        answer_status(0x6D, 0x00);
        return;
    }
    if (!verified) {
        answer_status(0x69, 0x82);
        return;
    }
    offset = (cmd[2] << 8) | cmd[3];
    count = cmd[4];
    if (count > len - 5)
        count = len - 5;
    if (offset == 0xC001) {
        memcpy(card + CARD_MEM, cmd + 5, count < PSC_LEN ? count : PSC_LEN);
    } else {
        if (offset + count > CARD_MEM) {
            answer_status(0x6B, 0x00);
            return;
        }
        memcpy(card + offset, cmd + 5, count);
    }
    card_save(card);
    answer_status(0x90, 0x00);
}

/* One frame from CardDispenser.DrvIccIoControl: 0x42, sequence, length, data, checksum. */
static void reader_command(const unsigned char *frame, int len)
{
    const unsigned char *data = frame + 3;
    int data_len = frame[2];
    unsigned char card[CARD_MEM + PSC_LEN];
    if (len < 4 || frame[0] != 0x42 || data_len + 4 > len) {
        unsigned char error = 0x04;
        answer(&error, 1);
        return;
    }
    switch (data[0]) {
    case 0x17: { /* card status */
        unsigned char status[2] = {0x00, (unsigned char)(state_exists("card") ? 0x04 : 0x00)};
        answer(status, 2);
        break;
    }
    case 0x12: /* power up */
        verified = 0;
        if (card_load(card)) {
            static const unsigned char atr[5] = {0x00, 0xA2, 0x13, 0x10, 0x91};
            answer(atr, 5);
        } else {
            answer_no_card();
        }
        break;
    case 0x11: { /* power down */
        unsigned char ok = 0x00;
        verified = 0;
        answer(&ok, 1);
        break;
    }
    case 0x15: /* exchange APDU */
        exchange_apdu(data + 1, data_len - 1);
        break;
    case 0x14: /* ISO input */
        iso_input(data + 1, data_len - 1);
        break;
    default: {
        unsigned char error = 0x01;
        answer(&error, 1);
        break;
    }
    }
}

/* ---- coredll.dll ---- */

void MessageBeep(int code)
{
    (void)code;
}

intptr_t LoadLibrary(const char *name)
{
    (void)name;
    return 0;
}

intptr_t GetProcAddress(intptr_t module, const char *name)
{
    (void)module;
    (void)name;
    return 0;
}

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, void *template_file)
{
    (void)access; (void)share; (void)security; (void)disposition; (void)flags; (void)template_file;
    if (name && strncmp(name, "COM", 3) == 0) {
        reply_len = 0;
        verified = 0;
        return READER_HANDLE;
    }
    return INVALID_HANDLE;
}

int CloseHandle(intptr_t handle)
{
    return handle == READER_HANDLE;
}

int GetLastError(void)
{
    return 0;
}

int WriteFile(intptr_t handle, const unsigned char *buffer, uint32_t count, uint32_t *written, void *overlapped)
{
    (void)overlapped;
    if (handle != READER_HANDLE) {
        if (written)
            *written = 0;
        return 0;
    }
    reader_command(buffer, (int)count);
    if (written)
        *written = count;
    return 1;
}

int ReadFile(intptr_t handle, unsigned char *buffer, uint32_t count, uint32_t *read, void *overlapped)
{
    int n = reply_len < (int)count ? reply_len : (int)count;
    (void)overlapped;
    if (handle != READER_HANDLE)
        n = 0;
    memcpy(buffer, reply, n);
    reply_len = 0;
    if (read)
        *read = (uint32_t)n;
    return 1;
}

int DeviceIoControl(intptr_t device, uint32_t code, void *in, uint32_t in_size, void *out,
                    uint32_t out_size, uint32_t *returned, void *overlapped)
{
    (void)device; (void)code; (void)in; (void)in_size; (void)out; (void)out_size; (void)overlapped;
    if (returned)
        *returned = 0;
    return 1;
}

int GetDevicePower(const char *device, int flags, int *state)
{
    (void)device; (void)flags;
    if (state)
        *state = 0;
    return 0;
}

int SetDevicePower(const char *device, int flags, int state)
{
    (void)device; (void)flags; (void)state;
    return 0;
}

/* IOCTL_HAL_GET_DEVICE_INFO with SPI_GETSERIALNO: the device serial number. */
int KernelIoControl(uint32_t code, void *in, uint32_t in_size, char *out, uint32_t out_size, int32_t *returned)
{
    char path[1024];
    char serial[128] = DEFAULT_SERIAL;
    FILE *f;
    size_t n;
    (void)in; (void)in_size;
    if (code != 0x01010004 || !out) {
        if (returned)
            *returned = 0;
        return 0;
    }
    state_path(path, sizeof path, "serial");
    f = fopen(path, "rb");
    if (f) {
        n = fread(serial, 1, sizeof serial - 1, f);
        fclose(f);
        while (n > 0 && (serial[n - 1] == '\n' || serial[n - 1] == '\r' || serial[n - 1] == ' '))
            n--;
        serial[n] = 0;
    }
    n = strlen(serial);
    if (n > out_size)
        n = out_size;
    memcpy(out, serial, n);
    if (returned)
        *returned = (int32_t)n;
    return 1;
}

/* ---- BTAPPDLL.dll: the printer ---- */

int PRINTER_ENABLE(void)
{
    return state_exists("nopaper") ? 0 : 1;
}

void PRINTER_DISABLE(void)
{
}

int PrinterIoControl(int code, const unsigned char *in, int in_size, unsigned char *out, int out_size, int *returned)
{
    (void)code; (void)in; (void)in_size; (void)out; (void)out_size;
    if (returned)
        *returned = 0;
    return 1;
}

int PrtSelectFont(int index)
{
    (void)index;
    return 1;
}

/* Mono passes a byte[] as a pointer to its data; the array's length is the word before it. */
int Pprtstr(int x, int y, int flags, const unsigned char *text)
{
    char path[1024];
    FILE *f;
    size_t len = text ? *(const uintptr_t *)(text - sizeof(uintptr_t)) : 0;
    (void)x; (void)y; (void)flags;
    state_path(path, sizeof path, "printer.txt");
    f = fopen(path, "ab");
    if (!f)
        return 0;
    if (len)
        fwrite(text, 1, len, f);
    fputc('\n', f);
    fclose(f);
    return 1;
}

/*
 * Stand-in for the ID card reader's vendor library SynIDCardAPI and its device; not the real ones.
 * It opens serial ports 1 to 16 and USB ports 1001 to 1016. A card lies on the reader while the
 * file idcard.txt is in the working directory: UTF-8 lines Key=Value with the keys Name, Sex, Born,
 * Address, IDCardNo and Photo, the path of an image that is handed over as <IDCardNo>.bmp in the
 * photo path. Values are handed over as written, so Sex and Born hold the code format (Sex 1 or 2,
 * Born yyyyMMdd). Every call returns 0 on success.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct
{
    char Name[128];
    char Sex[8];
    char Born[20];
    char Address[256];
    char IDCardNo[40];
    char PhotoFileName[256];
} IDCardData;

#define CARD_FILE "idcard.txt"

static int open_port;
static char photo_path[256];

int Syn_SetPhotoPath(int mode, const char *path)
{
    snprintf(photo_path, sizeof photo_path, "%s", path);
    return 0;
}

int Syn_SetPhotoType(int type) { return 0; }
int Syn_SetPhotoName(int rule) { return 0; }
int Syn_SetSexType(int type) { return 0; }
int Syn_SetNationType(int type) { return 0; }
int Syn_SetBornType(int type) { return 0; }
int Syn_SetUserLifeBType(int type) { return 0; }
int Syn_SetUserLifeEType(int type, int long_term) { return 0; }

int Syn_OpenPort(int port)
{
    if ((port < 1 || port > 16) && (port < 1001 || port > 1016))
    {
        return -1;
    }
    open_port = port;
    return 0;
}

int Syn_ClosePort(int port)
{
    if (port == open_port)
    {
        open_port = 0;
    }
    return 0;
}

static int is_open(int port)
{
    return open_port != 0 && port == open_port;
}

int Syn_SetMaxRFByte(int port, unsigned char max_bytes, int mode)
{
    return is_open(port) ? 0 : -1;
}

int Syn_StartFindIDCard(int port, unsigned char *snr, int mode)
{
    return is_open(port) && access(CARD_FILE, F_OK) == 0 ? 0 : -1;
}

int Syn_SelectIDCard(int port, unsigned char *sn, int mode)
{
    return Syn_StartFindIDCard(port, sn, mode);
}

static int copy_file(const char *from, const char *to)
{
    char buffer[4096];
    size_t count;
    FILE *in = fopen(from, "rb");
    FILE *out = in ? fopen(to, "wb") : NULL;
    if (!out)
    {
        if (in)
        {
            fclose(in);
        }
        return -1;
    }
    while ((count = fread(buffer, 1, sizeof buffer, in)) > 0)
    {
        fwrite(buffer, 1, count, out);
    }
    fclose(in);
    return fclose(out);
}

int Syn_ReadMsg(int port, int mode, IDCardData *card)
{
    char line[1024], photo[1024] = "";
    FILE *file;
    if (!is_open(port) || !(file = fopen(CARD_FILE, "r")))
    {
        return -1;
    }
    memset(card, 0, sizeof *card);
    while (fgets(line, sizeof line, file))
    {
        char *value = strchr(line, '=');
        if (!value)
        {
            continue;
        }
        *value++ = '\0';
        value[strcspn(value, "\r\n")] = '\0';
#define FIELD(f) if (strcmp(line, #f) == 0) snprintf(card->f, sizeof card->f, "%s", value)
        FIELD(Name);
        FIELD(Sex);
        FIELD(Born);
        FIELD(Address);
        FIELD(IDCardNo);
        if (strcmp(line, "Photo") == 0)
        {
            snprintf(photo, sizeof photo, "%s", value);
        }
    }
    fclose(file);
    if (!card->Name[0] || !card->IDCardNo[0])
    {
        return -1;
    }
    if (photo[0])
    {
        snprintf(card->PhotoFileName, sizeof card->PhotoFileName, "%s%s%s.bmp",
                 photo_path, photo_path[0] ? "/" : "", card->IDCardNo);
        return copy_file(photo, card->PhotoFileName) == 0 ? 0 : -1;
    }
    return 0;
}

/*
 * Stand-in for the system's Simple MAPI mail client (MAPI32.DLL) that MAPIHelper calls. It sends
 * nothing and shows no dialog: MAPISendMail reads the message it is handed and appends its
 * subject, each recipient and each attachment path to the file named by the environment variable
 * MAPI_STUB_OUTBOX (standard error when unset), then returns 0 (sent).
 * Built by the README's test command: gcc -shared -fPIC -o stubs/mapi/libMAPI32.DLL.so stubs/mapi/mapi.c
 * Mono finds it for the DllImport name MAPI32.DLL when stubs/mapi is on LD_LIBRARY_PATH.
 * The structures follow MAPIHelper's: 32-bit integers, then strings and pointers.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct
{
    int32_t Reserved;
    int32_t RecipClass;
    const char *Name;
    const char *Address;
    int32_t EIDSize;
    void *EntryID;
} MapiRecipDesc;

typedef struct
{
    int32_t Reserved;
    int32_t Flags;
    int32_t Position;
    const char *PathName;
    const char *FileName;
    void *FileType;
} MapiFileDesc;

typedef struct
{
    int32_t Reserved;
    const char *Subject;
    const char *NoteText;
    const char *MessageType;
    const char *DateReceived;
    const char *ConversationID;
    int32_t Flags;
    MapiRecipDesc *Originator;
    int32_t RecipCount;
    MapiRecipDesc *Recips;
    int32_t FileCount;
    MapiFileDesc *Files;
} MapiMessage;

static const char *Text(const char *value)
{
    return value != NULL ? value : "";
}

int32_t MAPISendMail(void *session, void *window, MapiMessage *message, int32_t flags, int32_t reserved)
{
    const char *outboxPath = getenv("MAPI_STUB_OUTBOX");
    FILE *outbox = outboxPath != NULL ? fopen(outboxPath, "a") : stderr;
    if (outbox == NULL)
    {
        return 2; /* a general failure */
    }
    fprintf(outbox, "Subject: %s\n", Text(message->Subject));
    for (int32_t i = 0; i < message->RecipCount; i++)
    {
        fprintf(outbox, "To: %s <%s>\n", Text(message->Recips[i].Name), Text(message->Recips[i].Address));
    }
    for (int32_t i = 0; i < message->FileCount; i++)
    {
        fprintf(outbox, "Attachment: %s\n", Text(message->Files[i].PathName));
    }
    fprintf(outbox, "\n");
    if (outbox != stderr)
    {
        fclose(outbox);
    }
    return 0;
}

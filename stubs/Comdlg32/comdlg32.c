/* Stand-in for the Windows common file dialog (Comdlg32.dll: GetOpenFileName, GetSaveFileName; not available here).
   No dialog is shown: a dialog answers with the files chosen beforehand, once, and the next one is cancelled unless
   files are chosen again. The choice comes from Comdlg32_SetChoice (FileDialogChoice.Set in the same folder: the paths,
   one a line) or, at load, from the environment variable PROGRAM_FILE (one path). The answer is written in the callers'
   char set (here UTF-8: .NET's CharSet.Auto on Linux) into lpstrFile. One file (or a dialog that allows one: the
   first): its path, and its file name into lpstrFileTitle, each at most nMaxFile/nMaxFileTitle bytes with its
   terminator. Several files where the dialog allows them (OFN_ALLOWMULTISELECT), of one folder: Windows' multi-select
   form, the first file's folder (without its last separator), then each file's name, each zero-terminated, then an
   empty one, in the room of nMaxFile wide characters. Its callers step from one string to the next by two bytes a
   character and two for the terminator (the width of Windows' wide characters), so each string starts there, the bytes
   between zero; a name whose UTF-8 bytes do not fit that room ends the dialog as failed. Built by Program.csproj on
   Linux. */
#include <stdlib.h>
#include <string.h>

#define OFN_ALLOWMULTISELECT 0x200

/* The head of OPENFILENAME, as the callers' OpenFileName/OpenImageFileName/OpenMusicName lay it out. */
typedef struct {
    int lStructSize;
    void *hwndOwner, *hInstance;
    const char *lpstrFilter;
    char *lpstrCustomFilter;
    int nMaxCustFilter, nFilterIndex;
    char *lpstrFile;
    int nMaxFile;
    char *lpstrFileTitle;
    int nMaxFileTitle;
    const char *lpstrInitialDir, *lpstrTitle;
    int Flags;
} OpenFileNameHead;

static char *choice;

__attribute__((constructor)) static void read_environment(void)
{
    const char *path = getenv("PROGRAM_FILE");
    if (path && *path) choice = strdup(path);
}

/* Chooses the files of the next dialog, one path a line; NULL or "" cancels it. */
void Comdlg32_SetChoice(const char *paths)
{
    free(choice);
    choice = paths && *paths ? strdup(paths) : NULL;
}

/* Takes the choice (NULL when none): the caller frees it. */
char *Comdlg32_TakeChoice(void)
{
    char *paths = choice;
    choice = NULL;
    return paths;
}

/* Writes text into a buffer of max bytes, the rest zeroed; false when it does not fit. */
static int put(char *buffer, int max, const char *text)
{
    size_t n = strlen(text);
    if (!buffer || max <= 0 || n >= (size_t)max) return 0;
    memset(buffer, 0, (size_t)max);
    memcpy(buffer, text, n);
    return 1;
}

static const char *file_name(const char *path)
{
    const char *name = path + strlen(path);
    while (name > path && name[-1] != '/' && name[-1] != '\\') name--;
    return name;
}

/* The characters of a UTF-8 text as .NET counts them (UTF-16 units: two for a character past U+FFFF). */
static size_t units(const char *text, size_t n)
{
    size_t count = 0;
    for (size_t i = 0; i < n; i++)
        if (((unsigned char)text[i] & 0xC0) != 0x80) count += ((unsigned char)text[i] >= 0xF0) ? 2 : 1;
    return count;
}

/* Writes n bytes of text at *at and steps over them by two bytes a character and two for the terminator. */
static int put_at(char *buffer, size_t room, size_t *at, const char *text, size_t n)
{
    size_t step = units(text, n) * 2 + 2;
    if (n + 1 > step || *at + step > room) return 0;
    memcpy(buffer + *at, text, n);
    *at += step;
    return 1;
}

/* The multi-select form of the paths (one a line, cut into lines here): the first one's folder, then each file's name,
   in the room of max wide characters; false when it does not fit. */
static int put_several(char *buffer, int max, char *paths)
{
    size_t room = max > 0 ? (size_t)max * 2 : 0, at = 0;
    if (!buffer || room == 0) return 0;
    memset(buffer, 0, room);
    for (char *line = paths; line; ) {
        char *end = strchr(line, '\n');
        if (end) *end = 0;
        const char *name = file_name(line);
        if (line == paths && !put_at(buffer, room, &at, line, name - line > 1 ? (size_t)(name - line - 1) : (size_t)(name - line)))
            return 0;
        if (!put_at(buffer, room, &at, name, strlen(name))) return 0;
        line = end ? end + 1 : NULL;
    }
    return at + 2 <= room;   /* the empty string that ends the list */
}

static int answer(OpenFileNameHead *ofn)
{
    char *paths = Comdlg32_TakeChoice();
    int ok = 0;
    if (ofn && paths) {
        char *newline = strchr(paths, '\n');
        if (newline && (ofn->Flags & OFN_ALLOWMULTISELECT)) ok = put_several(ofn->lpstrFile, ofn->nMaxFile, paths);
        else {
            if (newline) *newline = 0;
            ok = put(ofn->lpstrFile, ofn->nMaxFile, paths);
            if (ok && ofn->lpstrFileTitle) put(ofn->lpstrFileTitle, ofn->nMaxFileTitle, file_name(paths));
        }
    }
    free(paths);
    return ok;
}

int GetOpenFileName(OpenFileNameHead *ofn) { return answer(ofn); }
int GetSaveFileName(OpenFileNameHead *ofn) { return answer(ofn); }

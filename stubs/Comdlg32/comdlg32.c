/* Stand-in for the Windows common file dialog (Comdlg32.dll: GetOpenFileName, GetSaveFileName; not available here).
   No dialog is shown: a dialog answers with the file chosen beforehand, once, and the next one is cancelled unless a
   file is chosen again. The choice comes from Comdlg32_SetChoice (FileDialogChoice.Set in the same folder) or, at
   load, from the environment variable PROGRAM_FILE. The path is written in the callers' char set (here UTF-8: .NET's
   CharSet.Auto on Linux) into lpstrFile, and its file name into lpstrFileTitle, each at most nMaxFile/nMaxFileTitle
   bytes with its terminator. Built by Program.csproj on Linux. */
#include <stdlib.h>
#include <string.h>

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
} OpenFileNameHead;

static char *choice;

__attribute__((constructor)) static void read_environment(void)
{
    const char *path = getenv("PROGRAM_FILE");
    if (path && *path) choice = strdup(path);
}

/* Chooses the file of the next dialog; NULL or "" cancels it. */
void Comdlg32_SetChoice(const char *path)
{
    free(choice);
    choice = path && *path ? strdup(path) : NULL;
}

/* Takes the choice (NULL when none): the caller frees it. */
char *Comdlg32_TakeChoice(void)
{
    char *path = choice;
    choice = NULL;
    return path;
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

static int answer(OpenFileNameHead *ofn)
{
    char *path = Comdlg32_TakeChoice();
    int ok = ofn && path && put(ofn->lpstrFile, ofn->nMaxFile, path);
    if (ok && ofn->lpstrFileTitle) {
        const char *name = path + strlen(path);
        while (name > path && name[-1] != '/' && name[-1] != '\\') name--;
        put(ofn->lpstrFileTitle, ofn->nMaxFileTitle, name);
    }
    free(path);
    return ok;
}

int GetOpenFileName(OpenFileNameHead *ofn) { return answer(ofn); }
int GetSaveFileName(OpenFileNameHead *ofn) { return answer(ofn); }

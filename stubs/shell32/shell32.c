/*
 * Stand-in for Windows' shell32.dll, for running the N4 Admin Tool under Mono.
 * SHGetFolderPath knows only CSIDL_COMMON_DOCUMENTS (0x2e): Windows keeps it in %PUBLIC%\Documents,
 * here it is "$PUBLIC/Documents", or "$HOME/Public/Documents" when PUBLIC is unset.
 */
#include <stdio.h>
#include <stdlib.h>

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, unsigned int dwFlags, char *pszPath)
{
    const char *pub = getenv("PUBLIC");
    const char *home = getenv("HOME");

    pszPath[0] = '\0';
    if (nFolder != 0x2e)
        return 1;
    if (pub != NULL)
        snprintf(pszPath, 260, "%s/Documents", pub);
    else
        snprintf(pszPath, 260, "%s/Public/Documents", home != NULL ? home : "");
    return 0;
}

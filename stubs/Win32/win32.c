/* Stand-in for the Win32 calls of the parts where there is no Windows (Mono on Linux): the kind
   of the drive of a folder, no console window to show or hide, the wait for a window message, no
   scroll bar position to read, and a Windows library loaded as the Linux build of it that stands
   beside it (as a part's dllmap names it), the open dialog.
   Each part that calls them maps "kernel32.dll", "user32.dll" or "comdlg32.dll" to this library in
   its assembly's .config file. */
#include <dlfcn.h>
#include <stddef.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>
#include <sys/vfs.h>
#include <unistd.h>
#include <linux/magic.h>

#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_FIXED 3
#define DRIVE_REMOTE 4
#define DRIVE_RAMDISK 6

#define CIFS_MAGIC 0xFF534D42
#define SMB2_MAGIC 0xFE534D42

/* GetDriveType: network file systems are remote, memory file systems RAM disks, the rest fixed;
   a folder that does not exist has no root. */
uint32_t GetDriveType(const char *rootPathName)
{
    struct statfs fs;
    if (rootPathName == NULL || statfs(rootPathName, &fs) != 0)
        return DRIVE_NO_ROOT_DIR;
    switch ((uint32_t)fs.f_type)
    {
    case NFS_SUPER_MAGIC:
    case SMB_SUPER_MAGIC:
    case CIFS_MAGIC:
    case SMB2_MAGIC:
        return DRIVE_REMOTE;
    case TMPFS_MAGIC:
    case RAMFS_MAGIC:
        return DRIVE_RAMDISK;
    default:
        return DRIVE_FIXED;
    }
}

/* There is no console window. */
void *GetConsoleWindow(void)
{
    return NULL;
}

/* A list view under Mono has no native scroll bar whose position could be read: fails, so the
   caller falls back as when the scroll info cannot be read. */
int32_t GetScrollInfo(void *hWnd, int32_t fnBar, void *lpsi)
{
    return 0;
}

/* No window is shown or hidden: it was not visible before. */
int32_t ShowWindow(void *hWnd, int32_t nCmdShow)
{
    return 0;
}

/* The window messages are not this library's to see: a caller that pumps them itself (waiting
   for a modeless dialog) is let go on after a short wait, so that it does not spin. */
int32_t WaitMessage(void)
{
    usleep(20000);
    return 1;
}

/* "DIR/NAME.dll" is loaded as "DIR/libNAME.so", the Linux build beside it; NULL where there is
   none (Windows' own libraries, named without a folder, are never there). */
void *LoadLibrary(const char *lpFileName)
{
    char path[4096];
    const char *slash = lpFileName == NULL ? NULL : strrchr(lpFileName, '/');
    size_t n = lpFileName == NULL ? 0 : strlen(lpFileName);
    if (slash == NULL || n < 4 || strcasecmp(lpFileName + n - 4, ".dll") != 0)
        return NULL;
    if (snprintf(path, sizeof path, "%.*slib%.*s.so", (int)(slash + 1 - lpFileName), lpFileName, (int)(lpFileName + n - 4 - slash - 1), slash + 1) >= (int)sizeof path)
        return NULL;
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
    return hModule == NULL ? NULL : dlsym(hModule, lpProcName);
}

int32_t FreeLibrary(void *hModule)
{
    return hModule != NULL && dlclose(hModule) == 0;
}

/* GetOpenFileName (comdlg32): the open dialog is the host's; its frame hands in the function that
   shows one (SetOpenFileNameHandler). Without a frame no file is chosen. */
typedef int32_t (*OpenFileNameHandler)(void *lpofn);
static OpenFileNameHandler openFileNameHandler;

void SetOpenFileNameHandler(OpenFileNameHandler handler)
{
    openFileNameHandler = handler;
}

int32_t GetOpenFileName(void *lpofn)
{
    return openFileNameHandler != NULL && openFileNameHandler(lpofn);
}

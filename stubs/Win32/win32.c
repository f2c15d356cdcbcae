/* Stand-in for the Win32 calls of the parts where there is no Windows (Mono on Linux): the kind
   of the drive of a folder, no console window to show or hide, and no Windows library to load.
   Each part that calls them maps "kernel32.dll" and "user32.dll" to this library in its
   assembly's .config file. */
#include <stddef.h>
#include <stdint.h>
#include <sys/vfs.h>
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

/* No window is shown or hidden: it was not visible before. */
int32_t ShowWindow(void *hWnd, int32_t nCmdShow)
{
    return 0;
}

/* There are no Windows libraries to load. */
void *LoadLibrary(const char *lpFileName)
{
    return NULL;
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
    return NULL;
}

int32_t FreeLibrary(void *hModule)
{
    return 0;
}

// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProgressCallback
    {
        bool Abortable { get; set; }

        bool Aborting { get; }

        void TaskProgress(string backupAndRestore_UnzippingFile, int bytesRead);

        void NextTask(string taskName, int count, string unit);

        void Finish();

        void TaskProgress(string text);
    }
}

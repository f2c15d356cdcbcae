// Stand-in for the platform's compiler: the data areas of the application; the first is the area of
// its global data.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class DataManager : IDataManager
    {
        public DataManager(int nFirstArea)
        {
            FirstArea = nFirstArea;
        }

        public int FirstArea { get; private set; }
    }
}

// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectChangeNotifier
    {
        event TextListRowEventHandler TextListRowChanged;

        void RaiseTextListRowChanged(object sender, TextListRowChangedEventArgs e);
    }
}

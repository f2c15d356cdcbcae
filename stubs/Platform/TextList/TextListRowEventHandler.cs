// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TextList
{
    public delegate void TextListRowEventHandler(object sender, TextListRowChangedEventArgs e);
}

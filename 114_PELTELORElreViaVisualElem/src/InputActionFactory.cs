namespace PELTELOR.ElreVia.VisualElem
{
}

/*
 * Exposes an object array through IObjectArray; it keeps the caller's array reference, so reads
 * and writes through the indexer change that same array.
 */
using System;
using PELTELOR.ElreVia.ItemSelectionEditor;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	public class ObjectArrayWrapper : IObjectArray
	{
    public static readonly object DummyAdditionalItem = new object();
    public ObjectArrayWrapper(object[] baseArr)
    {
      // A null array is rejected at construction, so Count and the indexer never see a null array.
      if (baseArr == null)
        throw new ArgumentNullException("baseArr");
      _baseArray = baseArr;
    }

    //======================================================================
    public static ObjectArrayWrapper EmptyWrapper
    {
      get
      {
        // Each read builds a new one-element array holding only the shared placeholder object, so
        // Count is 1, not 0.
        return new ObjectArrayWrapper(new object[] { DummyAdditionalItem });
      }
    }

    //======================================================================
    public int Count
    {
      get { return _baseArray.Length; }
    }

    //======================================================================
    public object this[int iIndex]
    {
      get { return _baseArray[iIndex]; }
      set { _baseArray[iIndex] = value; }
    }

    private object[] _baseArray;

  }
} // namespace

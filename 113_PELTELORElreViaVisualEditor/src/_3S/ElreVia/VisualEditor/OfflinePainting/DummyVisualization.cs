using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
  internal class DummyVisualization : IVisualisationIEC
  {
    /// <summary>
    /// One translator per visualization, returned from every GetTranslator call, so elements asking
    /// for it always get the same instance.
    /// </summary>
    private DummyTranslator _translator = new DummyTranslator();
    /// <summary>
    /// Never null: the parameterless constructor keeps the empty string and the other constructor
    /// rejects null, so GetNamespace can return this field directly.
    /// </summary>
    private string _namespace = string.Empty;

    internal DummyVisualization()
    {
    }

    internal DummyVisualization(string stNamespace)
    {
      // Checked here so a null namespace fails at construction instead of reaching elements
      // through GetNamespace.
      if (stNamespace == null)
      {
        throw new ArgumentNullException("@stNamespace");
      }

      _namespace = stNamespace;
    }

    #region IVisualisation Members

    public bool SetVisuFlagsInternal(long dwFlags, long dwParam, IGlobalContext globalContext)
    {
      return false;
    }

    #endregion

    #region IVisualElement Members

    public IVisuStructPoint GetSize(IGlobalContext globalContext)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns an empty array and leaves nElementCount untouched, so callers see no child elements.
    /// </summary>
    public IVisualElementIEC[] GetElementArray(ShortWrapper nElementCount, IGlobalContext globalContext)
    {
      return new IVisualElementIEC[0];
    }

    public short[] GetElementIdArray(ShortWrapper nElementCount, IGlobalContext globalContext)
    {
      return new short[0];
    }

    public IVisuTextTranslator GetTranslator(IGlobalContext globalContext)
    {
      return _translator;
    }

    #endregion

    #region IElement Members

    /// <summary>
    /// The same fixed name is returned whether or not bFullName asks for the full name.
    /// </summary>
    public string GetName(bool bFullName, IGlobalContext globalContext)
    {
      return "DummyVisu";
    }

    #endregion

    #region IVisualisationIEC Members

    public string GetNamespace(IGlobalContext globalContext)
    {
      return _namespace;
    }

    #endregion

    #region IVisualElementIEC Members

    public IVisuStructClientData GetClientData(IGlobalContext globalContext)
    {
      return null;
    }

    public bool SetClientData(IVisuStructClientData pClientData, IGlobalContext globalContext)
    {
      return false;
    }

    public bool ContainsPoint(IVisuStructPoint pt, IGlobalContext globalContext)
    {
      return false;
    }

    /// <summary>
    /// Nothing is drawn for the parent itself; only the child element passed to the painter
    /// produces paint commands.
    /// </summary>
    public bool Paint(long dwFlags, IGlobalContext globalContext)
    {
      return false;
    }

    public bool GetTextProperties(IVisuStructFont font, LongWrapper dwOptAlignment, LongWrapper dwFlags, IGlobalContext globalContext)
    {
      return false;
    }

    public IVisuStructSimpleRectangle GetSurroundingRect(IGlobalContext globalContext)
    {
      return null;
    }

    public short ElementInfo(IVisu_StructElementInfo pData, IGlobalContext globalContext)
    {
      return 0;
    }

    public bool Destruct(IGlobalContext globalContext)
    {
      return false;
    }

    public bool Update(IGlobalContext globalContext)
    {
      return false;
    }

    public bool Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
    {
      return false;
    }

    public char[] GetText(IGlobalContext globalContext)
    {
      return new char[0];
    }

    public bool SetStaticState(IGlobalContext globalContext)
    {
      return false;
    }

    public bool GetUpdateRects(short elemIndex, IGlobalContext globalContext)
    {
      return false;
    }

    public char[] GetTooltip(IGlobalContext globalContext)
    {
      return new char[0];
    }

    public bool HandleInput(IVisuStructEvent pEvent, IGlobalContext globalContext)
    {
      return false;
    }

    #endregion
  }

  internal class DummyTranslator : IVisuTextTranslator
  {
    #region IVisuTextTranslator Members

    /// <summary>
    /// Passes pElementTexts back as given and ignores the dynamic texts, namespace and text/tooltip
    /// GUIDs, so an element shows its configured texts untranslated.
    /// </summary>
    public IVisuStructElementTexts GetLanguageText(IVisuStructElementTexts pElementTexts, IVisuStructDynamicTexts pDynamicTexts, string stNamespace, char[] pstTextGuid, char[] pstTooltipGuid, IGlobalContext globalContext)
    {
      return pElementTexts;
    }

    #endregion
  }
}

/*
 * Signals an element type without a description; it rejects a null type name and ToString formats
 * that name into a localized message pattern.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
  internal class ElementNotInstalledException : Exception
  {
    public ElementNotInstalledException(string stElementType)
    {
      if (stElementType == null)
      {
        throw new ArgumentNullException("stElementType");
      }
      _stElementType = stElementType;
    }

    public override string ToString()
    {
      return string.Format(Strings.ElementNotInstalled_Pattern, this._stElementType);
    }

    private string _stElementType;
  }
}

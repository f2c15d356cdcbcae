/*
 * Encodes recipe variable values into the binary record layout that BinaryRecipeStreamReader reads
 * back. Each variable becomes a 2-byte value length, a 2-byte recipes type code, and then the raw
 * value bytes. Initalize must come before any write, since it creates the writer, the literal
 * converter and the target byte order. Finish closes the writer and, with it, the destination
 * stream.
 */
using System;
using System.IO;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
  public class BinaryRecipeStreamWriter : IRecipeStreamWriter
  {
    private BinaryWriter _binWriter;
    private IConverterFromIEC _converter;
    private Guid _gdApplication;
    private ByteOrder _byteOrder;

    public BinaryRecipeStreamWriter(Guid gdApplication)
    {
      _gdApplication = gdApplication;
    }
    
    #region IRecipeStreamWriter Members

    public void Initalize(Stream strDestination, int iTimeoutMs)
    {
      Debug.Assert(strDestination != null);
      if (strDestination == null)
        throw new ArgumentNullException("strDestination");
      _binWriter = new BinaryWriter(strDestination, System.Text.Encoding.UTF8);
      _converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
      _byteOrder = BinaryRecipesUtils.GetByteOrderCheckForReferenceInfo(_gdApplication);
    }

    public void Finish()
    {
      Debug.Assert(_binWriter != null, "_binWriter != null");
      _binWriter.Close();
    }

    public void WriteRecipeVariable(IRecipeVariable var, IRecipe2 recipe, int nVarIndex)
    {
      Debug.Assert(_binWriter != null, "_binWriter != null");
      IRecipeValue valueRaw = recipe.RecipeValues[nVarIndex];
      TypeClass value = var.Type;
      // The value is taken from the recipe by index, so nVarIndex must match this variable's
      // position in the recipe's value list.
      byte[] abValue = GetValueRaw(valueRaw, value);
      Debug.Assert(abValue != null);
      byte[] arbValueLength = GetShortAsByteArray(abValue.Length);
      _binWriter.Write(arbValueLength, 0, arbValueLength.Length);
      byte[] arbType = GetShortAsByteArray(TypeUtilities.GetRecipesTypeCode(value));
      _binWriter.Write(arbType, 0, arbType.Length);
      _binWriter.Write(abValue, 0, abValue.Length);
    }

    private byte[] GetShortAsByteArray(int iValue)
    {
      // Both the length and the type code must fit the signed 16-bit range -32768..32767. For
      // example, 300 becomes {0x2C, 0x01} in little-endian order and {0x01, 0x2C} in big-endian
      // order.
      if ((iValue < System.Int16.MinValue) || (iValue > System.Int16.MaxValue))
        throw new RecipesFileException("Invalid value that is not in the range of an IEC-INT");
      if (_byteOrder == ByteOrder.LittleEndian)
        return new byte[] { (byte)(iValue & 0xff), (byte)((iValue & 0xff00) >> 8) };
      return new byte[] { (byte)((iValue & 0xff00) >> 8), (byte)(iValue & 0xff) };
    }

    private byte[] GetValueRaw(IRecipeValue val, TypeClass valueTypeClass)
    {
      Debug.Assert(val != null, "val != null");
      IType value = TypeUtilities.GetScalarTypeByTypeClass(valueTypeClass);
      if (value == null)
        throw new RecipesFileException(string.Format(Strings.UnsupportedType, valueTypeClass, val.Value));
      
      object vValue;
      TypeClass type;
      // An empty or null value text is written as the type's default initial value. Any other text
      // is parsed as an IEC literal, and the type class the parser reports is not used. Only the
      // raw conversion below is wrapped into the unsupported-value error.
      if (!string.IsNullOrEmpty(val.Value))
        _converter.GetLiteralValue(val.Value, out vValue, out type);
      else
        vValue = TypeUtilities.GetDefaultInitValue(valueTypeClass);
      
      try
      {
        return APEnvironment.LanguageModelMgr.ConvertToRaw(vValue, value, _gdApplication, _byteOrder);
      }
      catch (Exception ex)
      {
        throw new RecipesFileException(string.Format(Strings.UnsupportedValue, val.Value, valueTypeClass), ex);
      }
    }

    #endregion
  }
}

/*
 * Decodes a binary recipe stream into entries that each hold an IEC type class and the value
 * rendered as literal text. Initialize must run first, because it sets up the reader, the target
 * byte order and the literal converter that every later read depends on. ReadEntries then calls
 * ReadEntry until it returns null. Each record is a 2-byte data length, a 2-byte type code and
 * that many data bytes, the layout BinaryRecipeStreamWriter writes.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
  
  public class BinaryRecipeStreamReader : IRecipeStreamReader
  {
    #region vars

    private Guid _gdApplication;
    private BinaryReader _binReader;
    private ByteOrder _byteOrder;
    private IConverterToIEC _converter;

    #endregion

    public BinaryRecipeStreamReader(Guid gdApplication)
    {
      _gdApplication = gdApplication;
    }
    
    #region IRecipeStreamReader

    public void Initialize(Stream strSource)
    {
      _binReader = new BinaryReader(strSource, System.Text.Encoding.UTF8);
      _byteOrder = BinaryRecipesUtils.GetByteOrderCheckForReferenceInfo(_gdApplication);
      _converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true,
        PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.SourceCode);
    }

    public bool OrderIsRelevant
    {
      // Records carry only a type and a value and no variable name, so entries can be matched to
      // recipe variables only by their position.
      get { return true; }
    }

    public ICollection<RecipeLoadedEntry> ReadEntries()
    {
      List<RecipeLoadedEntry> result = new List<RecipeLoadedEntry>();

      while (true)
      {
        RecipeLoadedEntry entry = ReadEntry();
        if (entry == null)
          break;
        result.Add(entry);
      }

      return result;
    }
    #endregion

    #region private

    private RecipeLoadedEntry ReadEntry()
    {
      // A null result means the stream ended cleanly before a new record began; a record cut off
      // after its first byte throws instead.
      byte[] btLength = ReadBytesCheckedAllowFirstNotContained(2);
      if (btLength == null)
        return null;
      int iLength = GetShortFromByteArray(btLength);
      int iTypeCode = ReadShortChecked();
      IType type = GetTypeFromIecTypeCode(iTypeCode);
      Debug.Assert(type != null);
      byte[] btData = ReadBytesChecked(iLength);
      Debug.Assert(btData != null);
      string value = GetStringValueFromDataChecked(btData, type);

      RecipeLoadedEntry entry = new RecipeLoadedEntry() { TypeClass = type.Class, Value = value };
      return entry;
    }

    private string GetStringValueFromDataChecked(byte[] btData, IType type)
    {
      Debug.Assert(btData != null);
      Debug.Assert(type != null);
      try
      {
        // Reinterprets the raw bytes as a value of the decoded type in the target byte order, then
        // renders that value as IEC literal text. Any failure in either step becomes an
        // invalid-value file error.
        object val = APEnvironment.LanguageModelMgr.ConvertRaw(btData, type, _gdApplication, _byteOrder);
        return _converter.GetLiteralText(val, type.Class);
      }
      catch (Exception ex)
      {
        throw new RecipesFileException(Strings.InvalidFileFormat_InvalidValue_Error, ex);
      }
    }

    private IType GetTypeFromIecTypeCode(int iTypeCode)
    {
      IType type = TypeUtilities.GetTypeFromRecipesTypeCode(iTypeCode);
      if (type == null)
        throw new RecipesFileException(string.Format(Strings.UnsupportedTypeCode,
          iTypeCode));
      return type;
    }

    private byte[] ReadBytesChecked(int iCount)
    {
      byte[] arData = _binReader.ReadBytes(iCount);
      if (arData.Length != iCount)
        throw new RecipesFileException(Strings.InvalidFileFormat_Error);
      return arData;
    }

    private byte[] ReadBytesCheckedAllowFirstNotContained(int iCount)
    {
      byte firstByte = 0;
      try
      {
        // BinaryReader.ReadByte throws EndOfStreamException, which is an IOException, at the end
        // of the stream, so the caller can tell a clean end from a truncated record.
        firstByte = _binReader.ReadByte();
      }
      catch (IOException)
      {
        return null;
      }
      byte[] arData = new byte[iCount];
      arData[0] = firstByte;
      if (_binReader.Read(arData, 1, iCount - 1) != iCount - 1)
        throw new RecipesFileException(Strings.InvalidFileFormat_Error);
      return arData;
    }

    private int ReadShortChecked()
    {
      byte[] arData = ReadBytesChecked(2);
      int iVal = GetShortFromByteArray(arData);
      return iVal;
    }

    private int GetShortFromByteArray(byte[] btBytes)
    {
      Debug.Assert(btBytes != null);
      Debug.Assert(btBytes.Length == 2);
      // The bytes are combined without sign extension, so the result lies in 0..65535. For
      // example, {0x34, 0x12} gives 0x1234 = 4660 in little-endian order and 0x3412 in big-endian
      // order.
      if (_byteOrder == ByteOrder.LittleEndian)
        return ((btBytes[0] << 0) | (btBytes[1] << 8));
      else
        return ((btBytes[1] << 0) | (btBytes[0] << 8));
    }

    #endregion
  }
}

/*
 * Describes a parameter element either as a named IEC type with a byte size and signedness, or as
 * a bit field given by first and last bit. The named form parses the type string through the
 * language model to decide signedness. Bit fields keep a null name, which IsBitfield tests and
 * IecDataType turns into an empty string.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat {
   public class DataType {
      public DataType(string stIecDataType, int nSize) {
         _stIecDataType = stIecDataType;
         _nSize = nSize;
         //APEnvironment.LanguageModelMgr ==> ILanguageModelManager
         IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIecDataType, false, false, false, false);
         ICompiledType ct = ((IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner)).ParseTypeDeclaration();
         _bSigned = false;
         // Only SInt, Int, DInt and LInt count as signed; every other class, including unsigned
         // integers, leaves the flag false.
         switch (ct.Class) {
            case TypeClass.SInt:
            case TypeClass.Int:
            case TypeClass.DInt:
            case TypeClass.LInt:
               _bSigned = true;
               break;
         }
      }

      /// <summary>
      /// Size and signedness keep their defaults, 0 and false, for bit fields.
      /// </summary>
      public DataType(int nFirstBit, int nLastBit) {
         _stIecDataType = null;
         _nFirstBit = nFirstBit;
         _nLastBit = nLastBit;
      }

      public string IecDataType {
         get {
            if (_stIecDataType != null) {
               return _stIecDataType;
            } else {
               return "";
            }
         }
      }

      public int Size {
         get {
            return _nSize;
         }
      }

      public bool IsSigned {
         get {
            return _bSigned;
         }
      }

      public int FirstBit {
         get {
            return _nFirstBit;
         }
      }
      public int LastBit {
         get {
            return _nLastBit;
         }
      }
      public bool IsBitfield {
         get {
            return _stIecDataType == null;
         }
      }

      public DataType Duplicate() {
         // A null name goes through the bit-field constructor, which skips the parser, so copies
         // of bit fields work too.
         if (_stIecDataType == null) {
            return new DataType(_nFirstBit, _nLastBit);
         }
         return new DataType(_stIecDataType, _nSize) { _nFirstBit = _nFirstBit, _nLastBit = _nLastBit };
      }

      private string _stIecDataType;
      private int _nSize;
      private bool _bSigned;
      /// <summary>
      /// Both stay -1 for named types unless Duplicate copies the values from the source.
      /// </summary>
      private int _nFirstBit = -1;
      private int _nLastBit = -1;
   }
}

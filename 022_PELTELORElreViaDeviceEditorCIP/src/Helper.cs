/*
 * Holds validation checks for the CIP editor. One check parses a type declaration and tests a
 * comma-separated value list against it. Another requires a requested packet interval to be a
 * whole multiple of the bus task cycle time. A third makes sure no other connector under the
 * scanner uses the adapter's IP.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP {
	public static class Helper {
		/// <summary>
		/// Any exception, whether from parsing or from a rejected token, is swallowed, and the
		/// method returns false.
		/// </summary>
		public static bool CheckValues(string stDatatype, string stValues) {
			try {
				IScanner lexer = APEnvironment.LanguageModelMgr.CreateScanner(stDatatype, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(lexer) as IParser2;
				ICompiledType typeDecl = parser.ParseTypeDeclaration();
				// The whole-type size divided by the base-type size sets the most values allowed.
				// For example, 8 divided by 2 allows at most 4 values.
				int iCountValues = typeDecl.Size(null);
				int iSizeElement = typeDecl.BaseType.Size(null);

				int i = 0;
				// Prefixes every value with its base type. If the base type prints as INT, "1, 2"
				// becomes "INT#1,INT#2" once spaces are removed.
				string stExpr = typeDecl.BaseType + "#" + stValues.Replace(" ", "").Replace(",", "," + typeDecl.BaseType + "#");
				lexer.Initialize(stExpr);
				IToken tknNext;
				lexer.GetNext(out tknNext);
				do {
					// Rejects integers written with a hex or octal prefix.
					if(tknNext.Type == TokenType.Integer) {
						ulong parsedValue;
						bool isSigned;
						Operator?[] prefix;
						bool hasHexOrOctalPrefixOperatorPrefix;

						lexer.GetInteger(tknNext, out parsedValue, out isSigned, out prefix, out hasHexOrOctalPrefixOperatorPrefix);
						if(hasHexOrOctalPrefixOperatorPrefix)
							throw new Exception();
					}
					if(tknNext.Type == TokenType.Boolean) {
						bool parsedValue = lexer.GetBoolean(tknNext);
					}
					if(tknNext.Type == TokenType.Real) {
						// Real literals pass only when the base type's class is Real or LongReal.
						if(typeDecl.BaseType.Class != TypeClass.Real && typeDecl.BaseType.Class != TypeClass.LongReal)
							throw new Exception();

						double parsedValue;
						Operator?[] prefix;
						bool hasHexOrOctalPrefixOperatorPrefix;

						lexer.GetReal(tknNext, out parsedValue, out prefix, out hasHexOrOctalPrefixOperatorPrefix);
						if(hasHexOrOctalPrefixOperatorPrefix)
							throw new Exception();
					}
					if(tknNext.Type == TokenType.String) {
						throw new Exception();
					}
					// Every token that is not a special character adds to the count, and the count
					// must stay within the limit computed above.
					if(tknNext.Type != TokenType.SpecialCharacter) {
						i++;
					}
					if(i > iCountValues / iSizeElement) {
						throw new Exception();
					}
					lexer.GetNext(out tknNext);
				} while(tknNext.Type != TokenType.Eof);
				return true;
			} catch {
			}
			return false;
		}

		/// <summary>
		/// Both operands must be non-zero, which also prevents a modulo by zero. RPI 10 with cycle
		/// 5 passes, and RPI 12 with cycle 5 fails.
		/// </summary>
		public static bool CheckRPI(uint uiRPI, IDeviceObject2 scanner) {
			long taskCycletime = CIPHelper.GetBusTaskCycleTime(scanner);
			if(uiRPI != 0 && taskCycletime != 0 && uiRPI % taskCycletime == 0)
				return true;
			return false;
		}

		/// <summary>
		/// Returns true when either argument is null. It returns false at the first other connector
		/// of ModuleType 101 whose IP equals the adapter's.
		/// </summary>
		public static bool CheckDuplicateIP(IConnector adapter, IConnector9 scanner) {
			if(adapter != null && scanner != null) {
				string curIP = EtherNetIP.EtherNetIPHelper.GetIP(adapter);
				using(IIoModuleIterator devIt = scanner.CreateModuleIterator()) {
					// Siblings are walked from the first child, and the loop tests each child
					// before advancing. The first child is therefore compared too.
					if(devIt.MoveToFirstChild()) do {
						if(devIt.Current.IsConnector) {//Subdevice
							using(IIoModuleEditorHelper DeviceHelper = devIt.Current.CreateEditorHelper()) {
								IConnector9 Con = (IConnector9)DeviceHelper.GetConnector(false);
								// The reference comparison skips the adapter itself, so it is
								// never reported as its own duplicate.
								if(adapter != Con && Con.ModuleType == 101) {
									string ip = EtherNetIP.EtherNetIPHelper.GetIP(Con);
									if(curIP.Equals(ip)) {
										return false;
									}
								}
							}
						}
					} while(devIt.MoveToNextSibling());
				}
			}
			return true;
		}
	}
}

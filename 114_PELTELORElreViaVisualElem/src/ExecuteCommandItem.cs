/*
 * Builds Structured Text source for a visualization element that runs one named command: launching
 * a program on the client or controller, a recipe operation, printing or opening a URL. Each
 * instance holds a command name and two parameter strings, which are serialized and copied with
 * the element. The nested helper looks the command name up in static tables filled once, and the
 * matching generator emits assignments of the parameters into string variables followed by a call
 * that passes a parameter structure and a command tag. Declarations for those variables come
 * either as fixed old-style text or as variable objects tagged with this item, which the code
 * generator then finds again by tag and type to learn the names it should use. Each emitted
 * assignment can carry a position tag that packs the item index and parameter slot into the low
 * six bits of a base position.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// This element executes a command, like executing a program, a recipe command, printing or navigating to a URL
	/// </summary>
	[TypeGuid("{B4BECA4D-99BA-4988-8C0E-EFC5C73CC20A}")]
    [StorageVersionAttribute ("3.3.0.0")] 

	public class ExecuteCommandItem : GenericObject2
    {
        #region inner classes

        /// <summary>
        /// Static dispatcher from a command name to three generators: ST code, old-style
        /// declaration text, and declaration objects. It holds no instance state, so every call
        /// works only on the item passed in.
        /// </summary>
        internal abstract class CodeGenerationHelper
        {
            /// <summary>
            /// Produces the ST statements for one item; the item index and base position feed the
            /// position tags, and the data argument may be null.
            /// </summary>
            public delegate string GenerateExecuteCommand (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data);

            /// <summary>
            /// Produces old-style declaration text; the shown implementations ignore all three
            /// arguments and return fixed text.
            /// </summary>
            public delegate string GenerateDeclarationDelegate (ExecuteCommandItem item, int iItemIndex, long lBasePosition);

            /// <summary>
            /// Produces the variable objects that the code generator declares and later hands back
            /// through the code generation data.
            /// </summary>
            public delegate IVariableToDeclare[] GenerateDeclaration2Delegate (ExecuteCommandItem item);

            /// <summary>
            /// Command name to GenerateExecuteCommand; its keys also decide whether GenerateCode
            /// and GenerateDeclaration return anything.
            /// </summary>
            private static CaseInsensitiveHashtable s_htEntries;

            /// <summary>
            /// Command name to GenerateDeclarationDelegate, filled with the same keys as
            /// s_htEntries in the static constructor.
            /// </summary>
            private static CaseInsensitiveHashtable s_htDeclarationEntries;

            /// <summary>
            /// Command name to GenerateDeclaration2Delegate. As a plain Dictionary with the default
            /// comparer, its lookups match the case of the name exactly.
            /// </summary>
            private static Dictionary <string, GenerateDeclaration2Delegate> s_dictDeclarationEntriesNew;

            /// <summary>
            /// Bits 2 to 5 of a position hold the item index, so the index range is 0 to 15.
            /// </summary>
            private const long ExecuteCommand_ItemIndexMask = 0x3C;

            /// <summary>
            /// Bits 0 and 1 of a position hold the parameter slot, which leaves room for four slot
            /// values.
            /// </summary>
            private const long ExecuteCommand_ParametersMask = 0x3;

            /// <summary>
            /// Slot value for the first parameter's assignment.
            /// </summary>
            private const byte ExecuteCommand_Param1 = 0;

            /// <summary>
            /// Slot value for the second parameter's assignment.
            /// </summary>
            private const byte ExecuteCommand_Param2 = 1;

            /// <summary>
            /// Registers 14 commands. The two program commands, Print and NavigateURL go through
            /// GenerateExecuteProgram. The ten recipe commands go through GenerateRecipeCommand.
            /// Every entry uses GenerateCommandDecls for its declaration objects, so all of them
            /// declare the same set of variables.
            /// </summary>
            static CodeGenerationHelper ()
            {
                s_htEntries = new CaseInsensitiveHashtable ();
                s_htDeclarationEntries = new CaseInsensitiveHashtable ();
                s_dictDeclarationEntriesNew = new Dictionary <string, GenerateDeclaration2Delegate> ();
                AddDelegates ("ExecuteClientProgram", new GenerateExecuteCommand (GenerateExecuteClientProgram), new GenerateDeclarationDelegate (GenerateExecuteClientProgramDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("ExecutePlcProgram", new GenerateExecuteCommand (GenerateExecutePLCProgram), new GenerateDeclarationDelegate (GenerateExecutePLCProgramDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                
                AddDelegates ("SelectRecipeDefinition", new GenerateExecuteCommand (GenerateSelectRecipeDefinition), new GenerateDeclarationDelegate (GenerateSelectRecipeDefinitionDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("SelectRecipe", new GenerateExecuteCommand (GenerateSelectRecipe), new GenerateDeclarationDelegate (GenerateSelectRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("ReadRecipe", new GenerateExecuteCommand (GenerateReadRecipe), new GenerateDeclarationDelegate (GenerateReadRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("WriteRecipe", new GenerateExecuteCommand (GenerateWriteRecipe), new GenerateDeclarationDelegate (GenerateWriteRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("LoadRecipe", new GenerateExecuteCommand (GenerateLoadRecipe), new GenerateDeclarationDelegate (GenerateLoadRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("SaveRecipe", new GenerateExecuteCommand (GenerateSaveRecipe), new GenerateDeclarationDelegate (GenerateSaveRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("CreateRecipe", new GenerateExecuteCommand (GenerateCreateRecipe), new GenerateDeclarationDelegate (GenerateCreateRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("DeleteRecipe", new GenerateExecuteCommand (GenerateDeleteRecipe), new GenerateDeclarationDelegate (GenerateDeleteRecipeDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("SaveRecipeAs", new GenerateExecuteCommand (GenerateSaveRecipeAs), new GenerateDeclarationDelegate (GenerateSaveRecipeAsDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("LoadRecipeFrom", new GenerateExecuteCommand (GenerateLoadRecipeFrom), new GenerateDeclarationDelegate (GenerateLoadRecipeFromDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                
                AddDelegates ("Print", new GenerateExecuteCommand (GeneratePrintCommand), new GenerateDeclarationDelegate (GeneratePrintCommandDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
                AddDelegates ("NavigateURL", new GenerateExecuteCommand (GenerateNavigateURLCommand), new GenerateDeclarationDelegate (GenerateNavigateURLCommandDeclaration), new GenerateDeclaration2Delegate (GenerateCommandDecls));
            }

            /// <summary>
            /// Stores each non-null delegate under the key. A null key throws. A null delegate
            /// leaves its table without an entry, so a later lookup for that command finds nothing
            /// in that table.
            /// </summary>
            private static void AddDelegates (string stKey, GenerateExecuteCommand cmd, GenerateDeclarationDelegate declOld, GenerateDeclaration2Delegate declNew)
            {
                if (null == stKey) {
                    throw new ArgumentNullException ("stKey");
                }

                if (null != cmd) {
                    s_htEntries [stKey] = cmd;
                }

                if (null != declOld) {
                    s_htDeclarationEntries [stKey] = declOld;
                }

                if (null != declNew) {
                    // Indexer assignment replaces any earlier entry for the same key instead of
                    // throwing as Dictionary.Add would.
                    s_dictDeclarationEntriesNew [stKey] = declNew;
                }
            }

            /// <summary>
            /// Returns the ST code for the item's command, or an empty string when the command name
            /// is not registered. The default empty command therefore generates no code.
            /// </summary>
            public static string GenerateCode (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                if (s_htEntries.ContainsKey (item._stCommand)) {
                    return ((GenerateExecuteCommand) s_htEntries [item._stCommand]) (item, iItemIndex, lBasePosition, data);
                }

                return string.Empty;
            }


            /// <summary>
            /// Returns the old-style declaration text for the item's command, or an empty string
            /// when the command is not registered.
            /// </summary>
            public static string GenerateDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                if (s_htEntries.ContainsKey (item._stCommand)) {
                    return ((GenerateDeclarationDelegate) s_htDeclarationEntries [item._stCommand]) (item, iItemIndex, lBasePosition);
                }

                return string.Empty;
            }

            /// <summary>
            /// Returns declaration objects for a registered command. For any other command it
            /// returns an empty array, not null, so callers can iterate the result directly.
            /// </summary>
            public static IVariableToDeclare[] GenerateDeclaration2 (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                if (s_dictDeclarationEntriesNew.ContainsKey (item._stCommand)) {
                    return s_dictDeclarationEntriesNew [item._stCommand] (item);
                }

                return new IVariableToDeclare [0];
            }

            #region generators

            /// <summary>
            /// Runs a program on the client through the generic program generator, with the client
            /// execution tag.
            /// </summary>
            private static string GenerateExecuteClientProgram (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateExecuteProgram (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnClient, data);
            }


            /// <summary>
            /// Each old-style declaration for a program-type command returns the same fixed text
            /// with the variables stProg, stArguments and parameters. Those names match the
            /// fallbacks GenerateExecuteProgram uses when no code generation data is given.
            /// </summary>
            private static string GenerateExecuteClientProgramDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete ();
            }

            private static string GenerateExecutePLCProgram (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq (3, 3, 0, 0)) {
                    return GenerateExecuteProgram (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnPlc, data);
                } else {
                    return GenerateExecuteProgram (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnClient, data);
                }
            }


            private static string GenerateExecutePLCProgramDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete ();
            }

            /// <summary>
            /// Each recipe generator from here on differs only in the tag taken from the input tag
            /// identifiers. The tag chooses both the operation and which empty-parameter warnings
            /// GenerateRecipeCommand emits.
            /// </summary>
            private static string GenerateSelectRecipeDefinition (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SelectRecipeDefinition, data);
            }


            /// <summary>
            /// Each old-style recipe declaration returns fixed text declaring stRecipeDefinition,
            /// stRecipe and parameters, the fallback names in GenerateRecipeCommand.
            /// </summary>
            private static string GenerateSelectRecipeDefinitionDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateSelectRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SelectRecipe, data);
            }


            private static string GenerateSelectRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateReadRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ReadRecipe, data);
            }


            private static string GenerateReadRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateWriteRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.WriteRecipe, data);
            }


            private static string GenerateWriteRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateLoadRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.LoadRecipe, data);
            }


            private static string GenerateLoadRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateSaveRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SaveRecipe, data);
            }


            private static string GenerateSaveRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateCreateRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.CreateRecipe, data);
            }


            private static string GenerateCreateRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateDeleteRecipe (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.DeleteRecipe, data);
            }


            private static string GenerateDeleteRecipeDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateSaveRecipeAs (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SaveRecipeAs, data);
            }


            private static string GenerateSaveRecipeAsDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }

            private static string GenerateLoadRecipeFrom (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateRecipeCommand (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.LoadRecipeFrom, data);
            }


            private static string GenerateLoadRecipeFromDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete ();
            }


            /// <summary>
            /// Uses the program generator with the Print tag. An empty first parameter draws no
            /// warning for this tag.
            /// </summary>
            private static string GeneratePrintCommand (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return GenerateExecuteProgram (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.Print, data);
            }


            private static string GeneratePrintCommandDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete ();
            }


            /// <summary>
            /// Wraps the program-style code in a conditional block. If the NavigateURL tag variable
            /// is not defined, the compiler shows a warning that names the command instead of
            /// failing on the missing variable.
            /// </summary>
            private static string GenerateNavigateURLCommand (ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents, "idents != null");
                string result = GenerateExecuteProgram (item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.NavigateURL, data);

                // The capacity is only a size hint: the result length plus room for the wrapper
                // lines.
                StringBuilder sb = new StringBuilder (result.Length + 250);
                sb.AppendLine (string.Format ("{{IF defined(variable:{0})}}", idents.InputTagIdentifiers.NavigateURL));
                // AppendLine also ends the inner code, whose last statement has no trailing line
                // break of its own.
                sb.AppendLine (result);
                sb.AppendLine ("{ELSE}");
                sb.AppendLine (string.Format ("{{warning '{0}' show_compile}}", string.Format (Strings.ExecuteCommand_TagNotSupported_ErrorPattern, Strings.NavigateURL_Name)));
                sb.AppendLine ("{END_IF}");
                return sb.ToString ();
            }


            private static string GenerateNavigateURLCommandDeclaration (ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete ();
            }


            /// <summary>
            /// Emits up to two string assignments and then the execute call. The first parameter
            /// goes into the program variable and the second into the arguments variable. Both are
            /// passed by address in the parameter structure, together with the client data pointer
            /// and the tag.
            /// </summary>
            private static string GenerateExecuteProgram (ExecuteCommandItem item, int iItemIndex, long lBasePosition, string stTag, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                StringBuilder sb = new StringBuilder (500);

                // Position tag for the first parameter's assignment. It is empty when the base
                // position is -1.
                string stSourcePosition = GetSourcePosition (lBasePosition, iItemIndex, ExecuteCommand_Param1);
                // Fallback names that match the old-style declaration text, used when data is
                // null.
                string stProg = "stProg";
                string stParameters = "parameters";
                string stArguments = "stArguments";
                string stClientData = "pClientData";


                // With data, the names come from the variables this item's GenerateCommandDecls
                // declared: the string variable gives two names and the parameters variable gives
                // one.
                if (data != null) {
                    // use code generation data => min 2.4.5.5
                    IVariableToDeclare stringsToDecl = FindStringVariables (data.DeclaredVariables, item);
                    IVariableToDeclare parametersToDecl = FindParametersVariable (data.DeclaredVariables, item);

                    Debug.Assert (stringsToDecl != null);
                    Debug.Assert (stringsToDecl.Count == 2);

                    Debug.Assert (parametersToDecl != null);
                    Debug.Assert (parametersToDecl.Count == 1);

                    // Index 0 of the string variable holds the program and index 1 the arguments;
                    // GenerateRecipeCommand uses the same order for definition and recipe.
                    stProg = stringsToDecl.VariableNames [0];
                    stArguments = stringsToDecl.VariableNames [1];
                    stParameters = parametersToDecl.VariableNames [0];
                    // The client data variable name also comes from the data, so pClientData is
                    // used only when data is null.
                    stClientData = data.SpecialVariables.ClientDataVariable;
                }

                // When the first parameter is null or empty, no assignment is emitted. NavigateURL
                // gets the URL warning, Print gets nothing, and every other tag gets the
                // no-program warning.
                if (string.IsNullOrEmpty (item.Parameter1)) {
                    // append warning in generated code...
                    if (stTag != idents.InputTagIdentifiers.Print && stTag != idents.InputTagIdentifiers.NavigateURL) {
                        sb.AppendFormat ("{{warning '{0}'}}\r\n", Strings.NoProgramConfigured_Warning);
                    } else if (stTag == idents.InputTagIdentifiers.NavigateURL) {
                        sb.AppendFormat ("{{warning '{0}'}}\r\n", Strings.NoURLConfigured_Warning);
                    }
                } else {
                    string tmp = item.Parameter1;
                    //DefaultApproval 3.3.5.0 
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq (3, 3, 0, 0) && tmp.Contains (" ") && tmp.StartsWith ("'") && tmp.EndsWith ("'") && !tmp.StartsWith ("'\"") && !tmp.EndsWith ("\"'")) {
                        tmp = tmp.Insert (1, "\"");
                        tmp = tmp.Insert (tmp.Length - 1, "\"");
                    }
                    // The parameter is inserted as raw ST text right after the position tag, so it
                    // must already be a valid expression such as a quoted literal or a variable
                    // name.
                    sb.AppendFormat ("{0} := {1}{2};\r\n", stProg, stSourcePosition, tmp);
                }

                // From here on the position tag is recomputed for the second parameter's slot.
                stSourcePosition = GetSourcePosition (lBasePosition, iItemIndex, ExecuteCommand_Param2);
                if (item.Parameter2 != null && item.Parameter2.Length > 0) {
                    // The second parameter is optional and draws no warning when empty. When set,
                    // it gets the same quoting rule as the first.
                    string tmp = item.Parameter2;
                    //DefaultApproval 3.3.5.0 
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq (3, 3, 0, 0) && tmp.Contains (" ") && tmp.StartsWith ("'") && tmp.EndsWith ("'") && !tmp.StartsWith ("'\"") && !tmp.EndsWith ("\"'")) {
                        tmp = tmp.Insert (1, "\"");
                        tmp = tmp.Insert (tmp.Length - 1, "\"");
                    }
                    sb.AppendFormat ("{0} := {1}{2};\r\n", stArguments, stSourcePosition, tmp);
                }

                // Fills the parameter structure and calls ExecuteByTag on the command manager
                // instance named by the identifiers. The string ends without a line break, so
                // callers that append text must add one.
                sb.AppendFormat ("{4}.pClientData := {0};\r\n{4}.dwParam1 := ADR({1});\r\n{4}.dwParam2 := ADR({2});\r\n{5}.ExecuteByTag({3}, {4});", stClientData, stProg, stArguments, stTag, stParameters, idents.InternCommandManagerInst);

                return sb.ToString ();
            }


            /// <summary>
            /// Fixed old-style declaration of two STRING(255) variables and one command parameter
            /// structure, using the structure type name from the identifiers.
            /// </summary>
            private static string GenerateExecuteProgramDeclsObsolete ()
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return string.Format ("stProg : STRING(255);\r\nstArguments : STRING(255);\r\nparameters : {0};", idents.Visu_InternCommandParameters);
            }


            /// <summary>
            /// Emits recipe code inside a conditional block. If the tag variable is not defined,
            /// the compiler shows an error naming the command. Otherwise the block holds the
            /// assignments and the execute call, and the final line closes the block.
            /// </summary>
            private static string GenerateRecipeCommand (ExecuteCommandItem item, int iItemIndex, long lBasePosition, string stTag, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                StringBuilder sb = new StringBuilder (500);

                // The error text is built from the item's command name, not from the tag.
                string stError = string.Format (Strings.ExecuteCommand_TagNotSupported_ErrorPattern, item.Command);

                sb.AppendFormat ("{{IF NOT defined(variable:{0})}}\r\n", stTag);
                sb.AppendFormat ("{{error '{0}' show_compile}}\r\n", stError);
                sb.AppendLine ("{ELSE}");

                // Computed before the optional recipe manager check; that check emits only
                // directives and does not use it.
                string stSourcePosition = GetSourcePosition (lBasePosition, iItemIndex, ExecuteCommand_Param1);
                // With the GE_34_1 compiler flag set, a warning is added when no recipe manager
                // variable is defined, inside the branch where the tag exists.
                if (CompilerVersions.GE_34_1) {
                    sb.AppendLine ("{IF NOT defined(variable:g_RecipeManager)}");
                    sb.AppendLine (string.Format ("{{warning '{0}' show_compile}}", Strings.NoRecipesInPlc_Warning));
                    sb.AppendLine ("{END_IF}");
                }

                string stRecipeDefinition = "stRecipeDefinition";
                string stRecipe = "stRecipe";
                string stParameters = "parameters";
                string stClientData = "pClientData";

                // Looks up the declared names in the same way as GenerateExecuteProgram, mapping
                // index 0 to the recipe definition and index 1 to the recipe.
                if (data != null) {
                    // use code generation data => min 2.4.5.5
                    IVariableToDeclare stringsToDecl = FindStringVariables (data.DeclaredVariables, item);
                    IVariableToDeclare parametersToDecl = FindParametersVariable (data.DeclaredVariables, item);

                    Debug.Assert (stringsToDecl != null);
                    Debug.Assert (stringsToDecl.Count == 2);

                    Debug.Assert (parametersToDecl != null);
                    Debug.Assert (parametersToDecl.Count == 1);

                    stRecipeDefinition = stringsToDecl.VariableNames [0];
                    stRecipe = stringsToDecl.VariableNames [1];
                    stParameters = parametersToDecl.VariableNames [0];
                    stClientData = data.SpecialVariables.ClientDataVariable;
                }

                // An empty first parameter is warned about for every recipe command except load,
                // save, load from and save as.
                bool bAppendWarning = false;
                if (!stTag.Equals (idents.InputTagIdentifiers.LoadRecipe) &&
                    !stTag.Equals (idents.InputTagIdentifiers.SaveRecipe) &&
                    !stTag.Equals (idents.InputTagIdentifiers.LoadRecipeFrom) &&
                    !stTag.Equals (idents.InputTagIdentifiers.SaveRecipeAs)) {
                    bAppendWarning = true;
                }

                // Recipe parameters get no quoting step; they are inserted exactly as stored.
                if (null == item.Parameter1 || item.Parameter1.Length == 0) {
                    if (bAppendWarning) {
                        sb.AppendFormat ("{{warning '{0}'}}\r\n", Strings.NoRecipeDefinitionConfigured_Warning);
                    }
                } else {
                    sb.AppendFormat ("{0} := {1}{2};\r\n", stRecipeDefinition, stSourcePosition, item.Parameter1);
                }

                // Position tag for the second parameter's slot.
                stSourcePosition = GetSourcePosition (lBasePosition, iItemIndex, ExecuteCommand_Param2);
                bAppendWarning = false;
                // Only SelectRecipe warns about an empty second parameter, so the other commands
                // treat the recipe name as optional.
                if (stTag.Equals (idents.InputTagIdentifiers.SelectRecipe)) {
                    bAppendWarning = true;
                }

                if (null == item.Parameter2 || item.Parameter2.Length == 0) {
                    if (bAppendWarning) {
                        sb.AppendFormat ("{{warning '{0}'}}\r\n", Strings.NoRecipeConfigured_Warning);
                    }
                } else {
                    sb.AppendFormat ("{0} := {1}{2};\r\n", stRecipe, stSourcePosition, item.Parameter2);
                }

                // This call text ends with a line break, unlike the one in GenerateExecuteProgram,
                // so the closing END_IF lands on its own line.
                sb.AppendFormat ("{4}.pClientData := {0};\r\n{4}.dwParam1 := ADR({1});\r\n{4}.dwParam2 := ADR({2});\r\n{5}.ExecuteByTag({3}, {4});\r\n", stClientData, stRecipeDefinition, stRecipe, stTag, stParameters, idents.InternCommandManagerInst);
                sb.AppendLine ("{END_IF}");

                return sb.ToString ();
            }


            /// <summary>
            /// Fixed old-style recipe declaration; apart from the string names it matches the
            /// program declaration text.
            /// </summary>
            private static string GenerateRecipeCommandDeclsObsolete ()
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                return string.Format ("stRecipeDefinition : STRING(255);\r\nstRecipe : STRING(255);\r\nparameters : {0};", idents.Visu_InternCommandParameters);
            }


            /// <summary>
            /// Returns the first input variable tagged with this item whose type is STRING(255),
            /// ignoring case, or null when none matches. The callers assert it exists and holds two
            /// names.
            /// </summary>
            private static IVariableToDeclare FindStringVariables (IVariableToDeclare[] allVars, ExecuteCommandItem item)
            {
                foreach (IVariableToDeclare var in allVars) {
                    if (!(var is InputVariableToDeclare)) {
                        continue;
                    }

                    InputVariableToDeclare v = (InputVariableToDeclare) var;
                    // Matching by tag keeps the variables of several items in one element apart,
                    // since each item's GenerateCommandDecls tags its variables with that item.
                    if (v.Tag == item && string.Compare (v.Type, "STRING(255)", StringComparison.OrdinalIgnoreCase) == 0) {
                        return var;
                    }
                }

                return null;
            }


            /// <summary>
            /// Same search as FindStringVariables, but for the command parameter structure type;
            /// the callers assert one name.
            /// </summary>
            private static IVariableToDeclare FindParametersVariable (IVariableToDeclare[] allVars, ExecuteCommandItem item)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                foreach (IVariableToDeclare var in allVars) {
                    if (!(var is InputVariableToDeclare)) {
                        continue;
                    }

                    InputVariableToDeclare v = (InputVariableToDeclare) var;
                    if (v.Tag == item && string.Compare (v.Type, idents.Visu_InternCommandParameters, StringComparison.OrdinalIgnoreCase) == 0) {
                        return var;
                    }
                }

                return null;
            }


            /// <summary>
            /// Always returns two declaration objects tagged with this item: the string variable
            /// first, then the parameter structure. These are the objects the two Find methods
            /// later locate by tag and type.
            /// </summary>
            private static IVariableToDeclare[] GenerateCommandDecls (ExecuteCommandItem item)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();
                Debug.Assert (null != idents);
                IVariableToDeclare[] result = new IVariableToDeclare [2];

                // Created with 2, matching the two names (program and arguments, or definition and
                // recipe) that the generators read from it.
                InputVariableToDeclare v = new InputVariableToDeclare ("STRING(255)", 2);
                v.Tag = item;

                result [0] = v;

                // Created with 1 for the single parameter structure handed to ExecuteByTag.
                v = new InputVariableToDeclare (idents.Visu_InternCommandParameters, 1);
                v.Tag = item;
                result [1] = v;

                return result;
            }


            #endregion


            #region source positions handling

            /// <summary>
            /// Returns a position tag of the form {p N}, or an empty string when the base is -1,
            /// which the declaration entry points pass. For base 256, item 3 and slot 1, N = 256 |
            /// 13 = 269. The OR keeps item and slot apart only if the base has its low six bits
            /// clear.
            /// </summary>
            private static string GetSourcePosition (long lBasePosition, int iItemIndex, byte btSpecificData)
            {
                if (lBasePosition == -1L) {
                    return string.Empty;
                }
                return string.Format ("{{p {0}}}", lBasePosition | CombineSourcePosition (iItemIndex, btSpecificData));
            }


            /// <summary>
            /// Reverses CombineSourcePosition. For 269 the item index is (269 &amp; 0x3C) &gt;&gt;
            /// 2 = 3 and the slot is 269 &amp; 3 = 1; any higher base bits are dropped.
            /// </summary>
            internal static void SplitSourcePosition (long lPosition, out int iItemIndex, out byte btSpecificData)
            {
                //this is the reverse opertaion to CombineSourcePosition
                iItemIndex = (int) ((lPosition & ExecuteCommand_ItemIndexMask) >> 2);
                btSpecificData = (byte) (lPosition & ExecuteCommand_ParametersMask);
            }


            /// <summary>
            /// Packs the item index into bits 2 to 5 and the slot into bits 0 and 1. For item 3 and
            /// slot 1: (3 &lt;&lt; 2) = 12, and 12 | 1 = 13.
            /// </summary>
            internal static byte CombineSourcePosition (int iItemIndex, byte btSpecificData)
            {
                // Indexes above 15 are clamped to 15, so items 15 and beyond share one position
                // and split back as 15.
                int iItemIndexRanged = Math.Min (iItemIndex, 15);

                // Masking also bounds negative indexes: -1 shifted gives -4, and -4 & 0x3C is 60,
                // which splits back as index 15.
                return (byte) (((iItemIndexRanged << 2) & ExecuteCommand_ItemIndexMask) | (btSpecificData & ExecuteCommand_ParametersMask));
            }

            #endregion
        }

        #endregion

        #region private members



        /// <summary>
        /// The command to execute (program, recipe command, print, URL ...)
        /// </summary>
        [DefaultSerialization ("Command")]
		[StorageVersion ("3.3.0.0")]
		[DefaultDuplication (DuplicationMethod.Copy)]
		private string _stCommand = string.Empty;

        /// <summary>
        /// The first parameter of the command (e.g. the program or the recipe definition)
        /// </summary>
		[DefaultSerialization ("Value")]
		[StorageVersion ("3.3.0.0")]
		[DefaultDuplication (DuplicationMethod.Copy)]
		private string _stParameter1 = string.Empty;

		/// <summary>
		/// Second parameter of the command, serialized as Value2. Program-type commands assign it
		/// to the arguments variable and recipe commands to the recipe variable.
		/// </summary>
		[DefaultSerialization ("Value2")]
		[StorageVersion ("3.3.0.0")]
		[DefaultDuplication (DuplicationMethod.Copy)]
		private string _stParameter2 = string.Empty;

        #endregion

        #region constructor

		/// <summary>
		/// Initializes a new instance of the ExecuteCommandItem class.
		/// </summary>
		public ExecuteCommandItem ()
		{
		}

        #endregion

        #region overrides

		/// <summary>
		/// returns a string representation of the ExecuteCommandItem class instance
        /// The displayed string in the object organizer is the one returned by this method
		/// </summary>
		/// <returns>A string representation of the ExecuteCommandItem class instance</returns>
		public override string ToString ()
		{
            // Joins the command and both parameters with commas; an empty parameter still leaves
            // its separator, as in "Print, 'x', ".
            return string.Format("{0}, {1}, {2}", _stCommand, _stParameter1, _stParameter2);
		}

        #endregion

        #region public accessors

        /// <summary>
        /// Plain accessor without validation. A name that is not registered makes every generator
        /// entry point return empty output.
        /// </summary>
        public string Command
		{
			get { return _stCommand; }
			set { _stCommand = value; }
		}


		/// <summary>
		/// Inserted into the generated code as raw ST text, so program values are expected as
		/// quoted literals; AfterDeserialize adds such quotes to old items.
		/// </summary>
		public string Parameter1
		{
			get { return _stParameter1; }
			set { _stParameter1 = value; }
		}


		/// <summary>
		/// Optional second value. It is quoted like the first only for program-type commands on
		/// newer compilers.
		/// </summary>
		public string Parameter2
		{
			get { return _stParameter2; }
			set { _stParameter2 = value; }
		}

        #endregion

        #region public methods

        /// <summary>
        /// Returns the ST code for the code generation
        /// </summary>
        /// <param name="iItemIndex">Index of the char/item in the parent element</param>
        /// <param name="lBasePosition">Only this value is changing (min 4 power index)</param>
        public string GenerateSTCode(int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
        {
            // The base position is combined with the item index and parameter slot into position
            // tags; pass -1 to emit none. A null data argument makes the generators fall back to
            // fixed variable names.
            return CodeGenerationHelper.GenerateCode(this, iItemIndex, lBasePosition, data);
        }

        public string GenerateDeclarationSnippet(int iItemIndex)
        {
            // Passes -1 as the base position; the old-style declaration generators ignore their
            // arguments anyway.
            return CodeGenerationHelper.GenerateDeclaration(this, iItemIndex, -1L);
        }

        public IVariableToDeclare[] GenerateDeclarationSnippet2 (int iItemIndex)
        {
            // Returns the variable objects to declare for this item's command, or an empty array
            // for an unregistered command.
            return CodeGenerationHelper.GenerateDeclaration2 (this, iItemIndex, -1L);
        }

        /// <summary>
        /// Quotes the program of an old ExecuteProgram command
        /// </summary>
        public override void AfterDeserialize ()
        {
            // Items stored with the "ExecuteProgram" command get their program wrapped in single
            // quotes as an ST string literal. An empty value becomes ''. The command is renamed to
            // "ExecuteClientProgram", so the quotes are added only once.
            if (this._stCommand == "ExecuteProgram") {
                this._stParameter1 = string.Format ("'{0}'", this._stParameter1);
                this._stCommand = "ExecuteClientProgram";
            }
        }

        #endregion
    }
}

/*
 * Shared rules that decide where property objects and accessors may be placed, plus helpers used
 * by the factories. AcceptsParentObject and AcceptsChildObject feed CheckRelationships, which
 * reports the first violation as a number. The program-or-function-block test reads the parent's
 * declaration through the language model scanner, and the feature setting gates the creation of
 * new properties.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.PropertyObject {
    internal abstract class Common {

        /// <summary>
        /// Any child implementing either accessor interface is accepted; null or any other type is
        /// rejected.
        /// </summary>
        public static bool AcceptsChildObject(Type childObjectType) {
            if (childObjectType != null) {
                if (typeof(IPropertyAccessorObject).IsAssignableFrom(childObjectType))
                    return true;
                if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(childObjectType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// bObjectIsAlreadyExisting lets objects that already exist pass even when the
        /// extended-programming feature is off, so only new ones are blocked. Interface properties
        /// belong under interface objects; other properties belong under programs, function blocks
        /// or GVLs.
        /// </summary>
        public static bool AcceptsParentObject(IObject parentObject, Type objectType, bool bObjectIsAlreadyExisting) {
            if (!bObjectIsAlreadyExisting && !SupportsExtendedProgrammingFeatures)
                return false;

            if (parentObject != null) {
                if (typeof(IInterfacePropertyObject).IsAssignableFrom(objectType) && parentObject is PELTELOR.ElreVia.InterfaceObject.IInterfaceObject)
                    return true;
                if (typeof(IPropertyObject).IsAssignableFrom(objectType) && parentObject is IPOUObject)
                    return IsProgramOrFunctionBlock(parentObject);
                if (typeof(IPropertyObject).IsAssignableFrom(objectType) && parentObject is PELTELOR.ElreVia.GVLObject.IGVLObject)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when the parent is rejected, the 1-based position of the first rejected
        /// child, or 0 when all pass; for example, children [get accessor, something else] yield 2.
        /// A null parent skips the parent test.
        /// </summary>
        public static int CheckRelationships(IObject parentObject, IObject[] childObjects, Type objectType) {
            if (parentObject != null && !AcceptsParentObject(parentObject, objectType, true))
                return -1;

            if (childObjects != null) {
                for (int i = 0; i < childObjects.Length; i++) {
                    if (!AcceptsChildObject(childObjects[i].GetType()))
                        return i + 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Takes the first operator token in the declaration snippet as the POU kind; a declaration
        /// beginning with the function-block keyword yields Operator.FunctionBlock and returns
        /// true. With no operator token, pouKind keeps its default value.
        /// </summary>
        private static bool IsProgramOrFunctionBlock(IObject obj) {
            IPOUObject pouObject = obj as IPOUObject;
            if (obj == null)
                return false;

            string stDeclaration = ((ILanguageModelSnippetProvider)pouObject.Interface).GetDeclarationSnippet();
            if (stDeclaration != null) {
                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stDeclaration, false, false, false, false);
                Debug.Assert(scanner != null);
                IToken token;
                Operator pouKind = default(Operator);
                while (scanner.GetNext(out token) != TokenType.EndOfText) {
                    if (token.Type == TokenType.Operator) {
                        pouKind = scanner.GetOperator(token);
                        break;
                    }
                }
                return pouKind == Operator.FunctionBlock || pouKind == Operator.Program;
            }
            return false;
        }

        public static Guid TypeGuidFromPublicObject(object obj) {
            if (obj == null)
                throw new ArgumentNullException("obj");

            // Only the runtime type's own attributes are searched, not inherited ones; the first
            // match supplies the GUID.
            object[] attributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            if (attributes.Length == 0)
                throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");

            return ((TypeGuidAttribute)attributes[0]).Guid;
        }

        /// <summary>
        /// Treated as enabled when no feature settings manager is available, and the setting itself
        /// defaults to true.
        /// </summary>
        internal static bool SupportsExtendedProgrammingFeatures {
            get {
                IFeatureSettingsManager featureSettingsMgr = APEnvironment.FeatureSettingsMgrOrNull;
                return featureSettingsMgr == null || featureSettingsMgr.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
            }
        }
    }
}

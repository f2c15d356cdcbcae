/*
 * Creates, finds and edits POU objects in a project structure, using the component manager and the
 * object manager reached through the AP alias. The CreatePou overloads chain from the simplest,
 * which takes a name and two texts, uses a fresh GUID and puts the POU under the primary project's
 * active application. They end at the node overload, which validates every argument, builds the
 * POU, sets its interface text and implementation, and adds it under the parent node. Edits first
 * obtain a modifiable object (GetObjectToModify or GetModifyCopy), write its text documents, and
 * then store it back through SetObject or Save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using CodeBase.Extensions;
using CodeBase.Guids;
using AP = PELTELOR.ElreVia.Core.SystemInstances;

namespace CodeBase.Helper
{
    public static class PouHelper
    {
        [SuppressMessage( "Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Existent code will not be changed, only avoid this implementation in future code." )]
        private static readonly Lazy<IObjectFactory> LazyPouObjectFactory = new Lazy<IObjectFactory>( () => ComponentManager.Singleton.CreateInstance<IObjectFactory>( ObjectGuids.PouObjectFactoryGuid ) );

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return ComponentManager.Singleton.CreateInstance<ISTImplementationObject>( ObjectGuids.STImplementationObjectGuid );
        }

        /// <summary>
        /// Validation rules: a null parentNode, null interface text or null implementation throws
        /// ArgumentNullException; Guid.Empty throws ArgumentException; a null, empty or
        /// whitespace-only name throws ArgumentNullException. An empty interface text is accepted.
        /// </summary>
        public static IPSNode CreatePou( IPSNode parentNode, Guid pouGuid, string pouName, string pouInterfaceContent, IImplementationObject pouImplementationObject, Action initImplementation = null )
        {
            if( parentNode == null )
            {
                throw new ArgumentNullException( nameof( parentNode ) );
            }

            if( pouGuid == Guid.Empty )
            {
                throw new ArgumentException( "The argument cannot be empty.", nameof( pouGuid ) );
            }

            if( string.IsNullOrWhiteSpace( pouName ) )
            {
                throw new ArgumentNullException( nameof( pouName ), "The argument cannot be null or empty." );
            }

            if( pouInterfaceContent == null )
            {
                throw new ArgumentNullException( nameof( pouInterfaceContent ) );
            }

            if( pouImplementationObject == null )
            {
                throw new ArgumentNullException( nameof( pouImplementationObject ) );
            }

            var pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>( ObjectGuids.POUObjectGuid );
            ( ( ITextVarDeclObject ) ( pouObject.Interface ) ).TextDocument.Text = pouInterfaceContent;
            pouObject.Implementation                                             = pouImplementationObject;

            // The callback runs after the implementation is attached and before the node is added,
            // so any text it writes is already in place when the POU enters the project.
            initImplementation?.Invoke();

            return parentNode.AddNode( pouGuid, pouObject, pouName, -1 );
        }

        public static IPSNode CreatePou( IPSNode parentNode, Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent )
        {
            // Only this argument is checked here; the node overload validates the rest.
            if( pouImplementationContent == null )
            {
                throw new ArgumentNullException( nameof( pouImplementationContent ) );
            }

            var pouImplementationObject = CreateSTImplementationObject();

            // The lambda captures the content, and the text is written only after validation has
            // passed.
            return CreatePou( parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationObject, () => { pouImplementationObject.TextDocument.Text = pouImplementationContent; } );
        }

        public static IPSNode CreatePou( int projectHandle, Guid parentObjectGuid, Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent )
        {
            // A missing parent GUID is reported as ArgumentException with the project handle in
            // its message, not as a null parent.
            var parentNode = AP.ObjectMgr.GetProjectStructure( projectHandle ).FindNode( parentObjectGuid, true );
            if( parentNode == null )
            {
                throw new ArgumentException( string.Format( "The '{0}' doesn't exist in the project specified by id '{1}'.", nameof( parentObjectGuid ), projectHandle ), nameof( parentObjectGuid ) );
            }

            return CreatePou( parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent );
        }

        public static IPSNode CreatePou( Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent )
        {
            var project = AP.Engine.Projects.PrimaryProject;
            // If the active application is not found, FindNode's null goes to the node overload,
            // which throws ArgumentNullException for parentNode.
            return CreatePou( AP.ObjectMgr.GetProjectStructure( project.Handle ).FindNode( project.ActiveApplication, true ), pouGuid, pouName, pouInterfaceContent, pouImplementationContent );
        }

        public static IPSNode CreatePou( string pouName, string pouInterfaceContent, string pouImplementationContent )
        {
            // A new GUID is created on every call, and nothing here checks for an existing POU
            // with the same name, so repeated calls add separate objects.
            return CreatePou( Guid.NewGuid(), pouName, pouInterfaceContent, pouImplementationContent );
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static bool AddPouToExistingFolder( int projectHandle, string folderName, string pouName )
        {
            // Returns false only when the folder is missing. If the folder exists but no POU has
            // that name, GetPOUObject returns null and the MetaObject access throws.
            var folderNode = FolderHelper.FindFolder( projectHandle, folderName );
            if( folderNode != null )
            {
                var pouId = GetPOUObject( projectHandle, pouName ).MetaObject.ObjectGuid;
                FolderHelper.MoveObjectToFolder( projectHandle, pouId, folderNode );
                return true;
            }

            return false;
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static bool PouExists( int projectHandle, string pouName )
        {
            // Looks the POU up by name, restricted to POU objects.
            return AP.ObjectMgr.GetFirstObject<IPOUObject>( projectHandle, pouName ) != null;
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static bool PouExists( int projectHandle, Guid pouGuid )
        {
            // No type check is made here, so this returns true for an object of any type with that
            // GUID.
            return AP.ObjectMgr.ExistsObject( projectHandle, pouGuid );
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static IPOUObject GetPOUObject( string name )
        {
            // Resolves the name in the primary project.
            return GetPOUObject( AP.Engine.Projects.PrimaryProject.Handle, name );
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static IPOUObject GetPOUObject( int projectHandle, string name )
        {
            return AP.ObjectMgr.GetFirstObject<IPOUObject>( projectHandle, name );
        }

        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible." )]
        [SuppressMessage( "StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible." )]
        public static IPOUObject GetPOUObject( int projectHandle, Guid uniqueId )
        {
            // The as cast yields null when the GUID belongs to an object that is not a POU.
            return AP.ObjectMgr.GetObjectToRead( projectHandle, uniqueId ).Object as IPOUObject;
        }

        // ********************* EDIT POUs

        public static bool EditPou( int projectHandle, PouContentStructure pouInfo, PouContentStructure.PouPart pouPart = PouContentStructure.PouPart.ImplemDeclar )
        {
            // Returns false and changes nothing when no POU has that name. A null pouInfo throws
            // before the lookup.
            IPOUObject pou    = GetPOUObject( projectHandle, pouInfo.PouName );
            bool      pouExit = pou != null;

            // If the POU exists, update the requested parts of it.
            if( pou != null )
            {
                // The modifiable object is fetched by the found POU's own project handle and GUID,
                // not by the handle passed in.
                IMetaObject metaObject = AP.ObjectMgr.GetObjectToModify( pou.MetaObject.ProjectHandle, pou.MetaObject.ObjectGuid );

                var newPou                                         = metaObject.Object as IPOUObject;
                if( pouPart == PouContentStructure.PouPart.Declaration || pouPart == PouContentStructure.PouPart.ImplemDeclar )
                {
                    ( newPou.Interface as ITextVarDeclObject ).TextDocument.Text = pouInfo.PouDeclaration;
                }

                // An implementation that is not structured text makes the as cast null, so the
                // text assignment below throws.
                if( pouPart == PouContentStructure.PouPart.Implementation || pouPart == PouContentStructure.PouPart.ImplemDeclar )
                {
                    ( newPou.Implementation as ISTImplementationObject ).TextDocument.Text = pouInfo.PouImplementation;
                }

                // The modified object is stored back; without this call, the edits on newPou are
                // not written to the project.
                AP.ObjectMgr.SetObject( metaObject, true, null );
            }

            return pouExit;
        }

        /// <summary>
        /// The comparisons are case-insensitive, so new text that differs only in letter case, such
        /// as "X := 1;" against "x := 1;", counts as unchanged and is not written. A null
        /// implementationContent never compares equal and is written.
        /// </summary>
        public static void UpdatePouST( int projectHandle, Guid pouId, string varDeclarationContent, string implementationContent )
        {
            // If the GUID is not a POU, pou is null and the next step throws.
            IPOUObject pou = GetPou( projectHandle, pouId );

            IMetaObject metaObject = null;
            bool        editMade   = false;

            var definitionDeclaration = ( pou.Interface as ITextVarDeclObject );

            if( !definitionDeclaration.TextDocument.Text.Equals( varDeclarationContent, StringComparison.OrdinalIgnoreCase ) )
            {
                // metaObject is still null at this point, so this branch always takes a new modify
                // copy, and pou is switched to that copy.
                metaObject = metaObject != null && metaObject.IsToModify ? metaObject : pou.MetaObject.GetModifyCopy();
                pou        = metaObject.Object as IPOUObject;

                ( pou.Interface as ITextVarDeclObject ).TextDocument.Text = varDeclarationContent;

                editMade = true;
            }

            // After an interface edit, pou refers to the copy, so the implementation is compared
            // and edited on that same copy.
            var implementationDecl = ( pou.Implementation as ISTImplementationObject );
            if( !implementationDecl.TextDocument.Text.Equals( implementationContent, StringComparison.OrdinalIgnoreCase ) )
            {
                // The copy taken for the interface edit is reused if it is still modifiable, so
                // both edits are stored in a single object.
                metaObject = metaObject != null && metaObject.IsToModify ? metaObject : pou.MetaObject.GetModifyCopy();
                pou        = metaObject.Object as IPOUObject;

                ( pou.Implementation as ISTImplementationObject ).TextDocument.Text = implementationContent;

                editMade = true;
            }

            if( editMade )
            {
                // This saves only when something changed. pou.MetaObject is then the modify copy's
                // meta object.
                pou.MetaObject.Save( true, null );
            }
        }

        /// <summary>
        /// Unlike GetPOUObject, this scans every POU in the project and matches names exactly, with
        /// case-sensitive ordinal comparison. It returns the first match, or null.
        /// </summary>
        public static IPOUObject GetPou( int projectHandle, string pouName )
        {
            var pou = GetPou( AP.ObjectMgr.GetAllObjects<IPOUObject>( projectHandle ), pouName );
            return pou;
        }

        public static IPOUObject GetPou( int projectHandle, Guid pouId )
        {
            return AP.ObjectMgr.GetObjectToRead( projectHandle, pouId ).Object as IPOUObject;
        }

        /// <summary>
        /// == on strings is ordinal and case-sensitive, so "Main" does not match "MAIN".
        /// </summary>
        private static IPOUObject GetPou( IEnumerable<IPOUObject> pous, string pouName )
        {
            var item = System.Linq.Enumerable.FirstOrDefault( pous, pou => pou.MetaObject.Name == pouName );
            return item;
        }
    }
}

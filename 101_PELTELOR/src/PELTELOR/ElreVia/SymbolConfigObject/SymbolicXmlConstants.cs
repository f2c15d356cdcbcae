/*
 * Holds the element names, attribute names, two fixed comment-type values and the file extensions
 * used to serialize the XML symbol configuration file, grouped by section: root, header, type list
 * and node list. Every member is a public const, so assemblies that use them embed the string
 * values at compile time and must be rebuilt when one changes. Several constants share one string,
 * such as "name" and "type", so code cannot tell those constants apart by their value.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Constants for serializing the information in the xml Symbol file
    /// </summary>
    public static class SymbolicXmlConstants
    {
        public const string TAG_SYMBOLCONFIGURATION = "Symbolconfiguration";
        #region root element

        /// <summary>
        /// Standard XML names: the namespace declaration attribute, the usual prefix for the XML
        /// Schema instance namespace, and that namespace's schemaLocation attribute.
        /// </summary>
        public const string ATTR_SCHEMA_XMLNS = "xmlns";
        public const string ATTR_SCHEMA_XMLXSI = "xsi";
        public const string ATTR_SCHEMA_XMLLOCATION = "schemaLocation";

        #endregion

        #region header part

        public const string TAG_HEADER = "Header";

        public const string TAG_HEADER_VERSION = "Version";

        public const string TAG_HEADER_SYMBOLCONFIGOBJECT = "SymbolConfigObject";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_VERSION = "version";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_RUNTIMEID = "runtimeid";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_LIBVERSION = "libversion";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_COMPILER = "compiler";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_LMM = "lmm";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_PROFILE = "profile";
        public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_SETTINGS = "settings";

        public const string TAG_HEADER_PROJECTINFO = "ProjectInfo";
        public const string ATTR_HEADER_PROJECTINFO_NAME = "name";
        public const string ATTR_HEADER_PROJECTINFO_DEVICENAME = "devicename";
        public const string ATTR_HEADER_PROJECTINFO_APPNAME = "appname";
        #endregion

        #region type list
        /// <summary>
        /// The attribute names in this region carry no per-tag prefix, so one set of names is
        /// available to all five type element kinds below.
        /// </summary>
        public const string TAG_TYPE_LIST = "TypeList";

        public const string TAG_TYPE_SIMPLE = "TypeSimple";
        public const string TAG_TYPE_USERDEF = "TypeUserDef";
        public const string TAG_TYPE_ARRAY = "TypeArray";
        public const string TAG_TYPE_REFERENCE = "TypeReference";
        public const string TAG_TYPE_CALLABLE = "TypeCallable";
        public const string ATTR_TYPE_NAME = "name";
        public const string ATTR_TYPE_SIZE = "size";
        public const string ATTR_TYPE_NATIVESIZE = "nativesize";
        public const string ATTR_TYPE_POUCLASS = "pouclass";
        public const string ATTR_TYPE_SWAPSIZE = "swapsize";

        public const string ATTR_TYPE_CLASS = "typeclass";
        public const string ATTR_TYPE_IECNAME = "iecname";
        public const string ATTR_TYPE_COMPILEROFFSET = "compileroffset";
        public const string ATTR_TYPE_BITOFFSET = "bitoffset";
        public const string ATTR_TYPE_BYTE_OFFSET = "byteoffset";
        public const string ATTR_TYPE_VAR_TYPE = "vartype";
        public const string ATTR_TYPE_BASETYPE = "basetype";
        public const string ATTR_TYPE_CONTAININGTYPE = "containingtype";
        public const string ATTR_TYPE_CONTAININGBASE = "containingbase";

        /// <summary>
        /// These are separate strings from typeclass and iecname, so one element can carry both its
        /// own names and the aliased ones without a clash.
        /// </summary>
        public const string ATTR_TYPE_ALIASED_TYPE = "aliasedtype";
        public const string ATTR_TYPE_ALIASED_IECNAME = "aliasediecname";

        public const string TAG_TYPE_USERDEF_ELEMENT = "UserDefElement";
        public const string TAG_TYPE_CALLABLE_ELEMENT = "CallableElement";

        /// <summary>
        /// inherited_from is the only value in this region written with an underscore; readers must
        /// match it exactly.
        /// </summary>
        public const string TAG_TYPE_ARRAYDIM = "ArrayDim";
        public const string ATTR_TYPE_ARRAYDIM_MINRANGE = "minrange";
        public const string ATTR_TYPE_ARRAYDIM_MAXRANGE = "maxrange";
        public const string ATTR_TYPE_INHERITED_FROM = "inherited_from";
        public const string ATTR_TYPE_UNDERLYINGTYPE = "underlyingtype";

        /// <summary>
        /// Subrange bounds use lowerborder and upperborder, strings distinct from the minrange and
        /// maxrange names used for array dimensions.
        /// </summary>
        public const string ATTR_TYPE_SUBRANGE_LOWER = "lowerborder";
        public const string ATTR_TYPE_SUBRANGE_UPPER = "upperborder";
        #endregion

        #region node list
        public const string TAG_NODE_LIST = "NodeList";
        public const string TAG_NODE = "Node";

        /// <summary>
        /// By their prefix, the two VALUE_COMMENTTYPE_ strings below are the values for this
        /// element's type attribute.
        /// </summary>
        public const string TAG_NODE_COMMENT = "Comment";
        public const string ATTR_COMMENT_TYPE = "type";
        public const string VALUE_COMMENTTYPE_NORMAL = "NormalComment";
        public const string VALUE_COMMENTTYPE_DOCU = "DocumentationComment";

        public const string TAG_NODE_ATTRIBUTE = "Attribute";
        public const string ATTR_NODE_NAME = "name";
        public const string ATTR_NODE_ACCESS = "access";
        public const string ATTR_NODE_AREA = "area";
        public const string ATTR_NODE_OFFSET = "offset";
        public const string ATTR_NODE_DIRECTADDRESS = "directaddress";
        public const string ATTR_NODE_FLAGS = "nodeflags";
        public const string ATTR_NODE_PROPERTYTYPE = "propertytype";
        #endregion

        /// <summary>
        /// ATTR_TYPE holds the same string as ATTR_COMMENT_TYPE, and the type, node and project
        /// name constants all hold "name", so a switch on attribute strings treats each group as a
        /// single value.
        /// </summary>
        public const string ATTR_TYPE = "type";
        public const string ATTR_CALLTYPE = "calltype";

        /// <summary>
        /// Any file name that ends in the boot extension also ends in this one, so a suffix test
        /// must check .boot.xml first to tell the two kinds of file apart.
        /// </summary>
        public const string XML_FILE_EXTENSION = ".xml";
        public const string XML_FILE_BOOT_EXTENSION = ".boot.xml";
    }
}

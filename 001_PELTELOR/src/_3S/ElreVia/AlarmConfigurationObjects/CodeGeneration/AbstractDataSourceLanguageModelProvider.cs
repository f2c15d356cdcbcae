using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Base for the language model providers of alarm configuration objects. Subclasses supply the
	/// inner XML through GenerateLanguageModel, and GetLanguageModel wraps it.
	/// </summary>
	abstract class AbstractDataSourceLanguageModelProvider : OriginalDataSourceTypeGenerator
	{
		private IObject _obj;
		private Guid _gdApplicationObject;
		private string _stPrefix;
		private string _stAppPath;
		private Dictionary<string, IDutEntryMember> _dutMembers;

		protected abstract string GenerateLanguageModel(List<List<string>> codeTables);

		//for alarms the prefix is either empty string or a multidimensional index (__MDX), for alarmgroups either empty string or a dataserver endpoint (e.g. DateServer01__)
		//in V3.5 SP1 and higher the prefix is extended with:  InterfaceName_ (e.g.  __MD1_Alarms_)
		protected AbstractDataSourceLanguageModelProvider(string stPrefix, string stAppPath, IObject obj, ICollection<IDutEntryMember> dutMembers)
		{
			_stPrefix = stPrefix;
			_stAppPath = stAppPath;
			// A null path becomes empty, so ApplicationPathForDataServer never returns null.
			if (_stAppPath == null)
				_stAppPath = string.Empty;
			_obj = obj;
			int iProjectHandle = obj.MetaObject.ProjectHandle;
			Type type = typeof(IApplicationObject);
			// obj must lie below an application object; its GUID becomes the application-id of the
			// language-model element.
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, obj.MetaObject.ObjectGuid, type);
			_gdApplicationObject = metaObjectStub.ObjectGuid;

			if (dutMembers != null)
			{
				// Keys compare case-insensitively, matching case-insensitive ST identifiers. Two
				// members whose names differ only in case make Add throw an ArgumentException.
				_dutMembers = new Dictionary<string, IDutEntryMember>(StringComparer.OrdinalIgnoreCase);
				foreach (IDutEntryMember dutEntryMember in dutMembers)
				{
					_dutMembers.Add(dutEntryMember.GetVariable(), dutEntryMember);
				}
			}
		}

		// might return null
		protected IDutEntryMember GetDutEntryMember(string stVariableName)
		{
			IDutEntryMember result = null;
			if (_dutMembers != null)
			{
				// Null when no members were passed or the name is unknown.
				_dutMembers.TryGetValue(stVariableName, out result);
			}
			return result;			
		}

		protected bool CodegenerationForDataSource
		{
			// A non-empty prefix alone marks generation for a data source.
			get { return !string.IsNullOrEmpty(_stPrefix); }
		}

		protected string PrefixForDataSource
		{
			get
			{
				// used for identifier is input assistance, need to have one _ only '__MD1_Alarms_'
				// or use '__MD1_'
				string stPrefix = string.Empty;
				if (CompilerVersions.GE_V35_1 && !string.IsNullOrEmpty(_stPrefix))
				{
					// Appends exactly one underscore, e.g. "__MD1" becomes "__MD1_". Before V3.5
					// SP1 the result is empty even when a prefix is set.
					stPrefix = string.Format("{0}_", _stPrefix);
				}
				return stPrefix;
			}
		}

		protected string Prefix
		{
			get
			{
				// used for identifier is input assistance, no _ here
				// e.g.
				//	__MD1_Alarms_
				// or
				//	__MD1_
				string stPrefix = string.Empty;
				if (CompilerVersions.GE_V35_1 && !string.IsNullOrEmpty(_stPrefix))
				{
					// Before V3.5 SP1 this is empty, while CodegenerationForDataSource is still
					// true for a non-empty prefix.
					stPrefix = _stPrefix;
				}
				return stPrefix;
			}
		}

		protected string ApplicationPathForDataServer     // to support multiple dataservers in one project, identifies the parent node to a dataserver, e.g. "DatenSimulation", or ""
		{
			get
			{
				// will only be used in V3.5 SP1 and following
				if (CompilerVersions.GE_V35_1)
				{
					return _stAppPath;
				}
				return string.Empty;
			}
		}

		protected string AttributeDataSourceLanguageModelProvider
		{
			get
			{
				string stResult = string.Empty;

				// not in version before V3.5 SP1
				if (CompilerVersions.GE_V35_1)
				{
					string stDataSource = _obj.MetaObject.ObjectGuid.ToString();
					stDataSource = stDataSource.Replace("{", string.Empty).Replace("}", string.Empty);
					// Result looks like {attribute 'DataSourceLanguageModelProvider' := '<object
					// guid>'}, with the GUID written without braces.
					stResult = string.Format("{{attribute '{0}' := '{1}'}}", "DataSourceLanguageModelProvider", stDataSource);
				}

				return stResult;
			}
		}

		protected string AttributeDataSourceIgnoreParent
		{
			get
			{
				string stResult = string.Empty;

				// not in version before V3.5 SP1
				if (CompilerVersions.GE_V35_1)
				{
					stResult = string.Format("{{attribute '{0}'}}", "DataSourceIgnoreParent");
				}

				return stResult;
			}
		}

		internal string GetLanguageModel(List<List<string>> codeTables)
		{
			System.IO.StringWriter output = null;
			System.Xml.XmlTextWriter writer = null;

			try
			{
				output = new System.IO.StringWriter();
				writer = new System.Xml.XmlTextWriter(output);

				// for V3.5 SP1, originally entire language model with stuff for application node was written at data sources
				// with the OriginalDataSourceType attribute now for each element it's not required anymore, and was unwanted at object used from data source

				if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
				{
					// for data source no application node was required, only the entire language model information for ALM_X_
					writer.WriteStartElement("language-model");
					// The language-model wrapper is written for normal generation and for any data
					// source before V3.5 SP1. The same condition must guard WriteEndElement below,
					// or the XML is left unbalanced.
					writer.WriteAttributeString("application-id", _gdApplicationObject.ToString());
					writer.WriteAttributeString("object-id", _obj.MetaObject.ObjectGuid.ToString());
				}
				// The generated fragment goes in unescaped; for data sources from V3.5 SP1 the
				// output is this fragment alone, with no enclosing root element.
				writer.WriteRaw(GenerateLanguageModel(codeTables));
				if (!CodegenerationForDataSource || CompilerVersions.LT_V35_1)
				{
					writer.WriteEndElement();
				}
			}
			finally
			{
				if (writer != null)
					writer.Close();
				if (output != null)
					output.Close();
			}

			return output.ToString();
		}
	}
}

namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	using System;
	using System.Text;
	using System.Xml;
	
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DataSourceObject;
	
	using System.Diagnostics;
	using System.Collections.Generic;
	
	/// <summary>
	/// Names and the LMGuids key shared by the init function block and its methods; the key is also
	/// the pou id of the block.
	/// </summary>
	static class SourceCodeProviderConstants
	{
		public const string InitializeMethodName = "Initialize";
		public const string InitializeLMGuidKey = "{78DA3743-18E7-4359-AB12-9B9F67022146}";
		public const string InitializeDataSourceMethodName = "InitializeDataSource";
	}

	class DataSourceLanguageModel_Textual
	{
		readonly XmlWriter _xmlWriter;
		readonly DataSourceObject _dso;
		
		internal DataSourceLanguageModel_Textual(DataSourceObject dso, XmlWriter xmlWriter)
		{
			Debug.Assert(dso != null, "dso != null");
			Debug.Assert(xmlWriter != null, "xmlWriter != null");
			_dso = dso;
			_xmlWriter = xmlWriter;
		}
	
		internal void WriteErrorPou(FatalErrors errors, List<String> lstErrors)
		{
			_xmlWriter.WriteStartElement("pou");
			
			_xmlWriter.WriteAttributeString("id", _dso.MetaObject.ObjectGuid.ToString());
			
			string stProgName = "__DATASOURCE__ERROR_" + _dso.MetaObject.Name;
			_xmlWriter.WriteAttributeString("name", stProgName);
			
		    string stPragmaAttrSignatureFlagAutoImplemented = String.Empty;
            // The signature flag attribute is only emitted for compilers at 3.4.1 or newer.
            if (CompilerVersions.GE_V34_1)
            {
			    stPragmaAttrSignatureFlagAutoImplemented = String.Format("{{attribute '{0}' := '{1}'}}",
			    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
			    1073741824L);
			}
				
			string stProgDef = string.Format("{{implicit}}{0}\nPROGRAM {1}\nVAR\nEND_VAR\n", stPragmaAttrSignatureFlagAutoImplemented, stProgName);
			
			_xmlWriter.WriteElementString("interface", stProgDef);

			// A null error list counts as no extra errors.
			if (errors.AnyError || (lstErrors != null && lstErrors.Count > 0))
			{
				StringBuilder sbBody = new StringBuilder();
				
				// we must ensure that sbBody is not empty as other wise ElreVia would
				// jump into the declaration editor and then fail (and probably crash)
				// {messageguid} is a pragma which has no meaning here, it just inserts
				// a unique something that is not empty to sbBody
				sbBody.AppendLine(string.Format("{{messageguid '{0}'}}", _dso.MetaObject.ObjectGuid));
				if (errors.ObjectNotFound)
					this.AppendError(sbBody, Strings.ConnectedApplicationNotExisting);
				if (errors.CompileInfoNotFound)
					this.AppendError(sbBody, Strings.ConnectedApplicationNotCompiled);
				if (errors.DataserverNotSupported)
					this.AppendError(sbBody, Strings.DataserverNotSupportedByPlc_Error);
				if (lstErrors != null)
					foreach (String stTxt in lstErrors)
						AppendError(sbBody, stTxt);

				_xmlWriter.WriteElementString("body", sbBody.ToString());
			}
			else
			{
				// we just need an empty body here so ElreVia doesn't use declaration 
				// editor which leads to crashes
				_xmlWriter.WriteElementString("body", ";");
			}

			_xmlWriter.WriteEndElement();
		}

		void AppendError(StringBuilder sb, string stErrorText)
		{
			sb.AppendLine(String.Format("{{error '{0}'}}", stErrorText));
		}
	}
}

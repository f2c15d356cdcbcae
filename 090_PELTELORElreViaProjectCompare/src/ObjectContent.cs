using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The content of an object as the compare sees it: the lines of its XML archive (its
	/// serializable values, and for the properties of a meta-object theirs), and the copy of the
	/// content of one object into another when a difference is accepted.
	/// </summary>
	internal static class ObjectContent
	{
		internal static string[] GetLines(IArchivable archivable)
		{
			if (archivable == null)
				return new string[0];
			IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
			using (MemoryStream stream = new MemoryStream())
			{
				writer.Initialize(stream, Encoding.UTF8);
				writer.Save(archivable);
				string stText = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF');
				return stText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			}
		}

		/// <summary>The lines of the properties of the object, ordered by their type guid.</summary>
		internal static string[] GetPropertyLines(IObjectProperty[] properties)
		{
			if (properties == null)
				return new string[0];
			return properties.Where(p => p != null)
				.OrderBy(p => TypeGuidAttribute.FromObject(p).Guid)
				.SelectMany(p => GetLines(p))
				.ToArray();
		}

		internal static bool LinesEqual(IList<string> left, IList<string> right, bool bIgnoreWhitespace)
		{
			if (left.Count != right.Count)
				return false;
			for (int i = 0; i < left.Count; i++)
			{
				if (!LineComparer.LineEquals(left[i], right[i], bIgnoreWhitespace))
					return false;
			}
			return true;
		}

		/// <summary>Gives the target the values of a copy of the source (the target keeps its meta-object).</summary>
		internal static void CopyContent(IObject target, IObject source)
		{
			IArchivable copy = (IArchivable)source.Clone();
			foreach (string stName in copy.SerializableValueNames)
				target.SetSerializableValue(stName, copy.GetSerializableValue(stName));
			target.AfterDeserialize();
		}

		/// <summary>Gives the target meta-object copies of the properties of the source (and only those).</summary>
		internal static void CopyProperties(IMetaObject target, IObjectProperty[] sourceProperties)
		{
			foreach (IObjectProperty property in target.Properties)
				target.RemoveProperty(TypeGuidAttribute.FromObject(property).Guid);
			foreach (IObjectProperty property in sourceProperties)
				target.AddProperty((IObjectProperty)property.Clone());
		}
	}
}

/*
 * Converts live address info into its persistable counterpart through one shared instance. Create
 * tests the input in a fixed order. A stored constant is copied by value, and an absolute address
 * keeps its location. A bit address is stored as its Base address when
 * CompilerVersionGreaterEq(3,2,1,20) holds, and a property address is kept when
 * CompilerVersions.GE_V34_1 holds. Anything else keeps only its size.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourceObject
{
	internal class SerializableAddressInfoFactory
	{
		public static SerializableAddressInfoFactory Singleton
		{
			get { return s_instance; }
		}
		
		public bool CanCreate(IAddressInfo info)
		{
			return info != null;
		}
		
		public SerializableAddressInfo Create(IAddressInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// The constant check comes first, so a constant is never routed through the interface
			// checks below.
			if (info is SerializableConstAddressInfo)
				return new SerializableConstAddressInfo(((SerializableConstAddressInfo)info).Value);
			else if (info is IAbsoluteAddressInfo)
				return new SerializableAbsoluteAddressInfo(info);
			else if(info is IBitAddressInfo && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,2,1,20)) // Unterstùtzung fùr Bit Adressation ab der entsprechenden Version
				return new SerializableAbsoluteAddressInfo(((IBitAddressInfo)info).Base);
			else if (info is IPropertyAddressInfo && CompilerVersions.GE_V34_1)
				return new SerializablePropertyAddressInfo((IPropertyAddressInfo)info);
               
			return new SerializableAddressInfo(info);
		}

		public SerializableAddressInfo CreateConstant(string constValue)
		{
			if (constValue == null)
				throw new ArgumentNullException("constValue");

			return new SerializableConstAddressInfo(constValue);
		}

		/// <summary>
		/// An empty address is a size-only marker whose size stays 0.
		/// </summary>
		public SerializableAddressInfo CreateEmpty()
		{
			return new SerializableUseSizeofAddressInfo();
		}

		static SerializableAddressInfoFactory s_instance = new SerializableAddressInfoFactory();
	}	
}

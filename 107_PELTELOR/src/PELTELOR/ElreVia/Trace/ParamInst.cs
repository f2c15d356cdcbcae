/*
 * Holds one resolved device parameter: the project handle, the device guid, the module type and
 * instance, and the chain of data elements leading from the parameter down to the addressed
 * element. The first element of the chain must be the parameter itself, and the last one is the
 * element whose type and layout are read.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Diagnostics;
using System;

namespace PELTELOR.ElreVia.Trace
{
	public class ParamInst
	{
		public ParamInst(int nProj, Guid gdDev, IEnumerable<IDataElement4> elems, uint uiModuleType, uint uiInstance)
		{
			Debug.Assert(nProj != -1 && gdDev != Guid.Empty);
			m_nProj = nProj;
			m_gdDev = gdDev;
			m_elems = elems.ToArr();
			m_uiModuleType = uiModuleType;
			m_uiInstance = uiInstance;
			// This check runs only in debug builds. If the first element is not an IParameter, the
			// Parameter getter throws InvalidCastException when it is read.
			Debug.Assert(m_elems.Length > 0 && m_elems[0] is IParameter);
		}

		public int ProjectHandle
		{
			get { return m_nProj; }
		}

		public Guid DeviceGuid
		{
			get { return m_gdDev; }
		}

		public IParameter Parameter
		{
			get { return (IParameter)m_elems[0]; }
		}

		public IDataElement4 Element
		{
			// For a chain of one element, Element and Parameter return the same object.
			get { return m_elems[m_elems.Length - 1]; }
		}

		public uint ModuleType
		{
			get { return m_uiModuleType; }
		}

		public uint Instance
		{
			get { return m_uiInstance; }
		}

		public IDataElement4[] Elements
		{
			get { return m_elems; }
		}

		private int m_nProj;
		private Guid m_gdDev;
		private IDataElement4[] m_elems;
		private uint m_uiModuleType;
		private uint m_uiInstance;
	}
}

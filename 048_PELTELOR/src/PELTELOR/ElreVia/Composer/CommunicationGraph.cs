/*
 * Declares a communication graph indexed by application path. Each node carries its addresses,
 * incoming and outgoing edges, edge lookup by target node, application info, an address allocator
 * and proxy instances keyed by module instance.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	interface IComGraph
	{
		IComNode this[string stAppPath] { get; }
	}
	
	interface IComNode
	{
		string AppPath { get; }
		ushort ComAddress { get; }
		
		/// <summary>
		/// The communication addresses for each communication profile
		/// </summary>
		IDictionary<Guid, UInt32> ComAddresses { get; }
		IList<ComEdge> Incoming { get; }
		IList<ComEdge> Outgoing { get; }
	
		ComEdge FindInEdge(IComNode target);
		ComEdge FindOutEdge(IComNode target);
		
		RMPAppInfo AppInfo { get; set; }
		
		IComAddrAllocator AddressAllocator { get; }
		IDictionary<IModuleInstance, ProxyInstance> ProxyInstances { get; set; }
	}
	
	interface IComAddrAllocator {
		uint Allocate();
	}

}

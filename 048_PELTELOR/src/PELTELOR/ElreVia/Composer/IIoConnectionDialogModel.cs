/*
 * Declares the model side of an IO connection dialog. The view reports user edits through the
 * ViewChanged methods for connection type, channel, expression and direct connection. The model
 * pushes state back through the events, including title, error text and whether accepting is
 * enabled. It also exposes the application guid, module instance, IO declaration, repository and
 * top-level instances the view needs.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The communication layer seen by the view of an IoConnectionEditor dialog.
	/// </summary>
	public interface IIoConnectionDialogModel
	{
		Guid ApplicationGuid { get; }
		IModuleInstanceObject ModuleInstance { get; }
		IModuleIoDecl IoDecl { get; }
		IEnumerable<IModuleInstance> GetToplevel();
		IModuleRepository Repository { get; }
		void ViewChangedType(EIoConnectionType newType);
		void ViewChangedChannel(IIoChannel newChan);
		void ViewChangedExpression(IIoExpression newExp);
		void ViewChangedDirectConnection(IIoDirectConnection newDirectCon);
		event EventHandlerTT<string> TitleChanged;
		event EventHandlerTT<EIoConnectionType> TypeChanged;
		event EventHandlerTT<IIoChannel> ChannelChanged;
		event EventHandlerTT<IIoExpression> ExpressionChanged;
		event EventHandlerTT<IIoDirectConnection> DirectConnectionChanged;
		event EventHandlerTT<IIoUnsupportedConnection> UnsupportedConnectionChanged;
		event EventHandlerTT<bool> UnsupportedConnectionVisibleChanged;
		event EventHandlerTT<string> ErrorChanged;
		event EventHandlerTT<bool> AcceptEnabledChanged;
	}
}

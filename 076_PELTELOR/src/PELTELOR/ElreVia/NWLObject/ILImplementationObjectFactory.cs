/*
 * Builds new IL-based implementation objects for the NWL editor. Create makes one implementation
 * holding a single network that is switched into IL mode and seeded with the IL lines chosen by
 * the DefaultILNetworkContent option. IsAvailable decides whether this factory is offered, from a
 * customization value or, if that value is absent, from the EnableIL option. Guid reads the type
 * identifier from the attribute on the class.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
  [TypeGuidAttribute("{7CED0289-1A1E-4049-AFC8-6B798C73F499}")]
  public class ILImplementationObjectFactory : IImplementationObjectFactory2
  {
    #region IImplementationObjectFactory2 members

    /// <summary>
    ///   Gets the ImplementationType.
    /// </summary>
    /// <value>The GUID.</value>
    public static Guid Guid
    {
      get
      {
        // Reads the first TypeGuidAttribute declared on this class; the [0] index throws if the
        // attribute above the class is removed.
        return ((TypeGuidAttribute) (typeof (ILImplementationObjectFactory).GetCustomAttributes(typeof (TypeGuidAttribute), false)[0])).Guid;
      }
    }

    public string Name
    {
      get
      {
        return Strings.ILFactoryName;
      }
    }

    public string Description
    {
      get
      {
        return this.Name;
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return Resources.ILSmall;
      }
    }

    public Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    /// <summary>
    ///   Creates an instance of an IImplementationObject.
    /// </summary>
    /// <returns>The new instance.</returns>
    public IImplementationObject Create()
    {
      var nwl = new NWLImplementationObject();
      nwl.DefaultViewMode = "Il";

      INetworkWithIL network = new Network();
      // The network is switched to IL mode with an empty Guid before any IL line is appended to
      // it.
      network.ActivateIL(Guid.Empty);

      IILStatement opLoad = null;
      IILStatement opStore = null;

      // Any option value other than 1 or 2, including 0, takes the default branch, so every path
      // leaves the network with at least one IL line.
      switch (OptionsHelper.DefaultILNetworkContent)
      {
        case 0: // empty
        default:
          {
            // One statement with empty operator, operand, prefix and postfix; its Id is set to -1
            // as in the other branches.
            opLoad = new ILStatement();
            opLoad.Operator = "";
            (opLoad as INWLItem).Id = -1;
            opLoad.Operand = new Operand();
            opLoad.Operand.OperandExpr = "";
            opLoad.PostFix = "";
            opLoad.PreFix = "";

            network.AppendILLine(opLoad);
            break;
          }
        case 1: // load store
          {
            // An LD line and an ST line, each with the operand text "???", are appended in that
            // order.
            opLoad = new ILStatement();
            opLoad.Operator = "LD";
            (opLoad as INWLItem).Id = -1;
            opLoad.Operand = new Operand();
            opLoad.Operand.OperandExpr = "???";
            opLoad.PostFix = "";
            opLoad.PreFix = "";

            opStore = new ILStatement();
            opStore.Operator = "ST";
            (opStore as INWLItem).Id = -1;
            opStore.Operand = new Operand();
            opStore.Operand.OperandExpr = "???";
            opStore.PostFix = "";
            opStore.PreFix = "";

            network.AppendILLine(opLoad); // network must have at least one il line so add the created statements
            network.AppendILLine(opStore);
            break;
          }
        case 2: // call
          {
            // A single CAL line with an empty operand text.
            opLoad = new ILStatement();
            opLoad.Operator = "CAL";
            (opLoad as INWLItem).Id = -1;
            opLoad.Operand = new Operand();
            opLoad.Operand.OperandExpr = "";
            opLoad.PostFix = "";
            opLoad.PreFix = "";

            network.AppendILLine(opLoad); // network must have at least one il line so add the created statement

            break;
          }
      }

      // The network is added only after its IL lines exist, so the new implementation holds
      // exactly one filled network.
      nwl.AppendNetwork(network); // create empty network



      return nwl;
    }

    public bool IsAvailable
    {
        get
        {
          // When the ImplementationDisabledIL value exists, it alone decides: true returns false,
          // and false falls through to return true. Only when the value is missing does the
          // EnableIL option decide.
          if ((APEnvironment.Engine.OEMCustomization).HasValue("NWL", "ImplementationDisabledIL"))
        {
          if ((APEnvironment.Engine.OEMCustomization).GetBoolValue("NWL", "ImplementationDisabledIL"))
          {
            return false;
          }
        }
          else
          {
            return OptionsHelper.EnableIL;
          }
        return true;
      }
    }

    #endregion	
  }
}

/*
 * Builds new LD-based implementation objects. Create appends one network and then fills it
 * according to the DefaultLDNetworkContent option. IsAvailable hides the factory only when a
 * customization value says so.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
  [TypeGuidAttribute("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}")]
  public class LDImplementationObjectFactory : IImplementationObjectFactory2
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
        // Reads the first TypeGuidAttribute on this class; the [0] index throws if that attribute
        // is missing.
        return ((TypeGuidAttribute) (typeof (LDImplementationObjectFactory).GetCustomAttributes(typeof (TypeGuidAttribute), false)[0])).Guid;
      }
    }

    public string Name
    {
      get
      {
        return Strings.LDFactoryName;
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
        return Resources.LDSmall;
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
      nwl.DefaultViewMode = "Ld";

      INetwork network = new Network();
      // The network is appended while still empty and is filled afterwards through the same
      // reference. Option values other than 1 or 2 leave it empty.
      nwl.AppendNetwork(network); // create empty network

      switch (OptionsHelper.DefaultLDNetworkContent)
      {
        case 1: // an wire with any left and right value
          {
            // Case 1 builds one assignment whose input tree at index 0 is a BOOL operand and whose
            // single output is another BOOL operand. Both operands have Boolean set to true.
            BoxTreeOperand toLeft = new BoxTreeOperand();
            toLeft.Operand.Type = "BOOL";
            (toLeft.Operand as IOperand2).Boolean = true;

            BoxTreeAssign assign = new BoxTreeAssign();
            Operand opRight = new Operand();
            opRight.Type = "BOOL";
            opRight.Boolean = true;
            assign.Outputs.AppendOutputItem(opRight);
            assign.SetInputTree(0, toLeft); // set right value

            network.AppendTree(assign);
            break;
          }
        case 2: // a box with two left and no right value
          {
            // Case 2 builds a box whose type and instance text are "???", with two default
            // operands as inputs and no output.
            var box = new BoxTreeBox();
            box.BoxType = "???";
            box.Instance.OperandExpr = "???";

            var param1 = new BoxTreeOperand();
            var param2 = new BoxTreeOperand();

            box.AppendInputItem(param1);
            box.AppendInputItem(param2);

            network.AppendTree(box);
            break;
          }
      }

      return nwl;
    }

    public bool IsAvailable
    {
      get
      {
        // Only a present and true ImplementationDisabledLD value returns false. Unlike the IL
        // factory, no option is consulted when the value is absent, so the result is then true.
        if ((APEnvironment.Engine.OEMCustomization).HasValue("NWL", "ImplementationDisabledLD" ))
        {
          if ((APEnvironment.Engine.OEMCustomization).GetBoolValue("NWL", "ImplementationDisabledLD"))
          {
            return false;
          }
        }
        return true;
      }
    }

    #endregion	
  }
}

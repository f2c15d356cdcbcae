/*
 * Builds new FBD implementation objects with DefaultViewMode "Fbd". Create appends one network and
 * fills it according to DefaultFBDNetworkContent. IsAvailable returns false only when the
 * ImplementationDisabledFBD customization value is present and true.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
  [TypeGuidAttribute("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}")]
  public class NWLImplementationObjectFactory : IImplementationObjectFactory2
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
        // Reads the first TypeGuidAttribute on this class; the [0] index throws if the attribute
        // is removed.
        return ((TypeGuidAttribute) (typeof (NWLImplementationObjectFactory).GetCustomAttributes(typeof (TypeGuidAttribute), false)[0])).Guid;
      }
    }

    public string Name
    {
      get
      {
        return Strings.FBDFactoryName;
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
        return Resources.NWLSmall;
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
      nwl.DefaultViewMode = "Fbd";

      INetwork network = new Network();
      // The empty network is appended first and filled later through the same reference. Option
      // values other than 1 or 2 leave it empty.
      nwl.AppendNetwork(network); // create empty network

      switch (OptionsHelper.DefaultFBDNetworkContent)
      {
        case 1: // an wire with any left and right value
          {
            // Case 1 makes an assignment with one default operand as its input tree at index 0 and
            // one default operand as its output. Unlike the LD factory, no type or Boolean flag is
            // set.
            BoxTreeOperand toLeft = new BoxTreeOperand();
            BoxTreeAssign assign = new BoxTreeAssign();
            Operand opRight = new Operand();
            assign.Outputs.AppendOutputItem(opRight);
            assign.SetInputTree(0, toLeft); // set right value

            network.AppendTree(assign);
            break;
          }
        case 2: // a box with two left and no right value
          {
            // Case 2 makes a box with type and instance text "???" and two default operand inputs,
            // with no output appended.
            BoxTreeBox box = new BoxTreeBox();
            box.BoxType = "???";
            box.Instance.OperandExpr = "???";

            BoxTreeOperand param1 = new BoxTreeOperand();
            BoxTreeOperand param2 = new BoxTreeOperand();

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
        // When the value is missing, or present and false, the getter falls through to return
        // true.
        if ((APEnvironment.Engine.OEMCustomization).HasValue("NWL", "ImplementationDisabledFBD" ))
        {
          if ((APEnvironment.Engine.OEMCustomization).GetBoolValue("NWL", "ImplementationDisabledFBD"))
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

/*
 * Declares the transfer-function block of the PLC3 group. The constructor sets its type string
 * along with its display text, group and images. OnLoadResources sets the display values again but
 * leaves Type as it is.
 */
using System;
using Fenlevia.Scheme.Sdk;

namespace Fenlevia.Mod.Plc3
{
  /// <summary>
  /// Transfer function block of the PLC3 group.
  /// </summary>
  public class TransFuncPS : ProcessStation
  {
    public TransFuncPS()
    {
      Type = "Fenlevia.Plc3.TransFunc";
      Text = Resource.TransFuncPS;
      Group = "PLC3";
      Symbol = Resource.Plc3;
      Icon = Resource.Plc3Icon;
    }

    /// <summary>
    /// Repeats the constructor's display settings without Type, so the type string stays as the
    /// constructor set it.
    /// </summary>
    public override void OnLoadResources()
    {
      Text = Resource.TransFuncPS;
      Group = "PLC3";
      Symbol = Resource.Plc3;
      Icon = Resource.Plc3Icon;
    }

    public override String Description
    {
      get
      {
        return Resource.TransFuncDescription;
      }
    }
  }
}

/*
 * A PLC3 input station for the diagram editor, feeding controller variables out through its output
 * ports. A default-initialised station gets one output port plus "server" and "port" parameters in
 * its XmlRep. A port's context menu and a double-click on the port both open the same InPortDlg
 * for that port. The station's own properties dialog edits the shared XmlRep, and validation warns
 * about ports that carry signals but have no connection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Fenlevia.Visual.Diagram;

namespace Fenlevia.Mod.Plc3
{
  public class InPS : ProcessStation
  {
    public InPS()
    {
      Type = "Fenlevia.Plc3.In";
      Text = Resource.InPS;
      Group = "PLC3";
      Symbol = Resource.Plc3;
      Icon = Resource.Plc3Icon;
    }

    /// <summary>
    /// The runtime module name is a fixed string, whatever the station's settings are.
    /// </summary>
    public override String RuntimeModule
    {
      get
      {
        return "mps-plc3";
      }
    }

    /// <summary>
    /// Sets the same symbol, icon and group that the constructor assigns.
    /// </summary>
    public override void OnLoadResources()
    {
      Symbol = Resource.Plc3;
      Icon = Resource.Plc3Icon;
      Group = "PLC3";
    }
    
    public override void OnDefaultInit()
    {
      base.OnDefaultInit();
      // The port is created before the connection parameters are written, so the station always
      // starts with exactly one output port.
      CreatePort();
      XmlHelper.SetParam(XmlRep, "server", "string", "127.0.0.1");
      XmlHelper.SetParam(XmlRep, "port", "string", "5050");
    }

    public override String Description
    {
      get
      {
        return Resource.InDescription;
      }
    }

    private void CreatePort()
    {
      // With no ports yet, the new port goes at PortTopOffset below the rectangle top.
      int top = 0;
      if (OutputPorts.Count > 0)
      {
        var lastPort = OutputPorts[OutputPorts.Count - 1];
        Site.PointToClient(lastPort.Position);
        // Places the new port one DistanceBetweenPort below the last one. Example: rectangle top
        // 100, PortTopOffset 10, last port Y 130, spacing 20 gives top = 130-100-10+20 = 40, so
        // the new Y is 100+10+40 = 150.
        top = lastPort.Position.Y - _rectangle.Top - PortTopOffset + DistanceBetweenPort;
      }
      // The X position is PortWidth to the right of the station rectangle.
      var pt = new Point(_rectangle.Right + PortWidth, _rectangle.Top + PortTopOffset + top);
      var port = new Port(pt, "Fenlevia.Port.Out", false, true);
      // Each port gets its own empty signal list from the document, and validation later counts
      // its child nodes.
      port.SignalList = Document.CreateSignalList();
      InitMenuForPort(port);
      AddPort(port);
    }

    private void InitMenuForPort(Port port)
    {
      port.ContextMenuStrip = new ContextMenuStrip();
      // Both the menu strip and its item are tagged with the port, and the click handler reads the
      // item's Tag to find which port to open.
      port.ContextMenuStrip.Tag = port; 
      ToolStripMenuItem item;
      item = new ToolStripMenuItem(Resource.MenuProperty);
      // Shown in bold because it runs the same dialog as a double-click on the port.
      item.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
      item.Click += OnPropertyDataPort;
      item.Tag = port;
      port.ContextMenuStrip.Items.Add(item);
    }

    public override void OnLoadXml()
    {
      base.OnLoadXml();
      foreach (var port in OutputPorts)
      {
        // Ports restored by base.OnLoadXml get no menu until it is attached here.
        InitMenuForPort(port);
      }
    }
    
    public override void OnPortDoubleClick(Port port)
    {
      ShowPortDialog(port);
    }

    private void ShowPortDialog(Port port)
    {
      // The wait cursor stays while the dialog is built and shown, and is reset only after the
      // modal dialog closes and is disposed.
      Site.Cursor = Cursors.WaitCursor;
      var portDlg = new InPortDlg(port, Document, XmlRep);
      portDlg.ShowDialog();
      portDlg.Dispose();
      Site.Cursor = Cursors.Default;
    }

    protected void OnPropertyDataPort(object sender, EventArgs e)
    {
      var menuItem = (ToolStripMenuItem)sender;
      ShowPortDialog((Port)menuItem.Tag);
    }

    /// <summary>
    /// Adds one numbered warning (1-based) for each port that has signals but no connection. It
    /// also adds station-level warnings when no port is connected or when no port has any signals.
    /// With no ports at all, both station warnings appear.
    /// </summary>
    protected override void OnValidate(List<ValidationInfo> valInfoList)
    {
      bool atLeastOneOutputUsed = false;
      bool atLeastOneOutputConnected = false;
      for (int i = 0; i < OutputPorts.Count; i++)
      {
        Port port = OutputPorts[i];
        if (port.Connected)
        {
          atLeastOneOutputConnected = true;
        }
        if (port.SignalList.ChildNodes.Count > 0)
        {
          atLeastOneOutputUsed = true;
          if (port.Connected == false)
          {
            string str = String.Format(Resource.OutPortINotCon, (i+1).ToString(), Text);
            valInfoList.Add(new ValidationInfo(str, ValidationInfo.InfoType.Warning));
          }
        }
      }
      if (!atLeastOneOutputConnected)
      {
        String str = String.Format(Resource.OutPortNotCon, Text);
        valInfoList.Add(new ValidationInfo(str, ValidationInfo.InfoType.Warning));
      }
      if (!atLeastOneOutputUsed)
      {
        String str = String.Format(Resource.OutPortSigErr, Text);
        valInfoList.Add(new ValidationInfo(str, ValidationInfo.InfoType.Warning));
      }
    }

    protected override void OnProperties(object sender, EventArgs e)
    {
      var form = new InPsDlg(Document, XmlRep);
      if (form.ShowDialog() == DialogResult.OK)
      {
        // The station caption follows the "name" parameter only when the dialog ends with OK.
        Text = XmlHelper.GetParam(XmlRep, "name");
      }
      form.Dispose();
    }
    public override void OnHelpRequested()
    {
    }
  }
}

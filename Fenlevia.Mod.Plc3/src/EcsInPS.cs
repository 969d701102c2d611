/*
 * A diagram block with output ports, each owning a signal list. A new block starts with one port.
 * Each later port is placed one gap below the last. Double-clicking a port or choosing Property
 * from its context menu opens EcsInPsPortDlg on that port's signal list. Validation checks
 * connections, signal use and total data size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Fenlevia.Visual.Diagram;
using Fenlevia.Scheme.Sdk;
using System.ComponentModel;
using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    public class EcsInPS : EcsPS
    {
        #region Constructor/Destructor

        /// <summary>
        /// The block is not a singleton, so a document may hold several; Type is set only here.
        /// </summary>
        public EcsInPS()
        {
            Type = "Fenlevia.Plc3.PS.InEcs";
            Text = Resource.EcsInPS;
            Group = "PLC3";
            Symbol = Resource.EcsImg;
            Icon = Resource.cifX;
            IsSingleton = false;
        }
        
        /// <summary>
        /// Reapplies only the resource-based display values; Type and IsSingleton keep what the
        /// constructor set.
        /// </summary>
        public override void OnLoadResources()
        {
            Text = Resource.EcsInPS;
            Group = "PLC3";
            Symbol = Resource.EcsImg;
            Icon = Resource.cifX;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The base init runs before the first output port is added and the name param is set to
        /// "EcsIn".
        /// </summary>
        public override void OnDefaultInit()
        {
            base.OnDefaultInit();

            CreatePort();
            XmlHelper.SetParam(XmlRep, "name", "string", "EcsIn");
        }

        #endregion

        #region Public properties

        public override string Description
        {
            get { return Resource.EcsInDescription; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: if the last port sits at Top + PortTopOffset + 20, deltaY is 20 +
        /// DistanceBetweenPort, so the new port lands one gap lower; with no ports deltaY stays 0.
        /// </summary>
        private void CreatePort()
        {
            int deltaY = 0;
            if (OutputPorts.Count > 0)
            {
                Port curPort = OutputPorts[OutputPorts.Count - 1];
                Site.PointToClient(curPort.Position);
                deltaY = curPort.Position.Y - _rectangle.Top - base.PortTopOffset + DistanceBetweenPort;

            }
            Port port = new Port(new Point(_rectangle.Right + PortWidth, _rectangle.Top + PortTopOffset + deltaY), "Fenlevia.Port.Out", false, true);
            port.SignalList = Document.CreateSignalList();
            InitMenuForPort(port);
            AddPort(port);
        }

        /// <summary>
        /// The Property item carries the port in Tag, and OnPropertyDataPort reads it back to know
        /// which port to open.
        /// </summary>
        private void InitMenuForPort(Port port)
        {
            port.ContextMenuStrip = new ContextMenuStrip();
            port.ContextMenuStrip.Tag = port;
            ToolStripMenuItem itemProperty = new ToolStripMenuItem(Resource.MenuProperty);
            itemProperty.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
            itemProperty.Click += new EventHandler(OnPropertyDataPort);
            itemProperty.Tag = port;
            port.ContextMenuStrip.Items.Add(itemProperty);
        }

        #endregion

        #region Override methods

        /// <summary>
        /// After the base load, each port in OutputPorts gets the same menu that CreatePort gives a
        /// new port.
        /// </summary>
        public override void OnLoadXml()
        {
            base.OnLoadXml();

            foreach (Port port in OutputPorts)
            {
                InitMenuForPort(port);
            }
        }

        public override void OnPortDoubleClick(Port port)
        {
            ShowPortDialog(port);
        }

        private void ShowPortDialog(Port port)
        {
            Site.Cursor = Cursors.WaitCursor;
            EcsInPsPortDlg dlg = new EcsInPsPortDlg(Document, port.SignalList);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result marks the document changed.
                Document.Modified = true;
            }
            dlg.Dispose();

            Site.Cursor = Cursors.Default;
        }

        protected void OnPropertyDataPort(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            ShowPortDialog((Port)item.Tag);
        }

        /// <summary>
        /// Example: port 1 has signals but no connection, and port 2 is connected but empty. Only
        /// port 1's error, numbered "1", is added. With no output ports at all, both the
        /// no-connection and the no-signal errors appear.
        /// </summary>
        protected override void OnValidate(List<ValidationInfo> valInfoList)
        {
            bool isAnyUsed = false;
            bool isAnyConnected = false;
            for (int i = 0; i < OutputPorts.Count; ++i)
            {
                Port port = OutputPorts[i];

                if (port.Connected)
                    isAnyConnected = true;

                if (port.SignalList.ChildNodes.Count != 0)
                {
                    isAnyUsed = true;
                    if (!port.Connected)
                    {
                        string msg = string.Format(Resource.OutPortINotCon, (i + 1).ToString(), Text);
                        valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
                    }
                }
            }
            if (!isAnyConnected)
            {
                string msg = string.Format(Resource.OutPortNotCon, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
            if (!isAnyUsed)
            {
                string msg = string.Format(Resource.OutPortSigErr, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
            // The limit applies to the summed size for the whole block, not per port.
            if (GetPsSignalDataSize(this) > 255)
            {
                string msg = string.Format(Resource.MaxDataSizeErr, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
        }

        public override void OnHelpRequested()
        {

        }

        #endregion
    }
}

using System;
using System.Drawing;
using System.Collections.Generic;

using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    /// <summary>
    /// Transmit side of an EtherCAT slave: the mirror of EcsInPS with one input port, whose
    /// signals the connected block supplies.
    /// </summary>
    public class EcsOutPS : EcsPS
    {
        #region Constructor/Destructor

        public EcsOutPS()
        {
            Type = "Fenlevia.Plc3.PS.OutEcs";
            Text = Resource.EcsOutPS;
            Group = "PLC3";
            Symbol = Resource.EcsImg;
            Icon = Resource.cifX;
            IsSingleton = false;
        }

        public override void OnLoadResources()
        {
            Text = Resource.EcsOutPS;
            Group = "PLC3";
            Symbol = Resource.EcsImg;
            Icon = Resource.cifX;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// A fresh block starts with exactly one input port, placed as OutPS places it, and the
        /// name EcsOut.
        /// </summary>
        public override void OnDefaultInit()
        {
            base.OnDefaultInit();

            Port port = new Port(new Point(_rectangle.Left - PortWidth, _rectangle.Top + PortTopOffset), "Fenlevia.Port.In", true, false);
            AddPort(port);
            XmlHelper.SetParam(XmlRep, "name", "string", "EcsOut");
        }

        public override string Description
        {
            get { return Resource.EcsOutDescription; }
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Besides the partner check of EcsPS, reports an unconnected input port, an input port
        /// without signals and signal data over 255 bytes.
        /// </summary>
        protected override void OnValidate(List<ValidationInfo> valInfoList)
        {
            base.OnValidate(valInfoList);

            Port port = InputPorts[0];
            if (!port.Connected)
            {
                string msg = string.Format(Resource.InPortNotCon, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
            if (port.SignalList == null || port.SignalList.ChildNodes.Count == 0)
            {
                string msg = string.Format(Resource.InPortSigErr, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
            if (GetPsSignalDataSize(this) > 255)
            {
                string msg = string.Format(Resource.MaxDataSizeErr, Text);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
        }

        #endregion
    }
}

/*
 * Defines a PLC3 output element for the scheme editor, with one input port, server and port
 * parameters kept in its XML representation, and a properties dialog. Child elements of XmlRep
 * named "signalTypeMap" hold text whose part before the first '/' is a signal id. When the signal
 * list updates, entries whose signal is no longer available on the input ports are removed, and
 * validation warns when no such entry exists. OnProperties reads InputPorts[0], so it relies on
 * the port that OnDefaultInit adds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Scheme.Sdk.Ui;
using Fenlevia.Utils;

namespace Fenlevia.Mod.Plc3
{
    public class OutPS : VisualPS
	{
		#region Constructor
		/// <summary>
        /// ╧Ю╩Ф╣╣╛ы
		/// </summary>
        public OutPS()
		{
			Type = "Fenlevia.Plc3.Out";
			Text = Resource.OutPS;
			Group = "PLC3";
			Symbol = Resource.Plc3;
            Icon = Resource.Plc3Icon;
		}
		#endregion 

        /// <summary>
        /// ╬ДКЏ╩╪зиСюдДй╙Ж╥О
        /// </summary>
        public override void OnLoadResources()
        {
            Text = Resource.OutPS;
            Group = "PLC3";
        }

		/// <summary>
		/// ╦ы╙Ж©измЙТ╓╢е©╙Жд╪бк
		/// </summary>
		public override void OnDefaultInit()
		{
            XmlHelper.SetParam(XmlRep, "server", "string", "127.0.0.1");
            XmlHelper.SetParam(XmlRep, "port", "string", "5050");

            base.OnDefaultInit();

			// The input port sits PortWidth to the left of the element's rectangle and
			// PortTopOffset below its top edge. It is the only port added here.
			Rectangle inPortRect = _rectangle;
			Port inPort = new Port(
				new Point(inPortRect.Left - PortWidth, inPortRect.Top + PortTopOffset), 
				"Fenlevia.Port.In", 
				true,
				false);
			AddPort(inPort);
		}

		/// <summary>
        /// ечеак©ХЮ©│╦1
		/// </summary>
		public override string Description
		{
			get
			{
				return Resource.OutDescription;
			}
		}

        /// <summary>
        /// ╫Ф╨в ©ene╔Лцнефечеак©ХЮ 2╟
        /// </summary>
        protected override void OnUpdateSignalList()
        {
            base.OnUpdateSignalList();

            // The loop assumes every child node of XmlRep is an element, since the cast on the
            // next line would throw for text or comment nodes.
            for (int k = 0; k < base.XmlRep.ChildNodes.Count; k++)
            {
                XmlElement elem = (XmlElement)base.XmlRep.ChildNodes[k];
                if (!elem.HasAttribute("name"))
                {
                    continue;
                }
                if (elem.GetAttribute("name") != "signalTypeMap")
                {
                    continue;
                }
                // An entry such as "12/x" yields id 12. Text that is not numeric, or that exceeds
                // the uint range, makes Convert throw.
                uint signalId = Convert.ToUInt32(elem.InnerText.Split('/')[0]);
                if (!base.IsSignalInPortsAvailable(signalId))
                {
                    base.XmlRep.RemoveChild(elem);
                    // Removing a child shifts the later children down one index, so k steps back
                    // to avoid skipping the next entry.
                    k--;
                }
            }

        }

		/// <summary>
		///┐╧ сд╝╫Никб©e╘╤╙ж╨ лен
		/// </summary>
        protected override void OnProperties(object sender, EventArgs e)
        {
            Site.Cursor = Cursors.WaitCursor;

            // The dialog gets the first input port's signal list, so at least one input port must
            // exist.
            OutPsDlg propertiesForm = new OutPsDlg(base.Document,
                            base.XmlRep, base.InputPorts[0].SignalList);
            
			if (propertiesForm.ShowDialog() == DialogResult.OK)
			{
				// Text is reread from the "name" parameter only when the dialog returns OK, so
				// cancelling leaves the label unchanged.
				Text = XmlHelper.GetParam(XmlRep, "name");
			}
			propertiesForm.Dispose();

            Site.Cursor = Cursors.Default;
        }

        /// <summary>
        /// ╙Ж╥О©ечеа╞╣╤аус
        /// </summary>
        /// <remarks>
        /// ╛Карбз╫Ф╙Ж╥О©иФдены╦©1be╛3У├sceneloader╔Лöф©ечеа╞╣╤ає╦Ы╠И╬кСсук©ечеа
        /// </remarks>
        protected override void OnValidate(List<ValidationInfo> valInfoList)
        {
            base.OnValidate(valInfoList);

            bool hasSignalTypeMap = false;
            // The loop stops at the first match. It checks only that an entry exists, not that its
            // signal is available.
            for (int k = 0; k < base.XmlRep.ChildNodes.Count; k++)
            {
                XmlElement elem = (XmlElement)base.XmlRep.ChildNodes[k];
                if (!elem.HasAttribute("name"))
                {
                    continue;
                }
                if (elem.GetAttribute("name") != "signalTypeMap")
                {
                    continue;
                }
                hasSignalTypeMap = true;
                break;
            }

            // The missing map is reported as a warning only, with the element's Text filled into
            // the resource message.
            if (!hasSignalTypeMap)
            {
                string warning = string.Format(Resource.PSSigMap, Text);
                valInfoList.Add(
                    new ValidationInfo(
                        warning,
                        ValidationInfo.InfoType.Warning));
            }
        }

        /// <summary>
        /// ©ReservedНwbyte@4Т`а÷в╩й╧ь╛ы╪евю╞╧1qп╧
        /// </summary>
        public override void OnHelpRequested()
        {
        }
    }
}

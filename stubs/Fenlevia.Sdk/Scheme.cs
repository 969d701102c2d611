// Stand-in for the scheme editor's SDK (namespace Fenlevia.Scheme.Sdk): a plain replacement with
// only the members that the PLC3 module and its tests call. The editor itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Fenlevia.Utils;
using Fenlevia.Visual.Diagram;

namespace Fenlevia.Scheme.Sdk
{
    /// <summary>A plug-in as the editor loads it: its identity and the blocks it registers.</summary>
    public class Module
    {
        readonly List<ProcessStation> _stations = new List<ProcessStation>();

        public string Identifier { get; set; }
        public string Type { get; set; }
        public string ParentType { get; set; }
        public bool SupportWindows { get; set; }
        public bool SupportLinux { get; set; }
        public IList<ProcessStation> Stations { get { return _stations; } }

        protected void RegStation(ProcessStation station)
        {
            _stations.Add(station);
        }
    }

    /// <summary>The licence service is not here: this stand-in always refuses.</summary>
    public static class Licence
    {
        public static bool IsRuntimeAvailable(int licence)
        {
            return false;
        }
    }

    public class ValidationInfo
    {
        public enum InfoType { Warning, Error }

        public ValidationInfo(string text, InfoType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; private set; }
        public InfoType Type { get; private set; }
    }

    public enum SignalDataType
    {
        Bit = 1, Double = 2, Float = 3, UInt8 = 4, Int8 = 5, UInt16 = 6, Int16 = 7,
        UInt32 = 8, Int32 = 9, UInt64 = 10, Int64 = 11, Byte = 12
    }

    public class Port
    {
        public Port(Point position, string type, bool isInput, bool isOutput)
        {
            Position = position;
            Type = type;
            IsInput = isInput;
            IsOutput = isOutput;
        }

        public Point Position { get; set; }
        public string Type { get; private set; }
        public bool IsInput { get; private set; }
        public bool IsOutput { get; private set; }
        public XmlElement SignalList { get; set; }
        public ContextMenuStrip ContextMenuStrip { get; set; }
        public bool Connected { get; set; }
    }

    /// <summary>
    /// A block in a scheme. Its ports are kept as "port" children of XmlRep, an output port's
    /// signal list inside its port element.
    /// </summary>
    public class ProcessStation
    {
        protected Rectangle _rectangle = new Rectangle(100, 100, 80, 60);
        readonly List<Port> _inputPorts = new List<Port>();
        readonly List<Port> _outputPorts = new List<Port>();

        public ProcessStation()
        {
            ContextMenuStrip = new ContextMenuStrip();
            ToolStripMenuItem properties = new ToolStripMenuItem("Properties");
            properties.Click += (sender, e) => OnProperties(sender, e);
            ContextMenuStrip.Items.Add(properties);
        }

        public string Type { get; set; }
        public string Text { get; set; }
        public string Group { get; set; }
        public Image Symbol { get; set; }
        public Icon Icon { get; set; }
        public string RuntimeEngine { get; set; }
        public bool IsSingleton { get; set; }
        public XmlElement XmlRep { get; set; }
        public Document Document { get; set; }
        public Site Site { get; set; }
        public ContextMenuStrip ContextMenuStrip { get; private set; }
        public List<Port> InputPorts { get { return _inputPorts; } }
        public List<Port> OutputPorts { get { return _outputPorts; } }
        protected int PortTopOffset { get { return 10; } }
        protected int PortWidth { get { return 10; } }
        protected int DistanceBetweenPort { get { return 20; } }

        public virtual string RuntimeModule { get { return ""; } }
        public virtual string Description { get { return ""; } }

        protected void AddPort(Port port)
        {
            (port.IsInput ? _inputPorts : _outputPorts).Add(port);
            XmlElement xmlPort = XmlRep.OwnerDocument.CreateElement("port");
            xmlPort.SetAttribute("type", port.Type);
            xmlPort.SetAttribute("input", port.IsInput.ToString());
            xmlPort.SetAttribute("output", port.IsOutput.ToString());
            xmlPort.SetAttribute("x", port.Position.X.ToString(CultureInfo.InvariantCulture));
            xmlPort.SetAttribute("y", port.Position.Y.ToString(CultureInfo.InvariantCulture));
            if (port.SignalList != null)
                xmlPort.AppendChild(port.SignalList);
            XmlRep.AppendChild(xmlPort);
        }

        public virtual void OnLoadResources() { }

        public virtual void OnDefaultInit()
        {
            XmlHelper.SetParam(XmlRep, "name", "string", Text);
        }

        /// <summary>Rebuilds the ports from the saved XmlRep.</summary>
        public virtual void OnLoadXml()
        {
            _inputPorts.Clear();
            _outputPorts.Clear();
            foreach (XmlNode node in XmlRep.ChildNodes)
            {
                XmlElement xmlPort = node as XmlElement;
                if (xmlPort == null || xmlPort.Name != "port")
                    continue;
                Point position = new Point(int.Parse(xmlPort.GetAttribute("x"), CultureInfo.InvariantCulture),
                    int.Parse(xmlPort.GetAttribute("y"), CultureInfo.InvariantCulture));
                Port port = new Port(position, xmlPort.GetAttribute("type"),
                    bool.Parse(xmlPort.GetAttribute("input")), bool.Parse(xmlPort.GetAttribute("output")));
                port.SignalList = xmlPort["signalList"];
                (port.IsInput ? _inputPorts : _outputPorts).Add(port);
            }
        }

        public virtual void OnSaveXml() { }
        public virtual void OnRemove() { }
        public virtual void OnRestore() { }
        public virtual void OnPortDoubleClick(Port port) { }
        public virtual void OnHelpRequested() { }
        protected virtual void OnValidate(List<ValidationInfo> valInfoList) { }
        protected virtual void OnProperties(object sender, EventArgs e) { }

        /// <summary>How the editor asks a block for its warnings and errors.</summary>
        public List<ValidationInfo> Validate()
        {
            List<ValidationInfo> list = new List<ValidationInfo>();
            OnValidate(list);
            return list;
        }
    }

    /// <summary>
    /// A scheme: XML objects with ids, signal lists, document properties and the diagram control.
    /// </summary>
    public class Document
    {
        readonly XmlDocument _xml = new XmlDocument();
        readonly Dictionary<string, string> _properties = new Dictionary<string, string>();
        uint _nextId = 1;

        public Document()
        {
            _xml.AppendChild(_xml.CreateElement("scheme"));
            Site = new Site();
        }

        public XmlDocument Xml { get { return _xml; } }
        public Site Site { get; private set; }
        public bool Modified { get; set; }

        /// <summary>Places a new block: it gets its XmlRep, Document and Site, then its defaults.</summary>
        public void Add(ProcessStation station)
        {
            station.XmlRep = CreateXmlObject(_xml.DocumentElement, "station", station.Type);
            station.Document = this;
            station.Site = Site;
            station.OnDefaultInit();
            Modified = true;
        }

        /// <summary>Loads a block saved in a scheme, as the editor does when it opens one.</summary>
        public void Load(ProcessStation station, XmlElement savedXmlRep)
        {
            XmlElement xmlRep = (XmlElement)_xml.ImportNode(savedXmlRep, true);
            _xml.DocumentElement.AppendChild(xmlRep);
            foreach (XmlElement element in xmlRep.SelectNodes("descendant-or-self::*[@id]"))
                _nextId = Math.Max(_nextId, XmlHelper.GetObjectID(element) + 1);
            station.XmlRep = xmlRep;
            station.Document = this;
            station.Site = Site;
            station.OnLoadResources();
            station.Text = XmlHelper.GetParam(xmlRep, "name");
            station.OnLoadXml();
        }

        /// <summary>Wires an output port to an input port, which then carries its signal list.</summary>
        public void Connect(Port output, Port input)
        {
            input.SignalList = output.SignalList;
            output.Connected = true;
            input.Connected = true;
            Modified = true;
        }

        public XmlElement CreateSignalList()
        {
            return _xml.CreateElement("signalList");
        }

        public XmlElement CreateXmlObject(XmlElement parent, string name, string type)
        {
            XmlElement element = _xml.CreateElement(name);
            element.SetAttribute("id", (_nextId++).ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("type", type);
            parent.AppendChild(element);
            return element;
        }

        public void RemoveXmlObject(XmlElement element)
        {
            if (element.ParentNode != null)
                element.ParentNode.RemoveChild(element);
        }

        public XmlElement GetXmlObjectById(uint id)
        {
            return (XmlElement)_xml.SelectSingleNode("//*[@id='" + id.ToString(CultureInfo.InvariantCulture) + "']");
        }

        /// <summary>A signal list holds signals or references whose text is a signal's id.</summary>
        public XmlElement GetSignal(XmlElement signalRef)
        {
            if (XmlHelper.GetObjectID(signalRef) != 0)
                return signalRef;
            return GetXmlObjectById(Convert.ToUInt32(signalRef.InnerText, CultureInfo.InvariantCulture));
        }

        public void SetProperty(string name, string value)
        {
            _properties[name] = value;
        }

        public bool IsPropertyAvailable(string name)
        {
            return name != null && _properties.ContainsKey(name);
        }

        public string GetPropertyValue(string name)
        {
            return _properties[name];
        }
    }
}

namespace Fenlevia.Scheme.Sdk.Ui
{
    /// <summary>A block whose signal lists the editor refreshes after the scheme changes.</summary>
    public class VisualPS : ProcessStation
    {
        protected virtual void OnUpdateSignalList() { }

        public void UpdateSignalList()
        {
            OnUpdateSignalList();
        }

        protected bool IsSignalInPortsAvailable(uint signalId)
        {
            foreach (Port port in InputPorts)
            {
                if (port.SignalList == null)
                    continue;
                foreach (XmlElement signal in port.SignalList.ChildNodes)
                {
                    if (XmlHelper.GetObjectID(Document.GetSignal(signal)) == signalId)
                        return true;
                }
            }
            return false;
        }
    }
}

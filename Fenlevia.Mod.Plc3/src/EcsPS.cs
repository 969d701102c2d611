/*
 * Models one side of a paired process station and exports the pair's configuration as an XML
 * device description file. Every instance is registered in one static list, and two stations form
 * a pair when their card and channel parameters match; a station with any input port is treated as
 * the transmit side, and one without as the receive side. Identity values edited on one side are
 * copied to every partner. Before saving, the byte sizes of both sides are written into the
 * station's XML. The export menu item builds its file from both sides' signal lists, and
 * validation reports an error when a card and channel pair is overfilled.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Plc3.Ga.Client;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Fenlevia.Visual.Tree;

namespace Fenlevia.Mod.Plc3
{
    public class EcsPS : ProcessStation, IDisposable
    {
        /// <summary>
        /// Registry of live stations, shared by all instances; pairing, identity copying and the
        /// pair count all search it by card and channel.
        /// </summary>
        static List<EcsPS> _psList = new List<EcsPS>();
        
        public static List<EcsPS> PsList
        {
            get { return _psList; }
        }

        /// <summary>
        /// Each new instance registers itself at once, so it can be found as a partner even before
        /// its XML parameters are set.
        /// </summary>
        public EcsPS()
        {
            _psList.Add(this);
        }

        public override string RuntimeModule
        {
            get { return "mps-plc3-ecs"; }
        }

        /// <summary>
        /// Unregisters the station so later partner searches no longer see it; calling it on a
        /// station that is already out of the list changes nothing.
        /// </summary>
        public void Dispose()
        {
            if (_psList.Contains(this))
            {
                _psList.Remove(this);
            }
        }

        /// <summary>
        /// Taking the station out of the registry on removal stops a deleted station from still
        /// pairing with, or being counted by, the stations left in the document.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            if (_psList.Contains(this))
            {
                _psList.Remove(this);
            }
        }

        /// <summary>
        /// Re-registers a restored station so it pairs again.
        /// </summary>
        public override void OnRestore()
        {
            base.OnRestore();
            // The Contains check keeps the station from being listed twice, which would make other
            // stations on the same card and channel count it twice in GetPairCount.
            if (!_psList.Contains(this))
            {
                _psList.Add(this);
            }
        }

        /// <summary>
        /// Maps a signal data type to its width in bits, for example Int16 to 16 and Double to 64;
        /// any type not listed here gives 0, so it adds nothing to sizes and is exported with a
        /// BitLen of 0.
        /// </summary>
        int BitSize(SignalDataType dt)
        {
            switch (dt)
            {
                case SignalDataType.Bit:
                    return 1;

                case SignalDataType.Byte:
                case SignalDataType.UInt8:
                case SignalDataType.Int8:
                    return 8;

                case SignalDataType.Int16:
                case SignalDataType.UInt16:
                    return 16;

                case SignalDataType.Int32:
                case SignalDataType.UInt32:
                case SignalDataType.Float:
                    return 32;

                case SignalDataType.Int64:
                case SignalDataType.UInt64:
                case SignalDataType.Double:
                    return 64;
            }
            return 0;
        }

        /// <summary>
        /// Copies this station's vendor, product, revision and serial parameters to every other
        /// registered station with the same card and channel, so all sides of a pair describe one
        /// device.
        /// </summary>
        protected void UpdateAllPSData()
        {
            // Card and channel are this station's pairing key; every other station is compared
            // against them.
            int card = (int)XmlHelper.GetParamNumber(XmlRep, "card");
            int channel = (int)XmlHelper.GetParamNumber(XmlRep, "channel");
            
            string vendor = XmlHelper.GetParam(this.XmlRep, "vendor");
            string product = XmlHelper.GetParam(this.XmlRep, "product");
            string revision = XmlHelper.GetParam(this.XmlRep, "revision");
            string serial = XmlHelper.GetParam(this.XmlRep, "serial");
            foreach (EcsPS ps in _psList)
            {
                // Skips this station itself and any station whose XML is not yet set, since
                // reading parameters needs an XmlRep.
                if (ps != this && ps.XmlRep != null)
                {
                    int pcard = (int)XmlHelper.GetParamNumber(ps.XmlRep, "card");
                    int pchannel = (int)XmlHelper.GetParamNumber(ps.XmlRep, "channel");

                    if (pcard == card && pchannel == channel)
                    {
                        // Values are written back as the same strings they were read as, tagged
                        // with the uint32_t type used for these parameters throughout this file.
                        XmlHelper.SetParam(ps.XmlRep, "vendor", "uint32_t", vendor);
                        XmlHelper.SetParam(ps.XmlRep, "product", "uint32_t", product);
                        XmlHelper.SetParam(ps.XmlRep, "revision", "uint32_t", revision);
                        XmlHelper.SetParam(ps.XmlRep, "serial", "uint32_t", serial);
                    }
                }
            }
        }
        
        /// <summary>
        /// Both sides edit their name and identity in the same dialog; OK copies the identity to
        /// the partner.
        /// </summary>
        protected override void OnProperties(object sender, EventArgs e)
        {
            EcsPSDlg dlg = new EcsPSDlg(XmlRep);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The displayed text is refreshed from the "name" parameter, which the dialog may
                // have changed.
                Text = XmlHelper.GetParam(XmlRep, "name");
                Document.Modified = true;
                // Propagation runs only on OK and after the document is flagged modified, so a
                // cancelled dialog leaves the partners untouched.
                UpdateAllPSData();
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Asks for a target file and hands it to ExportConfigToESI; if the dialog is cancelled, no
        /// file is written.
        /// </summary>
        protected void OnExportConfig(object sender, EventArgs e)
        {
            SaveFileDialog showDlg = new SaveFileDialog();
            showDlg.Filter = "*.xml|*.xml|*.*|*.*";

            if (showDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            ExportConfigToESI(showDlg.FileName);
        }

        public override void OnDefaultInit()
        {
            base.OnDefaultInit();
            InitContextMenu();
            
            // Every new station starts on card 0, channel 0, so two freshly added stations pair
            // with each other until one of them is moved.
            XmlHelper.SetParam(this.XmlRep, "card", "uint32_t", "0");
            XmlHelper.SetParam(this.XmlRep, "channel", "uint32_t", "0");
            // Default identity numbers; the export reads vendor, product and revision from these
            // parameters, while serial is only copied to partners and is not written to the file.
            XmlHelper.SetParamNumber(this.XmlRep, "vendor", "uint32_t", 3758096452);
            XmlHelper.SetParamNumber(this.XmlRep, "product", "uint32_t", 30);
            XmlHelper.SetParamNumber(this.XmlRep, "revision", "uint32_t", 131076);
            XmlHelper.SetParamNumber(this.XmlRep, "serial", "uint32_t", 305419896);
            this.Text = XmlHelper.GetParam(this.XmlRep, "name");
        }

        public override void OnLoadXml()
        {
            base.OnLoadXml();
            // The export menu item is added here for stations loaded from a document, as
            // OnDefaultInit does for new ones.
            this.InitContextMenu();
        }

        /// <summary>
        /// Splits the pair into transmit and receive sides; the partner comes from GetPairPs and is
        /// null when none matches.
        /// </summary>
        private void GetTxRxPS(out EcsPS txPS, out EcsPS rxPs)
        {
            txPS = null;
            rxPs = null;
            
            // A station with input ports is the transmit side and its partner the receive side;
            // for example, a station that has only output ports becomes rxPs, with its partner as
            // txPS.
            if (this.InputPorts.Count != 0)
            {
                txPS = this;
                rxPs = this.GetPairPs();
            }
            else
            {
                rxPs = this;
                txPS = this.GetPairPs();
            }
        }
        
        public override void OnSaveXml()
        {
            EcsPS txPS = null;
            EcsPS rxPs = null;
            this.GetTxRxPS(out txPS, out rxPs);

            // "inSize" is the byte size of the pair's receive side and "outSize" that of its
            // transmit side. A side without a station writes 0.
            int inSize = this.GetPsSignalDataSize(rxPs);
            // Both sizes are computed from the current pair every time the station is saved, so
            // they follow signal and partner changes.
            int outSize = this.GetPsSignalDataSize(txPS);

            // The sizes are set before base.OnSaveXml is called, so the base save runs with the
            // sizes already in XmlRep.
            XmlHelper.SetParamNumber(this.XmlRep, "inSize", "uint32_t", inSize);
            XmlHelper.SetParamNumber(this.XmlRep, "outSize", "uint32_t", outSize);
            
            base.OnSaveXml();
        }

        /// <summary>
        /// Appends a separator and the export item to the station's existing context menu.
        /// </summary>
        protected void InitContextMenu()
        {
            ToolStripSeparator separator = new ToolStripSeparator();
            ContextMenuStrip.Items.Add(separator);

            ToolStripMenuItem mi = new ToolStripMenuItem(Resource.MenuExportConfig);
            mi.Click += new EventHandler(this.OnExportConfig);
            ContextMenuStrip.Items.Add(mi);
        }
        
        /// <summary>
        /// Returns the first other registered station with the same card and channel, in list
        /// order. When several match, the others are ignored here; OnValidate reports that case.
        /// </summary>
        private EcsPS GetPairPs()
        {
            int card = (int)XmlHelper.GetParamNumber(this.XmlRep, "card");
            int channel = (int)XmlHelper.GetParamNumber(this.XmlRep, "channel");
            foreach (EcsPS ps in _psList)
            {
                if (ps != this && ps.XmlRep != null)
                {
                    int pcard = (int)XmlHelper.GetParamNumber(ps.XmlRep, "card");
                    int pchannel = (int)XmlHelper.GetParamNumber(ps.XmlRep, "channel");

                    if (pcard == card && pchannel == channel)
                    {
                        return ps;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts the other stations that share this station's card and channel, not counting
        /// itself; a correctly paired station gives 1.
        /// </summary>
        public int GetPairCount()
        {
            int card = (int)XmlHelper.GetParamNumber(this.XmlRep, "card");
            int channel = (int)XmlHelper.GetParamNumber(this.XmlRep, "channel");
            int count = 0;

            foreach (EcsPS ps in _psList)
            {
                if (ps != this && ps.XmlRep != null)
                {
                    int pcard = (int)XmlHelper.GetParamNumber(ps.XmlRep, "card");
                    int pchannel = (int)XmlHelper.GetParamNumber(ps.XmlRep, "channel");

                    if (pcard == card && pchannel == channel)
                    {
                        count ++;
                    }
                }
            }

            return count;
        }
        
        /// <summary>
        /// Returns the byte size of a station's signals. A null station, for a missing partner,
        /// gives 0, and so does a port with no signal list.
        /// </summary>
        protected int GetPsSignalDataSize(EcsPS ps)
        {
            if (ps == null)
            {
                return 0;
            }
            
            XmlElement signalListNode = null;
            // Only the first port is read: the first input port if the station has one, otherwise
            // the first output port.
            if (ps.InputPorts.Count != 0)
            {
                signalListNode = ps.InputPorts[0].SignalList;
            }
            else
            {
                signalListNode = ps.OutputPorts[0].SignalList;
            }
            
            if (signalListNode == null)
            {
                return 0;
            }

            int wireLen = 0;
            foreach (XmlElement signalNode in signalListNode)
            {
                // Data types BitSize does not list count as 0 bits, so they add nothing to the
                // size. A reference is read through the signal it names.
                wireLen += this.BitSize((SignalDataType)XmlHelper.GetParamNumber(Document.GetSignal(signalNode), "valueDataType"));
            }

            // The bit total is rounded up to whole bytes; for example three Bit signals and one
            // Int16 give 3 + 16 = 19 bits, and 19 / 8 = 2 with remainder 3, so the result is 3
            // bytes.
            int byteLen = wireLen / 8;
            if (wireLen % 8 != 0)
            {
                byteLen++;
            }

            return byteLen;
        }
        
        /// <summary>
        /// Writes one PDO entry. The index is written in hex with a "#x" prefix (0x2000 gives
        /// "#x2000"), the subindex in decimal, the bit length from BitSize, and the data type as
        /// the enum's name.
        /// </summary>
        private void WriteEntry(XmlElement xmlSignal, int index, int subIndex, StreamWriter tw)
        {
            SignalDataType dataType = (SignalDataType)XmlHelper.GetParamNumber(xmlSignal, "valueDataType");
            tw.WriteLine("<Entry>");
            tw.WriteLine("<Index>#x" + index.ToString("X") + "</Index>");
            tw.WriteLine("<SubIndex>" + subIndex.ToString() + "</SubIndex>");
            tw.WriteLine("<BitLen>" + this.BitSize(dataType).ToString() + "</BitLen>");
            // The signal name is inserted as it stands, between the element tags.
            tw.WriteLine("<Name>" + XmlHelper.GetParam(xmlSignal, "name") + "</Name>");
            tw.WriteLine("<DataType>" + dataType.ToString() + "</DataType>");
            tw.WriteLine("</Entry>");
        }
        
        /// <summary>
        /// Resolves each signal reference in the list to its signal, then orders the signals so
        /// that all non-Bit signals come first and all Bit signals last, each group in its original
        /// order. For example, [Bit a, Int16 b, Bit c, Float d] becomes [b, d, a, c].
        /// </summary>
        private List<XmlElement> GetSortedSignalList(XmlElement xmlSignalList)
        {
            List<XmlElement> sortedList = new List<XmlElement>();
            List<XmlElement> unSortedList = new List<XmlElement>();

            foreach (XmlElement xmlSignalRef in xmlSignalList.ChildNodes)
            {
                unSortedList.Add(Document.GetSignal(xmlSignalRef));
            }

            foreach (XmlElement signal in unSortedList)
            {
                if (XmlHelper.GetParamNumber(signal, "valueDataType") != (int)SignalDataType.Bit)
                {
                    sortedList.Add(signal);
                }
            }

            foreach (XmlElement signal in unSortedList)
            {
                if (XmlHelper.GetParamNumber(signal, "valueDataType") == (int)SignalDataType.Bit)
                {
                    sortedList.Add(signal);
                }
            }

            return sortedList;
        }
        
        /// <summary>
        /// Writes the receive PDO block; a null list writes nothing at all, not even an empty
        /// element.
        /// </summary>
        private void WriteRxPdo(XmlElement xmlSignalList, StreamWriter tw)
        {
            if (xmlSignalList == null)
            {
                return;
            }

            tw.WriteLine("<RxPdo Sm=\"2\">");
            tw.WriteLine("<Index>#x1601</Index>");
            tw.WriteLine("<Name>1. RxPDO</Name>");

            // Subindexes start at 1 and follow the sorted order, so Bit signals get the highest
            // subindexes; every entry uses index 0x2000.
            int index = 1;
            List<XmlElement> list = GetSortedSignalList(xmlSignalList);
            foreach (XmlElement xmlSignal in list)
            {
                WriteEntry(xmlSignal, 0x2000, index, tw);
                index++;
            }

            tw.WriteLine("</RxPdo>");
        }
        
        /// <summary>
        /// Same layout as WriteRxPdo, but for the transmit side, with the entries under index
        /// 0x3000.
        /// </summary>
        private void WriteTxPdo(XmlElement xmlSignalList, StreamWriter tw)
        {
            if (xmlSignalList == null)
            {
                return;
            }

            tw.WriteLine("<TxPdo Sm=\"3\">");
            tw.WriteLine("<Index>#x1A00</Index>");
            tw.WriteLine("<Name>1. TxPDO</Name>");

            int index = 1;
            List<XmlElement> list = GetSortedSignalList(xmlSignalList);
            foreach (XmlElement xmlSignal in list)
            {
                WriteEntry(xmlSignal, 0x3000, index, tw);
                index++;
            }

            tw.WriteLine("</TxPdo>");
        }

        /// <summary>
        /// Writes the description file for this station's pair as raw text lines. Vendor, product
        /// and revision come from this station, which matches its partner after UpdateAllPSData.
        /// The process data sizes and PDO entries come from the transmit and receive sides found by
        /// GetTxRxPS.
        /// </summary>
        private void ExportConfigToESI(string file)
        {
            EcsPS txPS = null;
            EcsPS rxPs = null;
            this.GetTxRxPS(out txPS, out rxPs);

            UInt32 vendor = (UInt32)XmlHelper.GetParamNumber(this.XmlRep, "vendor");
            UInt32 product = (UInt32)XmlHelper.GetParamNumber(this.XmlRep, "product");
            UInt32 revision = (UInt32)XmlHelper.GetParamNumber(this.XmlRep, "revision");
            
            // FileMode.Create replaces any existing file of that name.
            using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.ReadWrite))
            {
                // The parameterless UTF8Encoding writes no byte order mark, so the file starts
                // directly with the XML declaration.
                StreamWriter tw = new StreamWriter(fs, new UTF8Encoding());
                tw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
                tw.WriteLine("<EtherCATInfo Version=\"1.2\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"EtherCATInfo.xsd\">");

                tw.WriteLine("<Vendor>");
                tw.Write("<Id>");
                // The vendor id is written in uppercase hex with a "#x" prefix.
                tw.Write("#x" + vendor.ToString("X"));
                tw.Write("</Id>");
                tw.WriteLine("");
                tw.WriteLine("<Name>Hilscher GmbH</Name>");
                tw.WriteLine("<ImageData16x14>424D360300000000000036000000280000001000000010000000010018000000000000030000120B0000120B00000000000000000000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FF0000FF0000FF0000FF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF0000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF</ImageData16x14>");
                tw.WriteLine("</Vendor>");

                tw.WriteLine("<Descriptions>");
                tw.WriteLine("<Groups>");
                tw.WriteLine("<Group>");
                tw.WriteLine("<Type>netX</Type>");
				tw.WriteLine("<Name LcId=\"1033\">netX</Name>");
                tw.WriteLine("<ImageData16x14>424DD6020000000000003600000028000000100000000E0000000100180000000000A0020000120B0000120B00000000000000000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1000000C1C1C1C1C1C1000000000000C1C1C10000000000000000000000FFC1C1C1C1C1C1C1C1C10000FF000000C1C1C1000000C1C1C1000000C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C10000FFC1C1C10000FFC1C1C1000000C1C1C1000000C1C1C1000000000000000000C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C10000FFC1C1C1C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1C1C1C1C1C1C10000FFC1C1C10000FFC1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C10000000000000000000000FFC1C1C1C1C1C1C1C1C10000FFC1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1</ImageData16x14>");
                tw.WriteLine("</Group>");
                tw.WriteLine("</Groups>");

                tw.WriteLine("<Devices>");
                tw.WriteLine("<Device Physics=\"YY\">");
                tw.Write(" <Type ProductCode=\"");
                tw.Write("#x" + product.ToString("X"));
                tw.Write("\" RevisionNo=\"");
                tw.Write("#x" + revision.ToString("X"));
                // The station's display text is used as the device type text and, in CDATA, as the
                // device name.
                tw.Write("\" UseLrdLwr=\"1\">" + this.Text + "</Type>");
                tw.WriteLine("");
                tw.WriteLine("<Name LcId=\"1033\"><![CDATA[" + this.Text + "]]></Name>");
                tw.WriteLine("<URL><![CDATA[http://www.hilscher.com/netx_boards.html]]></URL>");
                tw.WriteLine("<GroupType>netX</GroupType>");

                
                // The receive side's size drives the "Outputs" entries and the transmit side's
                // size drives the "Inputs" entries; a side that is missing or has no sizeable
                // signals has size 0 and gets neither.
                int txSignalSize = GetPsSignalDataSize(txPS);
                int rxSignalSize = GetPsSignalDataSize(rxPs);
                if (rxSignalSize != 0)
                {
                    tw.WriteLine("<Fmmu>Outputs</Fmmu>");
                }
                if (txSignalSize != 0)
                {
                    tw.WriteLine("<Fmmu>Inputs</Fmmu>");
                }
                tw.WriteLine("<Fmmu>MBoxState</Fmmu>");
                
                // The two mailbox sync manager lines are fixed and are written for every device.
                tw.WriteLine("<Sm MinSize=\"128\" MaxSize=\"128\" DefaultSize=\"128\" StartAddress=\"#x1000\" ControlByte=\"#x36\" Enable=\"1\">MBoxOut</Sm>");
                tw.WriteLine("<Sm MinSize=\"128\" MaxSize=\"128\" DefaultSize=\"128\" StartAddress=\"#x1080\" ControlByte=\"#x32\" Enable=\"1\">MBoxIn</Sm>");

                // The process data sync manager gets the byte size as both MaxSize and
                // DefaultSize; for example, 3 bytes of receive signals give MaxSize="3"
                // DefaultSize="3".
                if (rxSignalSize != 0)
                {
                    tw.Write("<Sm MinSize=\"0\" MaxSize=\"");
                    tw.Write(rxSignalSize);
                    tw.Write("\" DefaultSize=\"");
                    tw.Write(rxSignalSize);
                    tw.Write("\" StartAddress=\"#x1100\" ControlByte=\"#x74\" Enable=\"1\">Outputs</Sm>");
                    tw.WriteLine();
                }

                if (txSignalSize != 0)
                {
                    tw.Write("<Sm MinSize=\"0\" MaxSize=\"");
                    tw.Write(txSignalSize);
                    tw.Write("\" DefaultSize=\"");
                    tw.Write(txSignalSize);
                    tw.Write("\" StartAddress=\"#x1400\" ControlByte=\"#x30\" Enable=\"1\">Inputs</Sm> ");
                    tw.WriteLine();
                }

                if (rxPs != null)
                {
                    // Receive PDO entries come from the receive station's first output port and
                    // transmit entries from the transmit station's first input port, matching the
                    // ports GetPsSignalDataSize measured.
                    this.WriteRxPdo(rxPs.OutputPorts[0].SignalList, tw);
                }

                if (txPS != null)
                {
                    this.WriteTxPdo(txPS.InputPorts[0].SignalList, tw);
                }
                
                tw.WriteLine("<Mailbox DataLinkLayer=\"1\">");
                tw.WriteLine("<CoE CompleteAccess=\"0\" PdoUpload=\"1\" SdoInfo=\"1\"/>");
                tw.WriteLine("</Mailbox>");

                tw.WriteLine("<Dc Unknown64Bit=\"1\" UnknownFRMW=\"0\">");
                tw.WriteLine("<OpMode>");
                tw.WriteLine("<Name>DcOff</Name>");
                tw.WriteLine("<Desc>DC unused</Desc>");
                tw.WriteLine("<AssignActivate>#x0000</AssignActivate>");
                tw.WriteLine("</OpMode>");
                tw.WriteLine("<OpMode>");
                tw.WriteLine("<Name>DcSync0</Name>");
                tw.WriteLine("<Desc>DC Sync0 for synchronization</Desc>");
                tw.WriteLine("<AssignActivate>#x0300</AssignActivate>");
                tw.WriteLine("<CycleTimeSync0 Factor=\"1\">0</CycleTimeSync0>");
                tw.WriteLine("<ShiftTimeSync0>0</ShiftTimeSync0>");
                tw.WriteLine("</OpMode>");
                tw.WriteLine("</Dc>");

                tw.WriteLine("<Eeprom>");
                tw.WriteLine("<ByteSize>65536</ByteSize>");
                tw.WriteLine("<ConfigData>060000CCE8030000</ConfigData>");
                tw.WriteLine("</Eeprom>");

                tw.WriteLine("<ImageData16x14>424DD6020000000000003600000028000000100000000E0000000100180000000000A0020000120B0000120B00000000000000000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1000000C1C1C1C1C1C1000000000000C1C1C10000000000000000000000FFC1C1C1C1C1C1C1C1C10000FF000000C1C1C1000000C1C1C1000000C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C10000FFC1C1C10000FFC1C1C1000000C1C1C1000000C1C1C1000000000000000000C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C10000FFC1C1C1C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1000000C1C1C1C1C1C1C1C1C10000FFC1C1C10000FFC1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C10000000000000000000000FFC1C1C1C1C1C1C1C1C10000FFC1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1000000C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1C1</ImageData16x14>");
                tw.WriteLine("</Device>");
                tw.WriteLine("</Devices>");

                tw.WriteLine("</Descriptions>");
                tw.WriteLine("</EtherCATInfo>");

                // The StreamWriter buffers its text, so Flush must run before the stream is closed
                // or the end of the file would be lost.
                tw.Flush();
                fs.Close();
            }
        }
        
        /// <summary>
        /// Adds an error when this station shares its card and channel with more than one other
        /// station, since GetPairPs would then pick only the first match.
        /// </summary>
        protected override void OnValidate(List<ValidationInfo> valInfoList)
        {
            base.OnValidate(valInfoList);
            
            // For example, three stations all on card 1, channel 0 each give a count of 2, so each
            // of them reports the error.
            if (GetPairCount() > 1)
            {
                int card = (int)XmlHelper.GetParamNumber(this.XmlRep, "card");
                // The card name shown in the message is "CIFx" followed by the card number, for
                // example "CIFx2" for card 2.
                string cardName = "CIFx" + card.ToString();
                string msg = string.Format(Resource.ToManyInOutPs, Text, cardName);
                valInfoList.Add(new ValidationInfo(msg, ValidationInfo.InfoType.Error));
            }
        }
    }
}

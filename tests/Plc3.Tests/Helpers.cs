using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Xunit;

namespace Plc3.Tests
{
    /// <summary>
    /// Runs the controller stand-in on a free port of this machine with a copy of the sample table.
    /// </summary>
    public sealed class Controller : IDisposable
    {
        static readonly string Dir = Path.GetDirectoryName(typeof(Controller).Assembly.Location);
        readonly Process _process;

        public Controller()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            TableFile = Path.GetTempFileName();
            File.Copy(Path.Combine(Dir, "sample-table.txt"), TableFile, true);
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Dir, "plc3-controller"), Port + " " + TableFile);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            _process = Process.Start(start);
            _process.StandardOutput.ReadLine();
        }

        public int Port { get; private set; }
        public string TableFile { get; private set; }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
            File.Delete(TableFile);
        }
    }

    /// <summary>
    /// Acts on the modal forms that a call opens, as a user would: a timer on the modal message
    /// loop hands each newly shown form, in turn, to the next step. A form a step leaves open is
    /// closed after it, and so is a form no step expects.
    /// </summary>
    public static class Ui
    {
        public static void Run(Action open, params Action<Form>[] steps)
        {
            List<Form> seen = new List<Form>();
            Exception failure = null;
            using (Timer timer = new Timer { Interval = 20 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
                    if (form == null)
                        return;
                    seen.Add(form);
                    try
                    {
                        if (seen.Count > steps.Length)
                            throw new InvalidOperationException("Unexpected form: " + form.Text);
                        steps[seen.Count - 1](form);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                    }
                    if (!form.IsDisposed && form.Visible)
                        form.Close();
                };
                timer.Start();
                open();
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            Assert.Equal(steps.Length, seen.Count);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        /// <summary>The text of a message box (Mono's MessageBoxForm).</summary>
        public static string MessageText(Form messageBox)
        {
            return (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        /// <summary>Clicks a block's context menu item, as the editor's menu does.</summary>
        public static void ClickMenu(ProcessStation station, string text)
        {
            station.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(item => item.Text == text).PerformClick();
        }

        /// <summary>
        /// The row of a variable tree that shows the item named name, expanding its ancestors.
        /// </summary>
        public static TreeNode Row(TreeView tree, string name)
        {
            TreeNodeCollection nodes = tree.Nodes;
            while (true)
            {
                TreeNode ancestor = null;
                foreach (TreeNode node in nodes)
                {
                    string rowName = (string)node.Tag.GetType().GetProperty("Name").GetValue(node.Tag, null);
                    if (rowName == name)
                        return node;
                    if (name.StartsWith(rowName + ".") || name.StartsWith(rowName + "[")
                        || (rowName.EndsWith("]") && name.StartsWith(rowName.TrimEnd(']') + ",")))
                        ancestor = node;
                }
                if (ancestor == null)
                    return null;
                ancestor.Expand();
                nodes = ancestor.Nodes;
            }
        }

        public static List<string> TopRows(TreeView tree)
        {
            return tree.Nodes.Cast<TreeNode>().Select(node => (string)node.Tag.GetType().GetProperty("Name").GetValue(node.Tag, null)).ToList();
        }

        /// <summary>Adds a signal to a signal list as the block dialogs create them.</summary>
        public static XmlElement AddSignal(Document doc, XmlElement signalList, string name, SignalDataType type)
        {
            XmlElement signal = doc.CreateXmlObject(signalList, "Fenlevia.Sig", "Fenlevia.Sig.Plc3");
            XmlHelper.SetParam(signal, "name", "string", name);
            XmlHelper.SetParamNumber(signal, "valueDataType", "uint8_t", (int)type);
            return signal;
        }
    }
}

// Stand-in for the scheme editor's SDK helpers (namespaces Fenlevia.Utils and
// Fenlevia.Visual.Diagram): only the members that the PLC3 module and its tests call.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Fenlevia.Utils
{
    /// <summary>Params are "param" child elements with a "name" and a "type" attribute.</summary>
    public static class XmlHelper
    {
        static XmlElement FindParam(XmlElement element, string name)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement param = node as XmlElement;
                if (param != null && param.Name == "param" && param.GetAttribute("name") == name)
                    return param;
            }
            return null;
        }

        public static void SetParam(XmlElement element, string name, string type, string value)
        {
            XmlElement param = FindParam(element, name);
            if (param == null)
            {
                param = element.OwnerDocument.CreateElement("param");
                param.SetAttribute("name", name);
                element.AppendChild(param);
            }
            param.SetAttribute("type", type);
            param.InnerText = value ?? "";
        }

        /// <summary>A missing param reads as an empty string.</summary>
        public static string GetParam(XmlElement element, string name)
        {
            XmlElement param = FindParam(element, name);
            return param == null ? "" : param.InnerText;
        }

        public static void SetParamNumber(XmlElement element, string name, string type, long value)
        {
            SetParam(element, name, type, value.ToString(CultureInfo.InvariantCulture));
        }

        public static long GetParamNumber(XmlElement element, string name)
        {
            string text = GetParam(element, name);
            return text.Length == 0 ? 0 : long.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetParamDouble(XmlElement element, string name, string type, double value)
        {
            SetParam(element, name, type, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static double GetParamDouble(XmlElement element, string name)
        {
            string text = GetParam(element, name);
            return text.Length == 0 ? 0 : double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>0 when the element has no id, as a reference to a signal has none.</summary>
        public static uint GetObjectID(XmlElement element)
        {
            string id = element.GetAttribute("id");
            return id.Length == 0 ? 0 : uint.Parse(id, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Keeps a dialog's place and size for the session, under a key.</summary>
    public static class FormStateHandler
    {
        static readonly Dictionary<string, Rectangle> _states = new Dictionary<string, Rectangle>();

        public static void Save(Form form, string key)
        {
            _states[key] = form.Bounds;
        }

        public static void Restore(Form form, string key)
        {
            Rectangle bounds;
            if (_states.TryGetValue(key, out bounds))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }
    }
}

namespace Fenlevia.Visual.Diagram
{
    /// <summary>The diagram control a scheme is drawn on.</summary>
    public class Site : UserControl
    {
    }
}

/*
 * Shows PLC symbols as a filterable tree in which a row can be linked to an XML signal element.
 * OutModel answers the tree's queries: an empty path lists root variables from SymbolManager, and
 * a deeper path walks the expanded node's children through FirstSubSymbol and NextSymbol.
 * Candidates are filtered by linked state, name and memory type before each becomes an OutItem.
 * Model and rows share one dictionary from full variable name to signal element, and UpdateModel
 * adds null entries for ancestors so linked rows stay reachable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Fenlevia.Scheme.Sdk;
using Fenlevia.Utils;
using Fenlevia.Visual.Tree.Tree;
using Plc3.Ga.Client;

namespace Fenlevia.Mod.Plc3
{
    public class OutItem
    {
        private VariableInfo _si;
        /// <summary>
        /// Shared with OutModel and every row: keys are full variable names, values the linked
        /// element, or null for ancestor placeholders from UpdateModel.
        /// </summary>
        private Dictionary<string, XmlElement> _active;

        private XmlElement _signal = null;

        /// <summary>
        /// The constructor stores signal without touching _active; only the Signal setter adds or
        /// removes dictionary entries.
        /// </summary>
        public OutItem(VariableInfo si, Dictionary<string, XmlElement> active, XmlElement signal = null)
        {
            _si = si;
            _signal = signal;
            _active = active;
        }

        public string Name
        {
            set { }
            get { return _si.Name; }
        }

        public string DataType
        {
            set { }
            get { return _si.Type; }
        }

        public string Section
        {
            get
            {
                // IndexGroup is an int, so the cast to uint is what lets it equal codes above the
                // int range, such as 0xBFFFFFFE.
                switch ((uint)_si.IndexGroup)
                {
                    case 0x7FFFFFFF:
                        return "Global";
                    case 0xBFFFFFFE:
                        return "Global Pers.";
                }

                // Any other group prints its signed int value, e.g. group 3 gives "Program (3)".
                return "Program (" + _si.IndexGroup + ")";
            }
        }

        public uint Offset
        {
            get { return (uint)_si.IndexOffset; }
        }

        public VariableInfo SI
        {
            get { return _si; }
        }

        public Bitmap Icon
        {
            get
            {
                // GetDataType returns ADST_BIGTYPE for structures, FB instances and the time and
                // date kinds, so all of them get the struct icon.
                if (_si.Datatype == DataTypeId.ADST_BIGTYPE)
                {
                    return Resource.Struct.ToBitmap();
                }

                return Resource.Variable.ToBitmap();
            }
        }

        /// <summary>
        /// SignalDataType codes. -1 marks types that cannot be linked directly, which makes
        /// IsPrimitiv false.
        /// </summary>
        public int ValueDataType
        {
            get
            {
                // Datatype already looks through arrays to the element type; strings and
                // ADST_BIGTYPE fall to the default and give -1.
                switch (_si.Datatype)
                {
                    case DataTypeId.ADST_INT8:
                        return (int)SignalDataType.Int8;
                    case DataTypeId.ADST_UINT8:
                        return (int)SignalDataType.UInt8;
                    case DataTypeId.ADST_INT16:
                        return (int)SignalDataType.Int16;
                    case DataTypeId.ADST_UINT16:
                        return (int)SignalDataType.UInt16;
                    case DataTypeId.ADST_INT32:
                        return (int)SignalDataType.Int32;
                    case DataTypeId.ADST_UINT32:
                        return (int)SignalDataType.UInt32;
                    case DataTypeId.ADST_INT64:
                        return (int)SignalDataType.Int64;
                    case DataTypeId.ADST_UINT64:
                        return (int)SignalDataType.UInt64;
                    case DataTypeId.ADST_REAL32:
                        return (int)SignalDataType.Float;
                    case DataTypeId.ADST_REAL64:
                        return (int)SignalDataType.Double;
                    case DataTypeId.ADST_BIT:
                        return (int)SignalDataType.Bit;
                    default:
                        return -1;
                }
            }
        }

        public string ID
        {
            get { return _si.Name; }
        }

        public XmlElement Signal
        {
            set
            {
                // Rows with ADST_BIGTYPE cannot hold a signal: the value is dropped and _active is
                // left as it was.
                if (_si.Datatype == DataTypeId.ADST_BIGTYPE)
                {
                    _signal = null;
                    return;
                }
                _signal = value;
                if (_signal != null)
                {
                    // An entry already present for this ID, including a null placeholder, keeps
                    // its old value; only a missing key is added.
                    if (!_active.ContainsKey(ID))
                    {
                        _active.Add(ID, _signal);
                    }
                }
                else
                {
                    // Clearing removes the key even when it was only a placeholder, until
                    // UpdateModel adds it back.
                    if (_active.ContainsKey(ID))
                        _active.Remove(ID);
                }
            }

            get { return _signal; }
        }

        public bool IsPrimitiv
        {
            get { return ValueDataType != -1; }
        }

        public string SignalName
        {
            get
            {
                if (_signal == null)
                    return "";

                return XmlHelper.GetParam(_signal, "name");
            }
            set { }
        }
    }

    public class OutModel : TreeModelBase
    {
        private Handler _client;
        private SymbolManager _loader;
        private Dictionary<string, XmlElement> _active;
        private string _filter = null;
        private bool _assignedOnly = false;
        private MemoryType _memoryType = MemoryType.All;

        public OutModel(Handler client, SymbolManager loader, Dictionary<string, XmlElement> active)
        {
            this._client = client;
            this._loader = loader;
            this._active = active;
        }

        public string Filter
        {
            set
            {
                // Lowercased once so LoadSymbol can match case-insensitively; the value must not
                // be null because ToLower is called on it.
                _filter = value.ToLower();
                UpdateModel();
            }
        }

        public bool AssignedOnly
        {
            set
            {
                _assignedOnly = value;
                UpdateModel();
            }
        }

        public Dictionary<string, XmlElement> ActiveList
        {
            get { return _active; }
        }

        /// <summary>
        /// Unlike Filter and AssignedOnly, this setter only stores the value; AddItem reads it on
        /// the next GetChildren call.
        /// </summary>
        public MemoryType MemoryTypeValue
        {
            get { return _memoryType; }
            set { _memoryType = value; }
        }

        public override System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            var symbols = new List<OutItem>();

            VariableInfo si;

            if (treePath.IsEmpty())
            {
                foreach (VariableInfo info in _loader)
                {
                    LoadSymbol(symbols, info);
                }
            }
            else
            {
                // The last element of FullPath is the OutItem being expanded; its children form a
                // chain that ends at a null NextSymbol.
                si = ((OutItem)treePath.FullPath[treePath.FullPath.Length - 1]).SI.FirstSubSymbol;
                while (si != null)
                {
                    // LoadSymbol returns the next sibling whether or not it added a row, so
                    // filtered-out symbols do not stop the walk.
                    si = LoadSymbol(symbols, si);
                }
            }

            return symbols;
        }

        /// <summary>
        /// MemoryType.All means no filter. The other modes test the group codes that Section uses.
        /// </summary>
        private void AddItem(List<OutItem> items, OutItem item)
        {
            if (_memoryType == MemoryType.All)
            {
                items.Add(item);
                return;
            }

            uint group = (uint)item.SI.IndexGroup;

            if (_memoryType == MemoryType.Program)
            {
                // This is an unsigned comparison: every group below the Global code passes, and
                // the larger Global Pers. code is excluded.
                if (group < 0x7FFFFFFF)
                    items.Add(item);
            }
            else if (_memoryType == MemoryType.GlobalConstant)
            {
                if (item.SI.IsGlobalConstant)
                    items.Add(item);
            }
            else if (_memoryType == MemoryType.GlobalPersistent)
            {
                if (group == 0xBFFFFFFE)
                    items.Add(item);
            }
            else if (_memoryType == MemoryType.Global)
            {
                //global non constant
                if (group == 0x7FFFFFFF && !item.SI.IsGlobalConstant)
                    items.Add(item);
            }
        }

        /// <summary>
        /// Adds at most one row for si and returns si.NextSymbol to drive GetChildren's sibling
        /// loop; the root loop ignores the return value.
        /// </summary>
        private VariableInfo LoadSymbol(List<OutItem> items, VariableInfo si)
        {
            // A name present in _active skips the assigned-only and name checks, so linked rows
            // and their placeholder ancestors show despite the filter; AddItem still applies the
            // memory type.
            if (_active.ContainsKey(si.Name))
            {
                AddItem(items, new OutItem(si, _active, _active[si.Name]));
                return si.NextSymbol;
            }

            if (_assignedOnly)
            {
                return si.NextSymbol;
            }

            if (_filter == null)
            {
                AddItem(items, new OutItem(si, _active));
            }
            else
            {
                string name = si.Name.ToLower();

                // Matching works both ways: a longer name must contain the filter, and a name no
                // longer than the filter must be contained in it. With filter "motor.speed", name
                // "motor" matches; with filter "spe", name "motor.speed" matches.
                if (name.Length > _filter.Length)
                {
                    if (name.Contains(_filter))
                    {
                        AddItem(items, new OutItem(si, _active));
                    }
                }
                else
                {
                    if (_filter.Contains(name))
                    {
                        AddItem(items, new OutItem(si, _active));
                    }
                }
            }

            return si.NextSymbol;
        }


        public override bool IsLeaf(TreePath treePath)
        {
            // Leaf status comes from FirstSubSymbol, so enums and fully indexed arrays of scalars
            // are leaves even though their variables have children.
            return ((OutItem)treePath.FullPath[treePath.FullPath.Length - 1]).SI.FirstSubSymbol == null;
        }

        /// <summary>
        /// Adds a null entry for every ancestor path of each assigned name, so parents stay visible
        /// in assigned-only mode. For "a.b[1]" it adds "a" and "a.b", and for "a.g[2,3]" also the
        /// row "a.g[2]". Null entries are treated as assigned by LoadSymbol but carry no signal.
        /// </summary>
        private void UpdateModel()
        {
            // add parent signals to active list, if they are not exist
            var list = new List<string>();
            foreach (var s in _active)
            {
                // Splitting on '.' and '[' leaves closing brackets and commas inside index parts,
                // e.g. "a.b[1].c" gives "a", "b", "1]", "c".
                var parts = s.Key.Split(new[] { '.', '[' });
                if (parts.Length == 1)
                    continue;

                var part = parts[0];
                list.Add(part);
                for (int i = 1; i < parts.Length; i++)
                {
                    if (parts[i].Contains("]"))
                    {
                        for (int c = parts[i].IndexOf(','); c >= 0; c = parts[i].IndexOf(',', c + 1))
                            list.Add(part + "[" + parts[i].Substring(0, c) + "]");
                        part = part + "[" + parts[i];
                    }
                    else
                        part = part + "." + parts[i];
                    list.Add(part);
                }
            }

            // Entries are added in a second loop because adding to _active while enumerating it
            // would throw InvalidOperationException.
            foreach (var s in list)
            {
                // Duplicates in list are harmless because of ContainsKey; empty strings come from
                // a key with a leading '.', as ".x" yields "" and then ".x".
                if (!_active.ContainsKey(s) && !string.IsNullOrEmpty(s))
                {
                    _active.Add(s, null);
                }
            }
        }
    }
}

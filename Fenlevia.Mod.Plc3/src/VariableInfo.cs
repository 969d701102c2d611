/*
 * Wraps a client Variable with a memory position (group, offset, size) and an ArrayPath of
 * indices, so one Variable can stand for a whole array, a partly indexed row or a single element.
 * The tree is walked as a linked list: FirstSubSymbol gives the first child, NextSymbol the next
 * sibling, and At(index) jumps straight to a child. Each child's MemoryIndex is derived from the
 * current node's by adding member offsets or index steps; root siblings get their own. Name,
 * ShortName and InternalName render the "[i,j]" form that SymbolManager parses, and the remaining
 * members map client types to DataTypeId, .NET types and IEC names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Plc3.Ga.Client;

namespace Fenlevia.Mod.Plc3
{
	public class VariableInfo
	{
        private Variable _variable;
        private MemoryIndex _memInfo;
        private VariableInfo _parent;
        /// <summary>
        /// Holds actual index values, not zero-based positions, one per dimension already indexed,
        /// and cumulative: for ARRAY[1..3,0..1] the row node holds [2] and its element holds [2,0].
        /// It is empty for a whole array and for non-array nodes.
        /// </summary>
        List<int> _arrayPath = new List<int>();

        internal VariableInfo(VariableInfo parent, Variable var, MemoryIndex memInfo, List<int> arrayPath = null)
        {
            _variable = var;
            _memInfo = memInfo;
            _parent = parent;
            // A null arrayPath keeps the empty list created by the field initializer.
            _arrayPath = arrayPath != null ? arrayPath : _arrayPath;
        }

        internal Handler Client
        {
            // NextSymbol uses this client to reach the next root variable.
            get { return _variable.Client; }
        }

        internal List<int> ArrayPath
        {
            set { _arrayPath = value; }
            get { return _arrayPath; }
        }

        internal MemoryIndex MemoryIndex
        {
            get { return _memInfo; }
        }

        public bool IsConstant
        {
            get { return false; }
        }

        public bool IsGlobalConstant
        {
            get { return _variable.IsGlobalConstant; }
        }

        public DataTypeId Datatype
        {
            get
            {
                return GetDataType(_variable, ArrayPath);
            }
        }

        /// <summary>
        /// Returns the bytes covered by one step of the index at level dim: the element size times
        /// the extents of dimensions dim to the last. For ARRAY[1..3,0..1] of a 2-byte type, dim 0
        /// gives 12, dim 1 gives 4 and dim 2 gives 2.
        /// </summary>
        public static uint ArrayDimSize(Variable variable, int dim)
        {
            Variable arrayType = variable.ChildAt(0);
            int dimCount = variable.Dimensions;
            uint dimSize = arrayType.Size;
            for (int i = dim; i < dimCount; i++)
            {
                Dimension dimension = variable.DimensionAt(i);
                dimSize *= (uint)(dimension.To - dimension.From + 1);
            }

            return dimSize;
        }

        public VariableInfo FirstSubSymbol
        {
            get
            {
                var childMemInfo = new MemoryIndex(_memInfo);

                // A variable without children is a leaf, and enums are treated as leaves below
                // whatever their child count.
                if (_variable.ChildCount == 0)
                    return null;

                if (GetBaseType(_variable, ArrayPath) == DataType.ADST_ENUM)
                    return null;

                if (_variable.DataType == DataType.ADST_ARRAY)
                {
                    // A fully indexed element has members only when its element type is a
                    // structure, FB instance or array; scalar elements are leaves.
                    if (ArrayPath.Count >= _variable.Dimensions)
                    {
                        Variable firstChild = _variable.ChildAt(0);

                        switch (GetBaseType(firstChild, new List<int>()))
                        {
                            case DataType.ADST_STRUCT:
                            case DataType.ADST_ARRAY:
                            case DataType.ADST_FB_INSTANCE:
                                return GetFirstSymbol(childMemInfo, firstChild);
                            default:
                                return null;
                        }
                    }

                    // Otherwise the first child indexes the next dimension at its lower bound. The
                    // offset stays the same because that element starts the current block, and the
                    // size shrinks to one step of the new level.
                    var childPath = new List<int>(ArrayPath);
                    var dim = _variable.DimensionAt(ArrayPath.Count);
                    childPath.Add(dim.From);

                    childMemInfo.Size = ArrayDimSize(_variable, childPath.Count);

                    return new VariableInfo(this, _variable, childMemInfo, childPath);
                }

                // Non-array composites start at member 0.
                return GetSymbolAt(childMemInfo, _variable, 0);
            }
        }

        /// <summary>
        /// index counts from the dimension's lower bound. On a whole 2-byte ARRAY[1..3,0..1], At(1)
        /// gives row [2] with size 4 and the offset moved by 4.
        /// </summary>
        internal VariableInfo At(int index)
        {
            var childMemInfo = new MemoryIndex(_memInfo);
            if (_variable.DataType == DataType.ADST_ARRAY)
            {
                if (ArrayPath.Count >= _variable.Dimensions)
                {
                    // A fully indexed element resolves the index-th member of its element type.
                    return GetSymbolAt(childMemInfo, _variable.ChildAt(0), index);
                }
                else
                {
                    var dim = _variable.DimensionAt(ArrayPath.Count);
                    var childPath = new List<int>(ArrayPath);
                    childPath.Add(dim.From + index);

                    // The size must become one step of the new level before it scales the offset
                    // below.
                    childMemInfo.Size = ArrayDimSize(_variable, childPath.Count);
                    // The offset already holds the earlier indices, so only this level's steps are
                    // added.
                    childMemInfo.Offset += childMemInfo.Size * (uint)index;

                    return new VariableInfo(this, _variable, childMemInfo, childPath);
                }
            }
            else
            {
                return GetSymbolAt(childMemInfo, _variable, index);
            }
        }

        /// <summary>
        /// Resolves the index-th member of a composite at childMemInfo. For an array type, index is
        /// added to the first dimension's lower bound.
        /// </summary>
        internal VariableInfo GetSymbolAt(MemoryIndex childMemInfo, Variable variable, int index)
        {
            switch (variable.DataType)
            {
                case DataType.ADST_STRUCT:
                case DataType.ADST_FB_INSTANCE:
                    Variable child = variable.ChildAt(index);
                    // Member offsets are relative to the structure start, so they are added to the
                    // running offset.
                    childMemInfo.Offset += child.Offset;
                    childMemInfo.Size = child.Size;
                    return new VariableInfo(this, child, childMemInfo);
                case DataType.ADST_ARRAYOFSTRUCT:
                    return GetSymbolAt(childMemInfo, variable.ChildAt(0), index);
                case DataType.ADST_ARRAY:
                    var childPath = new List<int>();
                    Dimension dim = variable.DimensionAt(0);
                    childPath.Add(dim.From + index);
                    childMemInfo.Offset += ElementOffsetByPath(childPath);
                    childMemInfo.Size = ArrayDimSize(variable, childPath.Count);
                    return new VariableInfo(this, variable, childMemInfo, childPath);
                default:
                    // A scalar resolves to itself, with its own offset added.
                    childMemInfo.Offset += variable.Offset;
                    childMemInfo.Size = variable.Size;
                    return new VariableInfo(this, variable, childMemInfo);
            }
        }

        /// <summary>
        /// Concatenates lowercased segments 0..index without separators, e.g. ["MAIN.a","b","[2]"]
        /// with index 2 gives "main.ab[2]".
        /// </summary>
        internal static string BuildCacheString(string[] path, int index)
        {
            string cachePath = "";

            for (int i = 0; i <= index; i++)
                cachePath += path[i].ToLower();

            return cachePath;
        }

        /// <summary>
        /// Depth-first search: this node must match path[index] case-insensitively. On the last
        /// segment it is the result; otherwise it is cached under its prefix before its children
        /// are tried with index + 1. Matched nodes stay cached even when nothing below them
        /// matches.
        /// </summary>
        internal VariableInfo FindChild(string[] path, int index, Dictionary<string, VariableInfo> symbolCache)
        {
            string name = path[index].ToLower();
            string internalName = InternalName.ToLower();

            if(name != internalName)
                return null;

            if (index == path.Length - 1)
                return this;

            symbolCache[BuildCacheString(path, index)] = this;

            for (var si = FirstSubSymbol; si != null; si = si.NextSymbol)
            {
                var result = si.FindChild(path, index + 1, symbolCache);

                if (result != null)
                    return result;
            }

            return null;
        }

        public int IndexGroup
        {
            // MemBase is cast to int here; Section and AddItem cast it back to uint to compare
            // group codes.
            get { return (int)_memInfo.MemBase; }
        }

        public int IndexOffset
        {
            get { return (int)_memInfo.Offset; }
        }
        /// <summary>
        /// Builds the full name from the base parent: index nodes append "[..]" directly, and
        /// members add a dot. For array arr, element [2,0] is named "arr[2,0]" and its member x is
        /// named "arr[2,0].x".
        /// </summary>
        public string Name
        {
            get
            {
                VariableInfo parent = GetBaseParent();
                if (parent != null)
                {
                    string fullName = InternalName;

                    // Cut name from Array item e.g.
                    // ARRAY[0,0] OF STRUCT
                    // 'ARRAY[0,0].member' to '[0,0].member'
                    if ((_variable.DataType == DataType.ADST_ARRAY && _variable == parent._variable)
                        || fullName.StartsWith("["))
                        return parent.Name + fullName;
                    else
                        return parent.Name + "." + fullName;
                }

                return ShortName;
            }
        }

        private VariableInfo GetBaseParent()
        {
            var parent = Parent;

            // Each nested index node holds the full cumulative path and hangs below the previous
            // level, so one extra ancestor is skipped per level past the first. For example,
            // [2,0]'s parent is [2], whose parent is the array.
            for (int i = 1; i < _arrayPath.Count; i++)
            {
                parent = parent.Parent;
            }

            return parent;
        }

        public VariableInfo NextSymbol
        {
            get
            {
                var childMemInfo = new MemoryIndex(_memInfo);

                // An index node steps its last index: past dim.To it ends the chain, otherwise the
                // offset advances by this node's size. For example, [2] to [3] moves 4 bytes in
                // the 2-byte ARRAY[1..3,0..1].
                if (_variable.DataType == DataType.ADST_ARRAY
                    && ArrayPath.Count > 0)
                {
                    if (ArrayPath.Count > _variable.Dimensions)
                        return null;

                    // remove last element
                    var childPath = new List<int>(ArrayPath);
                    childPath.RemoveAt(childPath.Count - 1);

                    var dim = _variable.DimensionAt(ArrayPath.Count - 1);
                    int lastItemIndex = ArrayPath[ArrayPath.Count - 1];
                    lastItemIndex++;
                    if (lastItemIndex > dim.To)
                        return null;

                    childPath.Add(lastItemIndex);
                    childMemInfo.Offset += _memInfo.Size;

                    return new VariableInfo(Parent, _variable, childMemInfo, childPath);
                }

                // Other nodes move to the next Variable by Index: roots come from the client's
                // variable list with a MemoryIndex of their own, members from the parent
                // variable's children.
                int nextIndex = _variable.Index + 1;

                if (_variable.Parent == null)
                {
                    if (nextIndex < Client.VariableCount)
                    {
                        Variable v = Client.GetVariable(nextIndex);
                        childMemInfo = new MemoryIndex(v);

                        return new VariableInfo(Parent, v, childMemInfo);
                    }
                }
                else if (nextIndex < _variable.Parent.ChildCount)
                {
                    Variable next = _variable.Parent.ChildAt(nextIndex);
                    childMemInfo.Size = next.Size;
                    // Subtracting this member's offset gives the parent's start, and the sibling's
                    // offset is then added. Start 100, member offset 8 at 108 and next offset 12
                    // give 112.
                    uint fromBaseOffset = _memInfo.Offset - _variable.Offset;
                    childMemInfo.Offset = fromBaseOffset + next.Offset;

                    return new VariableInfo(Parent, next, childMemInfo);
                }

                return null;
            }
        }

        /// <summary>
        /// Used for fully indexed arrays whose element type is composite; the element type's own
        /// offset is added first, then the member's.
        /// </summary>
        private VariableInfo GetFirstSymbol(MemoryIndex childMemInfo, Variable firstChild)
        {
            childMemInfo.Offset += firstChild.Offset;

            switch (firstChild.DataType)
            {
                case DataType.ADST_STRUCT:
                case DataType.ADST_FB_INSTANCE:
                    Variable child = firstChild.ChildAt(0);
                    childMemInfo.Offset += child.Offset;
                    childMemInfo.Size = child.Size;
                    return new VariableInfo(this, child, childMemInfo);
                case DataType.ADST_ARRAYOFSTRUCT:
                    return GetFirstSymbol(childMemInfo, firstChild.ChildAt(0));
                case DataType.ADST_ARRAY:
                    // A nested array element type is returned whole, with an empty ArrayPath and
                    // the size left unchanged.
                    return new VariableInfo(this, firstChild, childMemInfo);
                default:
                    childMemInfo.Size = firstChild.Size;
                    return new VariableInfo(this, firstChild, childMemInfo);
            }
        }

        public VariableInfo Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Index nodes are named only by their "[i,j]" path, the same form ParseArrayItem yields,
        /// so FindChild can compare the two directly.
        /// </summary>
        string InternalName
        {
            get
            {
                string name = _variable.Name;

                if (_variable.DataType == DataType.ADST_ARRAY && ArrayPath.Count != 0)
                {
                    name = "[";

                    foreach (var i in ArrayPath)
                    {
                        name += i + ",";
                    }

                    name = name.TrimEnd(',');
                    name += "]";
                }
                return name;
            }
        }

        /// <summary>
        /// Unlike InternalName, keeps the variable name before the index, e.g. "arr[2,0]"; Name
        /// uses it for nodes without a parent.
        /// </summary>
        public string ShortName
        {
            get
            {
                string name = _variable.Name;

                if (_variable.DataType == DataType.ADST_ARRAY && ArrayPath.Count != 0)
                {
                    string l = "[";

                    foreach(var i in ArrayPath)
                    {
                        l += i + ",";
                    }

                    l = l.TrimEnd(',');
                    l += "]";

                    name += l;
                }

                return name;
            }
        }

        /// <summary>
        /// Lists every dimension as From..To, then the element's DataType name, e.g.
        /// "ARRAY[1..3,0..1] OF ADST_INT16".
        /// </summary>
        private string FormatArrayTypeString()
        {
            string ret = "ARRAY";
            Variable variable = GetBaseVariable(_variable);

            for (int i = 0; i < variable.Dimensions; i++)
            {
                Dimension dim = variable.DimensionAt(i);
                ret += (i == 0 ? "[" : "") + dim.From + ".." + dim.To + ",";
            }

            ret = ret.TrimEnd(',');
            ret += "] OF ";
            ret += variable.ChildAt(0).DataType.ToString();

            return ret;
        }

        /// <summary>
        /// For each given index, adds one step size times the distance from that dimension's lower
        /// bound. For [3,1] in the 2-byte ARRAY[1..3,0..1] this is 4 × 2 + 2 × 1 = 10 bytes.
        /// </summary>
        private uint ElementOffsetByPath(List<int> path)
        {
            var base_variable = _variable.DataType == DataType.ADST_ARRAYOFSTRUCT
                        ? _variable.ChildAt(0)
                        : _variable;

            // More indices than dimensions are rejected with an exception.
            if (path.Count > base_variable.Dimensions)
                throw new Exception("invalid array");

            uint dimOffset = 0;
            for (int i = 0; i < path.Count; i++)
            {
                Dimension dim = base_variable.DimensionAt(i);
                dimOffset += ArrayDimSize(base_variable, i + 1) * (uint)(path[i] - dim.From);
            }

            return dimOffset;
        }
        
        public int Size 
        {
            get { return (int)_memInfo.Size; }
        }
        
        /// <summary>
        /// Walks the whole child chain on every call, so the cost grows with the number of
        /// children.
        /// </summary>
        public int SubSymbolCount
        {
            get
            {
                int c = 0;
                for (var child = this.FirstSubSymbol;
                    child != null; child = child.NextSymbol)
                {
                    c++;
                }
                return c;
            }
        }

        /// <summary>
        /// Each access creates a new manager with an empty lookup cache.
        /// </summary>
        public SymbolManager SubSymbols
        {
            get { return new SymbolManager(this); }
        }

        internal Type GetNetType()
        {
            return GetTypeNode(_variable, ArrayPath);
        }

        /// <summary>
        /// Unlisted kinds, such as ADST_TYPEID, throw.
        /// </summary>
        private static Type GetTypeNode(Variable variable, List<int> path) 
        {
            switch (variable.DataType)
            {
                case DataType.ADST_ARRAY:
                    // A fully indexed path reaches the element type; a partly indexed one yields
                    // object.
                    if (path.Count == variable.Dimensions)
                        return GetTypeNode(variable.ChildAt(0), path);
                    return typeof(object);
                case DataType.ADST_ARRAYOFSTRUCT:
                    return GetTypeNode(variable.ChildAt(0), path);
                case DataType.ADST_STRUCT:
                case DataType.ADST_FB_INSTANCE:
                    return typeof(object);
                case DataType.ADST_STRING:
                    return typeof(String);
                case DataType.ADST_WSTRING:
                    return typeof(String);
                case DataType.ADST_BIT:
                    return typeof(Boolean);
                case DataType.ADST_INT8:
                    return typeof(sbyte);
                case DataType.ADST_UINT8:
                case DataType.ADST_BYTE:
                    return typeof(byte);
                case DataType.ADST_INT16:
                    return typeof(short);
                case DataType.ADST_UINT16:
                case DataType.ADST_WORD:
                    return typeof(UInt16);
                case DataType.ADST_INT32:
                case DataType.ADST_ENUM:
                    return typeof(Int32);
                case DataType.ADST_UINT32:
                case DataType.ADST_DWORD:
                    return typeof(UInt32);
                case DataType.ADST_INT64:
                    return typeof(Int64);
                case DataType.ADST_UINT64:
                case DataType.ADST_LWORD:
                    return typeof(UInt64);
                case DataType.ADST_REAL32:
                    return typeof(float);
                case DataType.ADST_REAL64:
                    return typeof(double);
                case DataType.ADST_TIME:
                case DataType.ADST_TOD:
                    return typeof(TimeSpan);
                case DataType.ADST_DATE:
                case DataType.ADST_DT:
                    return typeof(DateTime);
                default:
                    throw new Exception("unknown data type");
            }
        }

        /// <summary>
        /// Arrays map to their element type at any indexing depth. Structures, FB instances and the
        /// time and date kinds collapse to ADST_BIGTYPE, which OutItem treats as unlinkable. BYTE,
        /// WORD, DWORD and LWORD map to ADST_UINT8, ADST_UINT16, ADST_UINT32 and ADST_UINT64.
        /// </summary>
        private static DataTypeId GetDataType(Variable variable, List<int> path)
        {
            switch (variable.DataType)
            {
                case DataType.ADST_ARRAY:
                    return GetDataType(variable.ChildAt(0), path);
                case DataType.ADST_ARRAYOFSTRUCT:
                    return GetDataType(variable.ChildAt(0), path);
                case DataType.ADST_STRUCT:
                    return DataTypeId.ADST_BIGTYPE;
                case DataType.ADST_FB_INSTANCE:
                   return DataTypeId.ADST_BIGTYPE;
                case DataType.ADST_STRING:
                    return DataTypeId.ADST_STRING;
                case DataType.ADST_WSTRING:
                    return DataTypeId.ADST_WSTRING;
                case DataType.ADST_BIT:
                    return DataTypeId.ADST_BIT;
                case DataType.ADST_INT8:
                    return DataTypeId.ADST_INT8;
                case DataType.ADST_UINT8:
                case DataType.ADST_BYTE:
                    return DataTypeId.ADST_UINT8;
                case DataType.ADST_INT16:
                    return DataTypeId.ADST_INT16;
                case DataType.ADST_UINT16:
                case DataType.ADST_WORD:
                    return DataTypeId.ADST_UINT16;
                case DataType.ADST_INT32:
                case DataType.ADST_ENUM:
                    return DataTypeId.ADST_INT32;
                case DataType.ADST_UINT32:
                case DataType.ADST_DWORD:
                    return DataTypeId.ADST_UINT32;
                case DataType.ADST_INT64:
                    return DataTypeId.ADST_INT64;
                case DataType.ADST_UINT64:
                case DataType.ADST_LWORD:
                    return DataTypeId.ADST_UINT64;
                case DataType.ADST_REAL32:
                    return DataTypeId.ADST_REAL32;
                case DataType.ADST_REAL64:
                    return DataTypeId.ADST_REAL64;
                case DataType.ADST_TIME:
                case DataType.ADST_DATE:
                case DataType.ADST_TOD:
                case DataType.ADST_DT:
                    return DataTypeId.ADST_BIGTYPE;
                default:
                    throw new Exception("unknown data type");
            }
        }

        public string Type
        {
            get
            {
                // GetBaseType looks through fully indexed arrays, so an element reports its
                // element type, while a whole array or a row reports the full array description.
                switch (GetBaseType(_variable, _arrayPath))
                {
                    case DataType.ADST_BIT:
                        return "BOOL";
                    case DataType.ADST_INT8:
                        return "SINT";
                    case DataType.ADST_INT16:
                        return "INT";
                    case DataType.ADST_INT32:
                        return "DINT";
                    case DataType.ADST_INT64:
                        return "LINT";
                    case DataType.ADST_UINT8:
                        return "USINT";
                    case DataType.ADST_UINT16:
                        return "UINT";
                    case DataType.ADST_UINT32:
                        return "UDINT";
                    case DataType.ADST_UINT64:
                        return "ULINT";
                    case DataType.ADST_REAL32:
                        return "REAL";
                    case DataType.ADST_REAL64:
                        return "LREAL";
                    case DataType.ADST_STRING:
                        return "STRING";
                    case DataType.ADST_BYTE:
                        return "BYTE";
                    case DataType.ADST_WORD:
                        return "WORD";
                    case DataType.ADST_DWORD:
                        return "DWORD";
                    case DataType.ADST_LWORD:
                        return "LWORD";
                    case DataType.ADST_WSTRING:
                        return "WSTRING";
                    case DataType.ADST_STRUCT:
                        return "STRUCT";
                    case DataType.ADST_ARRAY:
                        return FormatArrayTypeString();
                    case DataType.ADST_ARRAYOFSTRUCT:
                        return "ARRAY";
                    case DataType.ADST_FB_INSTANCE:
                        return "FB";
                    case DataType.ADST_TYPEID:
                        return "TYPEID";
                    case DataType.ADST_ENUM:
                        return "ENUM";
                    case DataType.ADST_TIME:
                        return "TIME";
                    case DataType.ADST_DATE:
                        return "DATE";
                    case DataType.ADST_TOD:
                        return "TOD";
                    case DataType.ADST_DT:
                        return "DT";
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Array-of-structure always unwraps, but an array unwraps only once every dimension is
        /// indexed. For a one-dimensional array of INT, path [2] gives the element kind and the
        /// empty path gives ADST_ARRAY.
        /// </summary>
        private static DataType GetBaseType(Variable var, List<int> path)
        {
            if (var.DataType == DataType.ADST_ARRAYOFSTRUCT)
                return GetBaseType(var.ChildAt(0), path);

            if (var.DataType == DataType.ADST_ARRAY
                && path.Count == var.Dimensions)
                return GetBaseType(var.ChildAt(0), path);

            return var.DataType; 
        }

        /// <summary>
        /// Unwraps only array-of-structure, so FormatArrayTypeString reads the dimensions from the
        /// array variable itself.
        /// </summary>
        private static Variable GetBaseVariable(Variable var)
        {
            if (var.DataType == DataType.ADST_ARRAYOFSTRUCT)
                return GetBaseVariable(var.ChildAt(0));

            return var; 
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

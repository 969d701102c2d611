/*
 * A tree model that lists controller symbols for the input-port dialog. The root level enumerates
 * the SymbolManager, and a child level walks the parent's FirstSubSymbol/NextSymbol chain. Each
 * symbol becomes an InPortItem sharing the model's active dictionary, so edits in the tree go
 * straight into that dictionary. A symbol that is already active is always listed, even under
 * ActiveOnly or a filter. Inactive ones are hidden under ActiveOnly or filtered by name, and every
 * row then passes the memory-type filter. The setters only store their value and rerun
 * UpdateModel, so a change shows on the next GetChildren call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenlevia.Utils;
using Tree = Fenlevia.Visual.Tree.Tree;
using Plc3.Ga.Client;

namespace Fenlevia.Mod.Plc3
{
  public class InPortModel : Tree.TreeModelBase
  {
    #region Private Data...

    Handler _client;
    SymbolManager _loader;
    /// <summary>
    /// Keys are symbol names. Values are an XmlElement with saved settings, an InPortItem, or ""
    /// for added ancestor entries.
    /// </summary>
    Dictionary<String, Object> _active;
    String _filter = "";
    bool _activeOnly;
    MemoryType _memoryType;

    #endregion

    #region Constructor...

    public InPortModel(Handler client, SymbolManager loader, Dictionary<String, Object> active)
    {
      _client = client;
      _loader = loader;
      _active = active;
      // Ancestor entries must exist before the first GetChildren, or collapsed parents of active
      // signals would not be listed under ActiveOnly.
      UpdateModel();
    }

    /// <summary>
    /// Adds every ancestor path of each active name as an empty entry, so parents of active signals
    /// show as active too. Example: "A.B[1].C" adds "A", "A.B", "A.B[1]" and "A.B[1].C", and
    /// "A.G[2,3]" adds the row "A.G[2]" too. Names without '.' or '[' add nothing.
    /// </summary>
    void UpdateModel()
    {
      var attrList = new List<String>();
      foreach (var item in _active)
      {
        var list = item.Key.Split('.', '[');
        if (list.Length != 1)
        {
          String loc = list[0];
          attrList.Add(loc);
          for (int i = 1; i < list.Length; i++)
          {
            if (list[i].Contains("]"))
            {
              // Adds one prefix for each comma in an index list, so "1,2,3]" adds "[1]" and
              // "[1,2]" before the full "[1,2,3]".
              for (int c = list[i].IndexOf(','); c >= 0; c = list[i].IndexOf(',', c + 1))
                attrList.Add(loc + "[" + list[i].Substring(0, c) + "]");
              loc += "[" + list[i];
            }
            else
              loc += "." + list[i];
            attrList.Add(loc);
          }
        }
      }
      // The new keys are gathered first and added afterwards, because adding to _active while
      // enumerating it would throw. Empty segments, such as the one from a leading '.', are
      // skipped, and existing keys keep their values.
      foreach (var item in attrList)
      {
        if (!_active.ContainsKey(item))
        {
          if (String.IsNullOrEmpty(item) == false)
          {
            _active.Add(item, "");
          }
        }
      }
    }
    #endregion

    #region Public Properties...

    public MemoryType MemoryTypeValue
    {
      get { return _memoryType; }
      set
      {
        _memoryType = value;
        UpdateModel();
      }
    }

    public Dictionary<String, Object> Active
    {
      get { return _active; }
    }

    public String Filter
    {
      set
      {
        _filter = value.ToLower();
        UpdateModel();
      }
    }

    public bool ActiveOnly
    {
      set
      {
        _activeOnly = value;
        UpdateModel();
      }
    }
    #endregion

    #region Tree.TreeModelBase Members...

    /// <summary>
    /// An empty path means the root, whose children are every symbol the loader enumerates.
    /// </summary>
    public override IEnumerable GetChildren(Tree.TreePath treePath)
    {
      var childList = new List<InPortItem>();
      if (treePath.IsEmpty())
      {
        foreach (VariableInfo item in _loader)
        {
          LoadSymbol(childList, item, null);
        }
        return childList;
      }
      // The last element of the path is the item being expanded.
      var parentItem = (InPortItem)treePath.FullPath[treePath.FullPath.Length - 1];
      var subSi = parentItem.SI.FirstSubSymbol;
      while (subSi != null)
      {
        // LoadSymbol returns the next sibling, so the walk stops when the chain reaches null.
        subSi = LoadSymbol(childList, subSi, parentItem);
      }
      return childList;
    }

    private void AddItem(List<InPortItem> items, InPortItem item)
    {
      // Memory-type values not handled below add nothing.
      if (_memoryType == MemoryType.All)
      {
        items.Add(item);
      }
      else if (_memoryType == MemoryType.Program)
      {
        // Program memory is any index group from 0 up to, but not including, Int32.MaxValue.
        if (item.SI.IndexGroup >= 0 && item.SI.IndexGroup < Int32.MaxValue)
        {
          items.Add(item);
        }
      }
      else if (_memoryType == MemoryType.GlobalConstant)
      {
        if (item.SI.IsGlobalConstant)
        {
          items.Add(item);
        }
      }
      else if (_memoryType == MemoryType.GlobalPersistent)
      {
        if (item.SI.IndexGroup == -1073741826)
        {
          items.Add(item);
        }
      }
      else if (_memoryType == MemoryType.Global)
      {
        // Global keeps only non-constant symbols in the Int32.MaxValue group, since constants have
        // their own GlobalConstant choice.
        if (item.SI.IndexGroup == Int32.MaxValue)
        {
          if (item.SI.IsGlobalConstant == false)
          {
            items.Add(item);
          }
        }
      }
    }

    private VariableInfo LoadSymbol(List<InPortItem> items, VariableInfo si, InPortItem parent)
    {
      // The active check comes first, so active rows ignore the filter and ActiveOnly but still
      // pass through AddItem's memory-type test.
      if (_active.ContainsKey(si.Name))
      {
        // A stored XmlElement restores saved unit, comment and range, and stays the entry until
        // the row is edited. An InPortItem entry hands on its values. Any other value, such as
        // the empty ancestor entries, keeps the item defaults.
        var xmlElement = _active[si.Name] as System.Xml.XmlElement;
        var saved = _active[si.Name] as InPortItem;
        var item = new InPortItem(si, parent, _active, true);
        if (xmlElement != null)
        {
          // The Unit setter's UpdateSignal replaces the entry with the new item, which is why the
          // element is written back below.
          item.Unit = XmlHelper.GetParam(xmlElement, "unit");
          item.Comment = XmlHelper.GetParam(xmlElement, "comment");
          item.Min = XmlHelper.GetParamDouble(xmlElement, "physMin");
          item.Max = XmlHelper.GetParamDouble(xmlElement, "physMax");
          _active[si.Name] = xmlElement;
        }
        else if (saved != null)
        {
          // Here the Unit setter swaps the old InPortItem entry for this new item.
          item.Unit = saved.Unit;
          item.Comment = saved.Comment;
          item.Min = saved.Min;
          item.Max = saved.Max;
        }
        AddItem(items, item);
        return si.NextSymbol;
      }
      else if (_activeOnly)
      {
        return si.NextSymbol;
      }
      else if (String.IsNullOrEmpty(_filter))
      {
        AddItem(items, new InPortItem(si, parent, _active, false));
        return si.NextSymbol;
      }
      else
      {
        var name = si.Name.ToLower();
        // The match works both ways. A longer name must contain the filter, otherwise the filter
        // must contain the name: with filter "motor", both "motorspeed" and "mot" pass. A
        // structure that fails hides its children, because children are loaded only by expanding
        // it.
        if (name.Length > _filter.Length)
        {
          if (name.Contains(_filter))
          {
            AddItem(items, new InPortItem(si, parent, _active, false));
          }
        }
        else
        {
          if (_filter.Contains(name))
          {
            AddItem(items, new InPortItem(si, parent, _active, false));
          }
        }
        return si.NextSymbol;
      }
    }

    public override bool IsLeaf(Tree.TreePath treePath)
    {
      var item = (InPortItem)treePath.FullPath[treePath.FullPath.Length - 1];
      // Any symbol with sub-symbols can be expanded, whether or not it is a structure type.
      return (item.SI.FirstSubSymbol == null);
    }
    #endregion
  }
}

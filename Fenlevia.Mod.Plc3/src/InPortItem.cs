/*
 * Wraps one controller VariableInfo as a row of the input-port tree, exposing its section, offset,
 * type and icon for display. It also holds editable settings: unit, comment, physical range and an
 * active flag. Every item shares one dictionary of active signals, keyed by variable name, with
 * its tree model. Setting Unit, Comment, PhysMin, PhysMax or Active re-registers the item in that
 * dictionary through UpdateSignal, while the Min and Max setters change only the fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Fenlevia.Scheme.Sdk;

namespace Fenlevia.Mod.Plc3
{
  public class InPortItem
  {
    VariableInfo _si;
    bool _active;
    double _physMin = -10;
    double _physMax = 10;
    string _unit;
    string _comment;
    /// <summary>
    /// Shared with InPortModel; an entry keyed by ID is this item while it is active.
    /// </summary>
    Dictionary<String, Object> _list;
    InPortItem _parent;
    /// <summary>
    /// The icons are converted once and shared by all items.
    /// </summary>
    static readonly Bitmap StructIcon = Resource.Struct.ToBitmap();
    static readonly Bitmap VariableIcon = Resource.Variable.ToBitmap();

    public InPortItem(VariableInfo si, InPortItem parent, Dictionary<String, Object> list, bool active)
    {
      _si = si;
      _list = list;
      _parent = parent;
      _active = active;
    }

    public String Section
    {
      get
      {
        // The index group is compared as unsigned. Int32.MaxValue means global, and 0xBFFFFFFE
        // (signed -1073741826, the value the model's persistent filter tests) means global
        // persistent. Any other group is shown as its signed number, for example "Program (5)".
        switch ((uint)_si.IndexGroup)
        {
          case Int32.MaxValue: return "Global";
          case 0xBFFFFFFE: return "Global Pers.";
          default: return "Program (" + _si.IndexGroup + ")";
        }
      }
    }

    public UInt32 Offset
    {
      get { return (uint)_si.IndexOffset; }
    }

    public String Name
    {
      get { return _si.Name; }
      set { }
    }

    public VariableInfo SI
    {
      get { return _si; }
    }

    public Bitmap Icon
    {
      get 
      {
        if (_si.Datatype == DataTypeId.ADST_BIGTYPE)
          return StructIcon;
        return VariableIcon;
      }
    }

    public String Unit
    {
      get { return _unit; }
      set
      {
        _unit = value;
        UpdateSignal();
      }
    }

    public String Comment
    {
      get { return _comment; }
      set
      {
        _comment = value;
        UpdateSignal();
      }
    }

    /// <summary>
    /// Maps the controller data type to its SignalDataType code. Types not listed, including
    /// structures, give 0.
    /// </summary>
    public int ValueDataType
    {
      get
      {
        switch (_si.Datatype)
        {
          case DataTypeId.ADST_INT8: return (int)SignalDataType.Int8;
          case DataTypeId.ADST_UINT8: return (int)SignalDataType.UInt8;
          case DataTypeId.ADST_INT16: return (int)SignalDataType.Int16;
          case DataTypeId.ADST_UINT16: return (int)SignalDataType.UInt16;
          case DataTypeId.ADST_INT32: return (int)SignalDataType.Int32;
          case DataTypeId.ADST_UINT32: return (int)SignalDataType.UInt32;
          case DataTypeId.ADST_INT64: return (int)SignalDataType.Int64;
          case DataTypeId.ADST_UINT64: return (int)SignalDataType.UInt64;
          case DataTypeId.ADST_REAL32: return (int)SignalDataType.Float;
          case DataTypeId.ADST_REAL64: return (int)SignalDataType.Double;
          case DataTypeId.ADST_BIT: return (int)SignalDataType.Bit;
        }
        return 0;
      }
    }

    /// <summary>
    /// Min and Max bypass UpdateSignal, which lets the model restore saved ranges without touching
    /// the dictionary.
    /// </summary>
    public double Min
    {
      get { return _physMin; }
      set { _physMin = value; }
    }

    public double Max
    {
      get { return _physMax; }
      set { _physMax = value; }
    }

    public String PhysMin
    {
      get { return _physMin.ToString(); }
      set
      {
        try
        {
          _physMin = Convert.ToDouble(value);
          UpdateSignal();
        }
        catch (Exception)
        {
        }
      }
    }

    public String PhysMax
    {
      get { return _physMax.ToString(); }
      set
      {
        try
        {
          _physMax = Convert.ToDouble(value);
          UpdateSignal();
        }
        catch (Exception)
        {
        }
      }
    }

    public String ID
    {
      get { return _si.Name; }
    }

    public String DataType
    {
      get { return _si.Type; }
    }

    public bool Active
    {
      get { return _active; }
      set
      {
        // Structure rows cannot be toggled. Activating a child sets only its direct parent's flag,
        // without re-registering the parent, and deactivating never clears the parent.
        if (_si.Datatype != DataTypeId.ADST_BIGTYPE)
        {
          _active = value;
          if (_active && _parent != null)
          {
            _parent._active = value;
          }
          UpdateSignal();
        }
      }
    }

    private void UpdateSignal()
    {
      // The entry is removed before it is re-added so that Dictionary.Add never meets a duplicate
      // key, and the entry then always refers to this instance.
      if (_list.ContainsKey(ID))
      {
        _list.Remove(ID);
      }
      if (_active)
      {
        _list.Add(ID, this);
      }
    }
  }
}

namespace Fenlevia.Mod.Plc3
{
  /// <summary>
  /// The data type of a symbol as the module offers it: structures, function blocks and the
  /// date and time types are one big type.
  /// </summary>
  public enum DataTypeId
  {
    ADST_BIT,
    ADST_INT8,
    ADST_UINT8,
    ADST_INT16,
    ADST_UINT16,
    ADST_INT32,
    ADST_UINT32,
    ADST_INT64,
    ADST_UINT64,
    ADST_REAL32,
    ADST_REAL64,
    ADST_STRING,
    ADST_WSTRING,
    ADST_BIGTYPE
  }
}

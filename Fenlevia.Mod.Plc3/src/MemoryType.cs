namespace Fenlevia.Mod.Plc3
{
  /// <summary>
  /// Memory area filter of the variable dialogs, in the order of their combo box items.
  /// </summary>
  public enum MemoryType
  {
    All = 0,
    Program,
    Global,
    GlobalConstant,
    GlobalPersistent
  }
}

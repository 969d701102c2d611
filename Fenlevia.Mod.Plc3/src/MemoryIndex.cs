/*
 * Holds the memory base, offset and size of a controller variable, taken from another index, from
 * a client Variable, or from raw values.
 */
using System;
using Plc3.Ga.Client;

namespace Fenlevia.Mod.Plc3
{
  public class MemoryIndex
  {
    /// <summary>
    /// All three fields are value types, so the copy is independent of its source.
    /// </summary>
    public MemoryIndex(MemoryIndex memInfo)
    {
      MemBase = memInfo.MemBase;
      Offset = memInfo.Offset;
      Size = memInfo.Size;
    }

    public MemoryIndex(Variable var)
    {
      MemBase = var.MemoryBase;
      Offset =  var.Offset;
      Size =  var.Size;
    }
    
    public MemoryIndex(UInt32 memBase, UInt32 offset, UInt32 size)
    {
      MemBase = memBase;
      Offset = offset;
      Size = size;
    }

    public UInt32 MemBase { get; set; }
    public UInt32 Offset { get; set; }
    public UInt32 Size { get; set; }
  }
}

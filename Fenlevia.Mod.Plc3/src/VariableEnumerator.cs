/*
 * Enumerates by index either the sub-symbols of a parent VariableInfo or the top-level variables
 * of a client Handler, depending on the constructor used. For client variables, each read of
 * Current builds a new VariableInfo with no parent.
 */
using System.Collections;
using System.Collections.Generic;
using Plc3.Ga.Client;

namespace Fenlevia.Mod.Plc3
{
  /// <summary>
  /// Loads symbols directly from the client. No caching is performed.
  /// </summary>
  public class VariableEnumerator : IEnumerator
  {
    Handler _client;
    VariableInfo _parent;
    int _index = -1;

    public VariableEnumerator(VariableInfo parent)
    {
      _parent = parent;
    }

    public VariableEnumerator(Handler client)
    {
      _client = client;
    }

    public object Current
    {
      get
      {
        if (_parent != null)
        {
          return _parent.At(_index);
        }
        var variable = _client.GetVariable(_index);
        return new VariableInfo(null, variable, new MemoryIndex(variable), null);
      }
    }

    public bool MoveNext()
    {
      // The index starts at -1, so the first MoveNext moves to element 0.
      ++_index;
      if (_parent != null)
      {
        if (_index < _parent.SubSymbolCount)
          return true;
      }
      else
      {
        if (_index < _client.VariableCount)
          return true;
      }
      // On running past the end, the index steps back, so further calls keep returning false
      // without growing the index.
      --_index;
      return false;
    }

    public void Reset()
    {
      _index = -1;
    }
  }
}

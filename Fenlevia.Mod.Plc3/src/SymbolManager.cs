/*
 * Exposes one level of the symbol tree as a collection: given a Handler it holds the client's root
 * variables, and given a VariableInfo it holds that node's children. Find splits a path string
 * into segments, reuses the longest prefix already in the cache, then searches with
 * VariableInfo.FindChild, which caches each matched non-final prefix along the way. Any exception
 * during the lookup yields null.
 */
using System;
using Plc3.Ga.Client;
using System.Collections;
using System.Collections.Generic;

namespace Fenlevia.Mod.Plc3
{
	public class SymbolManager : ICollection
	{
        /// <summary>
        /// Exactly one of _parent and _client is set, by the chosen constructor; Count, SyncRoot,
        /// CopyTo and GetEnumerator branch on it.
        /// </summary>
        private VariableInfo _parent;
        private Handler _client;
        private Dictionary<string, VariableInfo> _symbolCache = new Dictionary<string, VariableInfo>();

        public SymbolManager(VariableInfo var)
        {
            _parent = var;
        }

        public SymbolManager(Handler client)
        {
            _client = client;
        }

        public VariableInfo Find(string path)
        {
            try
            {
                var identifier = ParsePath(path);

                if (identifier.Length == 0)
                    return null;

                VariableInfo cachedVar = null;
                var i = 0;
                // Stops at the first missing prefix and steps i back to the last hit, giving -1
                // when even the first segment is missing.
                for (; i < identifier.Length; i++)
                {
                    string buildCache = VariableInfo.BuildCacheString(identifier, i);
                    if (_symbolCache.ContainsKey(buildCache))
                    {
                        cachedVar = _symbolCache[buildCache];
                    }
                    else
                    {
                        i--;
                        break;
                    }
                }

                // FindChild caches only non-final prefixes, so a full hit needs an earlier lookup
                // of a longer path through this one.
                if (i == identifier.Length && cachedVar != null)
                    return cachedVar;

                // weitersuchen
                if (cachedVar != null)
                {
                    // Resumes at the deepest cached node, where FindChild rechecks its name
                    // against path[i] and then searches below it. With "main.ab" cached, path
                    // MAIN.a.b.c resumes at b and looks for c.
                    var result = cachedVar.FindChild(identifier, i, _symbolCache);

                    if (result != null)
                        return result;
                }
                else
                {
                    // With no cached prefix, every top-level entry is tried from segment 0.
                    foreach (var v in this)
                    {
                        var result = ((VariableInfo)v).FindChild(identifier, 0, _symbolCache);
                        if (result != null)
                            return result;
                    }
                }

                return null;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public int Count
        {
            // In child mode the count walks the whole sibling chain, and CopyTo reads it on every
            // iteration.
            get { return _client != null ? _client.VariableCount : _parent.SubSymbolCount; }
        }

        public object SyncRoot
        {
            get { return _parent != null ? (object)_parent : _client; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public void CopyTo(Array array, int index)
        {
            if (_parent != null)
            {
                for (int i = 0; i < Count; i++)
                    array.SetValue(_parent.At(i), i + index);
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    Variable variable = _client.GetVariable(i);
                    array.SetValue(new VariableInfo(null, variable, new MemoryIndex(variable)), (i + index));
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _parent != null ? new VariableEnumerator(_parent) : new VariableEnumerator(_client);
        }

        /// <summary>
        /// Without a leading dot, the first two dot-separated parts form one segment, and every
        /// array suffix is then expanded. For example, "MAIN.a.b[2,3]" gives "MAIN.a", "b", "[2]",
        /// "[2,3]"; with a leading dot, ".g.x" gives ".g", "x".
        /// </summary>
        private static string[] ParsePath(string path)
        {
            string[] identifier;
            if (!path.StartsWith("."))
            {
                identifier = path.Split('.');
                string[] identifier2 = new string[identifier.Length - 1];
                identifier2[0] = identifier[0] + "." + identifier[1];
                for (int i = 2; i < identifier.Length; i++)
                    identifier2[i - 1] = identifier[i];

                identifier = identifier2;
            }
            else
            {
                path = path.TrimStart('.');
                identifier = path.Split('.');
                identifier[0] = "." + identifier[0];
            }

            var result = new List<string>();

            foreach (var id in identifier)
            {
                foreach (var arrayId in ParseArrayPath(id))
                {
                    result.Add(arrayId);
                }
            }

            return result.ToArray();
        }

        private static string[] ParseArrayPath(string path)
        {
            string[] identifier = path.Split('[');

            if (identifier.Length == 1)
                return identifier;

            var result = new List<string>();

            foreach (var pathPart in identifier)
            {
                if (pathPart.Contains("]"))
                {
                    foreach (var i in ParseArrayItem(pathPart.TrimEnd(']')))
                        result.Add(i);
                }
                else
                {
                    result.Add(pathPart);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Produces cumulative index segments in the form VariableInfo.InternalName uses, e.g.
        /// "2,3" gives "[2]" then "[2,3]", because a two-level element sits below its row node.
        /// </summary>
        private static string[] ParseArrayItem(string path)
        {
            string[] identifier = path.Split(',');
            var result = new List<string>();
            string l = "";
            foreach (var i in identifier)
            {
                l += i;
                result.Add("[" + l + "]");
                l += ",";
            }
            return result.ToArray();
        }
    }
}

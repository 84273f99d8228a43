// Stand-in for DocsPin, a data-table kit: DocsPin.DocsRoot (the component on the scene object
// "DocsPin") and DocsPin.DocsData (one table). DocsRoot holds the cryptoKey and the tables its
// scene object was given; findData finds a table only when one is shipped that way, else null,
// and get reads a cell only when the table has it, else default(T). No data is made up.

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DocsPin
{
    public class DocsRoot : MonoBehaviour
    {
        /// <summary>The key the scene gave this object (passed to esLibs.esCrypto by the game).</summary>
        public string cryptoKey;

        /// <summary>The tables shipped with the scene object.</summary>
        public List<DocsData> tables = new List<DocsData>();

        static DocsRoot current;

        void Awake()
        {
            current = this;
        }

        void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>The shipped table called name, or null when there is none.</summary>
        public static DocsData findData(string name)
        {
            DocsRoot root = current;
            if (root == null || root.tables == null)
            {
                return null;
            }
            for (int i = 0; i < root.tables.Count; i++)
            {
                DocsData table = root.tables[i];
                if (table != null && table.name == name)
                {
                    return table;
                }
            }
            return null;
        }
    }

    public class DocsData
    {
        /// <summary>The table's name, as findData looks it up.</summary>
        public string name;

        readonly Dictionary<string, Dictionary<string, string>> rows =
            new Dictionary<string, Dictionary<string, string>>();

        public DocsData(string name)
        {
            this.name = name;
        }

        /// <summary>Fills one cell (how a shipped table is put together).</summary>
        public void Set(string row, string column, string value)
        {
            Dictionary<string, string> cells;
            if (!rows.TryGetValue(row, out cells))
            {
                cells = new Dictionary<string, string>();
                rows[row] = cells;
            }
            cells[column] = value;
        }

        /// <summary>The cell at row and column converted to T; default(T) when there is no such cell.</summary>
        public T get<T>(string row, string column)
        {
            Dictionary<string, string> cells;
            string value;
            if (row == null || column == null
                || !rows.TryGetValue(row, out cells) || !cells.TryGetValue(column, out value))
            {
                return default(T);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

namespace DocsPin.Json
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

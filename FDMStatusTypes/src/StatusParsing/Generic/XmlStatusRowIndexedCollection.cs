/*
 * Exposes the rows of a DataRowCollection as an IStatusRowIndexedCollection. GetRow wraps the
 * requested row in a new XmlStatusRow on every call, and Count reads straight from the rows.
 */
using System.Data;

namespace FDMStatusTypes.StatusParsing.Generic
{
    public class XmlStatusRowIndexedCollection : IStatusRowIndexedCollection
    {
        private readonly DataRowCollection _rows;

        public XmlStatusRowIndexedCollection(DataRowCollection rows)
        {
            _rows = rows;
        }
        public IStatusRow GetRow(int index)
        {
            return new XmlStatusRow(_rows[index]);
        }

        public int Count => _rows.Count;
    }
}

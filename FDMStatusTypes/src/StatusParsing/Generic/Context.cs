/*
 * Records where a piece of status text sits within its parent text, forming a chain of nested
 * contexts up to a root built from the whole string. Each context stores its start relative to its
 * parent along with its own substring. ToString walks the parent chain, summing the offsets into
 * an absolute position and building a path of names. NamedContext adds a name and an index, and
 * its name replaces the default Root path name.
 */
using System.Text;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Represents the current context of the status file as it is being parsed.  Used
    /// to track the location of all status items for debugging.
    /// </summary>
    public class Context
    {
        /// <summary>
        /// Offset within the parent's Value, not within the whole text.
        /// </summary>
        private readonly int _start;
        private readonly int _length;
        private readonly string _value;
        private readonly Context _parent;

        private Context(Context parent, int start, int length, string value)
        {
            _parent = parent;
            _start = start;
            _length = length;
            _value = value;
        }

        /// <summary>
        /// Substring throws if start and length do not fit inside text.
        /// </summary>
        public Context(Context parent, string text, int start, int length)
            : this(parent, start, length, text.Substring(start, length))
        {
        }

        public Context(string text)
            : this(null, 0, text.Length, text)
        {
        }

        public Context Parent
        {
            get { return _parent; }
        }

        public int Start
        {
            get { return _start; }
        }

        public int Length
        {
            get { return _length; }
        }

        public string Value
        {
            get { return _value; }
        }

        public virtual string PathName
        {
            get { return "Root"; }
        }

        public override string ToString()
        {
            // The path runs from this context outward, so a context named Job under the root
            // prints Job/Root.
            var result = new StringBuilder(PathName);
            int position = _start;
            Context p = _parent; // p is the parent context. potentially null.
            while (p != null)
            {
                // Adds each ancestor's start, e.g. start 5 inside a parent at 10 under a root at 0
                // gives position 15.
                position += p._start;
                result.Append("/").Append(p.PathName);
                p = p._parent;
            }
            
            // With the example above and length 3, this writes "Position:[ 15, 3]" followed by a
            // newline.
            result.Append(":").Append("Position:[ ").Append(position).Append(", ")
                .Append(_length).Append("]").Append("\n");
            result.Append("[").Append(Value).Append("]");
            return result.ToString();
        }
    }

    public class NamedContext : Context
    {
        private readonly int _index;
        private readonly string _name;

        public NamedContext(string name, int index, Context parent, int start, int length)
            : base(parent, parent.Value, start, length)
        {
            _name = name;
            _index = index;
        }

        public int Index
        {
            get { return _index; }
        }

        public string Name
        {
            get { return _name; }
        }

        public override string PathName
        {
            get { return _name; }
        }
    }
}

/*
 * Describes a grid style whose enum type and name are derived from its numeric id, together with a
 * selectable flag and a priority.
 */
using Common.Data.Enums;

namespace PJService.Data.Materials
{
    public class GridStyle
    {
        public GridStyle() : this(0, true, 0) { }
        public GridStyle(int id, bool isSelectable, int priority)
        {
            Id = id;
            // The id is narrowed to a byte before the enum cast, so in an unchecked context 258
            // becomes 2. If no enum member matches, ToString gives the number itself.
            GridStyleType = (eGridStyle)(byte)id;
            Name = GridStyleType.ToString();
            IsSelectable = isSelectable;
            Priority = priority;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public eGridStyle GridStyleType { get; private set; }
        public bool IsSelectable { get; private set; }
        public int Priority { get; private set; }
    }
}

/*
 * Holds a key, value, unit and decimal-place count, and gives them value equality over all four
 * members, with a matching hash code, so equal instances compare equal and can serve as dictionary
 * or set keys.
 */
namespace PrinterService
{
    public class CustomDisplayableProperty
    {
        public string Key;
        public string Value;
        public string Unit;
        public int DecimalPlaces { get; set; }

        protected bool Equals(CustomDisplayableProperty other)
        {
            // Key, Value and Unit use ordinal string equality, where two nulls count as equal.
            return string.Equals(Key, other.Key) && string.Equals(Value, other.Value) && string.Equals(Unit, other.Unit) && DecimalPlaces == other.DecimalPlaces;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact runtime type must match, so a subclass instance never equals a base instance
            // even when all four members agree.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((CustomDisplayableProperty)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each member is folded in by multiplying the running hash by 397 and XOR-ing; a
                // null string adds 0, and unchecked lets the multiply wrap on overflow instead of
                // throwing.
                var hashCode = (Key != null ? Key.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Value != null ? Value.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Unit != null ? Unit.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ DecimalPlaces;
                return hashCode;
            }
        }

        public override string ToString()
        {
            return $"Key: {Key}, Value: {Value}, Unit: {Unit}, DecimalPlaces: {DecimalPlaces}";
        }
    }
}

using System;

namespace DataManager.Entity
{
    /// <summary>
    /// Composite key of three int columns. Equality and hash are by value over all keys, as
    /// NHibernate needs for a composite id.
    /// </summary>
    [Serializable]
    public class TripleIdComponent
    {
        public int Key1 { get; set; }
        public int Key2 { get; set; }
        public int Key3 { get; set; }

        public override bool Equals(object obj)
        {
            TripleIdComponent other = obj as TripleIdComponent;
            return other != null && Key1 == other.Key1 && Key2 == other.Key2 && Key3 == other.Key3;
        }

        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Key1.GetHashCode();
            result = 29 * result + Key2.GetHashCode();
            result = 29 * result + Key3.GetHashCode();
            return result;
        }
    }
}

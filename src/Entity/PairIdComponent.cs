using System;

namespace DataManager.Entity
{
    /// <summary>
    /// Composite key of two int columns. Equality and hash are by value over both keys, as
    /// NHibernate needs for a composite id.
    /// </summary>
    [Serializable]
    public class PairIdComponent
    {
        public int Key1 { get; set; }
        public int Key2 { get; set; }

        public override bool Equals(object obj)
        {
            PairIdComponent other = obj as PairIdComponent;
            return other != null && Key1 == other.Key1 && Key2 == other.Key2;
        }

        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Key1.GetHashCode();
            result = 29 * result + Key2.GetHashCode();
            return result;
        }
    }
}

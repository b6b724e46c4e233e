/*
 * Holds one TElems row as a serializable object whose virtual properties read and write private
 * fields with no validation, and identifies it by UnitPos alone. Nullable fields stay null until
 * set, while UnitPos and PriceID start at 0. Equals(object) returns true for the same reference,
 * otherwise casts with as and hands off to the protected Equals, which compares only _UnitPos.
 * GetHashCode derives from the same field, so the two stay consistent.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TElems
    {
        /// <summary>
        /// The identity key and the only field read by Equals and GetHashCode; it is protected, so
        /// a subclass can read it without going through the property.
        /// </summary>
        protected Int32 _UnitPos;
        private Int32? _ParentPos;
        private Int32? _TopParentPos;
        private String _FurnType;
        private String _FurnKind;
        private Int32 _PriceID;
        private Int32? _GoodsID;
        private Decimal? _SumCost;
        private Double? _XUnit;
        private Double? _YUnit;
        private Double? _ZUnit;
        private Int32? _Count;
        /// <summary>
        /// MatrA11 through MatrA34 are twelve independent nullable doubles; nothing here requires
        /// them to be set together, so any subset may be null.
        /// </summary>
        private Double? _MatrA11;
        private Double? _MatrA12;
        private Double? _MatrA13;
        private Double? _MatrA14;
        private Double? _MatrA21;
        private Double? _MatrA22;
        private Double? _MatrA23;
        private Double? _MatrA24;
        private Double? _MatrA31;
        private Double? _MatrA32;
        private Double? _MatrA33;
        private Double? _MatrA34;
        private String _Data;
        /// <summary>
        /// Stored value only: GetHashCode below never reads it, so setting HashCode does not change
        /// how the object hashes or compares.
        /// </summary>
        private Int32? _HashCode;
        private String _Name;
        private Int32? _DetailPos;
        private Int32? _CommonPos;
        private Int32? _LevelPos;



        /// <summary>
        /// Changing UnitPos changes both equality and hash, so an instance must not be re-keyed
        /// while it sits in a HashSet or as a Dictionary key, or lookups will miss it.
        /// </summary>
        public virtual Int32 UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual Int32? ParentPos
        {
            get { return _ParentPos; }
            set { _ParentPos = value; }
        }

        public virtual Int32? TopParentPos
        {
            get { return _TopParentPos; }
            set { _TopParentPos = value; }
        }

        public virtual Int32? DetailPos
        {
            get { return _DetailPos; }
            set { _DetailPos = value; }
        }

        public virtual Int32? CommonPos
        {
            get { return _CommonPos; }
            set { _CommonPos = value; }
        }

        public virtual Int32? LevelPos
        {
            get { return _LevelPos; }
            set { _LevelPos = value; }
        }

        public virtual String FurnType
        {
            get { return _FurnType; }
            set { _FurnType = value; }
        }

        public virtual String FurnKind
        {
            get { return _FurnKind; }
            set { _FurnKind = value; }
        }

        public virtual String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual Int32 PriceID
        {
            get { return _PriceID; }
            set { _PriceID = value; }
        }

        public virtual Int32? GoodsID
        {
            get { return _GoodsID; }
            set { _GoodsID = value; }
        }

        public virtual Decimal? SumCost
        {
            get { return _SumCost; }
            set { _SumCost = value; }
        }

        public virtual Double? XUnit
        {
            get { return _XUnit; }
            set { _XUnit = value; }
        }

        public virtual Double? YUnit
        {
            get { return _YUnit; }
            set { _YUnit = value; }
        }

        public virtual Double? ZUnit
        {
            get { return _ZUnit; }
            set { _ZUnit = value; }
        }

        public virtual Int32? Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        public virtual Double? MatrA11
        {
            get { return _MatrA11; }
            set { _MatrA11 = value; }
        }

        public virtual Double? MatrA12
        {
            get { return _MatrA12; }
            set { _MatrA12 = value; }
        }

        public virtual Double? MatrA13
        {
            get { return _MatrA13; }
            set { _MatrA13 = value; }
        }

        public virtual Double? MatrA14
        {
            get { return _MatrA14; }
            set { _MatrA14 = value; }
        }

        public virtual Double? MatrA21
        {
            get { return _MatrA21; }
            set { _MatrA21 = value; }
        }

        public virtual Double? MatrA22
        {
            get { return _MatrA22; }
            set { _MatrA22 = value; }
        }

        public virtual Double? MatrA23
        {
            get { return _MatrA23; }
            set { _MatrA23 = value; }
        }

        public virtual Double? MatrA24
        {
            get { return _MatrA24; }
            set { _MatrA24 = value; }
        }

        public virtual Double? MatrA31
        {
            get { return _MatrA31; }
            set { _MatrA31 = value; }
        }

        public virtual Double? MatrA32
        {
            get { return _MatrA32; }
            set { _MatrA32 = value; }
        }

        public virtual Double? MatrA33
        {
            get { return _MatrA33; }
            set { _MatrA33 = value; }
        }

        public virtual Double? MatrA34
        {
            get { return _MatrA34; }
            set { _MatrA34 = value; }
        }

        public virtual String Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public virtual Int32? HashCode
        {
            get { return _HashCode; }
            set { _HashCode = value; }
        }


        /// <summary>
        /// Resolves to the static object.Equals(object, object), which compares the boxed ints by
        /// value, so two new instances that both still hold the default UnitPos 0 compare equal.
        /// Other fields are ignored, so rows that differ only in Name or SumCost are equal.
        /// </summary>
        protected bool Equals(TElems entity)
        {
           if (entity == null)
                return false;
            return
                Equals(_UnitPos, entity._UnitPos);
        }

        /// <summary>
        /// A null argument or an object of another type becomes null through as, and the protected
        /// overload returns false for it; a subclass instance with the same UnitPos still compares
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TElems);
        }

        /// <summary>
        /// With one field, the 29 multiplier acts on 0 and adds nothing, so the result is just
        /// _UnitPos.GetHashCode(), which for an Int32 is the value itself: UnitPos 42 hashes to 42.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + _UnitPos.GetHashCode();
                return result;
            }
        }
    }
}

/*
 * Holds one band record of nullable start position, length, width and work id for a given UnitPos.
 * There is no separate Id: UnitPos is the identity, so Equals and GetHashCode compare and hash
 * that int only.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TBands
    {
        /// <summary>
        /// Acts as the key; two bands with the same UnitPos are equal even if every measurement
        /// differs.
        /// </summary>
        protected int _UnitPos;

        private Nullable<double> _BegX;
        private Nullable<double> _Length;
        private Nullable<double> _Width;
        private Nullable<int> _WorkID;

        public virtual int UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual Nullable<double> BegX
        {
            get { return _BegX; }
            set { _BegX = value; }
        }

        public virtual Nullable<double> Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public virtual Nullable<double> Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public virtual Nullable<int> WorkID
        {
            get { return _WorkID; }
            set { _WorkID = value; }
        }

        protected bool Equals(TBands entity)
        {
            if (entity == null) return false;
            return object.Equals(_UnitPos, entity._UnitPos);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as TBands);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash derives solely from UnitPos through Utils.SafeGetHashCode; 29 * 0 adds
            // nothing.
            result = 29 * result + Utils.SafeGetHashCode(_UnitPos);
            return result;
        }
    }
}

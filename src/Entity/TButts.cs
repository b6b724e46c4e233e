/*
 * Holds one butt record with form, work, path and segment ids, a start position, length, map value
 * and parametric flag. It has ButtPos and UnitPos fields and also a separate PairIdComponent key,
 * but no method here fills that key from them. Equality and hashing read only Id, which must be
 * assigned from outside.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TButts
    {
        /// <summary>
        /// Null on a new instance; until assigned, all such instances compare equal to each other.
        /// </summary>
        protected PairIdComponent _Id ;
        
 
        /// <summary>
        /// No code here links this field to Id, so changing ButtPos or UnitPos leaves the key as it
        /// was.
        /// </summary>
        private int   _ButtPos ;
        
 
        private int   _UnitPos ;
        
 
        private Nullable<int>   _FormID ;
        
 
        private Nullable<int>   _WorkID ;
        
 
        private Nullable<double>   _BegX ;
        
 
        private Nullable<double>   _Length ;
        
 
        private Nullable<int>   _Map ;
        
 
        private Nullable<int>   _PathID ;
        
 
        private Nullable<int>   _SegmentID ;
        
 
        private bool   _IsParametric ;

        public virtual int ButtPos
        {
            get { return _ButtPos; }
            set { _ButtPos = value; }
        }

        public virtual PairIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual Nullable<int> FormID
        {
            get { return _FormID; }
            set { _FormID = value; }
        }

        public virtual Nullable<int> WorkID
        {
            get { return _WorkID; }
            set { _WorkID = value; }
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

        public virtual Nullable<int> Map
        {
            get { return _Map; }
            set { _Map = value; }
        }

        public virtual Nullable<int> PathID
        {
            get { return _PathID; }
            set { _PathID = value; }
        }

        public virtual Nullable<int> SegmentID
        {
            get { return _SegmentID; }
            set { _SegmentID = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        protected bool Equals(TButts entity)
        {
            if (entity == null) return false;
            // object.Equals returns true for two null keys and otherwise defers to the key's own
            // Equals.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            // Arguments that are not TButts become null through as and yield false.
            return Equals(obj as TButts);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash reflects only Id, matching Equals, and it moves if Id is reassigned after
            // the object is inserted into a hashed collection.
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

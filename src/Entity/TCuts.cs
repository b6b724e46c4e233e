/*
 * Stores one cut record: a nullable path position and depth, ExtrX/Y/Z and PX/PY/PZ values, FlCut,
 * Map and PanLineType integers, and a parametric flag, alongside CutPos and UnitPos. Identity
 * lives in a PairIdComponent that is set from outside rather than derived here. Equals and
 * GetHashCode use that key only and ignore every coordinate.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TCuts
    {
        /// <summary>
        /// Starts null; the class has no SetId, so callers must build and assign the key themselves
        /// before relying on equality or hashing.
        /// </summary>
        protected PairIdComponent _Id ;
        
 
        /// <summary>
        /// CutPos and UnitPos are plain fields here; altering them does not change Id or equality.
        /// </summary>
        private int   _CutPos ;
        
 
        private int   _UnitPos ;
        
 
        private Nullable<int>   _PathPos ;
        
 
        private Nullable<double>   _Depth ;
        
 
        /// <summary>
        /// All nullable doubles default to null, so an unset coordinate is distinguishable from
        /// 0.0.
        /// </summary>
        private Nullable<double>   _ExtrX ;
        
 
        private Nullable<double>   _ExtrY ;
        
 
        private Nullable<double>   _ExtrZ ;
        
 
        private Nullable<double>   _PX ;
        
 
        private Nullable<double>   _PY ;
        
 
        private Nullable<double>   _PZ ;
        
 
        private Nullable<int>   _FlCut ;
        
 
        private Nullable<int>   _Map ;
        
 
        private Nullable<int>   _PanLineType ;
        
 
        private bool   _IsParametric ;

        public virtual int CutPos
        {
            get { return _CutPos; }
            set { _CutPos = value; }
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

        public virtual Nullable<int> PathPos
        {
            get { return _PathPos; }
            set { _PathPos = value; }
        }

        public virtual Nullable<double> Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        public virtual Nullable<double> ExtrX
        {
            get { return _ExtrX; }
            set { _ExtrX = value; }
        }

        public virtual Nullable<double> ExtrY
        {
            get { return _ExtrY; }
            set { _ExtrY = value; }
        }

        public virtual Nullable<double> ExtrZ
        {
            get { return _ExtrZ; }
            set { _ExtrZ = value; }
        }

        public virtual Nullable<double> PX
        {
            get { return _PX; }
            set { _PX = value; }
        }

        public virtual Nullable<double> PY
        {
            get { return _PY; }
            set { _PY = value; }
        }

        public virtual Nullable<double> PZ
        {
            get { return _PZ; }
            set { _PZ = value; }
        }

        public virtual Nullable<int> FlCut
        {
            get { return _FlCut; }
            set { _FlCut = value; }
        }

        public virtual Nullable<int> Map
        {
            get { return _Map; }
            set { _Map = value; }
        }

        public virtual Nullable<int> PanLineType
        {
            get { return _PanLineType; }
            set { _PanLineType = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        protected bool Equals(TCuts entity)
        {
            if (entity == null) return false;
            // Reached only with a non-null entity; two null keys compare equal, and a single null
            // key compares unequal.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            // Same-instance calls return true at once; other types fail through as.
            return Equals(obj as TCuts);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // Only Id feeds the hash, keeping it consistent with Equals; reassigning Id after
            // hashing moves the object to a different bucket.
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

/*
 * Describes one path record with four boolean flags, nullable Length and Square values, and a
 * CutPos. A three-part key that SetId builds from PanelPos, PathID and OrderID is the sole basis
 * for equality and hashing. Set those ints and call SetId before instances are compared.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class ITPaths
    {
        /// <summary>
        /// Null until SetId runs or a key is assigned explicitly; editing PathID, PanelPos or
        /// OrderID afterwards does not update it.
        /// </summary>
        protected TripleIdComponent _Id ;
        
 
        private int   _PathID ;
        
 
        private int   _PanelPos ;
        
 
        private int   _OrderID ;
        
 
        private bool   _IsParametric ;
        
 
        private Nullable<int>   _Length ;
        
 
        private Nullable<int>   _Square ;
        
 
        private bool   _IsTCuts ;
        
 
        private bool   _IsPlanePath ;
        
 
        private int   _CutPos ;
        
 
        private bool   _IsResult ;

        public void SetId()
        {
            // Key1 is PanelPos, not PathID; PanelPos 1, PathID 9 and OrderID 40 yield keys 1, 9
            // and 40, so swapping the first two fields gives a different key.
            Id = new TripleIdComponent {Key1 = PanelPos, Key2 = PathID, Key3 = OrderID};
        }

        public virtual TripleIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int PathID
        {
            get { return _PathID; }
            set { _PathID = value; }
        }

        public virtual int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        public virtual int PanelPos
        {
            get { return _PanelPos; }
            set { _PanelPos = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        public virtual Nullable<int> Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public virtual Nullable<int> Square
        {
            get { return _Square; }
            set { _Square = value; }
        }

        public virtual bool IsTCuts
        {
            get { return _IsTCuts; }
            set { _IsTCuts = value; }
        }

        public virtual bool IsPlanePath
        {
            get { return _IsPlanePath; }
            set { _IsPlanePath = value; }
        }

        public virtual int CutPos
        {
            get { return _CutPos; }
            set { _CutPos = value; }
        }

        public virtual bool IsResult
        {
            get { return _IsResult; }
            set { _IsResult = value; }
        }

        protected bool Equals(ITPaths entity)
        {
            if (entity == null) return false;
            // Compares only the keys; the flags, Length, Square and CutPos never affect equality.
            if (!Equals(_Id, entity._Id)) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            // The reference check returns early for the same instance; other types become null
            // through as and fail.
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ITPaths);
        }

        /// <summary>
        /// With Id still null, the hash is 0.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

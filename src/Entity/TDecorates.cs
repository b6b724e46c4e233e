/*
 * Holds one decorate record with map, order, type and material ids, a type name, a parametric flag
 * and a nullable square, alongside DecoratePos and UnitPos. The PairIdComponent Id is assigned
 * externally and is the only value Equals and GetHashCode consult.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TDecorates
    {
        /// <summary>
        /// Null on construction; unkeyed instances compare equal to one another until each gets its
        /// own key.
        /// </summary>
        protected PairIdComponent _Id ;
        
 
        /// <summary>
        /// This class never copies the field into Id, so editing it leaves equality unchanged.
        /// </summary>
        private int   _DecoratePos ;
        
 
        private int   _UnitPos ;
        
 
        private Nullable<int>   _Map ;
        
 
        private Nullable<int>   _Order ;
        
 
        private Nullable<int>   _TypeID ;
        
 
        private Nullable<int>   _MaterialID ;
        
 
        private string   _TypeName ;
        
 
        private bool   _IsParametric ;
        
 
        /// <summary>
        /// Square is a nullable double here, whereas ITPaths stores Square as a nullable int.
        /// </summary>
        private Nullable<double>   _Square ;

        public virtual int DecoratePos
        {
            get { return _DecoratePos; }
            set { _DecoratePos = value; }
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

        public virtual Nullable<int> Map
        {
            get { return _Map; }
            set { _Map = value; }
        }

        public virtual Nullable<int> Order
        {
            get { return _Order; }
            set { _Order = value; }
        }

        public virtual Nullable<int> TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public virtual Nullable<int> MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        public virtual string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        public virtual Nullable<double> Square
        {
            get { return _Square; }
            set { _Square = value; }
        }

        protected bool Equals(TDecorates entity)
        {
            if (entity == null) return false;
            // Once both keys are non-null, object.Equals defers to the key's own Equals.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as TDecorates);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash depends only on Id through Utils.SafeGetHashCode, so it agrees with Equals.
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }

    }
}

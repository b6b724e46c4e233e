/*
 * Holds one value of a property for an entity, in string, integer or double form, under a
 * composite key built from the entity and property ids. SetId copies EntityID and PropertyID into
 * a new PairIdComponent. Equality and hashing then read only that key, so set the ids and call
 * SetId before instances are compared or hashed.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class ITNPropertyValues
    {
        protected PairIdComponent _Id ;
        
 
        private int   _PropertyID ;
        
 
        private int   _EntityID ;
        
 
        private string   _SValue ;
        
 
        private Nullable<int>   _IValue ;
        
 
        private Nullable<double>   _DValue ;

        /// <summary>
        /// Id is not refreshed when EntityID or PropertyID change, so call this again after editing
        /// them; EntityID 7 and PropertyID 3 give Key1 7 and Key2 3.
        /// </summary>
        public void SetId()
        {
            Id = new PairIdComponent {Key1= EntityID, Key2=PropertyID};
        }

        public virtual PairIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int PropertyID
        {
            get { return _PropertyID; }
            set { _PropertyID = value; }
        }

        public virtual int EntityID
        {
            get { return _EntityID; }
            set { _EntityID = value; }
        }

        public virtual string SValue
        {
            get { return _SValue; }
            set { _SValue = value; }
        }

        public virtual Nullable<int> IValue
        {
            get { return _IValue; }
            set { _IValue = value; }
        }

        public virtual Nullable<double> DValue
        {
            get { return _DValue; }
            set { _DValue = value; }
        }

        protected bool Equals(ITNPropertyValues entity)
        {
            if (entity == null) return false;
            // Two instances that both lack an Id compare equal here, since object.Equals treats
            // two nulls as equal.
            if (!Equals(_Id, entity._Id)) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ITNPropertyValues);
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

/*
 * Holds one property value for an entity in string, integer or double form, keyed by a
 * PairIdComponent. Unlike ITNPropertyValues it has no SetId, so PropertyID and EntityID are
 * separate fields and the caller must build and assign the key; equality uses only that key.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TNPropertyValues
    {
        /// <summary>
        /// Null until assigned; two unkeyed instances count as equal under Equals.
        /// </summary>
        protected PairIdComponent _Id ;
        
 
        /// <summary>
        /// Changing PropertyID or EntityID does not touch Id, so equality can disagree with these
        /// fields if they are edited after the key is set.
        /// </summary>
        private int   _PropertyID ;
        
 
        private int   _EntityID ;
        
 
        private string   _SValue ;
        
 
        private Nullable<int>   _IValue ;
        
 
        private Nullable<double>   _DValue ;

        public virtual int PropertyID
        {
            get { return _PropertyID; }
            set { _PropertyID = value; }
        }

        public virtual PairIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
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

        protected bool Equals(TNPropertyValues entity)
        {
            if (entity == null) return false;
            // Once entity is non-null, two non-null keys are compared with the key type's own
            // Equals.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as TNPropertyValues);
        }

        /// <summary>
        /// With Id still null, the hash is 0; assign Id before adding the object to a hashed
        /// collection, as a later Id changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

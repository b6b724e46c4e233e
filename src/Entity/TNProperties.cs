/*
 * Stores one property definition with an identifier, type name and id, type value id, status, name
 * and mode. The fields mirror ITNProperties, but this is a separate type, so an instance never
 * compares equal to an ITNProperties even with a matching Id. Equality and hashing rest on the int
 * Id only.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TNProperties
    {
        /// <summary>
        /// Defaults to 0, so two new instances that have not been given an Id already compare
        /// equal.
        /// </summary>
        protected int _Id ;

 
        private string   _Ident ;
        
 
        private string   _TypeName ;
        
 
        private Nullable<int>   _TypeID ;
        
 
        private Nullable<int>   _TypeValueID ;
        
 
        private Nullable<int>   _StatusID ;
        
 
        private string   _Name ;
        
 
        private Nullable<int>   _Mode ;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Ident
        {
            get { return _Ident; }
            set { _Ident = value; }
        }

        public virtual string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public virtual Nullable<int> TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public virtual Nullable<int> TypeValueID
        {
            get { return _TypeValueID; }
            set { _TypeValueID = value; }
        }

        public virtual Nullable<int> StatusID
        {
            get { return _StatusID; }
            set { _StatusID = value; }
        }

        public virtual string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual Nullable<int> Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        protected bool Equals(TNProperties entity)
        {
            if (entity == null) return false;
            // Boxed ints compare by value through object.Equals.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as TNProperties);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // Uses int.GetHashCode directly, which returns the value itself: Id 8 hashes to 29 * 0
            // + 8 = 8.
            result = 29 * result + _Id.GetHashCode();
            return result;
        }
    }
}

/*
 * Carries one record of named items with nullable links to a type, group, kind, units and parent,
 * each paired with a display name, plus an article string, price and level. The properties only
 * store and return fields; no value is checked or derived. Identity rests on Id alone: Equals and
 * GetHashCode read only _Id, so instances with equal Id compare equal and hash alike regardless of
 * the other fields.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class ITNNomenclature
    {
        /// <summary>
        /// Only field used for equality and hashing; changing it while the object sits in a hashed
        /// set or serves as a dictionary key leaves it filed under the old hash.
        /// </summary>
        protected int _Id ;

 
        private string   _Name ;
        
 
        /// <summary>
        /// Nullable id fields start as null, meaning no value was set, whereas _Id starts at 0.
        /// </summary>
        private Nullable<int>   _MatTypeID ;
        
 
        private string   _MatTypeName ;
        
 
        private Nullable<int>   _GroupID ;
        
 
        private string   _GroupName ;
        
 
        private Nullable<int>   _KindID ;
        
 
        private string   _KindName ;
        
 
        private string   _Article ;
        
 
        private Nullable<int>   _UnitsID ;
        
 
        private string   _UnitsName ;
        
 
        private Nullable<decimal>   _Price ;
        
 
        private Nullable<int>   _ParentID ;
        
 
        private Nullable<int>   _GLevel ;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual Nullable<int> MatTypeID
        {
            get { return _MatTypeID; }
            set { _MatTypeID = value; }
        }

        public virtual string MatTypeName
        {
            get { return _MatTypeName; }
            set { _MatTypeName = value; }
        }

        public virtual Nullable<int> GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }

        public virtual string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

        public virtual Nullable<int> KindID
        {
            get { return _KindID; }
            set { _KindID = value; }
        }

        public virtual string KindName
        {
            get { return _KindName; }
            set { _KindName = value; }
        }

        public virtual string Article
        {
            get { return _Article; }
            set { _Article = value; }
        }

        public virtual Nullable<int> UnitsID
        {
            get { return _UnitsID; }
            set { _UnitsID = value; }
        }

        public virtual string UnitsName
        {
            get { return _UnitsName; }
            set { _UnitsName = value; }
        }

        public virtual Nullable<decimal> Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        public virtual Nullable<int> ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        public virtual Nullable<int> GLevel
        {
            get { return _GLevel; }
            set { _GLevel = value; }
        }

        protected bool Equals(ITNNomenclature entity)
        {
            if (entity == null) return false;
            // With two arguments this binds to the static object.Equals, which boxes both ints and
            // compares their values.
            if (!Equals(_Id, entity._Id)) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            // A null obj, or one of another type, becomes null through as, and the typed overload
            // then returns false.
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ITNNomenclature);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // For an int, GetHashCode returns the value itself, so Id 12 gives 29 * 0 + 12 = 12.
            result = 29 * result + _Id.GetHashCode();
            return result;
        }
    }
}

/*
 * Stores an Id together with a NextId counter and an IsSync flag; nothing here advances NextId or
 * sets IsSync, so callers maintain both. Equality and hashing use Id only.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class _AssignedIdTable
    {
        protected int _Id ;
        
        /// <summary>
        /// Protected like _Id, so subclasses can read it directly, but it is left out of equality.
        /// </summary>
        protected int _NextId ;
        
 
     
        private bool   _IsSync ;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int NextId
        {
            get { return _NextId; }
            set { _NextId = value; }
        }

        public virtual bool IsSync
        {
            get { return _IsSync; }
            set { _IsSync = value; }
        }

        protected bool Equals(_AssignedIdTable entity)
        {
            if (entity == null) return false;
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as _AssignedIdTable);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // Id 3 hashes to 29 * 0 + 3 = 3.
            result = 29 * result + _Id.GetHashCode();
            return result;
        }
    }
}

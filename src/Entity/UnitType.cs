/*
 * Holds one unit type, an Id and a title, with equality and hashing by Id only.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class UnitType
    {
        protected int _Id ;

        /// <summary>
        /// Unlike the other members, IsModified is an auto-property and not virtual, and it plays
        /// no part in Equals or GetHashCode; it starts false.
        /// </summary>
        public bool IsModified { get; set; }

        private string   _Title ;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        protected bool Equals(UnitType entity)
        {
            if (entity == null) return false;
            // Boxed ints compare by value.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as UnitType);
        }

        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

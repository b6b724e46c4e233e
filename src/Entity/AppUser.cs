/*
 * Holds a user record with an Id, a system name and first and last names, and bases identity on
 * the Id alone. Equals and GetHashCode read only _Id, so hashed collections treat two instances
 * with the same Id as one.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class AppUser
    {
        protected int _Id;
        private string _SystemName;
        private string _FirstName;
        private string _LastName;

        /// <summary>
        /// No setter in this class touches this flag, so it changes only when a caller assigns it.
        /// </summary>
        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string SystemName
        {
            get { return _SystemName; }
            set { _SystemName = value; }
        }

        public virtual string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        public virtual string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }


        /// <summary>
        /// This resolves to the static object.Equals on two boxed ints, so it compares Id values.
        /// Two users still at Id 0 count as equal.
        /// </summary>
        protected bool Equals(AppUser entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as AppUser);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }
}

/*
 * Holds one Versions row, an Id with a Description string, as a serializable object identified by
 * Id alone. Equals and GetHashCode read only _Id, and the hash is the Id value itself, so Id 2
 * hashes to 2.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class Versions
    {
        protected Int32 _Id;
        private String _Description;


        public virtual Int32 Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual String Description
        {
            get { return _Description; }
            set { _Description = value; }
        }


        /// <summary>
        /// Two versions with the same Id but different Descriptions compare equal.
        /// </summary>
        protected bool Equals(Versions entity)
        {
            if (entity == null)
                return false;
            return
                Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as Versions);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + _Id.GetHashCode();
                return result;
            }
        }
    }
}

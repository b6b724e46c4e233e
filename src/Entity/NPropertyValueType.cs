/*
 * Holds a value type for NProperty as an Id and a title. Two instances are equal exactly when
 * their Ids match, and the hash follows the Id.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class NPropertyValueType
    {
        protected int _Id;
        private string _Title;

        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { this._Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { this._Title = value; }
        }

        protected bool Equals(NPropertyValueType entity)
        {
            if (entity == null) return false;
            // entity is null here when Equals(object) was given something that is not an
            // NPropertyValueType.
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            return Equals(obj as NPropertyValueType);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash is the hash of _Id, as 29 * 0 contributes nothing.
            result = 29*result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

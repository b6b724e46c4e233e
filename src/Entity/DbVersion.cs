/*
 * Holds one version row, a version number and description keyed by Id. Equality and hashing rest
 * on Id alone, so two instances with the same Id match whatever their other fields hold.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class DbVersion
    {
        protected int _Id;

        private int _VersionID;
        private string _Description;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int VersionID
        {
            get { return _VersionID; }
            set { _VersionID = value; }
        }

        public virtual string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        protected bool Equals(DbVersion entity)
        {
            if (entity == null) return false;
            // object.Equals boxes both ints and compares their values, so Id 4 equals Id 4 even
            // across separate instances.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as DbVersion);
        }

        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

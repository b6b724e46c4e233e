/*
 * Holds one Upgrades row as a serializable object with virtual pass-through properties, identified
 * by Id alone. VersionID, USort, SQLCommands and CreateDate are carried as data and never read by
 * Equals or GetHashCode.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// this table is container for generic persistent objects;
    ///</summary>
    [Serializable]
    public class Upgrades
    {
        protected Int32 _Id;
        /// <summary>
        /// VersionID is non-nullable, so an unset upgrade reads version 0.
        /// </summary>
        private Int32 _VersionID;
        private Int32 _USort;
        private String _SQLCommands;
        /// <summary>
        /// A non-nullable DateTime, so an instance that has not been set holds DateTime.MinValue.
        /// </summary>
        private DateTime _CreateDate;


        public virtual Int32 Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual Int32 VersionID
        {
            get { return _VersionID; }
            set { _VersionID = value; }
        }

        public virtual Int32 USort
        {
            get { return _USort; }
            set { _USort = value; }
        }

        public virtual DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public virtual String SQLCommands
        {
            get { return _SQLCommands; }
            set { _SQLCommands = value; }
        }


        protected bool Equals(Upgrades entity)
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
            return Equals(obj as Upgrades);
        }

        /// <summary>
        /// Reduces to _Id.GetHashCode(), the Id itself, because 29 times 0 adds nothing: Id 5
        /// hashes to 5.
        /// </summary>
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

/*
 * Holds a titled record with an IdTable string, compared and hashed by its integer Id only.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class ReportEntity
    {
        protected int _Id;
        private string _Title;
        /// <summary>
        /// IdTable is a free string with no checks, and it takes no part in equality.
        /// </summary>
        private string _IdTable;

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

        public virtual string IdTable
        {
            get { return _IdTable; }
            set { this._IdTable = value; }
        }

        protected bool Equals(ReportEntity entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            // Anything that is not a ReportEntity becomes null through the cast and compares
            // unequal.
            return Equals(obj as ReportEntity);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // Starts at 0, so the result is just the hash of _Id.
            result = 29*result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

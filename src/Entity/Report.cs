/*
 * Holds a report record: title, file name and an EntityID number, with equality and hashing by Id
 * alone. IsModified is a plain flag that no setter here updates.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class Report
    {
        protected int _Id;
        private string _Title;
        private string _FileName;
        private int _EntityID;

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

        public virtual string FileName
        {
            get { return _FileName; }
            set { this._FileName = value; }
        }

        public virtual int EntityID
        {
            get { return _EntityID; }
            set { this._EntityID = value; }
        }

		protected bool Equals(Report entity)
		{
			if (entity == null)
				return false;
			// Equal Ids mean equal reports even when Title, FileName or EntityID differ.
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			return Equals(obj as Report);
		}

		public override int GetHashCode()
		{
			int result = 0;
			// The hash is the hash of _Id, which matches Equals, since Equals also looks only at
			// the Id.
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

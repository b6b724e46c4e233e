/*
 * Holds a material type as an Id and a title, compared and hashed by Id only.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class MaterialType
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

		protected bool Equals(MaterialType entity)
		{
			if (entity == null)
				return false;
			// Compares the two ints by value after boxing, so separate instances with the same Id
			// are equal.
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			return Equals(obj as MaterialType);
		}

		public override int GetHashCode()
		{
			int result = 0;
			// Starting from 0, 29 * result adds nothing, so the hash is the hash of _Id.
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

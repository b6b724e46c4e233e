/*
 * Links one NProperty to one Sheet under its own Id. Equality and hashing use only that Id, not
 * the pair of linked objects, so two links to the same sheet and property with different Ids are
 * unequal.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class SheetProperty
    {
        protected int _Id;
        private NProperty _NProperty;
        private Sheet _Sheet;

        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { this._Id = value; }
        }

        public virtual NProperty NProperty
        {
            get { return _NProperty; }
            set { this._NProperty = value; }
        }

        public virtual Sheet Sheet
        {
            get { return _Sheet; }
            set { this._Sheet = value; }
        }

		protected bool Equals(SheetProperty entity)
		{
			if (entity == null)
				return false;
			// Both references may be null; only the Ids are compared.
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			return Equals(obj as SheetProperty);
		}

		public override int GetHashCode()
		{
			int result = 0;
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

/*
 * Holds a sheet type as an Id and a title, compared and hashed by Id only.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class SheetType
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

		protected bool Equals(SheetType entity)
		{
			if (entity == null)
				return false;
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			// Reference check first; a non-SheetType argument becomes null and returns false.
			if (this == obj)
				return true;
			return Equals(obj as SheetType);
		}

		public override int GetHashCode()
		{
			int result = 0;
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

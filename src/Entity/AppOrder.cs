/*
 * Holds one order: its title, date, number, customer and archived flag, each kept in a backing
 * field behind a virtual property. A new instance gets a default title from Utils.GetString and
 * the current local time as its order date. Equality and hashing rest on Id alone, so two
 * instances with the same Id are equal whatever their other fields hold.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class AppOrder
    {
        protected int _Id;
        private string _Title;
        private DateTime? _OrderDate;
        private string _OrderNumber;
        private Customer _Customer;
        private bool _IsArchived;

        public AppOrder()
        {
            this.Title = Utils.GetString("ORDER");
            this.OrderDate = DateTime.Now;
        }

        /// <summary>
        /// Set and cleared only by callers; none of the property setters here touch it.
        /// </summary>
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

        public virtual DateTime? OrderDate
        {
            get { return _OrderDate; }
            set { this._OrderDate = value; }
        }

        public virtual string OrderNumber
        {
            get { return _OrderNumber; }
            set { this._OrderNumber = value; }
        }

        public virtual Customer Customer
        {
            get { return _Customer; }
            set { this._Customer = value; }
        }

        public virtual bool IsArchived
        {
            get { return _IsArchived; }
            set { this._IsArchived = value; }
        }

		protected bool Equals(AppOrder entity)
		{
			if (entity == null)
				return false;
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			// Reference check first, then the cast: an object that is not an AppOrder becomes null
			// and the typed overload returns false.
			if (this == obj)
				return true;
			return Equals(obj as AppOrder);
		}

		public override int GetHashCode()
		{
			int result = 0;
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

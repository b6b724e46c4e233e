/*
 * Holds a customer's title, contact details and extra notes. Equality and hash code depend only on
 * the Id, and a new customer gets a default title from Utils.GetString.
 */
using System;
using System.Text;

namespace DataManager.Entity
{
    [Serializable]
    public class Customer
    {
        protected int _Id;
        private string _Title;
        private string _ContactInfo;
        private string _AdditionalInfo;

        public Customer()
        {
            // The title is set at construction, so a fresh customer has one before any assignment.
            // ContactInfo and AdditionalInfo stay null until set.
            Title = Utils.GetString("CUSTOMER");
        }

        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public virtual string ContactInfo
        {
            get { return _ContactInfo; }
            set { _ContactInfo = value; }
        }

        public virtual string AdditionalInfo
        {
            get { return _AdditionalInfo; }
            set { _AdditionalInfo = value; }
        }

        /// <summary>
        /// All fields but Id are ignored, so two customers with the same Id and different titles
        /// are equal. A null or non-Customer argument, turned into null by the as-cast below, gives
        /// false.
        /// </summary>
        protected bool Equals(Customer entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Customer);
        }

        /// <summary>
        /// 0 * 29 adds nothing, so the result is just Utils.SafeGetHashCode(_Id).
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }
}

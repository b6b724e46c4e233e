/*
 * Carries the descriptive details of one order: name, number, customer, contact strings, firm,
 * salon, acceptor, executor, free-form notes and three nullable dates. Nothing is validated or
 * formatted, so strings may be null or empty and dates may be unset. Identity is the int Id alone;
 * Equals and GetHashCode ignore every detail field, so two records with the same Id but different
 * customers compare equal.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class TOrderInfo
    {
        /// <summary>
        /// Starts at 0, so new instances that have not been given an Id all equal each other and
        /// share hash 0.
        /// </summary>
        protected int _Id ;
        
 
        private string   _OrderName ;
        
 
        private string   _OrderNumber ;
        
 
        private string   _Customer ;
        
 
        private string   _Address ;
        
 
        private string   _TelephoneNumber ;
        
 
        /// <summary>
        /// Nullable dates separate an unset date, which is null, from DateTime.MinValue, the
        /// default a plain DateTime field would take.
        /// </summary>
        private Nullable<System.DateTime>   _OrderData ;
        
 
        private Nullable<System.DateTime>   _OrderExpirationData ;
        
 
        private string   _Firm ;
        
 
        private string   _Salon ;
        
 
        private string   _Acceptor ;
        
 
        private string   _Executor ;
        
 
        private string   _AdditionalInfo ;
        
 
        /// <summary>
        /// Like the other dates, ToWorking is null until set and takes no part in equality.
        /// </summary>
        private Nullable<System.DateTime>   _ToWorking ;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string OrderName
        {
            get { return _OrderName; }
            set { _OrderName = value; }
        }

        public virtual string OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }

        public virtual string Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        public virtual string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public virtual string TelephoneNumber
        {
            get { return _TelephoneNumber; }
            set { _TelephoneNumber = value; }
        }

        public virtual Nullable<System.DateTime> OrderData
        {
            get { return _OrderData; }
            set { _OrderData = value; }
        }

        public virtual Nullable<System.DateTime> OrderExpirationData
        {
            get { return _OrderExpirationData; }
            set { _OrderExpirationData = value; }
        }

        public virtual string Firm
        {
            get { return _Firm; }
            set { _Firm = value; }
        }

        public virtual string Salon
        {
            get { return _Salon; }
            set { _Salon = value; }
        }

        public virtual string Acceptor
        {
            get { return _Acceptor; }
            set { _Acceptor = value; }
        }

        public virtual string Executor
        {
            get { return _Executor; }
            set { _Executor = value; }
        }

        public virtual string AdditionalInfo
        {
            get { return _AdditionalInfo; }
            set { _AdditionalInfo = value; }
        }

        public virtual Nullable<System.DateTime> ToWorking
        {
            get { return _ToWorking; }
            set { _ToWorking = value; }
        }

        protected bool Equals(TOrderInfo entity)
        {
            if (entity == null) return false;
            // Boxed ints are compared by value, so distinct instances with Id 15 are equal.
            return object.Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            // A null argument, or any object that is not a TOrderInfo, turns into null through as
            // and yields false.
            return Equals(obj as TOrderInfo);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // int.GetHashCode returns the value, so Id 15 hashes to 29 * 0 + 15 = 15.
            result = 29 * result + _Id.GetHashCode();
            return result;
        }
    }
}

/*
 * Stores the header of one order: name and number, customer contact text, firm, salon, acceptor,
 * executor, extra notes, and optional dates for the order, its expiry and going to work. Unlike
 * the other IT rows it has no composite key and no SetId. OrderID is both the key and an ordinary
 * settable property, and it alone decides equality and the hash.
 */
using System;

namespace DataManager.Entity
{
	[Serializable]
	public class ITOrderInfo {

		protected int _OrderID;
		private string _OrderName;
		private string _OrderNumber;
		private string _Customer;
		private string _Address;
		private string _TelephoneNumber;
		private DateTime? _OrderData;
		private DateTime? _OrderExpirationData;
		private string _Firm;
		private string _Salon;
		private string _Acceptor;
		private string _Executor;
		private string _AdditionalInfo;
		private DateTime? _ToWorking;
		
		public virtual int OrderID {
			get { return _OrderID; }
			set { _OrderID = value; }
		}
		
		public virtual string OrderName {
			get { return _OrderName; }
			set { _OrderName = value; }
		}
		
		public virtual string OrderNumber {
			get { return _OrderNumber; }
			set { _OrderNumber = value; }
		}
		
		public virtual string Customer {
			get { return _Customer; }
			set { _Customer = value; }
		}
		
		public virtual string Address {
			get { return _Address; }
			set { _Address = value; }
		}
		
		public virtual string TelephoneNumber {
			get { return _TelephoneNumber; }
			set { _TelephoneNumber = value; }
		}
		
		public virtual DateTime? OrderData {
			get { return _OrderData; }
			set { _OrderData = value; }
		}
		
		public virtual DateTime? OrderExpirationData {
			get { return _OrderExpirationData; }
			set { _OrderExpirationData = value; }
		}
		
		public virtual string Firm {
			get { return _Firm; }
			set { _Firm = value; }
		}
		
		public virtual string Salon {
			get { return _Salon; }
			set { _Salon = value; }
		}
		
		public virtual string Acceptor {
			get { return _Acceptor; }
			set { _Acceptor = value; }
		}
		
		public virtual string Executor {
			get { return _Executor; }
			set { _Executor = value; }
		}
		
		public virtual string AdditionalInfo {
			get { return _AdditionalInfo; }
			set { _AdditionalInfo = value; }
		}
		
		public virtual DateTime? ToWorking {
			get { return _ToWorking; }
			set { _ToWorking = value; }
		}
		
		/// <summary>
		/// The early return on a mismatch gives the same result as returning object.Equals on the
		/// two OrderIDs.
		/// </summary>
		protected bool Equals(ITOrderInfo entity) {
			if (entity == null) {
				return false;
			}

			if (!object.Equals(_OrderID, entity._OrderID)) {
				return false;
			}
			
			return true;
		}
		
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as ITOrderInfo);
		}
		
		/// <summary>
		/// Calls int.GetHashCode directly instead of Utils.SafeGetHashCode; for an int this is the
		/// value itself, so OrderID 15 hashes to 0 * 29 + 15 = 15.
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + _OrderID.GetHashCode();
			return result;
		}
	}
}

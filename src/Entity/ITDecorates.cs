/*
 * Row keyed by UnitPos, DecoratePos and OrderID through SetId. It carries optional Map, Order,
 * TypeID, MaterialID and Square values, with null meaning unset, plus a TypeName and an
 * IsParametric flag. Equals and GetHashCode read only Id, so the non-key values can change freely,
 * but a change to a key property takes effect only after SetId is called again.
 */
using System;

namespace DataManager.Entity
{
	[Serializable]
	public class ITDecorates {

		protected TripleIdComponent _Id;
		private int _DecoratePos;
		private int _OrderID;
		private int _UnitPos;
		private int? _Map;
		private int? _Order;
		private int? _TypeID;
		private int? _MaterialID;
		private string _TypeName;
		private bool _IsParametric;
		private double? _Square;
		/// <summary>
		/// Builds Id with Key1 UnitPos, Key2 DecoratePos and Key3 OrderID; for example, UnitPos 2,
		/// DecoratePos 3 and OrderID 42 give (2, 3, 42).
		/// </summary>
		public void SetId()
		{
			Id = new TripleIdComponent { Key1 = UnitPos, Key2 = DecoratePos, Key3 = OrderID };
		}
		
		public virtual int DecoratePos {
			get { return _DecoratePos; }
			set { _DecoratePos = value; }
		}
		
		public virtual TripleIdComponent Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual int OrderID {
			get { return _OrderID; }
			set { _OrderID = value; }
		}
		
		public virtual int UnitPos {
			get { return _UnitPos; }
			set { _UnitPos = value; }
		}
		
		public virtual int? Map {
			get { return _Map; }
			set { _Map = value; }
		}
		
		public virtual int? Order {
			get { return _Order; }
			set { _Order = value; }
		}
		
		public virtual int? TypeID {
			get { return _TypeID; }
			set { _TypeID = value; }
		}
		
		public virtual int? MaterialID {
			get { return _MaterialID; }
			set { _MaterialID = value; }
		}
		
		public virtual string TypeName {
			get { return _TypeName; }
			set { _TypeName = value; }
		}
		
		public virtual bool IsParametric {
			get { return _IsParametric; }
			set { _IsParametric = value; }
		}
		
		public virtual double? Square {
			get { return _Square; }
			set { _Square = value; }
		}
		
		protected bool Equals(ITDecorates entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		/// <summary>
		/// Another type becomes null through the as cast and so compares false.
		/// </summary>
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as ITDecorates);
		}
		
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

/*
 * Row keyed by three values, UnitPos, ButtPos and OrderID, which SetId combines into Id. The other
 * values are optional, with null meaning unset, plus an IsParametric flag. Equals and GetHashCode
 * read only Id, so SetId must run before objects are compared or put in a hash set, and again
 * after any key property changes.
 */
using System;

namespace DataManager.Entity
{
	[Serializable]
	public class ITButts {

		protected TripleIdComponent _Id;
		private int _ButtPos;
		private int _OrderID;
		private int _UnitPos;
		private int? _FormID;
		private int? _WorkID;
		private double? _BegX;
		private double? _Length;
		private int? _Map;
		private int? _PathID;
		private int? _SegmentID;
		private bool _IsParametric;
		/// <summary>
		/// The key order differs from the field order: Key1 is UnitPos, Key2 ButtPos and Key3
		/// OrderID. For example, UnitPos 2, ButtPos 5 and OrderID 42 give (2, 5, 42).
		/// </summary>
		public void SetId()
		{
			Id = new TripleIdComponent { Key1 = UnitPos, Key2 = ButtPos, Key3 = OrderID };
		}
		
		public virtual int ButtPos {
			get { return _ButtPos; }
			set { _ButtPos = value; }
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
		
		public virtual int? FormID {
			get { return _FormID; }
			set { _FormID = value; }
		}
		
		public virtual int? WorkID {
			get { return _WorkID; }
			set { _WorkID = value; }
		}
		
		public virtual double? BegX {
			get { return _BegX; }
			set { _BegX = value; }
		}
		
		public virtual double? Length {
			get { return _Length; }
			set { _Length = value; }
		}
		
		public virtual int? Map {
			get { return _Map; }
			set { _Map = value; }
		}
		
		public virtual int? PathID {
			get { return _PathID; }
			set { _PathID = value; }
		}
		
		public virtual int? SegmentID {
			get { return _SegmentID; }
			set { _SegmentID = value; }
		}
		
		public virtual bool IsParametric {
			get { return _IsParametric; }
			set { _IsParametric = value; }
		}
		
		protected bool Equals(ITButts entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as ITButts);
		}
		
		/// <summary>
		/// The hash is SafeGetHashCode(_Id) alone, since 29 * 0 is 0.
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

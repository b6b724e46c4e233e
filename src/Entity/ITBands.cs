/*
 * Row keyed by the pair UnitPos and OrderID, with optional BegX, Length, Width and WorkID values
 * where null means unset. The key does not follow those two properties; it is built only when
 * SetId is called.
 */
using System;

namespace DataManager.Entity
{
	[Serializable]
	public class ITBands {

		protected PairIdComponent _Id;
		private int _OrderID;
		private int _UnitPos;
		private double? _BegX;
		private double? _Length;
		private double? _Width;
		private int? _WorkID;
		/// <summary>
		/// Call this once UnitPos and OrderID hold their final values; for example, UnitPos 3 and
		/// OrderID 42 give Key1 3 and Key2 42. Later changes to either property leave Id unchanged.
		/// </summary>
		public void SetId()
		{
			Id = new PairIdComponent { Key1 = UnitPos, Key2 = OrderID };
		}
		
		public virtual PairIdComponent Id {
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
		
		public virtual double? BegX {
			get { return _BegX; }
			set { _BegX = value; }
		}
		
		public virtual double? Length {
			get { return _Length; }
			set { _Length = value; }
		}
		
		public virtual double? Width {
			get { return _Width; }
			set { _Width = value; }
		}
		
		public virtual int? WorkID {
			get { return _WorkID; }
			set { _WorkID = value; }
		}
		
		protected bool Equals(ITBands entity) {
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
			return Equals(obj as ITBands);
		}
		
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

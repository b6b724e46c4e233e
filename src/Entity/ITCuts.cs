/*
 * Row keyed by UnitPos, CutPos and OrderID, which SetId folds into a TripleIdComponent. The other
 * values (PathPos, Depth, ExtrX/ExtrY/ExtrZ, PX/PY/PZ, FlCut, Map, PanLineType) are optional, with
 * null meaning unset, plus an IsParametric flag. Equality and hashing rest only on Id, so Id must
 * be set, through SetId or directly, before instances are compared, and rebuilt whenever a key
 * property changes.
 */
using System;

namespace DataManager.Entity
{
	[Serializable]
	public class ITCuts {

		protected TripleIdComponent _Id;
		private int _CutPos;
		private int _UnitPos;
		private int _OrderID;
		private int? _PathPos;
		private double? _Depth;
		private double? _ExtrX;
		private double? _ExtrY;
		private double? _ExtrZ;
		private double? _PX;
		private double? _PY;
		private double? _PZ;
		private int? _FlCut;
		private int? _Map;
		private int? _PanLineType;
		private bool _IsParametric;
		/// <summary>
		/// Key1 is UnitPos, Key2 CutPos and Key3 OrderID; for example, UnitPos 1, CutPos 4 and
		/// OrderID 42 give (1, 4, 42). The result is a snapshot and is not linked to the
		/// properties.
		/// </summary>
		public void SetId()
		{
			Id = new TripleIdComponent { Key1 = UnitPos, Key2 = CutPos, Key3 = OrderID };
		}
		
		public virtual int CutPos {
			get { return _CutPos; }
			set { _CutPos = value; }
		}
		
		public virtual int OrderID {
			get { return _OrderID; }
			set { _OrderID = value; }
		}
		
		public virtual TripleIdComponent Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual int UnitPos {
			get { return _UnitPos; }
			set { _UnitPos = value; }
		}
		
		public virtual int? PathPos {
			get { return _PathPos; }
			set { _PathPos = value; }
		}
		
		public virtual double? Depth {
			get { return _Depth; }
			set { _Depth = value; }
		}
		
		public virtual double? ExtrX {
			get { return _ExtrX; }
			set { _ExtrX = value; }
		}
		
		public virtual double? ExtrY {
			get { return _ExtrY; }
			set { _ExtrY = value; }
		}
		
		public virtual double? ExtrZ {
			get { return _ExtrZ; }
			set { _ExtrZ = value; }
		}
		
		public virtual double? PX {
			get { return _PX; }
			set { _PX = value; }
		}
		
		public virtual double? PY {
			get { return _PY; }
			set { _PY = value; }
		}
		
		public virtual double? PZ {
			get { return _PZ; }
			set { _PZ = value; }
		}
		
		public virtual int? FlCut {
			get { return _FlCut; }
			set { _FlCut = value; }
		}
		
		public virtual int? Map {
			get { return _Map; }
			set { _Map = value; }
		}
		
		public virtual int? PanLineType {
			get { return _PanLineType; }
			set { _PanLineType = value; }
		}
		
		public virtual bool IsParametric {
			get { return _IsParametric; }
			set { _IsParametric = value; }
		}
		
		/// <summary>
		/// Delegates to object.Equals, so the comparison is whatever TripleIdComponent defines as
		/// equality.
		/// </summary>
		protected bool Equals(ITCuts entity) {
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
			return Equals(obj as ITCuts);
		}
		
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

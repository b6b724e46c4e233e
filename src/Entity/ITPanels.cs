/*
 * Row describing one panel of an order unit, keyed by UnitPos and OrderID through SetId. It holds
 * optional sizes (Length, Width, PlaneLength, PlaneWidth, Thickness), Dir, MajorPlace, FormType,
 * CutB to CutE and MinPlaneX/MinPlaneY, plus flags and a FigurPiece string. Most optional values
 * start as null, but the constructor sets MinPlaneX and MinPlaneY to 0.0. Equality and hashing
 * rest only on Id, so SetId must be called once the key properties are final.
 */
using System;
using System.Windows;

namespace DataManager.Entity
{
	[Serializable]
	public class ITPanels {

		protected PairIdComponent _Id;
		private int _OrderID;
		private int _UnitPos;
		private double? _Length;
		private double? _Width;
		private double? _PlaneLength;
		private double? _PlaneWidth;
		private double? _Dir;
		private double? _Thickness;
		private bool _CurvePath;
		private int? _MajorPlace;
		private int? _FormType;
		private bool _IsParametric;
		private string _FigurPiece;
		private double? _CutB;
		private double? _CutC;
		private double? _CutD;
		private double? _CutE;
		private double? _MinPlaneX;
		private double? _MinPlaneY;
		private bool _IsIncise;
		/// <summary>
		/// Gives MinPlaneX and MinPlaneY 0.0 rather than null, so a new panel reports a value for
		/// both; the other nullable fields stay null until assigned.
		/// </summary>
		public ITPanels()
		{
			MinPlaneX = 0.0;
			MinPlaneY = 0.0;
		}

		/// <summary>
		/// Key1 is UnitPos and Key2 is OrderID; for example, UnitPos 4 and OrderID 42 give (4, 42).
		/// Id does not follow later changes to either property.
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
		
		public virtual double? Length {
			get { return _Length; }
			set { _Length = value; }
		}
		
		public virtual double? Width {
			get { return _Width; }
			set { _Width = value; }
		}
		
		public virtual double? PlaneLength {
			get { return _PlaneLength; }
			set { _PlaneLength = value; }
		}
		
		public virtual double? PlaneWidth {
			get { return _PlaneWidth; }
			set { _PlaneWidth = value; }
		}
		
		public virtual double? Dir {
			get { return _Dir; }
			set { _Dir = value; }
		}
		
		public virtual double? Thickness {
			get { return _Thickness; }
			set { _Thickness = value; }
		}
		
		public virtual bool CurvePath {
			get { return _CurvePath; }
			set { _CurvePath = value; }
		}
		
		public virtual int? MajorPlace {
			get { return _MajorPlace; }
			set { _MajorPlace = value; }
		}
		
		public virtual int? FormType {
			get { return _FormType; }
			set { _FormType = value; }
		}
		
		public virtual bool IsParametric {
			get { return _IsParametric; }
			set { _IsParametric = value; }
		}
		
		public virtual string FigurPiece {
			get { return _FigurPiece; }
			set { _FigurPiece = value; }
		}
		
		public virtual double? CutB {
			get { return _CutB; }
			set { _CutB = value; }
		}
		
		public virtual double? CutC {
			get { return _CutC; }
			set { _CutC = value; }
		}
		
		public virtual double? CutD {
			get { return _CutD; }
			set { _CutD = value; }
		}
		
		public virtual double? CutE {
			get { return _CutE; }
			set { _CutE = value; }
		}
		
		public virtual bool IsIncise {
			get { return _IsIncise; }
			set { _IsIncise = value; }
		}
		
		public virtual double? MinPlaneX {
			get { return _MinPlaneX; }
			set { _MinPlaneX = value; }
		}
		
		public virtual double? MinPlaneY {
			get { return _MinPlaneY; }
			set { _MinPlaneY = value; }
		}
		
		/// <summary>
		/// Checks for null first and then compares the key, which gives the same result as the
		/// other entities' single object.Equals on _Id.
		/// </summary>
		protected bool Equals(ITPanels entity) {
			if (entity == null) {
				return false;
			}

			if (!object.Equals(_Id, entity._Id)) {
				return false;
			}
			
			return true;
		}
		
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as ITPanels);
		}
		
		/// <summary>
		/// The hash is SafeGetHashCode(_Id) alone, since result starts at 0.
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

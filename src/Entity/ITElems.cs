/*
 * Holds one element row of an order, keyed by a composite Id built from UnitPos and OrderID. Most
 * columns are nullable get/set pairs with no checks, so any combination of values can be stored.
 * Callers set UnitPos and OrderID, then call SetId. Equals and GetHashCode look only at that Id,
 * never at the position fields themselves. If the positions change later, Id keeps the old pair
 * until SetId runs again.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class ITElems
    {
        /// <summary>
        /// Stays null until SetId or the Id setter assigns it. Equality and hashing read only this
        /// field.
        /// </summary>
        protected PairIdComponent _Id;
        private int _OrderID;
        private int _UnitPos;
        /// <summary>
        /// ParentPos is a plain int and defaults to 0. TopParentPos, DetailPos, CommonPos and
        /// LevelPos are nullable and default to null, so an unset ParentPos cannot be told apart
        /// from a parent at position 0.
        /// </summary>
        private int _ParentPos;
        private int? _TopParentPos;
        private int? _DetailPos;
        private int? _CommonPos;
        private int? _LevelPos;
        private string _FurnType;
        private string _FurnKind;
        private string _Name;
        /// <summary>
        /// PriceID is a non-null int defaulting to 0; GoodsID is nullable and defaults to null.
        /// </summary>
        private int _PriceID;
        private int? _GoodsID;
        private decimal? _SumCost;
        private double? _XUnit;
        private double? _YUnit;
        private double? _ZUnit;
        private int? _Count;
        /// <summary>
        /// The twelve MatrA values are independent nullable doubles; nothing in the class requires
        /// them to be set together.
        /// </summary>
        private double? _MatrA11;
        private double? _MatrA12;
        private double? _MatrA13;
        private double? _MatrA14;
        private double? _MatrA21;
        private double? _MatrA22;
        private double? _MatrA23;
        private double? _MatrA24;
        private double? _MatrA31;
        private double? _MatrA32;
        private double? _MatrA33;
        private double? _MatrA34;
        private string _Data;
        /// <summary>
        /// Stored like any other column. GetHashCode never reads it, and it plays no part in
        /// Equals.
        /// </summary>
        private int? _HashCode;

        /// <summary>
        /// Must run after UnitPos and OrderID are set; until then Id is null.
        /// </summary>
        public void SetId ()
        {
            // Key1 and Key2 receive the current values, not links to the properties. With UnitPos
            // 3 and OrderID 40 the Id is the pair (3, 40), and setting UnitPos to 5 afterwards
            // leaves it at (3, 40).
            this.Id = new PairIdComponent { Key1 = this.UnitPos, Key2 = this.OrderID };
        }

        /// <summary>
        /// Assigning Id directly bypasses SetId, so the pair need not match UnitPos and OrderID.
        /// </summary>
        public virtual PairIdComponent Id
        {
            get { return _Id; }
            set { this._Id = value; }
        }

        public virtual int OrderID
        {
            get { return _OrderID; }
            set { this._OrderID = value; }
        }

        public virtual int UnitPos
        {
            get { return _UnitPos; }
            set { this._UnitPos = value; }
        }

        public virtual int ParentPos
        {
            get { return _ParentPos; }
            set { this._ParentPos = value; }
        }

        public virtual int? TopParentPos
        {
            get { return _TopParentPos; }
            set { this._TopParentPos = value; }
        }

        public virtual int? DetailPos
        {
            get { return _DetailPos; }
            set { this._DetailPos = value; }
        }

        public virtual int? CommonPos
        {
            get { return _CommonPos; }
            set { this._CommonPos = value; }
        }

        public virtual int? LevelPos
        {
            get { return _LevelPos; }
            set { this._LevelPos = value; }
        }

        public virtual string FurnType
        {
            get { return _FurnType; }
            set { this._FurnType = value; }
        }

        public virtual string FurnKind
        {
            get { return _FurnKind; }
            set { this._FurnKind = value; }
        }

        public virtual string Name
        {
            get { return _Name; }
            set { this._Name = value; }
        }

        public virtual int PriceID
        {
            get { return _PriceID; }
            set { this._PriceID = value; }
        }

        public virtual int? GoodsID
        {
            get { return _GoodsID; }
            set { this._GoodsID = value; }
        }

        public virtual decimal? SumCost
        {
            get { return _SumCost; }
            set { this._SumCost = value; }
        }

        public virtual double? XUnit
        {
            get { return _XUnit; }
            set { this._XUnit = value; }
        }

        public virtual double? YUnit
        {
            get { return _YUnit; }
            set { this._YUnit = value; }
        }

        public virtual double? ZUnit
        {
            get { return _ZUnit; }
            set { this._ZUnit = value; }
        }

        public virtual int? Count
        {
            get { return _Count; }
            set { this._Count = value; }
        }

        public virtual double? MatrA11
        {
            get { return _MatrA11; }
            set { this._MatrA11 = value; }
        }

        public virtual double? MatrA12
        {
            get { return _MatrA12; }
            set { this._MatrA12 = value; }
        }

        public virtual double? MatrA13
        {
            get { return _MatrA13; }
            set { this._MatrA13 = value; }
        }

        public virtual double? MatrA14
        {
            get { return _MatrA14; }
            set { this._MatrA14 = value; }
        }

        public virtual double? MatrA21
        {
            get { return _MatrA21; }
            set { this._MatrA21 = value; }
        }

        public virtual double? MatrA22
        {
            get { return _MatrA22; }
            set { this._MatrA22 = value; }
        }

        public virtual double? MatrA23
        {
            get { return _MatrA23; }
            set { this._MatrA23 = value; }
        }

        public virtual double? MatrA24
        {
            get { return _MatrA24; }
            set { this._MatrA24 = value; }
        }

        public virtual double? MatrA31
        {
            get { return _MatrA31; }
            set { this._MatrA31 = value; }
        }

        public virtual double? MatrA32
        {
            get { return _MatrA32; }
            set { this._MatrA32 = value; }
        }

        public virtual double? MatrA33
        {
            get { return _MatrA33; }
            set { this._MatrA33 = value; }
        }

        public virtual double? MatrA34
        {
            get { return _MatrA34; }
            set { this._MatrA34 = value; }
        }

        public virtual string Data
        {
            get { return _Data; }
            set { this._Data = value; }
        }

        public virtual int? HashCode
        {
            get { return _HashCode; }
            set { this._HashCode = value; }
        }

		protected bool Equals(ITElems entity)
		{
			if (entity == null)
				return false;
			// Static object.Equals: two null Ids count as equal, and a null Id against a set one
			// is unequal. Otherwise the comparison goes to the Id type's own Equals.
			if (!Equals(_Id, entity._Id))
				return false;
			return true;
		}

		public override bool Equals(object obj)
		{
			// Reference check first; an obj that is not an ITElems becomes null through the cast,
			// and the typed overload returns false.
			if (this == obj)
				return true;
			return Equals(obj as ITElems);
		}

		/// <summary>
		/// With Id still null, e.g. before SetId, the hash is 0.
		/// </summary>
		public override int GetHashCode()
		{
			int result = 0;
			// 29 * 0 adds nothing, so the result is exactly the hash of _Id. It changes whenever
			// Id is replaced, so do not call SetId on an instance held in a hash set or
			// dictionary.
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

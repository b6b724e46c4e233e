/*
 * Holds a named property with a hint, a value type and four value slots: bool, int, double and
 * string. Nothing here ties the slots to NPropertyValueType, so all four can be set at once.
 * BoolValue defaults to false, while the other slots default to null. Equality and hashing depend
 * only on Id.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class NProperty
    {
        protected int _Id;
        private string _Title;
        private string _Hint;
        private NPropertyValueType _NPropertyValueType;
        /// <summary>
        /// BoolValue is not nullable, so an unset flag reads as false. The other three slots read
        /// null when unset.
        /// </summary>
        private bool _BoolValue;
        private int? _LongValue;
        private double? _RealValue;
        private string _StringValue;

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

        public virtual string Hint
        {
            get { return _Hint; }
            set { this._Hint = value; }
        }

        public virtual NPropertyValueType NPropertyValueType
        {
            get { return _NPropertyValueType; }
            set { this._NPropertyValueType = value; }
        }

        public virtual bool BoolValue
        {
            get { return _BoolValue; }
            set { this._BoolValue = value; }
        }

        public virtual int? LongValue
        {
            get { return _LongValue; }
            set { this._LongValue = value; }
        }

        public virtual double? RealValue
        {
            get { return _RealValue; }
            set { this._RealValue = value; }
        }

        public virtual string StringValue
        {
            get { return _StringValue; }
            set { this._StringValue = value; }
        }

		protected bool Equals(NProperty entity)
		{
			if (entity == null)
				return false;
			// Compares by Id only; two properties with the same Id but different values are equal.
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			// An argument that is not an NProperty becomes null through the cast and returns
			// false.
			return Equals(obj as NProperty);
		}

		public override int GetHashCode()
		{
			int result = 0;
			result = 29*result + Utils.SafeGetHashCode(_Id);
			return result;
		}
    }
}

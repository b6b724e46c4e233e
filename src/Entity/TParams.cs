/*
 * Holds one TParams row as a serializable object with virtual pass-through properties, identified
 * by ParamID alone. A parameter carries both a nullable NumValue and a StrValue, with ParamType as
 * an Int32 beside them. Nothing here checks which value matches the type, or that only one of them
 * is set. Equals and GetHashCode read only _ParamID.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TParams
    {
        protected Int32 _ParamID;
        /// <summary>
        /// UnitPos is nullable here, unlike the keys of TElems and TPanels, so a parameter may
        /// exist without one.
        /// </summary>
        private Int32? _UnitPos;
        private String _HoldTable;
        /// <summary>
        /// Hold1, Hold2 and Hold3 are non-nullable and start at 0; HoldTable is a separate string,
        /// and nothing checks it against them.
        /// </summary>
        private Int32 _Hold1;
        private Int32 _Hold2;
        private Int32 _Hold3;
        private String _ParamName;
        private Int32 _ParamType;
        private Double? _NumValue;
        private String _StrValue;



        public virtual Int32 ParamID
        {
            get { return _ParamID; }
            set { _ParamID = value; }
        }

        public virtual Int32? UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual String HoldTable
        {
            get { return _HoldTable; }
            set { _HoldTable = value; }
        }

        public virtual Int32 Hold1
        {
            get { return _Hold1; }
            set { _Hold1 = value; }
        }

        public virtual Int32 Hold2
        {
            get { return _Hold2; }
            set { _Hold2 = value; }
        }

        public virtual Int32 Hold3
        {
            get { return _Hold3; }
            set { _Hold3 = value; }
        }

        public virtual String ParamName
        {
            get { return _ParamName; }
            set { _ParamName = value; }
        }

        public virtual Int32 ParamType
        {
            get { return _ParamType; }
            set { _ParamType = value; }
        }

        public virtual Double? NumValue
        {
            get { return _NumValue; }
            set { _NumValue = value; }
        }

        public virtual String StrValue
        {
            get { return _StrValue; }
            set { _StrValue = value; }
        }


        /// <summary>
        /// Boxes both ParamIDs for the static object.Equals; a null input returns false.
        /// </summary>
        protected bool Equals(TParams entity)
        {
            if (entity == null)
                return false;
            return
                Equals(_ParamID, entity._ParamID);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TParams);
        }

        /// <summary>
        /// Reduces to _ParamID.GetHashCode(), the ParamID value itself: ParamID 100 hashes to 100.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + _ParamID.GetHashCode();
                return result;
            }
        }
    }
}

/*
 * Records one parameter entry: a numeric or string value, a parameter name and type, and a table
 * name with three nullable hold values. Its identity is a three-part key that SetId assembles from
 * ParamID, UnitPos and OrderID. Equals and GetHashCode use only that key, so fill in the three ids
 * and call SetId before instances are compared, hashed or placed in collections.
 */
using System;

namespace DataManager.Entity
{
	 
    [Serializable]
    public class ITParams
    {
        /// <summary>
        /// Stays null until SetId runs or a key is assigned; Equals does not read the plain
        /// ParamID, UnitPos and OrderID fields.
        /// </summary>
        protected TripleIdComponent _Id ;
        
 
        private int   _OrderID ;
        
 
        private int   _ParamID ;
        
 
        private int   _UnitPos ;
        
 
        private string   _HoldTable ;
        
 
        private Nullable<int>   _Hold1 ;
        
 
        private Nullable<int>   _Hold2 ;
        
 
        private Nullable<int>   _Hold3 ;
        
 
        private string   _ParamName ;
        
 
        private Nullable<int>   _ParamType ;
        
 
        private Nullable<double>   _NumValue ;
        
 
        private string   _StrValue ;

        public void SetId()
        {
            // Key order is ParamID, UnitPos, OrderID, which differs from ITPaths; ParamID 5,
            // UnitPos 2 and OrderID 40 give Key1 5, Key2 2 and Key3 40. Repeat the call after
            // changing any of the three.
            Id = new TripleIdComponent {Key1=ParamID, Key2=UnitPos, Key3=OrderID}; 
        }

        public virtual TripleIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        public virtual int ParamID
        {
            get { return _ParamID; }
            set { _ParamID = value; }
        }

        public virtual int UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual string HoldTable
        {
            get { return _HoldTable; }
            set { _HoldTable = value; }
        }

        public virtual Nullable<int> Hold1
        {
            get { return _Hold1; }
            set { _Hold1 = value; }
        }

        public virtual Nullable<int> Hold2
        {
            get { return _Hold2; }
            set { _Hold2 = value; }
        }

        public virtual Nullable<int> Hold3
        {
            get { return _Hold3; }
            set { _Hold3 = value; }
        }

        public virtual string ParamName
        {
            get { return _ParamName; }
            set { _ParamName = value; }
        }

        public virtual Nullable<int> ParamType
        {
            get { return _ParamType; }
            set { _ParamType = value; }
        }

        public virtual Nullable<double> NumValue
        {
            get { return _NumValue; }
            set { _NumValue = value; }
        }

        public virtual string StrValue
        {
            get { return _StrValue; }
            set { _StrValue = value; }
        }

        protected bool Equals(ITParams entity)
        {
            if (entity == null) return false;
            // Two null keys count as equal under object.Equals, so unkeyed instances all match
            // each other.
            if (!Equals(_Id, entity._Id)) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            // Anything that is not an ITParams becomes null through as and compares unequal.
            return Equals(obj as ITParams);
        }

        /// <summary>
        /// With Id still null, the hash is 0.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            result = 29 * result + Utils.SafeGetHashCode(_Id);
            return result;
        }
    }
}

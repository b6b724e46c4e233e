/*
 * Holds one work entry of an order, identified by a pair Id that SetId builds from WorkPos and
 * OrderID. Equals and GetHashCode consider only that Id. Name, Type and IsParametric are plain
 * values with no checks.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class ITWorks
    {
        protected PairIdComponent _Id;
        private int _WorkPos;
        private int _OrderID;
        private string _Name;
        private int? _Type;
        private bool _IsParametric;


        public void SetId ()
        {
            // WorkPos goes into Key1 and OrderID into Key2, copied at call time. With both still 0
            // the pair is (0, 0), the same as for any other work whose positions were never set.
            this.Id = new PairIdComponent { Key1 = this.WorkPos, Key2 = this.OrderID };
        }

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

        public virtual int WorkPos
        {
            get { return _WorkPos; }
            set { this._WorkPos = value; }
        }

        public virtual string Name
        {
            get { return _Name; }
            set { this._Name = value; }
        }

        public virtual int? Type
        {
            get { return _Type; }
            set { this._Type = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { this._IsParametric = value; }
        }

        protected bool Equals(ITWorks entity)
        {
            if (entity == null) return false;
            // object.Equals on the Ids, so two works whose Id is still null compare equal.
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            return Equals(obj as ITWorks);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // 29 * 0 adds nothing, so the hash is exactly that of Id.
            result = 29*result + Utils.SafeGetHashCode(Id);
            return result;
        }

    }
}

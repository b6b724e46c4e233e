/*
 * Holds one slot of a panel in an order, identified by a three-part Id of PanelPos, SlotPos and
 * OrderID. Coordinates and sizes are nullable doubles, the flags default to false, and no setter
 * validates anything. Id stays null until SetId copies the three positions into it. Equals and
 * GetHashCode depend on that Id only.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class ITSlots
    {
        /// <summary>
        /// Stays null until SetId or the Id setter runs.
        /// </summary>
        protected TripleIdComponent _Id;
        private int _SlotPos;
        private int _PanelPos;
        private int _OrderID;
        private bool _Plane;
        private double? _BegX;
        private double? _BegY;
        private double? _EndX;
        private double? _EndY;
        private double? _Width;
        private double? _Depth;
        private int? _CutPos;
        private int? _Map;
        private bool _IsParametric;
        private bool _IsAutoSlot;


        public void SetId ()
        {
            // Key order is PanelPos, SlotPos, OrderID, which differs from the field order. Slots 1
            // and 2 of panel 7 in order 40 give (7, 1, 40) and (7, 2, 40), so they are unequal,
            // while two objects built from the same three values are equal. Later changes to the
            // positions are not reflected until SetId is called again.
            this.Id = new TripleIdComponent { Key1 = this.PanelPos, Key2 = this.SlotPos, Key3 = this.OrderID };
        }

        public virtual int SlotPos
        {
            get { return _SlotPos; }
            set { this._SlotPos = value; }
        }

        public virtual TripleIdComponent Id
        {
            get { return _Id; }
            set { this._Id = value; }
        }

        public virtual int OrderID
        {
            get { return _OrderID; }
            set { this._OrderID = value; }
        }

        public virtual int PanelPos
        {
            get { return _PanelPos; }
            set { this._PanelPos = value; }
        }

        public virtual bool Plane
        {
            get { return _Plane; }
            set { this._Plane = value; }
        }

        public virtual double? BegX
        {
            get { return _BegX; }
            set { this._BegX = value; }
        }

        public virtual double? BegY
        {
            get { return _BegY; }
            set { this._BegY = value; }
        }

        public virtual double? EndX
        {
            get { return _EndX; }
            set { this._EndX = value; }
        }

        public virtual double? EndY
        {
            get { return _EndY; }
            set { this._EndY = value; }
        }

        public virtual double? Width
        {
            get { return _Width; }
            set { this._Width = value; }
        }

        public virtual double? Depth
        {
            get { return _Depth; }
            set { this._Depth = value; }
        }

        public virtual int? CutPos
        {
            get { return _CutPos; }
            set { this._CutPos = value; }
        }

        public virtual int? Map
        {
            get { return _Map; }
            set { this._Map = value; }
        }

        public virtual bool IsParametric
        {
            get { return _IsParametric; }
            set { this._IsParametric = value; }
        }

        public virtual bool IsAutoSlot
        {
            get { return _IsAutoSlot; }
            set { this._IsAutoSlot = value; }
        }

        protected bool Equals(ITSlots entity)
        {
            if (entity == null) return false;
            // object.Equals on the Ids: both null counts as equal, and one null is unequal.
            // Otherwise the Id type decides.
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            // A non-ITSlots argument becomes null through the cast and compares unequal.
            if (this == obj) return true;
            return Equals(obj as ITSlots);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The result is just the hash of Id, since 29 * 0 contributes nothing. Replacing Id
            // while the slot sits in a hashed collection leaves it filed under the old hash.
            result = 29*result + Utils.SafeGetHashCode(Id);
            return result;
        }
    }
}

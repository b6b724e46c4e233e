/*
 * Holds one TSlots row as a serializable object with virtual pass-through properties, identified
 * by a composite PairIdComponent key. SlotPos and PanelPos are stored as their own columns, and
 * identity ignores them. Equals compares _Id through the static object.Equals, and GetHashCode
 * passes the key to Utils.SafeGetHashCode.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TSlots
    {
        protected PairIdComponent _Id;
        private Int32 _SlotPos;
        private Int32 _PanelPos;
        private Boolean _Plane;
        /// <summary>
        /// BegX, BegY, EndX and EndY are four independent nullable doubles; no check here requires
        /// a start point to have a matching end.
        /// </summary>
        private Double? _BegX;
        private Double? _BegY;
        private Double? _EndX;
        private Double? _EndY;
        private Double? _Width;
        private Double? _Depth;
        /// <summary>
        /// CutPos is nullable here, while TPaths stores CutPos as a non-nullable Int32 that
        /// defaults to 0.
        /// </summary>
        private Int32? _CutPos;
        private Int32? _Map;
        private Boolean _IsParametric;
        private Boolean _IsAutoSlot;



        public virtual Int32 SlotPos
        {
            get { return _SlotPos; }
            set { _SlotPos = value; }
        }

        /// <summary>
        /// Setting Id to a new key changes both equality and hash, so do it before the slot goes
        /// into a hashed collection.
        /// </summary>
        public virtual PairIdComponent Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual Int32 PanelPos
        {
            get { return _PanelPos; }
            set { _PanelPos = value; }
        }

        public virtual Boolean Plane
        {
            get { return _Plane; }
            set { _Plane = value; }
        }

        public virtual Double? BegX
        {
            get { return _BegX; }
            set { _BegX = value; }
        }

        public virtual Double? BegY
        {
            get { return _BegY; }
            set { _BegY = value; }
        }

        public virtual Double? EndX
        {
            get { return _EndX; }
            set { _EndX = value; }
        }

        public virtual Double? EndY
        {
            get { return _EndY; }
            set { _EndY = value; }
        }

        public virtual Double? Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public virtual Double? Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        public virtual Int32? CutPos
        {
            get { return _CutPos; }
            set { _CutPos = value; }
        }

        public virtual Int32? Map
        {
            get { return _Map; }
            set { _Map = value; }
        }

        public virtual Boolean IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        public virtual Boolean IsAutoSlot
        {
            get { return _IsAutoSlot; }
            set { _IsAutoSlot = value; }
        }


        /// <summary>
        /// Both keys null gives true, one null gives false, and otherwise PairIdComponent's Equals
        /// decides; other fields such as BegX or Depth never affect the result.
        /// </summary>
        protected bool Equals(TSlots entity)
        {
            if (entity == null)
                return false;
            return
                Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TSlots);
        }

        /// <summary>
        /// Hashes through Utils.SafeGetHashCode with the Id property, so a null key hashes as 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + Utils.SafeGetHashCode(Id);
                return result;
            }
        }
    }
}

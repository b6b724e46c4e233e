/*
 * Holds one part: size, joints on each side, quantity, links to order, material and block,
 * placement data within the block, and a set of contours. A few computed properties build on
 * these: full length and width add the joints, IsIsotropic merges the part's own flag with its
 * material's, and two properties read the order. OrderId, and IsIsotropic when MakeIsotropic is
 * false, dereference AppOrder and Material without a null check, so those links must be set before
 * they are read. Equality and hashing rest on Id alone.
 */
using System;
using System.Collections.Generic;

namespace DataManager.Entity
{
    [Serializable]
    public class Part
    {
        protected int _Id;
        /// <summary>
        /// Created once and never replaced, since the field is readonly and PartContour has no
        /// setter; contours can only be added to the existing set.
        /// </summary>
        private readonly ISet<Contour> _PartContour = new HashSet<Contour>();
        private string _Title;
        private double _Length;
        private double _Width;
        private AppOrder _AppOrder;
        private Material _Material;
        private Block _Block;
        private int _Numbr;
        private int _FormType;
        private string _Comment;
        private int _Quantity;
        private double? _BlockX;
        private double? _BlockY;
        private int? _BlockArrangeMode;
        private bool? _BlockIsRotated90;
        private double _JointLeft;
        private double _JointRight;
        private double _JointTop;
        private double _JointBottom;
        private bool _IsArchived;
        private bool _MakeIsotropic;
        private int? _NumbrInOrder;

        public bool IsModified { get; set; }
        /// <summary>
        /// CutCount and IsAdditionalInfoToRemove are plain auto-properties without a backing field;
        /// only the constructor and callers write them.
        /// </summary>
        public int CutCount { get; set; }
        public bool IsAdditionalInfoToRemove { get; set; }

        public Part()
        {
            this.Quantity = 1;
            this.Title = Utils.GetString("PART");
            // Explicitly zeroes all four joints, so FullLengthCalculable and FullWidthCalculable
            // equal Length and Width until joints are assigned.
            this.JointLeft = this.JointRight = this.JointTop = this.JointBottom = 0.0;
            this.IsAdditionalInfoToRemove = false;
            this.CutCount = 0;
        }

        public void AddContour(Contour c)
        {
            // HashSet.Add skips a contour that the Contour type's equality says is already
            // present. The call's result is dropped, so a duplicate add is silent.
            PartContour.Add(c);
        }

        public string AppOrderNumberCalculable
        {
            get
            {
                // With OrderNumber "A-7" and Id 12 this gives "A-7 (ID=12)". A null OrderNumber
                // formats as empty, giving " (ID=12)", and a missing order yields an empty string.
                return this.AppOrder == null ? String.Empty : String.Format("{0} (ID={1})", this.AppOrder.OrderNumber, this.AppOrder.Id);
            }
        }

        public int OrderId
        {
            // Unlike AppOrderNumberCalculable there is no null check: with AppOrder unset this
            // throws NullReferenceException.
            get { return this.AppOrder.Id; }
        }

        public double FullLengthCalculable
        {
            // Length 600 with JointLeft 2 and JointRight 3 gives 605.
            get { return this.Length + this.JointLeft + this.JointRight; }
        }

        public double FullWidthCalculable
        {
            // Width 400 with JointTop 1 and JointBottom 1 gives 402.
            get { return this.Width + this.JointTop + this.JointBottom; }
        }

        public bool IsIsotropic
        {
            // Short-circuits: if MakeIsotropic is true, Material is never read; otherwise a null
            // Material throws. With Material.Isotropic true, the result is true whatever
            // MakeIsotropic holds.
            get { return this.MakeIsotropic || this.Material.Isotropic; }
            // Writes only MakeIsotropic, so setting false does not make the getter return false
            // when the material itself is isotropic.
            set { this.MakeIsotropic = value; }
        }

        public virtual ISet<Contour> PartContour
        {
            get { return _PartContour; }
        }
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

        public virtual double Length
        {
            get { return _Length; }
            set { this._Length = value; }
        }

        public virtual double Width
        {
            get { return _Width; }
            set { this._Width = value; }
        }

        public virtual AppOrder AppOrder
        {
            get { return _AppOrder; }
            set { this._AppOrder = value; }
        }

        public virtual Material Material
        {
            get { return _Material; }
            set { this._Material = value; }
        }

        public virtual Block Block
        {
            get { return _Block; }
            set { this._Block = value; }
        }

        public virtual int Numbr
        {
            get { return _Numbr; }
            set { this._Numbr = value; }
        }

        public virtual int Quantity
        {
            get { return _Quantity; }
            set { this._Quantity = value; }
        }

        public virtual double? BlockX
        {
            get { return _BlockX; }
            set { this._BlockX = value; }
        }

        public virtual double? BlockY
        {
            get { return _BlockY; }
            set { this._BlockY = value; }
        }

        public virtual int? BlockArrangeMode
        {
            get { return _BlockArrangeMode; }
            set { this._BlockArrangeMode = value; }
        }

        public virtual bool? BlockIsRotated90
        {
            get { return _BlockIsRotated90; }
            set { this._BlockIsRotated90 = value; }
        }

        public virtual int FormType
        {
            get { return _FormType; }
            set { this._FormType = value; }
        }

        public virtual string Comment
        {
            get { return _Comment; }
            set { this._Comment = value; }
        }

        public virtual bool IsArchived
        {
            get { return _IsArchived; }
            set { this._IsArchived = value; }
        }

        public virtual double JointLeft
        {
            get { return _JointLeft; }
            set { this._JointLeft = value; }
        }

        public virtual double JointTop
        {
            get { return _JointTop; }
            set { this._JointTop = value; }
        }

        public virtual double JointRight
        {
            get { return _JointRight; }
            set { this._JointRight = value; }
        }

        public virtual double JointBottom
        {
            get { return _JointBottom; }
            set { this._JointBottom = value; }
        }

        public virtual bool MakeIsotropic
        {
            get { return _MakeIsotropic; }
            set { this._MakeIsotropic = value; }
        }

        public virtual int? NumbrInOrder
        {
            get { return _NumbrInOrder; }
            set { this._NumbrInOrder = value; }
        }

        protected bool Equals(Part entity)
        {
            if (entity == null) return false;
            // Boxes both ints and compares their values.
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            return Equals(obj as Part);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash equals the hash of Id because 29 * 0 adds nothing. Changing Id while the
            // part sits in a hashed collection leaves it under the old hash.
            result = 29*result + Utils.SafeGetHashCode(Id);
            return result;
        }
    }
}

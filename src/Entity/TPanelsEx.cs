/*
 * Holds the same panel columns as TPanels plus MinPlaneX and MinPlaneY, again as a serializable
 * object with virtual pass-through properties identified by UnitPos alone. It does not derive from
 * TPanels, so code that accepts one type cannot take the other, and an instance of one never
 * equals an instance of the other. Nullable fields default to null and the Boolean flags to false.
 * Equals and GetHashCode read only _UnitPos, so the extra MinPlane values play no part in
 * identity.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TPanelsEx
    {
        /// <summary>
        /// Declared as int, which is the same type as the Int32 used by the UnitPos property; it is
        /// protected, so a subclass can read it directly.
        /// </summary>
        protected int _UnitPos;
        private Double? _Length;
        private Double? _Width;
        private Double? _PlaneLength;
        private Double? _PlaneWidth;
        private Double? _Dir;
        private Double? _Thickness;
        private Boolean _CurvePath;
        private Int32? _MajorPlace;
        private Int32? _FormType;
        private Boolean _IsParametric;
        private String _FigurPiece;
        private Double? _CutB;
        private Double? _CutC;
        private Double? _CutD;
        private Double? _CutE;
        private Boolean _IsIncise;
        /// <summary>
        /// MinPlaneX and MinPlaneY are the only fields TPanelsEx adds over TPanels; both are
        /// nullable, and nothing here computes them from the plane sizes.
        /// </summary>
        private Double? _MinPlaneX;
        private Double? _MinPlaneY;


        /// <summary>
        /// Re-keying an instance changes its hash, so set UnitPos before adding the object to a
        /// HashSet or using it as a dictionary key.
        /// </summary>
        public virtual Int32 UnitPos
        {
            get { return _UnitPos; }
            set { _UnitPos = value; }
        }

        public virtual Double? Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public virtual Double? Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public virtual Double? PlaneLength
        {
            get { return _PlaneLength; }
            set { _PlaneLength = value; }
        }

        public virtual Double? PlaneWidth
        {
            get { return _PlaneWidth; }
            set { _PlaneWidth = value; }
        }

        public virtual Double? Dir
        {
            get { return _Dir; }
            set { _Dir = value; }
        }

        public virtual Double? Thickness
        {
            get { return _Thickness; }
            set { _Thickness = value; }
        }

        public virtual Boolean CurvePath
        {
            get { return _CurvePath; }
            set { _CurvePath = value; }
        }

        public virtual Int32? MajorPlace
        {
            get { return _MajorPlace; }
            set { _MajorPlace = value; }
        }

        public virtual Int32? FormType
        {
            get { return _FormType; }
            set { _FormType = value; }
        }

        public virtual Boolean IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        public virtual String FigurPiece
        {
            get { return _FigurPiece; }
            set { _FigurPiece = value; }
        }

        public virtual Double? CutB
        {
            get { return _CutB; }
            set { _CutB = value; }
        }

        public virtual Double? CutC
        {
            get { return _CutC; }
            set { _CutC = value; }
        }

        public virtual Double? CutD
        {
            get { return _CutD; }
            set { _CutD = value; }
        }

        public virtual Double? CutE
        {
            get { return _CutE; }
            set { _CutE = value; }
        }

        public virtual Boolean IsIncise
        {
            get { return _IsIncise; }
            set { _IsIncise = value; }
        }

        public virtual Double? MinPlaneX
        {
            get { return _MinPlaneX; }
            set { _MinPlaneX = value; }
        }

        public virtual Double? MinPlaneY
        {
            get { return _MinPlaneY; }
            set { _MinPlaneY = value; }
        }


        /// <summary>
        /// Two instances with equal UnitPos are equal even when every other field differs,
        /// including the default case where both still hold 0.
        /// </summary>
        protected bool Equals(TPanelsEx entity)
        {
            if (entity == null)
                return false;
            return
                Equals(_UnitPos, entity._UnitPos);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TPanelsEx);
        }

        /// <summary>
        /// The result equals _UnitPos.GetHashCode(), the integer itself, since 29 times 0
        /// contributes nothing: UnitPos 3 gives 3.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + _UnitPos.GetHashCode();
                return result;
            }
        }
    }
}

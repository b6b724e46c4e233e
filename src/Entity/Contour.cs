using System;
using System.Collections.Generic;
using Iesi.Collections.Generic;

namespace DataManager.Entity
{
    /// <summary>
    /// A part's outline, stored as a set of ContourValue rows. The set field is readonly and has no
    /// setter, so NHibernate and callers always work with this same instance.
    /// </summary>
    [Serializable]
    public class Contour
    {
        protected int _Id;
        /// <summary>
        /// HashSet uses ContourValue's Id-based Equals and GetHashCode. New values that all still
        /// have Id 0 are kept apart. For example, adding three unsaved points leaves a count of 3.
        /// </summary>
        readonly private ISet<ContourValue> _ContourContourValue = new HashSet<ContourValue>();
        private Part _Part;

        /// <summary>
        /// Adds to the set only. It does not set cv.Contour, so the back-reference stays whatever
        /// the caller assigned. A duplicate Id other than 0 is silently ignored by the set.
        /// </summary>
        public void AddContourValue(ContourValue cv)
        {
            _ContourContourValue.Add(cv);
        }

        /// <summary>
        /// Returns the live set. Changes made through it affect this contour directly.
        /// </summary>
        public virtual ISet<ContourValue> ContourContourValue
        {
            get { return _ContourContourValue; } 
        }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual Part Part
        {
            get { return _Part; }
            set { _Part = value; }
        }

        protected bool Equals(Contour entity)
        {
            if (entity == null || _Id == 0) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Contour);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }


    /// <summary>
    /// One element of a contour. PointIndex gives its position. The coordinates and Radius are
    /// nullable, so an element may leave some of them unset, depending on Type.
    /// </summary>
    [Serializable]
    public class ContourValue
    {
        protected int _Id;
        private Contour _Contour;

        private int _Type;
        private int _PointIndex;
        private double? _X;
        private double? _Y;
        private double? _XM;
        private double? _YM;
        private double? _Radius;

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual Contour Contour
        {
            get { return _Contour; }
            set { _Contour = value; }
        }

        /// <summary>
        /// A plain integer code. This class places no limit on its values.
        /// </summary>
        public virtual int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public virtual int PointIndex
        {
            get { return _PointIndex; }
            set { _PointIndex = value; }
        }

        public virtual double? X
        {
            get { return _X; }
            set { _X = value; }
        }

        public virtual double? Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        public virtual double? XM
        {
            get { return _XM; }
            set { _XM = value; }
        }

        public virtual double? YM
        {
            get { return _YM; }
            set { _YM = value; }
        }

        public virtual double? Radius
        {
            get { return _Radius; }
            set { _Radius = value; }
        }

        /// <summary>
        /// Equality is by Id, not by coordinates. Two elements with the same Id match even if their
        /// points differ. An element still at Id 0 matches only itself.
        /// </summary>
        protected bool Equals(ContourValue entity)
        {
            if (entity == null || _Id == 0) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ContourValue);
        }

        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }
}

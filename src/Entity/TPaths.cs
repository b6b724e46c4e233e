/*
 * Holds one TPaths row as a serializable object with virtual pass-through properties, identified
 * by a composite PairIdComponent key rather than by PathID. Equals(object) returns true for the
 * same reference, otherwise casts with as and compares the two _Id values through the static
 * object.Equals. GetHashCode feeds the same _Id to Utils.SafeGetHashCode, so equality and hashing
 * both follow the key object.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TPaths
    {
        /// <summary>
        /// The composite identity; PathID, PanelPos and CutPos below are separate columns that
        /// Equals and GetHashCode never read.
        /// </summary>
        protected PairIdComponent _Id;
        private int _PathID;
        private int _PanelPos;
        private Boolean _IsParametric;
        /// <summary>
        /// Length and Square are nullable Int32 here, whereas the panel classes store their sizes
        /// as nullable doubles.
        /// </summary>
        private Int32? _Length;
        private Int32? _Square;
        private Boolean _IsTCuts;
        private Boolean _IsPlanePath;
        private Int32 _CutPos;
        private Boolean _IsResult;




        public virtual Int32 PathID
        {
            get { return _PathID; }
            set { _PathID = value; }
        }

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

        public virtual Boolean IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }

        public virtual Int32? Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public virtual Int32? Square
        {
            get { return _Square; }
            set { _Square = value; }
        }

        public virtual Boolean IsTCuts
        {
            get { return _IsTCuts; }
            set { _IsTCuts = value; }
        }

        public virtual Boolean IsPlanePath
        {
            get { return _IsPlanePath; }
            set { _IsPlanePath = value; }
        }

        public virtual Int32 CutPos
        {
            get { return _CutPos; }
            set { _CutPos = value; }
        }

        public virtual Boolean IsResult
        {
            get { return _IsResult; }
            set { _IsResult = value; }
        }


        /// <summary>
        /// Static object.Equals returns true when both keys are null and false when only one is;
        /// otherwise it defers to PairIdComponent's own Equals. Two paths with unset keys therefore
        /// compare equal.
        /// </summary>
        protected bool Equals(TPaths entity)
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
            return Equals(obj as TPaths);
        }

        /// <summary>
        /// A record whose Id has not been set hashes as 0, as TSlots does.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + Utils.SafeGetHashCode(_Id);
                return result;
            }
        }
    }
}

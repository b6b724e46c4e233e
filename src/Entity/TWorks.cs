/*
 * Holds one TWorks row as a serializable object with virtual pass-through properties, identified
 * by WorkPos alone. Equals compares only _WorkPos, and GetHashCode hashes it through
 * Utils.SafeGetHashCode.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TWorks
    {
        protected Int32 _WorkPos;
        private String _Name;
        /// <summary>
        /// Type is a nullable Int32, so an unset work type reads as null rather than 0.
        /// </summary>
        private Int32? _Type;
        private Boolean _IsParametric;



        public virtual Int32 WorkPos
        {
            get { return _WorkPos; }
            set { _WorkPos = value; }
        }

        public virtual String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual Int32? Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public virtual Boolean IsParametric
        {
            get { return _IsParametric; }
            set { _IsParametric = value; }
        }


        /// <summary>
        /// Calls the static object.Equals on the boxed WorkPos values, so Name, Type and
        /// IsParametric do not count; two works with the default WorkPos 0 are equal.
        /// </summary>
        protected bool Equals(TWorks entity)
        {
            if (entity == null)
                return false;
            return
                Equals(_WorkPos, entity._WorkPos);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as TWorks);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + Utils.SafeGetHashCode(_WorkPos);
                return result;
            }
        }
    }
}

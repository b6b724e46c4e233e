/*
 * Holds a block's title, length and width. Its Id alone decides equality and hash code, so editing
 * the sizes or title never changes how the block matches in hashed sets.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class Block
    {
        protected int _Id;
        private double _Length;
        private double _Width;
        private string _Title;

        public bool IsModified { get; set; }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public virtual double Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public virtual double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }


        protected bool Equals(Block entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Block);
        }

        /// <summary>
        /// The 0 * 29 step leaves just Utils.SafeGetHashCode(_Id), which matches Id-only Equals.
        /// Changing Id while the block is in a hashed set would stop lookups from finding it.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            hashCode = (hashCode * 29) + Utils.SafeGetHashCode(_Id);
            return hashCode;
        }
    }
}

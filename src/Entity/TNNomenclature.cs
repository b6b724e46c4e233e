/*
 * Holds one TNNomenclature row as a serializable object with virtual pass-through properties,
 * identified by Id alone. Each related ID is stored next to a name string (MatTypeID with
 * MatTypeName, GroupID with GroupName, KindID with KindName, UnitsID with UnitsName), and nothing
 * here keeps a pair in step. Equals and GetHashCode both read only _Id, so two objects with the
 * same Id are equal whatever their other fields hold.
 */
using System;

namespace DataManager.Entity
{
    /// <summary>
    /// This table is container for generic persistent objects;
    /// </summary>
    [Serializable]
    public class TNNomenclature
    {
        /// <summary>
        /// The only field used for identity; it defaults to 0, so fresh instances without an Id all
        /// compare equal to one another.
        /// </summary>
        protected Int32 _Id;
        private String _Name;
        private Int32? _MatTypeID;
        private String _MatTypeName;
        private Int32? _GroupID;
        private String _GroupName;
        private Int32? _KindID;
        private String _KindName;
        private String _Article;
        private Int32? _UnitsID;
        private String _UnitsName;
        private Decimal? _Price;
        /// <summary>
        /// ParentID and GLevel are plain nullable ints; no check here ties ParentID to an existing
        /// Id.
        /// </summary>
        private Int32? _ParentID;
        private Int32? _GLevel;



        public virtual Int32 Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public virtual String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public virtual Int32? MatTypeID
        {
            get { return _MatTypeID; }
            set { _MatTypeID = value; }
        }

        public virtual String MatTypeName
        {
            get { return _MatTypeName; }
            set { _MatTypeName = value; }
        }

        public virtual Int32? GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }

        public virtual String GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

        public virtual Int32? KindID
        {
            get { return _KindID; }
            set { _KindID = value; }
        }

        public virtual String KindName
        {
            get { return _KindName; }
            set { _KindName = value; }
        }

        public virtual String Article
        {
            get { return _Article; }
            set { _Article = value; }
        }

        public virtual Int32? UnitsID
        {
            get { return _UnitsID; }
            set { _UnitsID = value; }
        }

        public virtual String UnitsName
        {
            get { return _UnitsName; }
            set { _UnitsName = value; }
        }

        public virtual Decimal? Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        public virtual Int32? ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        public virtual Int32? GLevel
        {
            get { return _GLevel; }
            set { _GLevel = value; }
        }


        /// <summary>
        /// Calls the static object.Equals on the boxed Ids; a null argument, including any
        /// non-TNNomenclature passed through the public overload, returns false.
        /// </summary>
        protected bool Equals(TNNomenclature entity)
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
            return Equals(obj as TNNomenclature);
        }

        /// <summary>
        /// Reduces to _Id.GetHashCode(), the Id value itself, because 29 times the starting 0 adds
        /// nothing: Id 7 hashes to 7.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 0;
                result = (29 * result) + _Id.GetHashCode();
                return result;
            }
        }
    }
}

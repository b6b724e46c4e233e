/*
 * Holds a cell's title, length and width, with equality by Id. NumResidues is not stored: it is
 * fetched from ArchiveDataService whenever it is read.
 */
using System;
using System.Text;

namespace DataManager.Entity
{
    [Serializable]
    public class Cell
    {
        protected int _Id;
        private double _Length;
        private double _Width;
        private string _Title;

        public Cell()
        {
            // A new cell's Title starts as whatever Utils.GetString returns for "CELL". Callers
            // can overwrite it afterwards.
            Title = Utils.GetString("CELL");
        }

        public bool IsModified { get; set; }

        /// <summary>
        /// Each read calls ArchiveDataService.instance() and counts the sheets for this cell, so
        /// repeated reads repeat the call and may return different counts.
        /// </summary>
        public int NumResidues
        {
            get
            {
                return ArchiveDataService.instance().CountAllSheetsByCell(this);
            }
        }

        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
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

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        protected bool Equals(Cell entity)
        {
            if (entity == null) return false;
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as Cell);
        }

        /// <summary>
        /// Returns 0 for every Cell. This stays consistent with Id-based Equals, because equal
        /// objects still get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 0;
            return hashCode;
        }
    }
}

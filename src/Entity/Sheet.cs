/*
 * Holds a stock sheet: size, quantity, material, cell, sheet type, creation date, comment and
 * archived flag. The constructor presets quantity, date, title and sheet type. SquareCalculable
 * derives the area of one sheet from Width and Length. Equality and hashing rest on Id alone.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class Sheet
    {
        protected int _Id;
        private string _Title;
        private double _Width;
        private double _Length;
        private int _Quantity;
        private Material _Material;
        private Cell _Cell;
        private SheetType _SheetType;
        private DateTime? _CreateDate;
        private string _Comment;
        private bool _IsArchived;

        public Sheet()
        {
            this.Quantity = 1;
            // Uses local time at construction, so each new sheet carries the moment it was built
            // unless the date is set afterwards.
            this.CreateDate = DateTime.Now;
            this.Title = Utils.GetString("SHEET");
            // Material and Cell stay null until assigned; only the sheet type gets a default.
            this.SheetType = DataInit.DEFAULT_SHEET_TYPE;
            CutCount = 0;
        }

        public bool IsModified { get; set; }
        /// <summary>
        /// IsModified and CutCount are auto-properties outside the virtual set; only the
        /// constructor and callers write them.
        /// </summary>
        public int CutCount { get; set; }
        
        public double SquareCalculable
        {
            // A 2800 by 2070 sheet gives 5,796,000 times 1E-6, which is 5.796. Quantity is not
            // included, so this is the area of a single sheet.
            get { return Width*Length*1E-6; } // мм2 -> м2 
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

        public virtual double Width
        {
            get { return _Width; }
            set { this._Width = value; }
        }

        public virtual double Length
        {
            get { return _Length; }
            set { this._Length = value; }
        }

        public virtual int Quantity
        {
            get { return _Quantity; }
            set { this._Quantity = value; }
        }

        public virtual Material Material
        {
            get { return _Material; }
            set { this._Material = value; }
        }

        public virtual Cell Cell
        {
            get { return _Cell; }
            set { this._Cell = value; }
        }

        public virtual SheetType SheetType
        {
            get { return _SheetType; }
            set { this._SheetType = value; }
        }

        public virtual DateTime? CreateDate
        {
            get { return _CreateDate; }
            set { this._CreateDate = value; }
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

        protected bool Equals(Sheet entity)
        {
            if (entity == null) return false;
            // Compares the int Ids by value after boxing.
            return Equals(_Id, entity._Id);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            return Equals(obj as Sheet);
        }

        public override int GetHashCode()
        {
            int result = 0;
            // The hash is the hash of Id because 29 * 0 adds nothing, which keeps it consistent
            // with Equals.
            result = 29*result + Utils.SafeGetHashCode(Id);
            return result;
        }
    }
}

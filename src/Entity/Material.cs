/*
 * Holds one material: title, thickness, texture, unit and material type, article code and an
 * isotropic flag. The constructor fills in the title, unit type and material type, so a new
 * instance has them set before any caller assigns values. Part.IsIsotropic reads Isotropic.
 * Equality and hashing rest on Id alone.
 */
using System;

namespace DataManager.Entity
{
    [Serializable]
    public class Material
    {
        protected int _Id;
        private string _Title;
        private double _Thickness;
        private string _Texture;
        private UnitType _UnitType;
        private MaterialType _MaterialType;
        private string _Articul;
        private bool _Isotropic;

        public Material()
        {
            this.Title = Utils.GetString("MATERIAL");
            // UnitType and MaterialType start from the DataInit defaults. Thickness stays 0, and
            // Texture and Articul stay null until set.
            this.UnitType = DataInit.DEFAULT_UNIT_TYPE;
            this.MaterialType = DataInit.DEFAULT_MATERIAL_TYPE;
        }

        /// <summary>
        /// No setter here changes it; callers manage it.
        /// </summary>
        public bool IsModified { get; set; }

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

        public virtual double Thickness
        {
            get { return _Thickness; }
            set { this._Thickness = value; }
        }

        public virtual string Texture
        {
            get { return _Texture; }
            set { this._Texture = value; }
        }

        public virtual UnitType UnitType
        {
            get { return _UnitType; }
            set { this._UnitType = value; }
        }

        public virtual MaterialType MaterialType
        {
            get { return _MaterialType; }
            set { this._MaterialType = value; }
        }

        public virtual string Articul
        {
            get { return _Articul; }
            set { this._Articul = value; }
        }

        public virtual bool Isotropic
        {
            get { return _Isotropic; }
            set { this._Isotropic = value; }
        }

		protected bool Equals(Material entity)
		{
			if (entity == null)
				return false;
			// Boxes both ints and compares their values, so different instances with the same Id
			// are equal even if every other field differs.
			return Equals(_Id, entity._Id);
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			return Equals(obj as Material);
		}

		public override int GetHashCode()
		{
			int result = 0;
			// Reads Id through the property; since 29 * 0 adds nothing, the result is the hash of
			// Id alone.
			result = 29*result + Utils.SafeGetHashCode(Id);
			return result;
		}
    }
}

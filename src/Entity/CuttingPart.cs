/*
 * Places one part on one sheet of a cutting: position (XPos, YPos), size (Length, Width), a
 * 90-degree rotation flag, part and sheet numbers, a PartType code and a free-text Comment, with
 * links to the Cutting, Part and Sheet objects. Equality and hashing use only Id, so the placement
 * values can change on an object held in a HashSet without breaking lookups.
 */
using System;
using Iesi.Collections.Generic;

namespace DataManager.Entity
{
	[Serializable]
	public class CuttingPart {

		public bool IsModified {
			get;
			set;
		}

		protected int _Id;
		private double _XPos;
		private double _YPos;
		private double _Length;
		private double _Width;
		private bool _IsRotated90;
		private Cutting _Cutting;
		private Part _Part;
		private Sheet _Sheet;
		private int _PartNumber;
		private int _SheetNumber;
		private int _PartType;
		private string _Comment;
		
		public virtual int Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual double XPos {
			get { return _XPos; }
			set { _XPos = value; }
		}
		
		public virtual double YPos {
			get { return _YPos; }
			set { _YPos = value; }
		}
		
		public virtual double Length {
			get { return _Length; }
			set { _Length = value; }
		}
		
		public virtual double Width {
			get { return _Width; }
			set { _Width = value; }
		}
		
		/// <summary>
		/// Only a flag: Length and Width are kept as given, and nothing here swaps them when this
		/// is set.
		/// </summary>
		public virtual bool IsRotated90 {
			get { return _IsRotated90; }
			set { _IsRotated90 = value; }
		}
		
		public virtual Cutting Cutting {
			get { return _Cutting; }
			set { _Cutting = value; }
		}
		
		public virtual Part Part {
			get { return _Part; }
			set { _Part = value; }
		}
		
		public virtual Sheet Sheet {
			get { return _Sheet; }
			set { _Sheet = value; }
		}
		
		public virtual int PartNumber {
			get { return _PartNumber; }
			set { _PartNumber = value; }
		}
		
		public virtual int SheetNumber {
			get { return _SheetNumber; }
			set { _SheetNumber = value; }
		}
		
		public virtual int PartType {
			get { return _PartType; }
			set { _PartType = value; }
		}
		
		public virtual string Comment {
			get { return _Comment; }
			set { _Comment = value; }
		}
		
		protected bool Equals(CuttingPart entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as CuttingPart);
		}
		
		/// <summary>
		/// Reads the virtual Id property; since result starts at 0 the hash equals
		/// SafeGetHashCode(Id).
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(Id);
			return result;
		}
	}
}

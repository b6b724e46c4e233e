/*
 * Stores one line of a cutting on a sheet, as begin and end X/Y coordinates plus sheet and line
 * numbers, with references to its Cutting and Sheet. Equality and hashing use only Id, so two
 * objects with the same Id count as one element in a HashSet even when their coordinates differ.
 */
using System;
using Iesi.Collections.Generic;

namespace DataManager.Entity
{
	[Serializable]
	public class CuttingLine {

		public bool IsModified {
			get;
			set;
		}

		protected int _Id;
		private Cutting _Cutting;
		private Sheet _Sheet;
		private double _XBegin;
		private double _XEnd;
		private double _YBegin;
		private double _YEnd;
		private int _SheetNumber;
		private int _LineNumber;
		
		public virtual int Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual Cutting Cutting {
			get { return _Cutting; }
			set { _Cutting = value; }
		}
		
		public virtual Sheet Sheet {
			get { return _Sheet; }
			set { _Sheet = value; }
		}
		
		public virtual double XBegin {
			get { return _XBegin; }
			set { _XBegin = value; }
		}
		
		public virtual double YBegin {
			get { return _YBegin; }
			set { _YBegin = value; }
		}
		
		public virtual double XEnd {
			get { return _XEnd; }
			set { _XEnd = value; }
		}
		
		public virtual double YEnd {
			get { return _YEnd; }
			set { _YEnd = value; }
		}
		
		public virtual int SheetNumber {
			get { return _SheetNumber; }
			set { _SheetNumber = value; }
		}
		
		public virtual int LineNumber {
			get { return _LineNumber; }
			set { _LineNumber = value; }
		}
		
		protected bool Equals(CuttingLine entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		/// <summary>
		/// The same reference returns true at once; any other type becomes null through the cast
		/// and compares false.
		/// </summary>
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as CuttingLine);
		}
		
		/// <summary>
		/// Reads the virtual Id property rather than _Id, so an override of Id also changes the
		/// hash. Since result starts at 0, the value is simply SafeGetHashCode(Id).
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(Id);
			return result;
		}
	}
}

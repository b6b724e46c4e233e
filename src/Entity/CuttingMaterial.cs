/*
 * Records five counts for one Material within one Cutting: sheets and residues used, items not
 * taken, and sheets and residues remaining. The counts are plain ints with no checks between them,
 * so the caller keeps them consistent. Identity comes from Id only, and the hash is built from _Id
 * to match.
 */
using System;
using Iesi.Collections.Generic;

namespace DataManager.Entity
{
	[Serializable]
	public class CuttingMaterial {

		public bool IsModified {
			get;
			set;
		}

		protected int _Id;
		private Material _Material;
		private Cutting _Cutting;
		private int _NumUsedSheets;
		private int _NumUsedResidues;
		private int _NumNotTaken;
		private int _NumRemainSheets;
		private int _NumRemainResidues;
		
		public virtual int Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual Material Material {
			get { return _Material; }
			set { _Material = value; }
		}
		
		public virtual Cutting Cutting {
			get { return _Cutting; }
			set { _Cutting = value; }
		}
		
		public virtual int NumUsedSheets {
			get { return _NumUsedSheets; }
			set { _NumUsedSheets = value; }
		}
		
		public virtual int NumUsedResidues {
			get { return _NumUsedResidues; }
			set { _NumUsedResidues = value; }
		}
		
		public virtual int NumNotTaken {
			get { return _NumNotTaken; }
			set { _NumNotTaken = value; }
		}
		
		public virtual int NumRemainResidues {
			get { return _NumRemainResidues; }
			set { _NumRemainResidues = value; }
		}
		
		public virtual int NumRemainSheets {
			get { return _NumRemainSheets; }
			set { _NumRemainSheets = value; }
		}
		
		/// <summary>
		/// Material and counts are not compared. Two rows with the same Id are treated as one in a
		/// HashSet.
		/// </summary>
		protected bool Equals(CuttingMaterial entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		/// <summary>
		/// An argument of another type gives null from the as cast and so false in the typed
		/// overload.
		/// </summary>
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as CuttingMaterial);
		}
		
		/// <summary>
		/// 29 * 0 is 0, so Id 7, for example, hashes to SafeGetHashCode(7). Equal Ids always give
		/// equal hashes, which is what Equals needs.
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

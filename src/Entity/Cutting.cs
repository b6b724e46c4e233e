/*
 * Holds one cutting record: its date, variant, type, four option values, an archive flag and four
 * sets of child rows (CuttingPart, CuttingSheet, CuttingMaterial, CuttingLine). The child sets are
 * created with the object and exposed only through getters, so callers add and remove children on
 * the returned set and never replace it. Identity rests on Id alone: Equals and GetHashCode read
 * only _Id, so other values can change while the instance sits in a hash set.
 */
using System;
using System.Collections.Generic;
using Iesi.Collections.Generic;

namespace DataManager.Entity
{
	[Serializable]
	public class Cutting {

		/// <summary>
		/// Not virtual, unlike the other properties, and nothing in this class reads it; it plays
		/// no part in equality.
		/// </summary>
		public bool IsModified {
			get;
			set;
		}

		protected int _Id;
		/// <summary>
		/// Readonly, so the getter returns the same set for the object's whole lifetime.
		/// </summary>
		private readonly ISet<CuttingPart> _CuttingCuttingPart = new HashSet<CuttingPart>();
		private readonly ISet<CuttingSheet> _CuttingCuttingSheet = new HashSet<CuttingSheet>();
		private int _Variant;
		private DateTime _CuttingDate;
		private byte _CuttingType;
		private double _CuttingOption0;
		private double _CuttingOption1;
		private double _CuttingOption2;
		private byte _CuttingOption3;
		private bool _IsArchived;
		private readonly ISet<CuttingMaterial> _CuttingCuttingMaterial = new HashSet<CuttingMaterial>();
		private readonly ISet<CuttingLine> _CuttingCuttingLine = new HashSet<CuttingLine>();
		
		public virtual ISet<CuttingPart> CuttingCuttingPart {
			get { 
				return _CuttingCuttingPart;
			}
		}
		
		public virtual ISet<CuttingSheet> CuttingCuttingSheet {
			get { 
				return _CuttingCuttingSheet;
			}
		}
		
		public virtual int Id {
			get { return _Id; }
			set { _Id = value; }
		}
		
		public virtual ISet<CuttingMaterial> CuttingCuttingMaterial {
			get { 
				return _CuttingCuttingMaterial;
			}
		}
		
		public virtual ISet<CuttingLine> CuttingCuttingLine {
			get { 
				return _CuttingCuttingLine;
			}
		}
		
		public virtual int Variant {
			get { return _Variant; }
			set { _Variant = value; }
		}
		
		public virtual DateTime CuttingDate {
			get { return _CuttingDate; }
			set { _CuttingDate = value; }
		}
		
		public virtual bool IsArchived {
			get { return _IsArchived; }
			set { _IsArchived = value; }
		}
		
		public virtual byte CuttingType {
			get { return _CuttingType; }
			set { _CuttingType = value; }
		}
		
		public virtual double CuttingOption0 {
			get { return _CuttingOption0; }
			set { _CuttingOption0 = value; }
		}
		
		public virtual double CuttingOption1 {
			get { return _CuttingOption1; }
			set { _CuttingOption1 = value; }
		}
		
		public virtual double CuttingOption2 {
			get { return _CuttingOption2; }
			set { _CuttingOption2 = value; }
		}
		
		public virtual byte CuttingOption3 {
			get { return _CuttingOption3; }
			set { _CuttingOption3 = value; }
		}
		
		/// <summary>
		/// A null argument, including the null that a failed cast in Equals(object) produces, gives
		/// false.
		/// </summary>
		protected bool Equals(Cutting entity) {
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
			return Equals(obj as Cutting);
		}
		
		/// <summary>
		/// Because result starts at 0, the 29 multiplier drops out and the hash is
		/// SafeGetHashCode(_Id) alone. Every instance whose Id is still 0 shares one hash and
		/// compares equal, so Id has to be set before such objects are mixed in one set.
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(_Id);
			return result;
		}
	}
}

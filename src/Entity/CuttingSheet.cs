/*
 * Holds the per-sheet results of a cutting: the area values SPart, SResidue, SCut and SWaste, plus
 * LCut, PPart, a Numbr count and a Comment, linked to its Cutting and Sheet. Four read-only string
 * properties turn these results into display text through the Format...Info methods. Identity and
 * hashing use only Id.
 */
using System;
using Iesi.Collections.Generic;
using DataManager;

namespace DataManager.Entity
{
	[Serializable]
	public class CuttingSheet {

		public bool IsModified {
			get;
			set;
		}

		/// <summary>
		/// FormatSPartInfo computes this on every read. There is no backing field and no setter, so
		/// nothing is cached and the text cannot be assigned.
		/// </summary>
		public string SPartCalculable {
			get { return this.FormatSPartInfo(); }
		}

		public string SResidueCalculable {
			get { return this.FormatSResidueInfo(); }
		}

		public string SWasteCalculable {
			get { return this.FormatSWasteInfo(); }
		}

		public string SCutCalculable {
			get { return this.FormatSCutInfo(); }
		}

		protected int _Id;
		private Cutting _Cutting;
		private Sheet _Sheet;
		private double _SPart;
		private int _Numbr;
		private double _SResidue;
		private double _SCut;
		private double _SWaste;
		private double _LCut;
		private double _PPart;
		private string _Comment;
		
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
		
		public virtual double SPart {
			get { return _SPart; }
			set { _SPart = value; }
		}
		
		public virtual int Numbr {
			get { return _Numbr; }
			set { _Numbr = value; }
		}
		
		public virtual double SResidue {
			get { return _SResidue; }
			set { _SResidue = value; }
		}
		
		public virtual double SCut {
			get { return _SCut; }
			set { _SCut = value; }
		}
		
		public virtual double SWaste {
			get { return _SWaste; }
			set { _SWaste = value; }
		}
		
		public virtual double LCut {
			get { return _LCut; }
			set { _LCut = value; }
		}
		
		public virtual double PPart {
			get { return _PPart; }
			set { _PPart = value; }
		}
		
		public virtual string Comment {
			get { return _Comment; }
			set { _Comment = value; }
		}
		
		protected bool Equals(CuttingSheet entity) {
			if (entity == null) {
				return false;
			}
			
			return
				object.Equals(_Id, entity._Id);
		}
		
		/// <summary>
		/// An object of another type gives null from the cast and so false.
		/// </summary>
		public override bool Equals(object obj) {
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			return Equals(obj as CuttingSheet);
		}
		
		/// <summary>
		/// Reads the virtual Id property; with result starting at 0 the hash is
		/// SafeGetHashCode(Id).
		/// </summary>
		public override int GetHashCode() {
			int result = 0;
			result = (29 * result) + Utils.SafeGetHashCode(Id);
			return result;
		}
	}
}

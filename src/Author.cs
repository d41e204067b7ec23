/*
 * Holds an author record; UpdateAliases gathers each other author whose Alias equals this author's
 * ID.
 */
using System;
using System.Collections.Generic;

namespace TrackerBox
{
	public class Author
	{
		/// <summary>
		/// Settable only while mId is negative; it starts at -1, so the first non-negative
		/// assignment fixes it and later sets throw.
		/// </summary>
		public int ID {
			get { return mId; } 
			set {
				if (mId < 0) {
					mId = value;
				} else {
					throw new NotSupportedException("Changing the id of an Author after it has been created is not allowed. (AID=" + mId + ")");
				}
			}
		}

		private int mId = -1;
		private string mName;
		private int mAlias;

		public string Name {
			get { return mName; }
			set { mName = Utils.StripQuotes(value); }
		}
		
		public int Alias {
			get { return mAlias; }
			set { mAlias = value; }
		}

		public List<Author> mAliasedAuthors = new List<Author>();

		public void UpdateAliases(List<Author> authors)
		{
			mAliasedAuthors.Clear();
			// ID 0 is skipped because unset Alias values are also 0 and would all match.
			if (mId == 0) {
				return;
			}

			foreach (Author a in authors) {
				if (a != this && a.Alias == mId) {
					mAliasedAuthors.Add(a);
				}
			}
		}
	}
}

namespace TrackerBox
{
	/// <summary>
	/// Fixed column positions of a report layout, set by the importer that knows the layout.
	/// </summary>
	class ColumnMap
	{
		public uint DateCol;
		public uint TitleCol;
		public uint AuthorCol;
		public uint VBIDCol;
		public uint ISBNCol;
		public uint FormatCol;
		public uint SoldCol;
		public uint ReturnedCol;
		public uint NetCol;
		public uint NetIncCol;
		public uint CurrencyCol;
		public uint TransTypeCol;
	}
}

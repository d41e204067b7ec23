/*
 * Describes one row of a tab-separated sales report for FileHelpers, skipping the header line and
 * blank lines. Each public field takes one column in declaration order, so the field list must
 * match the column layout exactly; inserting or removing a field shifts every later column.
 */
using FileHelpers;

namespace TrackerBox
{
	/// <summary>
	/// Represents a Lightning Source CSV Sales Report (Tab-delimited)
	/// </summary>
	[IgnoreFirst(1)]
	[IgnoreEmptyLines()]
	[DelimitedRecord("\t")]
	public sealed class CSVLightningSourceV1
	{
		/// <summary>
		/// No field here is trimmed or quote-aware, so cell text is taken exactly as it sits
		/// between tabs.
		/// </summary>
		public string publisher_number;
		public string publisher_name;
		public string isbn;
		public string sku;
		public string parent_isbn;
		public string title;
		public string author;
		public int page_count;
		public string binding_type;
		public string book_type_id;
		public decimal list_price;
		public decimal wholesale_discount_pct;
		/// <summary>
		/// Quantities are integers and amounts are decimals, so these cells must convert to those
		/// types for the row to be read.
		/// </summary>
		public int MTD_Quantity;
		public decimal MTD_avg_list_price;
		public decimal MTD_extended_list;
		public decimal MTD_avg_discount_pct;
		public decimal MTD_extended_discount;
		public decimal MTD_avg_wholesale_price;
		public decimal MTD_extended_wholesale;
		public decimal MTD_avg_print_charge;
		public decimal MTD_extended_print_charge;
		public decimal MTD_gross_pub_comp;
		public decimal MTD_extended_adjustments;
		public decimal MTD_extended_recovery;
		public decimal MTD_pub_comp;
		public int YTD_quantity;
		public decimal YTD_avg_list_price;
		public decimal YTD_extended_list_price;
		public decimal YTD_avg_discount_pct;
		public decimal YTD_extended_discount;
		public decimal YTD_avg_wholesale_price;
		public decimal YTD_extended_wholesale;
		public decimal YTD_avg_print_charge;
		public decimal YTD_extended_print_charge;
		public decimal YTD_gross_pub_comp;
		public decimal YTD_extended_adjustments;
		public decimal YTD_extended_recovery;
		public decimal YTD_pub_comp;
		public decimal deferral_balance;
		public string reporting_currency_code;
		public string period_name;
		public decimal original_deferral_amount;
		public int MTD_return_quantity;
		public decimal MTD_return_wholesale;
		public decimal MTD_return_charge;
		public decimal MTD_return_total;
		public int YTD_return_quantity;
		public decimal YTD_return_wholesale;
		public decimal YTD_return_charge;
		public decimal YTD_return_total;
		public int MTD_net_quantity;
		public decimal MTD_net_wholesale;
		public decimal MTD_net_pub_comp;
		public int YTD_net_quantity;
		public decimal YTD_net_wholesale;
		public decimal YTD_net_pub_comp;
		public string returns_flag_value;
		/// <summary>
		/// nonreturnable_date and cancelled_date, like period_name, are kept as unparsed strings.
		/// </summary>
		public string nonreturnable_date;
		public string title_status_flag_value;
		public string cancelled_date;
		public string publisher_imprint;
		public string customer_flexfield1;
		public string customer_flexfield2;
		public string customer_flexfield3;
		public string customer_flexfield4;
		public string customer_flexfield5;
		public string isbn_13;
		public decimal MTD_wholesale_tax;
		public decimal MTD_print_charge_tax;
		public decimal MTD_return_wholesale_tax;
		/// <summary>
		/// MTD_return_charge_tax and YTD_return_charge_tax are strings while the neighbouring tax
		/// fields are decimal, so their cells are not converted to numbers.
		/// </summary>
		public string MTD_return_charge_tax;
		public decimal YTD_wholesale_tax;
		public decimal YTD_print_charge_tax;
		public decimal YTD_return_wholesale_tax;
		public string YTD_return_charge_tax;
		public string market;
		/// <summary>
		/// sales_category is the only optional field: a row that ends at market still parses, and
		/// this field is left unset.
		/// </summary>
		[FieldOptional()]
		public string sales_category;
	}
}

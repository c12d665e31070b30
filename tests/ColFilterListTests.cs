/*
 * Checks that ColFilterList joins its per-column conditions into one DataView row filter, so a row
 * must meet every condition. Of the three rows, only "Steel-Low" passes both the LIKE and the
 * numeric test; an empty list has no column names.
 */
using System.Data;
using GalneNia.Data;
using Xunit;

namespace MetalsDemo.Tests
{
	public class ColFilterListTests
	{
		[Fact]
		public void FiltersAreJoinedWithAndForADataView()
		{
			ColFilterList filters = new ColFilterList();
			Assert.Null(filters.FilterColNames());
			filters.Add("Method", "LIKE 'Steel%'");
			filters.Add("Repeats", "> 2");

			DataTable samples = new DataTable();
			samples.Columns.Add("Method", typeof(string));
			samples.Columns.Add("Repeats", typeof(int));
			samples.Rows.Add("Steel-Low", 3);
			samples.Rows.Add("Steel-High", 1);
			samples.Rows.Add("Copper", 5);

			DataView view = new DataView(samples);
			view.RowFilter = filters.BuildDataViewFilters();

			Assert.Equal(new[] { "Method", "Repeats" }, filters.FilterColNames());
			Assert.Equal("Steel-Low", ((DataRowView)Assert.Single(view))["Method"]);
		}
	}
}

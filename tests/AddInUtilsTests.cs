/*
 * Checks the AddInUtils helpers only through their results. Status and sample-type codes must
 * round-trip through their text, and codes or text they don't know must give null or -1. The
 * where-list builders must give a bracketed list with a trailing space, doubled single quotes and
 * null when there is nothing to list. The translate calls must swap the numeric code columns for
 * text columns.
 */
using System.Collections;
using System.Data;
using GalneNia.MetalsDemo.Data;
using Xunit;

namespace MetalsDemo.Tests
{
	public class AddInUtilsTests
	{
		[Fact]
		public void StatusAndTypeTextsRoundTripAndUnknownCodesGiveNoText()
		{
			// Every status code from 1 to 9 must come back unchanged after a trip through its
			// text.
			for (int code = 1; code <= 9; code++)
				Assert.Equal(code, AddInUtils.SmplStatusToInt(AddInUtils.SmplStatusToString(code)));
			Assert.Equal("SSE MIT-RSD", AddInUtils.SmplStatusToString(9));
			// Code 0 has no text, and null text maps back to -1 rather than throwing.
			Assert.Null(AddInUtils.SmplStatusToString(0));
			Assert.Equal(-1, AddInUtils.SmplStatusToInt(null));
			Assert.Equal("Average", AddInUtils.SmplTypeToString((int)SampleType.stAverage));
			// Walks every type code between stSingle and stRSD, which relies on those enum values
			// being consecutive.
			for (int code = (int)SampleType.stSingle; code <= (int)SampleType.stRSD; code++)
				Assert.Equal(code, AddInUtils.SmplTypeToInt(AddInUtils.SmplTypeToString(code)));
			Assert.Null(AddInUtils.SmplTypeToString(99));
		}

		[Fact]
		public void WhereListsQuoteTextSkipZeroIdsAndGiveNullWhenEmpty()
		{
			// The list keeps its trailing space, and an empty list gives null rather than "() ".
			Assert.Equal("(3,5) ", AddInUtils.BuildWhereList(new ArrayList { 3, 5 }));
			Assert.Null(AddInUtils.BuildWhereList(new ArrayList()));
			// The embedded quote in O'Neil is doubled so the text stays one SQL literal.
			Assert.Equal("('O''Neil','Fe') ", AddInUtils.BuildWhereListStr(new ArrayList { "O'Neil", "Fe" }));

			DataTable ids = new DataTable();
			ids.Columns.Add("SampleID", typeof(int));
			ids.Rows.Add(4);
			ids.Rows.Add(0);
			ids.Rows.Add(7);
			// The table form drops the zero id and adds a leading space, while BuildSampleIDList
			// keeps the zero.
			Assert.Equal(" (4,7) ", AddInUtils.BuildWhereListTbl(ids, "SampleID"));
			Assert.Equal(new ArrayList { 4, 0, 7 }, AddInUtils.BuildSampleIDList(ids, "SampleID"));
			// A column the table lacks gives null, and so does a table with no rows.
			Assert.Null(AddInUtils.BuildWhereListTbl(ids, "Other"));
			ids.Rows.Clear();
			Assert.Null(AddInUtils.BuildSampleIDList(ids, "SampleID"));
		}

		[Fact]
		public void TranslateReplacesCodeColumnsWithTextFromStartRow()
		{
			DataSet ds = new DataSet();
			DataTable samples = ds.Tables.Add("Samples");
			samples.Columns.Add("Status", typeof(int));
			samples.Columns.Add("SampleType", typeof(int));
			samples.Rows.Add(1, 0);
			samples.Rows.Add(9, 3);

			// The start row 1 leaves row 0 untouched, so its new SampleStatus stays DBNull even
			// though status 1 has text.
			AddInUtils.TranslateSampleStatus(ds, 1);
			AddInUtils.TranslateSampleType(ds, 1);

			// Both code columns are removed, and their text goes to SampleStatus and ResultType.
			Assert.False(samples.Columns.Contains("Status"));
			Assert.False(samples.Columns.Contains("SampleType"));
			Assert.Equal(System.DBNull.Value, samples.Rows[0]["SampleStatus"]);
			Assert.Equal("SSE MIT-RSD", samples.Rows[1]["SampleStatus"]);
			Assert.Equal("RelStd", samples.Rows[1]["ResultType"]);
		}
	}
}

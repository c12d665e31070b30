/*
 * Static helpers that turn sample status and type codes into display text and back. They also
 * rewrite loaded Samples tables so the numeric Status and SampleType columns become text
 * SampleStatus and ResultType columns. Other helpers build parenthesized IN lists for SQL WHERE
 * clauses. The list builders return null rather than an empty list, and AccessMonitorSample
 * appends a clause only when the result is not null.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GalneNia.MetalsDemo.Data
{
	public class AddInUtils
	{
		public AddInUtils()
		{
		}

		/// <summary>
		/// Unknown codes return null; these strings must match SmplStatusToInt exactly for the
		/// round trip, e.g. Raw Intensity maps to SampleStatus.RawIntensity and back.
		/// </summary>
		public static string SmplStatusToString(int status)
		{
			switch (status)
			{
				case (int)SampleStatus.Concentration:
					return "Concentration";
				case (int)SampleStatus.CorrectedIntensity:
					return "Corrected Intensity";
				case (int)SampleStatus.StdizedIntensity:
					return "Stdized Intensity";
				case (int)SampleStatus.IntensityRatio:
					return "Intensity Ratio";
				case (int)SampleStatus.RawIntensity:
					return "Raw Intensity";
				case (int)SampleStatus.ChannelConc:
					return "Channel Conc";
				case (int)SampleStatus.StdizedConc:
					return "Stdized Conc";
				case (int)SampleStatus.RefIntensity:
					return "Ref Intensity";
				case 9:
					return "SSE MIT-RSD";
				default:
					return null;
			}
		}

		/// <summary>
		/// Reverses SmplStatusToString with case-sensitive matching; any other string, including
		/// null, yields -1.
		/// </summary>
		public static int SmplStatusToInt(string status)
		{
			switch (status)
			{
				case "Concentration":
					return (int)SampleStatus.Concentration;
				case "Corrected Intensity":
					return (int)SampleStatus.CorrectedIntensity;
				case "Stdized Intensity":
					return (int)SampleStatus.StdizedIntensity;
				case "Intensity Ratio":
					return (int)SampleStatus.IntensityRatio;
				case "Raw Intensity":
					return (int)SampleStatus.RawIntensity;
				case "Channel Conc":
					return (int)SampleStatus.ChannelConc;
				case "Stdized Conc":
					return (int)SampleStatus.StdizedConc;
				case "Ref Intensity":
					return (int)SampleStatus.RefIntensity;
				case "SSE MIT-RSD":
					return 9;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Unknown codes return null, and SmplTypeToInt reverses each mapping.
		/// </summary>
		public static string SmplTypeToString(int type)
		{
			switch (type)
			{
				case (int)SampleType.stSingle:
					return "Single";
				case (int)SampleType.stAverage:
					return "Average";
				case (int)SampleType.stStdDeviation:
					return "Std";
				case (int)SampleType.stRSD:
					return "RelStd";
				default:
					return null;
			}
		}

		public static int SmplTypeToInt(string type)
		{
			switch (type)
			{
				case "Single":
					return (int)SampleType.stSingle;
				case "Average":
					return (int)SampleType.stAverage;
				case "Std":
					return (int)SampleType.stStdDeviation;
				case "RelStd":
					return (int)SampleType.stRSD;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Looks the table up by the name AccessMonitorSample assigns, and does nothing when the
		/// DataSet has no Samples table.
		/// </summary>
		public static void TranslateSampleStatus(DataSet ds, int startRow)
		{
			DataTable tbl = ds.Tables["Samples"];
			if (tbl != null)
				TranslateSampleStatus(tbl, startRow);
		}

		/// <summary>
		/// Rows from startRow onward get their Status code rewritten as text. Rows before it keep
		/// only what SampleStatus already held, since the Status column is dropped for every row.
		/// </summary>
		public static void TranslateSampleStatus(DataTable splTbl, int startRow)
		{
			if (splTbl != null)
			{
				// Add the new string SampleStatus column
				if (!splTbl.Columns.Contains("SampleStatus"))
					splTbl.Columns.Add("SampleStatus", Type.GetType("System.String"));

				object statusVal;
				int newStatusIdx = splTbl.Columns.IndexOf("SampleStatus");
				int statusIdx = splTbl.Columns.IndexOf("Status");
				// Without a Status column nothing is converted or removed, though the SampleStatus
				// column may still have been added above.
				if (newStatusIdx != -1 && statusIdx != -1)
				{
					DataRow row;
					// Loop through the samples and translate the int to a string
					for (int i = startRow; i < splTbl.Rows.Count; i++)
					{
						row = splTbl.Rows[i];
						statusVal = row[statusIdx];
						// DBNull codes leave the text cell untouched; any other value must be a
						// boxed int or the cast throws.
						if (statusVal != System.DBNull.Value)
							row[newStatusIdx] = AddInUtils.SmplStatusToString((int)statusVal);
					}
					// Get ride of the Status int column
					splTbl.Columns.RemoveAt(statusIdx);
					// AcceptChanges marks the rewritten rows as unchanged, so these display edits
					// do not show up as pending changes.
					splTbl.AcceptChanges();
				}
			}
		}

		public static void TranslateSampleType(DataSet ds, int startRow)
		{
			DataTable tbl = ds.Tables["Samples"];
			if (tbl != null)
				TranslateSampleType(tbl, startRow);
		}

		/// <summary>
		/// Follows the same steps as TranslateSampleStatus: the numeric SampleType code becomes
		/// text in ResultType, e.g. stAverage becomes Average, and then SampleType is removed.
		/// </summary>
		public static void TranslateSampleType(DataTable splTbl, int startRow)
		{
			if (splTbl != null)
			{
				// Add the new string ResultType column
				if (!splTbl.Columns.Contains("ResultType"))
					splTbl.Columns.Add("ResultType", Type.GetType("System.String"));

				object typeVal;
				int newTypeIdx = splTbl.Columns.IndexOf("ResultType");
				int typeIdx = splTbl.Columns.IndexOf("SampleType");
				if (newTypeIdx != -1 && typeIdx != -1)
				{
					DataRow row;
					// Loop through the samples and translate the int to a string
					for (int i = startRow; i < splTbl.Rows.Count; i++)
					{
						row = splTbl.Rows[i];
						typeVal = row[typeIdx];
						if (typeVal != System.DBNull.Value)
							row[newTypeIdx] = AddInUtils.SmplTypeToString((int)typeVal);
					}
					// Get ride of the SampleType int column
					splTbl.Columns.RemoveAt(typeIdx);
					splTbl.AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Joins the items unquoted, for numeric IDs; e.g. 1 and 3 give "(1,3) ". An empty list
		/// returns null, so no IN clause is emitted.
		/// </summary>
		public static string BuildWhereList(ArrayList list)
		{
			StringBuilder sb = new StringBuilder();
			if (list.Count > 0)
			{
				sb.Append("(");
				sb.AppendFormat("{0}", list[0]);
				for (int i = 1; i < list.Count; i++)
				{
					sb.AppendFormat(",{0}", list[i]);
				}
				sb.Append(") ");
				return sb.ToString();
			}
			return null;
		}

		/// <summary>
		/// Each item is converted to text, wrapped in single quotes and has any embedded quotes
		/// doubled; e.g. A and O'B give "('A','O''B') ".
		/// </summary>
		public static string BuildWhereListStr(ArrayList list)
		{
			StringBuilder sb = new StringBuilder();
			if (list.Count > 0)
			{
				sb.Append("(");
				sb.AppendFormat("'{0}'", Convert.ToString(list[0]).Replace("'", "''"));
				for (int i = 1; i < list.Count; i++)
				{
					sb.AppendFormat(",'{0}'", Convert.ToString(list[i]).Replace("'", "''"));
				}
				sb.Append(") ");
				return sb.ToString();
			}
			return null;
		}

		/// <summary>
		/// Zero IDs are skipped, e.g. rows 4, 0, 7 give " (4,7) ". Null comes back when the table
		/// is empty, the column is missing or every ID is zero.
		/// </summary>
		public static string BuildWhereListTbl(DataTable tbl, string idColName)
		{
			StringBuilder sb = null;
			int id;
			int idIdx = -1;
			if (tbl.Rows.Count > 0)
			{
				idIdx = tbl.Columns.IndexOf(idColName);
				if (idIdx != -1)
				{
					foreach (DataRow row in tbl.Rows)
					{
						id = (int)row[idIdx];
						if (id != 0)
						{
							if (sb == null)
							{
								sb = new StringBuilder();
								sb.AppendFormat(" ({0}", id);
							}
							else
							{
								sb.AppendFormat(",{0}", id);
							}
						}
					}
					if (sb != null)
					{
						sb.Append(") ");
						return sb.ToString();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Collects the raw column values in row order; an empty table or a missing column yields
		/// null instead of an empty list.
		/// </summary>
		public static ArrayList BuildSampleIDList(DataTable tbl, string idColName)
		{
			ArrayList list = new ArrayList();
			int idIdx = -1;
			if (tbl.Rows.Count > 0)
			{
				idIdx = tbl.Columns.IndexOf(idColName);
				if (idIdx != -1)
				{
					foreach (DataRow row in tbl.Rows)
					{
						list.Add(row[idIdx]);
					}
				}
			}
			if (list.Count > 0)
				return list;
			else
				return null;
		}
	}
}

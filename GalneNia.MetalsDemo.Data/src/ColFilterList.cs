using System;
using System.Collections;
using System.Text;

namespace GalneNia.Data
{
	/// <summary>
	/// The monitor's column filters: each entry a column name and a condition on it, such as
	/// "LIKE 'Steel%'" or "> 2", applied to the new samples through a DataView.
	/// </summary>
	[Serializable]
	public class ColFilterList
	{
		private ArrayList mColNames = new ArrayList();
		private ArrayList mConditions = new ArrayList();

		public int Count
		{
			get{return mColNames.Count;}
		}

		public string ColName(int index)
		{
			return (string)mColNames[index];
		}

		public string Condition(int index)
		{
			return (string)mConditions[index];
		}

		public void Add(string colName, string condition)
		{
			mColNames.Add(colName);
			mConditions.Add(condition);
		}

		public void Clear()
		{
			mColNames.Clear();
			mConditions.Clear();
		}

		/// <summary>
		/// The filtered column names, or null when there is no filter.
		/// </summary>
		public string[] FilterColNames()
		{
			if(mColNames.Count == 0)
				return null;
			return (string[])mColNames.ToArray(typeof(string));
		}

		/// <summary>
		/// A DataView RowFilter: each entry as "[Column] condition", joined with AND.
		/// </summary>
		public string BuildDataViewFilters()
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < mColNames.Count; i++)
			{
				if(i > 0)
					sb.Append(" AND ");
				sb.AppendFormat("[{0}] {1}", mColNames[i], mConditions[i]);
			}
			return sb.ToString();
		}
	}
}

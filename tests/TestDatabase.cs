using System;
using System.IO;
using Mono.Data.Sqlite;
using Sherpa.SherpaBSTier;
using Welbeto.TPDBConnection;

namespace MetalsDemo.Tests
{
	/// <summary>
	/// A database made from the data part's schema, and the add-in opened on it as the host opens it.
	/// </summary>
	internal static class TestDatabase
	{
		public static string Create()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			Execute(path, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MetalsDemoSchema.sql")));
			return path;
		}

		/// <summary>
		/// Samples 1-3 and 5 in December 2026, 4 in October; elements 11, 12 (sample 1), 21 (sample 2)
		/// and 31 (sample 3), with repeats for 11, 12 and 21.
		/// </summary>
		public static string Seeded()
		{
			string path = Create();
			AddSample(path, 1, new DateTime(2026, 12, 1, 8, 0, 0), "Steel", "316L", 1, 0);
			AddSample(path, 2, new DateTime(2026, 12, 2, 8, 0, 0), "Steel", "304", 6, 1);
			AddSample(path, 3, new DateTime(2026, 12, 3, 8, 0, 0), "Alu", "316L", 1, 0);
			AddSample(path, 4, new DateTime(2026, 10, 1, 8, 0, 0), "Steel", "316L", 1, 0);
			AddSample(path, 5, new DateTime(2026, 12, 4, 8, 0, 0), "Steel", "316L", 5, 0);
			AddElement(path, 11, 1, "Cr", 18.1, 18.023456789, 18.2);
			AddElement(path, 12, 1, "Ni", 8.2, 8.2);
			AddElement(path, 21, 2, "Cr", 17.5, 17.4, 17.6);
			AddElement(path, 31, 3, "Mg", 1.2);
			return path;
		}

		/// <summary>
		/// Samples 1-15, one a day from December 1st 2026, for the monitor's demo replay (from id 12 up):
		/// every third (12, 15) Alu with status Concentration, the others Steel with Channel Conc; each
		/// with element id x 10 and one repeat.
		/// </summary>
		public static string Monitored()
		{
			string path = Create();
			for (int id = 1; id <= 15; id++)
			{
				AddSample(path, id, new DateTime(2026, 12, id, 8, 0, 0), id % 3 == 0 ? "Alu" : "Steel", "316L", id % 3 == 0 ? 1 : 6, 0);
				AddElement(path, id * 10, id, "Cr", 18, 18.1);
			}
			return path;
		}

		public static void Execute(string path, string sql, params object[] values)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
			{
				connection.Open();
				using (SqliteCommand command = new SqliteCommand(sql, connection))
				{
					foreach (object value in values)
						command.Parameters.Add(new SqliteParameter { Value = value });
					command.ExecuteNonQuery();
				}
			}
		}

		public static void AddSample(string path, int id, DateTime acquired, string method, string quality, int status, int type)
		{
			Execute(path, "INSERT INTO Samples (SampleID, SampleName, AcquireDate, Method, Specification, CreateDate, ModDate, SampleType, Status) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
				id, method + "-" + id, acquired, method, quality, acquired, acquired, type, status);
		}

		public static void AddElement(string path, int elemId, int sampleId, string element, double result, params double[] repeats)
		{
			Execute(path, "INSERT INTO Elements (ElemID, SampleID, Element, Results, Units, OrderNo) VALUES (?, ?, ?, ?, '%', ?)",
				elemId, sampleId, element, result, elemId);
			for (int i = 0; i < repeats.Length; i++)
				Execute(path, "INSERT INTO Repeats (RepeatNum, Element, Results, Units, SampleID, ElemID) VALUES (?, ?, ?, '%', ?, ?)",
					i + 1, element, repeats[i], sampleId, elemId);
		}

		public static DBConnection Connection(string path)
		{
			return new DBConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path);
		}

		public static T Open<T>(string path) where T : BSTier, new()
		{
			T bstier = new T();
			bstier.Open(Connection(path));
			return bstier;
		}
	}
}

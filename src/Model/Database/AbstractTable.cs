using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Model.Data;
using UnityEngine;

namespace App.Model.Database
{
	/// <summary>
	/// A table of the save file. The save file is made on first use under
	/// Application.persistentDataPath from the schema and master data in Resources/Database/master,
	/// and its path is kept in AppPrefs.
	/// </summary>
	public abstract class AbstractTable
	{
		public const string DatabaseFileName = "save.db";
		public const string MasterResourcePath = "Database/master";

		protected SqliteDatabase db;

		public string TableName { get; private set; }

		protected AbstractTable()
		{
			var attribute = (TableAttribute) Attribute.GetCustomAttribute(GetType(), typeof(TableAttribute));
			TableName = attribute.Name;
			db = new SqliteDatabase(DatabasePath());
		}

		private static string DatabasePath()
		{
			var path = AppPrefs.GetDatabasePath();
			if (path != null && File.Exists(path))
			{
				return path;
			}
			path = Path.Combine(Application.persistentDataPath, DatabaseFileName);
			if (!File.Exists(path))
			{
				var master = Resources.Load<TextAsset>(MasterResourcePath);
				new SqliteDatabase(path).ExecuteNonQuery(master.text);
			}
			AppPrefs.SaveDatabasePath(path);
			return path;
		}

		public List<T> FindList<T>(string query, Dictionary<string, object> parameters) where T : AbstractEntity
		{
			return db.ExecuteQuery(query, parameters).Rows
				.Select(row => (T) Activator.CreateInstance(typeof(T), row))
				.ToList();
		}

		/// <summary>
		/// The first row found, or null when nothing matches.
		/// </summary>
		public T First<T>(string query, Dictionary<string, object> parameters) where T : AbstractEntity
		{
			return FindList<T>(query, parameters).FirstOrDefault();
		}

		public T FindById<T>(int id) where T : AbstractEntity
		{
			var query = "select * from " + TableName + " where id = :id";
			return First<T>(query, new Dictionary<string, object> {{"id", id}});
		}

		public List<T> FindAll<T>() where T : AbstractEntity
		{
			return FindList<T>("select * from " + TableName + " order by id", null);
		}

		/// <summary>
		/// Inserts an entity that has no row yet (RowID 0) and gives it its new id; updates the row
		/// of any other.
		/// </summary>
		public void Save(AbstractEntity entity)
		{
			var values = entity.ToDictionary();
			if (entity.RowID == 0)
			{
				var query = "insert into " + TableName + " (" + string.Join(", ", values.Keys) + ") values ("
					+ string.Join(", ", values.Keys.Select(key => ":" + key)) + ") returning id";
				entity.RowID = Convert.ToInt32(db.ExecuteQuery(query, values)[0]["id"]);
			}
			else
			{
				var query = "update " + TableName + " set "
					+ string.Join(", ", values.Keys.Select(key => key + " = :" + key)) + " where id = :id";
				values["id"] = entity.RowID;
				db.ExecuteNonQuery(query, values);
			}
		}
	}
}

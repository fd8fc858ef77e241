// Stand-in for SimpleSQL.SimpleSQLManager (the SimpleSQL asset), handing on to sqlite-net-pcl.
// The working database is persistentDataPath/djjelly.db, made on first use from the game's shipped
// schema Assets/Database/djjelly.sql (copied beside the running program).
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        static SQLiteConnection connection;
        static string openedFile;

        static SQLiteConnection Connection
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "djjelly.db");
                if (connection == null || openedFile != file || !File.Exists(file))
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                    Directory.CreateDirectory(Application.persistentDataPath);
                    bool fresh = !File.Exists(file);
                    connection = new SQLiteConnection(file);
                    openedFile = file;
                    if (fresh)
                    {
                        string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Database", "djjelly.sql"));
                        if (SQLitePCL.raw.sqlite3_exec(connection.Handle, schema) != SQLitePCL.raw.SQLITE_OK)
                        {
                            throw SQLiteException.New(SQLite3.Result.Error, SQLitePCL.raw.sqlite3_errmsg(connection.Handle).utf8_to_string());
                        }
                    }
                }
                return connection;
            }
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Connection.Query<T>(sql, args);
        }

        public int Execute(string sql, params object[] args)
        {
            return Connection.Execute(sql, args);
        }

        public int UpdateTable(object obj)
        {
            return Connection.Update(obj);
        }
    }
}

/*
 * Stores URLs in a SQLite file named DB.db3 in the user's documents folder, through one table
 * mapped from the nested Web class. Each method opens its own connection on the same path and
 * closes it before returning, so no connection is kept between calls. The constructor creates the
 * table that the other methods query.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.IO;

namespace SoldeLin
{
    class SqliteDB : IDisposable
    {
        string dbPath = Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                  "DB.db3");


        // CREATE DATABASE .....
        public SqliteDB()
        {
            try
            {
                // ceate connection
                using (var conn = new SQLiteConnection(dbPath))
                {
                    // Any exception here is caught and ignored, so a failed setup only shows up in
                    // later calls.
                    conn.CreateTable<Web>();
                }
            }
            catch (Exception e) { }
        }
        
        // Insert data
        public void Insert(String url)
        {

            try
            {
                // create connection
                using (var conn = new SQLiteConnection(dbPath))
                {
                    // create new object
                    var data = new Web();

                    // assign value
                    data.URL = url;
                    // URL is the primary key, so a URL already stored is rejected by the database;
                    // only IOException is caught below, so other errors reach the caller.
                    conn.Insert(data);

                }
            }
            catch (IOException e)
            {
                System.Console.WriteLine(e.Message);
            }

        }


        //===============================================================


        public string select(string url)
        {

            try
            {
                // With URL as the key, at most one row matches: select("a") gives "a" if stored,
                // "" if not, and null when an exception occurs.
                string Result = "";

                using (var conn = new SQLiteConnection(dbPath))
                {
                    var rows = conn.Query<Web>("SELECT * FROM Web WHERE URL = ? ", url);

                    foreach (var row in rows)
                    {
                        Result += row.URL;
                    }

                    return Result;

                }
            }
            catch (Exception e)
            {
                return null;
            }
        }


        //==========================select ALL
        public List<Web> selectAll()
        {

            using (var conn = new SQLiteConnection(dbPath))
            {
                // The rows come back as a list, read before the connection closes.
                return conn.Query<Web>("SELECT * FROM Web");

            }

        }

        //===================deleteAll
        public void deleteAll()
        {

            try
            {
                using (var conn = new SQLiteConnection(dbPath))
                {
                    // Query runs the delete and its empty result is discarded; errors are ignored.
                    conn.Query<Web>("delete  FROM Web");
                }
            }
            catch (Exception e) { }
        }

        //=================CLASSES

        public void Dispose()
        {
            
        }

        [Table("Web")]

        public class Web
        {
            /// <summary>
            /// Each URL can be stored once, in the column named url.
            /// </summary>
            [PrimaryKey]
            [Column("url")]
            public string URL
            {
                get; set;
            }

        }

    }
}

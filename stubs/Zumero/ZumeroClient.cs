// Stands in for the Zumero sync client (ZumeroClient.Sync) and its server, which cannot be had
// here. The server is a SQLite file on this machine, built from server.sql on first use; the URL
// the app passes is never called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Zumero
{
    public static class ZumeroClient
    {
        /// <summary>Folder of the server's databases: FOODSAFETY_ZUMERO_SERVER, else data folder/zumero.</summary>
        public static string ServerFolder =>
            Environment.GetEnvironmentVariable("FOODSAFETY_ZUMERO_SERVER") is string folder && folder.Length > 0
                ? folder
                : Path.Combine(Environment.GetEnvironmentVariable("FOODSAFETY_DATA") is string data && data.Length > 0 ? data : "data", "zumero");

        private static readonly object ServerLock = new object();

        /// <summary>
        /// Two-way sync of the local file with the server database remoteDbFile, row by primary
        /// key. The client keeps, in zumero_synced, the hash of every row as both sides held it
        /// after the last sync: a side whose row differs from that hash has changed it, a side
        /// missing a recorded row has deleted it. A local change wins over a server change.
        /// The local file is not encrypted here (the app passes an empty cipherKey) and url, the
        /// hosted server's address, is not called.
        /// </summary>
        public static void Sync(string dbFile, string cipherKey, string url, string remoteDbFile, string scheme, string user, string password)
        {
            try
            {
                var serverFile = ServerDatabase(remoteDbFile);
                lock (ServerLock)
                {
                    using (var db = new SQLiteConnection(dbFile))
                    {
                        db.BusyTimeout = TimeSpan.FromSeconds(30);
                        db.Execute("ATTACH DATABASE ? AS srv", serverFile);
                        db.Execute("BEGIN IMMEDIATE");
                        try
                        {
                            var usersTable = Authenticate(db, scheme, user, password);
                            db.Execute("CREATE TABLE IF NOT EXISTS main.zumero_synced (tbl TEXT NOT NULL, pk TEXT NOT NULL, hash TEXT NOT NULL, PRIMARY KEY (tbl, pk))");
                            var tables = Rows(db, "SELECT name, sql FROM srv.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE 'zumero%' AND name <> ?", usersTable);
                            foreach (var table in tables)
                            {
                                SyncTable(db, (string)table[0], (string)table[1], usersTable, user);
                            }

                            db.Execute("COMMIT");
                        }
                        catch
                        {
                            db.Execute("ROLLBACK");
                            throw;
                        }
                    }
                }
            }
            catch (ZumeroException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new ZumeroException("Sync failed: " + exception.Message, exception);
            }
        }

        /// <summary>Path of the server database, built from server.sql when the file is missing.</summary>
        private static string ServerDatabase(string remoteDbFile)
        {
            var file = Path.GetFullPath(Path.Combine(ServerFolder, remoteDbFile + ".db3"));
            lock (ServerLock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    string script;
                    using (var stream = typeof(ZumeroClient).Assembly.GetManifestResourceStream("Zumero.server.sql"))
                    using (var reader = new StreamReader(stream))
                    {
                        script = reader.ReadToEnd();
                    }

                    var building = file + ".building";
                    File.Delete(building);
                    using (var server = new SQLiteConnection(building))
                    {
                        if (SQLitePCL.raw.sqlite3_exec(server.Handle, "BEGIN;" + script + ";COMMIT;") != SQLitePCL.raw.SQLITE_OK)
                        {
                            throw new ZumeroException("The server database could not be built: " + SQLite3.GetErrmsg(server.Handle));
                        }
                    }

                    File.Move(building, file);
                }
            }

            return file;
        }

        /// <summary>Checks the user against the table the scheme names; returns that table's name.</summary>
        private static string Authenticate(SQLiteConnection db, string scheme, string user, string password)
        {
            var schemeJson = JObject.Parse(scheme);
            var usersTable = (string)schemeJson["table"];
            if ((string)schemeJson["scheme_type"] != "table" || string.IsNullOrEmpty(usersTable))
            {
                throw new ZumeroException("Unsupported authentication scheme: " + scheme);
            }

            var stored = Rows(db, $"SELECT password FROM srv.{Quote(usersTable)} WHERE name = ?", user);
            if (stored.Count == 0 || !Equals(stored[0][0], password))
            {
                throw new ZumeroException("Authentication failed for user '" + user + "'");
            }

            return usersTable;
        }

        private static void SyncTable(SQLiteConnection db, string table, string createSql, string usersTable, string user)
        {
            var t = Quote(table);
            var serverColumns = Rows(db, $"PRAGMA srv.table_info({t})");
            var key = serverColumns.FirstOrDefault(c => (long)c[5] == 1)?[1] as string;
            if (key == null || serverColumns.Count(c => (long)c[5] > 0) > 1)
            {
                // Rows are matched by one primary-key column only.
                return;
            }

            var localColumns = Rows(db, $"PRAGMA main.table_info({t})").Select(c => (string)c[1]).ToList();
            if (localColumns.Count == 0)
            {
                db.Execute(createSql);
            }
            else
            {
                foreach (var column in serverColumns.Where(c => !localColumns.Contains((string)c[1], StringComparer.OrdinalIgnoreCase)))
                {
                    db.Execute($"ALTER TABLE main.{t} ADD COLUMN {Quote((string)column[1])} {column[2]}");
                }
            }

            var names = serverColumns.Select(c => (string)c[1]).ToList();
            var keyIndex = names.IndexOf(key);
            var columnList = string.Join(", ", names.Select(Quote));
            var insert = $"INSERT OR REPLACE INTO {{0}}.{t} ({columnList}) VALUES ({string.Join(", ", names.Select(n => "?"))})";
            var delete = $"DELETE FROM {{0}}.{t} WHERE {Quote(key)} = ?";

            // The server shows a user only the rows its filter lets through.
            var filter = Rows(db, "SELECT col, user_col FROM srv.zumero_filters WHERE tbl = ?", table).FirstOrDefault();
            var serverRows = filter == null
                ? Rows(db, $"SELECT {columnList} FROM srv.{t}")
                : Rows(db, $"SELECT {columnList} FROM srv.{t} WHERE {Quote((string)filter[0])} = (SELECT {Quote((string)filter[1])} FROM srv.{Quote(usersTable)} WHERE name = ?)", user);
            var server = serverRows.ToDictionary(r => Text(r[keyIndex]));
            var local = Rows(db, $"SELECT {columnList} FROM main.{t}").ToDictionary(r => Text(r[keyIndex]));
            var synced = Rows(db, "SELECT pk, hash FROM main.zumero_synced WHERE tbl = ?", table).ToDictionary(r => (string)r[0], r => (string)r[1]);

            foreach (var pk in local.Keys.Union(server.Keys).ToList())
            {
                local.TryGetValue(pk, out var localRow);
                server.TryGetValue(pk, out var serverRow);
                synced.TryGetValue(pk, out var syncedHash);
                var localHash = localRow == null ? null : Hash(localRow);
                var serverHash = serverRow == null ? null : Hash(serverRow);

                if (localHash == serverHash)
                {
                    continue;
                }

                if (localRow == null)
                {
                    // Deleted here, so deleted there, unless the server changed it since.
                    if (syncedHash == serverHash)
                        db.Execute(string.Format(delete, "srv"), serverRow[keyIndex]);
                    else
                        db.Execute(string.Format(insert, "main"), serverRow);
                }
                else if (syncedHash == null)
                {
                    // A row new here: its key may already be taken on the server (by a row this
                    // user does not see, or one added there meanwhile), then it takes a free key.
                    if (localRow[keyIndex] is long && (serverRow != null || Rows(db, $"SELECT 1 FROM srv.{t} WHERE {Quote(key)} = ?", localRow[keyIndex]).Count > 0))
                    {
                        var freeKey = db.ExecuteScalar<long>($"SELECT max(ifnull((SELECT max({Quote(key)}) FROM srv.{t}), 0), ifnull((SELECT max({Quote(key)}) FROM main.{t}), 0)) + 1");
                        db.Execute($"UPDATE main.{t} SET {Quote(key)} = ? WHERE {Quote(key)} = ?", freeKey, localRow[keyIndex]);
                        localRow[keyIndex] = freeKey;
                        if (serverRow != null)
                            db.Execute(string.Format(insert, "main"), serverRow);
                    }

                    db.Execute(string.Format(insert, "srv"), localRow);
                }
                else if (localHash != syncedHash)
                {
                    // Changed here: the local row wins.
                    db.Execute(string.Format(insert, "srv"), localRow);
                }
                else if (serverRow == null)
                {
                    // Unchanged here and deleted (or no longer shown) there.
                    db.Execute(string.Format(delete, "main"), localRow[keyIndex]);
                }
                else
                {
                    // Unchanged here and changed there.
                    db.Execute(string.Format(insert, "main"), serverRow);
                }
            }

            db.Execute("DELETE FROM main.zumero_synced WHERE tbl = ?", table);
            foreach (var row in Rows(db, $"SELECT {columnList} FROM main.{t}"))
            {
                db.Execute("INSERT INTO main.zumero_synced (tbl, pk, hash) VALUES (?, ?, ?)", table, Text(row[keyIndex]), Hash(row));
            }

            // New local rows of an AUTOINCREMENT table start above every key the server holds.
            if (Rows(db, "SELECT 1 FROM main.sqlite_master WHERE name = 'sqlite_sequence'").Count > 0)
            {
                var serverMax = db.ExecuteScalar<long>($"SELECT ifnull(max({Quote(key)}), 0) FROM srv.{t}");
                if (db.Execute("UPDATE main.sqlite_sequence SET seq = max(seq, ?) WHERE name = ?", serverMax, table) == 0
                    && createSql.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    db.Execute("INSERT INTO main.sqlite_sequence (name, seq) VALUES (?, ?)", table, serverMax);
                }
            }
        }

        private static List<object[]> Rows(SQLiteConnection db, string sql, params object[] args)
        {
            var statement = SQLite3.Prepare2(db.Handle, sql);
            try
            {
                for (var i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case null: SQLite3.BindNull(statement, i + 1); break;
                        case long number: SQLite3.BindInt64(statement, i + 1, number); break;
                        case double number: SQLite3.BindDouble(statement, i + 1, number); break;
                        case byte[] bytes: SQLite3.BindBlob(statement, i + 1, bytes, bytes.Length, new IntPtr(-1)); break;
                        default: SQLite3.BindText(statement, i + 1, args[i].ToString(), -1, new IntPtr(-1)); break;
                    }
                }

                var rows = new List<object[]>();
                SQLite3.Result result;
                while ((result = SQLite3.Step(statement)) == SQLite3.Result.Row)
                {
                    var row = new object[SQLite3.ColumnCount(statement)];
                    for (var i = 0; i < row.Length; i++)
                    {
                        switch (SQLite3.ColumnType(statement, i))
                        {
                            case SQLite3.ColType.Integer: row[i] = SQLite3.ColumnInt64(statement, i); break;
                            case SQLite3.ColType.Float: row[i] = SQLite3.ColumnDouble(statement, i); break;
                            case SQLite3.ColType.Text: row[i] = SQLite3.ColumnString(statement, i); break;
                            case SQLite3.ColType.Blob: row[i] = SQLite3.ColumnByteArray(statement, i); break;
                        }
                    }

                    rows.Add(row);
                }

                if (result != SQLite3.Result.Done)
                {
                    throw new ZumeroException(SQLite3.GetErrmsg(db.Handle));
                }

                return rows;
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
        }

        private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>A value as text that keeps its type apart: 1, '1' and 1.0 differ.</summary>
        private static string Text(object value)
        {
            switch (value)
            {
                case null: return "N";
                case long number: return "I" + number;
                case double number: return "F" + number.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                case byte[] bytes: return "B" + Convert.ToBase64String(bytes);
                default: return "T" + value;
            }
        }

        private static string Hash(object[] row)
        {
            using (var sha = SHA256.Create())
            {
                var text = string.Join("\u0001", row.Select(value => Text(value).Replace("\u0001", "\u0001\u0001")));
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }

    public class ZumeroException : Exception
    {
        public ZumeroException(string message) : base(message) { }
        public ZumeroException(string message, Exception inner) : base(message, inner) { }
    }
}

/*
 * Stores and reads the traffic generator's settings and job records in a SQLite database, using
 * one connection taken from SettingsSqliteDatabaseFunctions. It holds directory and message
 * profiles, the profile names selected in the Config row, off-peak settings, job history, job
 * statistics and performance snapshots. The static constructor upgrades the schema before any
 * other member runs. Most public methods check that the connection is open, take the shared lock
 * within five seconds, run one parameterized command and release the lock in a finally block. They
 * report failure by logging and returning false, an empty value or a caller's default. Profile
 * saves delete any old row with the same name before inserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Threading;
using Calranex.Utility;

namespace ConnectionNetworkingTrafficGenerator
{
    /// <summary>
    /// All members are static, so every caller on every thread shares the one connection and the
    /// one lock declared below; no state here belongs to a single caller.
    /// </summary>
    public static class SqliteDatabaseFunctions
    {
        /// <summary>
        /// Chooses which Config column GetSelectedDirectoryProfileName reads and
        /// SetSelectedDirectoryProfileName writes. Each of the twelve values maps to its own
        /// column, and the six OffPeak values map to the matching Load...OffPeakProfile columns. A
        /// value outside these, such as one cast from an integer, reaches the switch default in
        /// both methods and is rejected there.
        /// </summary>
        public enum DirectoryProfileType
        {
            User,
            Contact,
            VpimContact,
            List,
            Partition,
            SearchSpace,
            UserOffPeak,
            ContactOffPeak,
            VpimContactOffPeak,
            ListOffPeak,
            PartitionOffPeak,
            SearchSpaceOffPeak
        }

        /// <summary>
        /// The settings connection that every command in this class runs on. The class never opens
        /// it itself, which is why each method checks its State before use and gives up when it is
        /// not open.
        /// </summary>
        private static readonly SQLiteConnection LocalSqliteConnection;
        /// <summary>
        /// Serialises all use of the shared connection. Methods take it with Monitor.TryEnter and a
        /// 5000 ms timeout, so a caller that waits longer than five seconds logs and gets its
        /// failure value instead of blocking forever. Monitor locks are re-entrant, so
        /// WriteJobStatistics can hold it while AddJobStatistics or UpdateJobStatistics take it
        /// again on the same thread.
        /// </summary>
        private static Object _lockObject;

        /// <summary>
        /// Runs once, before the first use of any member. The lock is created, the field is pointed
        /// at the settings class's connection, and then the schema upgrade runs, so later queries
        /// can rely on the newer tables and columns. The upgrade's result is ignored here, so a
        /// closed connection or a lock timeout at this point leaves the schema as it was and raises
        /// no error to the caller.
        /// </summary>
        static SqliteDatabaseFunctions()
        {
            LocalSqliteConnection=new SQLiteConnection();
            // Must exist before AddNewColumnsIfNecessary runs two lines below, because that method
            // locks on it and Monitor.TryEnter throws ArgumentNullException for a null object.
            _lockObject=new Object();
            // From here on the field refers to the settings class's connection object; whether it
            // is open depends on that class, not on this one.
            LocalSqliteConnection = SettingsSqliteDatabaseFunctions.SqliteConnection;
            AddNewColumnsIfNecessary();
        }

        /// <summary>
        /// Closes and then disposes the connection, but only when its state is Open; a connection
        /// in any other state is left untouched. The field is readonly and nothing in this class
        /// opens a connection, so after this call the class does not reconnect by itself.
        /// </summary>
        public static void CloseDatabase()
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                return;
            }

            LocalSqliteConnection.Close();
            LocalSqliteConnection.Dispose();

        }

        /// <summary>
        /// Brings an older settings database up to the current schema. It creates the
        /// JobPerformance table if it is absent, then checks each later column of JobHistory and
        /// Config one by one and adds only the ones that are missing. Running it again on an
        /// up-to-date database changes nothing and returns true. It returns false when the
        /// connection is not open, when the lock is not obtained within five seconds, or when any
        /// step throws. Steps that finished before a throw stay applied, and the rest are left for
        /// a later call.
        /// </summary>
        public static bool AddNewColumnsIfNecessary()
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddNewColumnsIfNecessary call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            // The whole run of checks and adds happens under the lock, so no other locked method
            // of this class sends commands on the connection while tables are being changed.
            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddNewColumnsIfNecessary", true, true, false, false, true);
                return false;
            }

            try
            {
                // The table check comes first because AddPerformanceData inserts into
                // JobPerformance; on a database without the table, those inserts would fail.
                var doesJobPerformanceTableExist = SettingsSqliteDatabaseFunctions.DoesTableExist("JobPerformance");

                if (!doesJobPerformanceTableExist)
                {
                    // The column list for the new table, passed as the body of its definition.
                    // AddPerformanceData inserts into these columns by name, so renaming one here
                    // needs the same change there.
                    var definition = "JobId CHAR(36),Date DATETIME, SnapshotId INT, Adds INT, Deletes INT, Edits INT, Errors INT,ServerName VARCHAR(256), LocationObjectId CHAR(36)";
                    SettingsSqliteDatabaseFunctions.AddTableToSqliteDatabase("JobPerformance", definition);
                }

                // These four JobHistory columns receive values from AddNewLoadJob (the three
                // profile names) and from UpdateLoadJob (LogFilePath). Without them, SQLite
                // rejects those statements with an unknown-column error.
                var doesLogFilePathColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("JobHistory", "LogFilePath");

                if (!doesLogFilePathColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("JobHistory", "LogFilePath", "VARCHAR(256)");
                }

                var doesPartitionProfileNameColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("JobHistory", "PartitionProfileName");

                if (!doesPartitionProfileNameColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("JobHistory", "PartitionProfileName", "VARCHAR(256)");
                }

                var doesSearchSpaceProfileNameColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("JobHistory", "SearchSpaceProfileName");

                if (!doesSearchSpaceProfileNameColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("JobHistory", "SearchSpaceProfileName", "VARCHAR(256)");
                }

                var doesVpimContactProfileNameColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("JobHistory", "VpimContactProfileName");

                if (!doesVpimContactProfileNameColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("JobHistory", "VpimContactProfileName", "VARCHAR(256)");
                }

                // Config gains the selected-profile columns that the Partition, SearchSpace,
                // VpimContact and OffPeak values of DirectoryProfileType map to, plus
                // MessageLoadOffPeakProfile, which the message off-peak getter and setter use.
                var doesPartitionLoadProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "PartitionLoadProfile");

                if (!doesPartitionLoadProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "PartitionLoadProfile", "VARCHAR(256)");
                }

                var doesSearchSpaceLoadProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "SearchSpaceLoadProfile");

                if (!doesSearchSpaceLoadProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "SearchSpaceLoadProfile", "VARCHAR(256)");
                }

                var doesVpimContactLoadProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "VpimContactLoadProfile");

                if (!doesVpimContactLoadProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "VpimContactLoadProfile", "VARCHAR(256)");
                }

                var doesUserLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "UserLoadOffPeakProfile");

                if (!doesUserLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "UserLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesListLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "ListLoadOffPeakProfile");

                if (!doesListLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "ListLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesContactLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "ContactLoadOffPeakProfile");

                if (!doesContactLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "ContactLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesMessageLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "MessageLoadOffPeakProfile");

                if (!doesMessageLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "MessageLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesPartitionLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "PartitionLoadOffPeakProfile");

                if (!doesPartitionLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "PartitionLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesSearchSpaceLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "SearchSpaceLoadOffPeakProfile");

                if (!doesSearchSpaceLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "SearchSpaceLoadOffPeakProfile", "VARCHAR(256)");
                }

                var doesVpimContactLoadOffPeakProfileColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "VpimContactLoadOffPeakProfile");

                if (!doesVpimContactLoadOffPeakProfileColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "VpimContactLoadOffPeakProfile", "VARCHAR(256)");
                }

                // The off-peak switch and window read by GetUseOffPeakProfiles and
                // GetOffPeakStartAndStopTimes. The two times are declared DATE, but they are
                // written from DateTime parameters and read back by DateTime.TryParse on their
                // text, so the stored form must remain parseable.
                var doesUseOffPeakSchedulesColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "UseOffPeakSchedules");

                if (!doesUseOffPeakSchedulesColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "UseOffPeakSchedules", "BOOLEAN");
                }

                var doesOffPeakStartTimeColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "OffPeakStartTime");

                if (!doesOffPeakStartTimeColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "OffPeakStartTime", "DATE");
                }

                var doesOffPeakEndTimeColumnExist = SettingsSqliteDatabaseFunctions.DoesColumnExists("Config", "OffPeakEndTime");

                if (!doesOffPeakEndTimeColumnExist)
                {
                    SettingsSqliteDatabaseFunctions.AddColumnToSqliteTable("Config", "OffPeakEndTime", "DATE");
                }
            }
            catch (Exception ex)
            {
                // Breaks into the debugger only when one is attached; in a normal run the error is
                // just logged. Most catch blocks below follow the same pattern.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) in AddNewColumnsIfNecessary on SQLiteDatabaseFunctions:"+ex.Message,true);
                return false;
            }
            finally
            {
                // Runs on every path, including the return inside the catch, so a failed upgrade
                // never leaves the lock held.
                Monitor.Exit(_lockObject);
            }
            return true;
        }

        /// <summary>
        /// Saves a directory traffic profile under its name and replaces any row with that name: an
        /// existing row is deleted first, then a fresh row is inserted with all ten columns. The
        /// existence check and the delete each take and release the lock on their own before this
        /// method takes it for the insert. Returns true only once the insert has run without
        /// throwing.
        /// </summary>
        public static bool AddDirectoryProfile(TrafficProfile pProfile)
        {
            // A null pProfile throws here, before any logging. The name is checked before the
            // connection, so an unnamed profile is rejected even when the database is closed.
            if (string.IsNullOrEmpty(pProfile.Name))
            {
                Logger.Log("(error) empty profile name passed to AddDirectoryProfile on SqliteDatabaseFunctions.cs", true, true, false, false, true);
                return false;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddDirectoryProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            // The delete runs only when the name is found, and the && keeps a missing name from
            // counting as a failed delete. A delete that throws or times out stops the save, so no
            // second row is added beside the old one. If the existence check itself cannot run, it
            // reports false, and the insert then goes ahead without a delete.
            if (DoesDirectoryProfileExist(pProfile.Name) && !DeleteDirectoryProfile(pProfile.Name))
            {
                Logger.Log("(error) unable to delete profile ahead of re-adding a new version of it in AddDirectoryProfile.", true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddDirectoryProfile", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                // AddWithValue binds each value to the @ placeholder with the same name in the
                // INSERT text, so the order of these lines does not matter; only the names have to
                // match.
                command.Parameters.AddWithValue("@ProfileName", pProfile.Name);
                command.Parameters.AddWithValue("@MaxObjects", pProfile.MaxCount);
                command.Parameters.AddWithValue("@CreatesPerHour", pProfile.CreatesPerHour);
                command.Parameters.AddWithValue("@DeletesPerHour", pProfile.DeletesPerHour);
                command.Parameters.AddWithValue("@EditsPerHour", pProfile.EditsPerHour);
                command.Parameters.AddWithValue("@VoiceNameEditsPerHour", pProfile.VoiceNameEditsPerHour);
                command.Parameters.AddWithValue("@ObjectsToDelete", pProfile.ObjectsToDeleteWhenMaxReached);
                command.Parameters.AddWithValue("@RunForMinutes", pProfile.RunForMinutes);
                command.Parameters.AddWithValue("@DeleteOldestFirst", pProfile.DeleteOldestObjectsFirst);
                command.Parameters.AddWithValue("@EditOldestFirst", pProfile.EditOldestObjectsFirst);

                // GetDirectoryProfile reads these columns back by name. The profile properties
                // MaxCount and ObjectsToDeleteWhenMaxReached are stored as MaxObjects and
                // ObjectsToDelete, so a rename must be made in both places.
                command.CommandText = "INSERT INTO DirectoryProfiles (ProfileName, MaxObjects, CreatesPerHour,DeletesPerHour,EditsPerHour,VoiceNameEditsPerHour, ObjectsToDelete,RunForMinutes,DeleteOldestFirst,EditOldestFirst) VALUES (@ProfileName, @MaxObjects, @CreatesPerHour,@DeletesPerHour,@EditsPerHour,@VoiceNameEditsPerHour, @ObjectsToDelete,@RunForMinutes,@DeleteOldestFirst,@EditOldestFirst)";

                try
                {
                    var result = command.ExecuteNonQuery();
                    // ExecuteNonQuery returns the number of rows changed, 1 for this single-row
                    // insert. The count is only printed to the console, and the method's result
                    // does not depend on it.
                    Console.WriteLine(result); 
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) adding new profile in Sqlite database in AddDirectoryProfile on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    // Reached both after success and after the catch's return, so a lock taken by
                    // this method is given back on every path.
                    Monitor.Exit(_lockObject);
                }

            }

            return true;
        }

        /// <summary>
        /// Counts the rows with exactly this ProfileName and reports whether there is at least one.
        /// A false result therefore means either that no such row exists or that the check could
        /// not run (connection not open, lock timeout or query error). AddDirectoryProfile treats
        /// both the same way.
        /// </summary>
        public static bool DoesDirectoryProfileExist(string pProfileName)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - DoesDirectoryProfileExist call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in DoesDirectoryProfileExist", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "SELECT COUNT(*) FROM DirectoryProfiles WHERE ProfileName=@ProfileName";

                try
                {
                    var result=command.ExecuteScalar();
                    int count;
                    // COUNT(*) comes back as a boxed integer; going through its text and TryParse
                    // gives false instead of throwing when the value is unreadable. For example, 0
                    // gives false, and 2 (two rows sharing the name) still gives true.
                    return int.TryParse(result.ToString(), out count) && count>0;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in DoesDirectoryProfileExist on SqliteDatabaseFunctions:"+ex.Message,true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }

        /// <summary>
        /// Removes every row with the given name and returns true whenever the DELETE runs without
        /// throwing, including when no row matched. True therefore means that no row with that name
        /// is left, not that one was removed. The open check comes before the empty-name check.
        /// </summary>
        public static bool DeleteDirectoryProfile(string pProfileName)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - DeleteDirectoryProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (string.IsNullOrEmpty(pProfileName))
            {
                Logger.Log("(error) empty profile name passed to DeleteDirectoryProfile", true );
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in DeleteDirectoryProfile", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "DELETE FROM DirectoryProfiles WHERE ProfileName = @ProfileName";

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) deleting profile on DeleteDirectoryProfile in SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the names in whatever order SQLite yields them, because the query has no ORDER
        /// BY. An empty list can mean there are no profiles or that the call failed. If a read
        /// throws part way through, the list returned holds the names read before the error.
        /// </summary>
        public static List<string> GetDirectoryProfileNames()
        {
            var profiles=new List<string>();
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetDirectoryProfileNames call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return profiles;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetDirectoryProfileNames", true, true, false, false, true);
                return profiles;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT ProfileName FROM DirectoryProfiles";

                try
                {
                    using (var reader=command.ExecuteReader())
                    {
                        while (reader != null && reader.Read())
                        {
                            // reader[0] is the single ProfileName column. ToString turns a
                            // database NULL into an empty string, so such a row adds "" to the
                            // list.
                            profiles.Add(reader[0].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetDirectoryProfileNames on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                    return profiles;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return profiles;
        }

        /// <summary>
        /// Loads one directory profile by name into pProfile and returns true when it is found and
        /// parsed. A name equal to pEmptyProfileName, compared without regard to case, stands for
        /// no profile: the method returns true at once with pProfile null and without touching the
        /// database. For example, with pEmptyProfileName "None", passing "none" gives true and
        /// null, so callers must check pProfile as well as the result.
        /// </summary>
        public static bool GetDirectoryProfile(string pProfileName, out TrafficProfile pProfile, string pEmptyProfileName)
        {
            // Set first so that every early return, and the empty-profile match, leaves the caller
            // a defined null.
            pProfile = null;

            if (string.IsNullOrEmpty(pProfileName))
            {
                Logger.Log("(error) empty profile name passed to GetDirectoryProfile on SqliteDatabaseFunctions",true );
                return false;
            }

            if (pProfileName.Equals(pEmptyProfileName,StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetDirectoryProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetDirectoryProfile", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "SELECT * FROM DirectoryProfiles WHERE ProfileName = @ProfileName";

                try
                {
                    reader=command.ExecuteReader();

                    // Only the first row returned is read; if several rows share the name, the
                    // others are ignored.
                    if (reader != null && reader.Read())
                    {
                        pProfile = new TrafficProfile();
                        // Each column goes through its text into Parse. A NULL (empty text), a
                        // negative number for a uint field, or non-boolean text for a bool field
                        // throws here. The catch then logs and returns false, while pProfile keeps
                        // the partly filled object created just above.
                        pProfile.CreatesPerHour = uint.Parse(reader["CreatesPerHour"].ToString());
                        pProfile.DeleteOldestObjectsFirst = bool.Parse(reader["DeleteOldestFirst"].ToString());
                        pProfile.DeletesPerHour = uint.Parse(reader["DeletesPerHour"].ToString());
                        pProfile.EditOldestObjectsFirst = bool.Parse(reader["EditOldestFirst"].ToString());
                        pProfile.EditsPerHour = uint.Parse(reader["EditsPerHour"].ToString());
                        pProfile.VoiceNameEditsPerHour = uint.Parse(reader["VoiceNameEditsPerHour"].ToString());
                        pProfile.MaxCount = uint.Parse(reader["MaxObjects"].ToString());
                        pProfile.Name = reader["ProfileName"].ToString();
                        // Parsed as int, unlike the unsigned fields around it, so a negative
                        // stored value is accepted here, whereas it would throw for the other
                        // counts.
                        pProfile.ObjectsToDeleteWhenMaxReached = int.Parse(reader["ObjectsToDelete"].ToString());
                        pProfile.RunForMinutes = uint.Parse(reader["RunForMinutes"].ToString());
                        return true;
                    }
                    else
                    {
                        Logger.Log("(error) profile name not found in GetDirectoryProfile on SqliteDatabaseFunctions.cs:"+pProfileName,true);
                    }
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetDirectoryProfile on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    // The reader is disposed before the lock is released, so the next caller to
                    // take the lock does not find a reader still open on the shared connection.
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the profile name stored for one object type: the switch picks the Config column,
        /// and the query returns that column from the first Config row. pReturnIfNoMatch is
        /// returned for an unknown type, a closed connection, a lock timeout, an empty Config table
        /// or a query error. A stored NULL comes back as an empty string, not as the default.
        /// </summary>
        public static string GetSelectedDirectoryProfileName(DirectoryProfileType pProfileType, string pReturnIfNoMatch="")
        {
            string sql;
            switch (pProfileType)
            {
                case DirectoryProfileType.User:
                    // These SELECTs have no WHERE clause, while the setters below write the row
                    // with Id 0, so the value read comes from whichever Config row SQLite returns
                    // first.
                    sql = "SELECT UserLoadProfile from Config";
                    break;
                case DirectoryProfileType.Contact:
                    sql = "SELECT ContactLoadProfile from Config";
                    break;
                case DirectoryProfileType.VpimContact:
                    sql = "SELECT VpimContactLoadProfile from Config";
                    break;
                case DirectoryProfileType.List:
                    sql = "SELECT ListLoadProfile from Config";
                    break;
                case DirectoryProfileType.Partition:
                    sql = "SELECT PartitionLoadProfile from Config";
                    break;
                case DirectoryProfileType.SearchSpace:
                    sql = "SELECT SearchSpaceLoadProfile from Config";
                    break;
                case DirectoryProfileType.UserOffPeak:
                    sql = "SELECT UserLoadOffPeakProfile from Config";
                    break;
                case DirectoryProfileType.ContactOffPeak:
                    sql = "SELECT ContactLoadOffPeakProfile from Config";
                    break;
                case DirectoryProfileType.VpimContactOffPeak:
                    sql = "SELECT VpimContactLoadOffPeakProfile from Config";
                    break;
                case DirectoryProfileType.ListOffPeak:
                    sql = "SELECT ListLoadOffPeakProfile from Config";
                    break;
                case DirectoryProfileType.PartitionOffPeak:
                    sql = "SELECT PartitionLoadOffPeakProfile from Config";
                    break;
                case DirectoryProfileType.SearchSpaceOffPeak:
                    sql = "SELECT SearchSpaceLoadOffPeakProfile from Config";
                    break;
                // Reached only by a value outside the declared members, for example
                // (DirectoryProfileType)99. It returns before the connection or the lock is
                // touched.
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) invalid profile type passed to GetSelecteddirectoryProfileName:"+pProfileType,true );
                    return pReturnIfNoMatch;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetSelectedDirectoryProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetSelectedDirectoryProfileName", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                try
                {
                    reader=command.ExecuteReader();

                    if (reader != null && reader.Read())
                    {
                        // Returning from inside try still runs the finally, which disposes the
                        // reader and releases the lock before the caller gets the value.
                        return reader[0].ToString();
                    }
                    Logger.Log("(error) selected profile setting not found in GetSelectedDirectoryProfileName on SqliteDatabaseFunctions.cs:"+pProfileType,true);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) fetching profile on GetSelectedDirectoryProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
                return pReturnIfNoMatch;
            }
        }

        /// <summary>
        /// Reads the off-peak window from the Config row with Id 0. Both outputs start as the
        /// current time, and each is replaced only by a value that parses; parsing stops at the
        /// first failure. For example, if the start parses as 22:00 and the end is empty,
        /// pStartTime is 22:00, pEndTime is the current time, and the result is false. True
        /// requires both values to parse.
        /// </summary>
        public static bool GetOffPeakStartAndStopTimes(out DateTime pStartTime, out DateTime pEndTime)
        {
            pStartTime=DateTime.Now;
            pEndTime=DateTime.Now;

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetOffPeakStartAndStopTimes call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetOffPeakStartAndStopTimes", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT OffPeakStartTime, OffPeakEndTime FROM Config WHERE Id = 0";

                try
                {
                    reader=command.ExecuteReader();
                    if (reader != null && reader.Read())
                    {
                        // TryParse sets its output to DateTime.MinValue when it fails, so the
                        // value is reset to the current time before returning, keeping the
                        // documented fallback.
                        if (!DateTime.TryParse(reader["OffPeakStartTime"].ToString(), out pStartTime))
                        {
                            pStartTime=DateTime.Now;
                            return false;
                        }
                        if (!DateTime.TryParse(reader["OffPeakEndTime"].ToString(), out pEndTime))
                        {
                            pEndTime=DateTime.Now;
                            return false;
                        }
                        return true;
                    }
                    // Reached when no Config row has Id 0; both outputs then keep the current time
                    // set at the start.
                    Logger.Log("(error) fetching value in GetOffPeakStartAndStopTimes on SqliteDatabaseFunctions.cs",true);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetOffPeakStartAndStopTimes on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the UseOffPeakSchedules flag from the Config row with Id 0. Every failure gives
        /// false, just as a stored false does, so off-peak use counts as off unless the setting can
        /// be read as true.
        /// </summary>
        public static bool GetUseOffPeakProfiles()
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetUseOffPeakProfiles call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetUseOffPeakProfiles", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT UseOffPeakSchedules FROM Config WHERE Id = 0";

                try
                {
                    reader=command.ExecuteReader();
                    if (reader != null && reader.Read())
                    {
                        // bool.Parse accepts only the text true or false, in any case. A NULL
                        // (empty text) or any other text throws, is logged by the catch, and the
                        // method returns false.
                        return bool.Parse(reader[0].ToString());
                    }
                    Logger.Log("(error) fetching value in GetUseOffPeakProfiles on SqliteDatabaseFunctions.cs",true);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetUseOffPeakProfiles on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Writes both off-peak times to the Config row with Id 0 in a single UPDATE, so the two
        /// change together. Nothing is returned: a closed connection, lock timeout or error is only
        /// logged, and if no row has Id 0 the UPDATE changes nothing without raising an error.
        /// </summary>
        public static void SetOffPeakStartAndStopTimes(DateTime pStartTime, DateTime pEndTime)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - SetOffPeakStartAndStopTimes call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in SetOffPeakStartAndStopTimes", true, true, false, false, true);
                return;
            }
            var sql = "UPDATE Config SET OffPeakStartTime = @OffPeakStartTime, OffPeakEndTime=@OffPeakEndTime WHERE Id=0";
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                // The DateTime values are bound as parameters; whatever form they are stored in is
                // what GetOffPeakStartAndStopTimes later reads back through DateTime.TryParse.
                command.Parameters.AddWithValue("@OffPeakStartTime",pStartTime);
                command.Parameters.AddWithValue("@OffPeakEndTime",pEndTime);
                command.CommandText = sql;

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) setting profile on SetOffPeakStartAndStopTimes in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }

        /// <summary>
        /// Stores the off-peak flag on the Config row with Id 0. Like the time setter it returns
        /// nothing, so callers cannot tell a saved value from a failure that was only logged;
        /// GetUseOffPeakProfiles reads the flag back.
        /// </summary>
        public static void SetUseOffPeakProfiles(bool pUseOffPeakProfiles)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - SetUseOffPeakProfiles call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in SetUseOffPeakProfiles", true, true, false, false, true);
                return;
            }
            var sql = "UPDATE Config SET UseOffPeakSchedules = @UseOffPeakSchedules WHERE Id=0";
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@UseOffPeakSchedules",pUseOffPeakProfiles);
                command.CommandText = sql;

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) setting profile on SetUseOffPeakProfiles in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }

        /// <summary>
        /// Stores the chosen profile name for one object type on the Config row with Id 0, using
        /// the same type-to-column mapping as GetSelectedDirectoryProfileName. The name is not
        /// checked against DirectoryProfiles, so any text, including the caller's empty-profile
        /// name, is stored as given. Returns true once the UPDATE runs without throwing, even if no
        /// row has Id 0 and nothing changed.
        /// </summary>
        public static bool SetSelectedDirectoryProfileName(DirectoryProfileType pProfileType, string pProfileName)
        {
            string sql;

            switch (pProfileType)
            {
                case DirectoryProfileType.User:
                    sql = "UPDATE Config SET UserLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.Contact:
                    sql = "UPDATE Config SET ContactLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.VpimContact:
                    sql = "UPDATE Config SET VpimContactLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.List:
                    sql = "UPDATE Config SET ListLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.Partition:
                    sql = "UPDATE Config SET PartitionLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.SearchSpace:
                    sql = "UPDATE Config SET SearchSpaceLoadProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.UserOffPeak:
                    sql = "UPDATE Config SET UserLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.ContactOffPeak:
                    sql = "UPDATE Config SET ContactLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.VpimContactOffPeak:
                    sql = "UPDATE Config SET VpimContactLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.ListOffPeak:
                    sql = "UPDATE Config SET ListLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.PartitionOffPeak:
                    sql = "UPDATE Config SET PartitionLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                case DirectoryProfileType.SearchSpaceOffPeak:
                    sql = "UPDATE Config SET SearchSpaceLoadOffPeakProfile = @ProfileName WHERE Id=0";
                    break;
                // As in the getter, only a value outside the declared members lands here, and it
                // fails before any database work or lock.
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) invalid profile type passed to SetSelectedDirectoryProfileName:"+pProfileType,true );
                    return false;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - SetSelectedDirectoryProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in SetSelectedDirectoryProfileName", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = sql;

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) setting profile on SetSelectedDirectoryProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Saves a message traffic profile by name, using the same delete-then-insert steps as
        /// AddDirectoryProfile, here against MessageProfiles with eleven columns. A null pProfile
        /// throws at the name check. Returns true only once the insert has run without throwing.
        /// </summary>
        public static bool AddMessageProfile(MessageProfile pProfile)
        {
            if (string.IsNullOrEmpty(pProfile.Name))
            {
                Logger.Log("(error) empty profile name passed to AddMessageProfile on SqliteDatabaseFunctions.cs", true, true, false, false, true);
                return false;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddMessageProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            // Only a delete that was attempted and failed stops the save. An existence check that
            // could not run reads as absent, and the insert is then tried without a delete.
            if (DoesMessageProfileExist(pProfile.Name) && !DeleteMessageProfile(pProfile.Name))
            {
                Logger.Log("(error) unable to delete profile ahead of re-adding a new version of it in AddMessageProfile.", true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddMessageProfile", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                // The property ClearUnaddressedMessagesMailbxAtStartup is stored in the column
                // ClearUnaddressedMessagesMailboxAtStartup, and GetMessageProfile maps it back by
                // those same two names.
                command.Parameters.AddWithValue("@ProfileName", pProfile.Name);
                command.Parameters.AddWithValue("@SmallSendsToUserPerHour", pProfile.SmallSendsToUserPerHour);
                command.Parameters.AddWithValue("@LargeSendsToUserPerHour", pProfile.LargeSendsToUserPerHour);
                command.Parameters.AddWithValue("@SmallSendsToListPerHour", pProfile.SmallSendsToListPerHour);
                command.Parameters.AddWithValue("@LargeSendsToListPerHour", pProfile.LargeSendsToListPerHour);
                command.Parameters.AddWithValue("@MaxMessageCount", pProfile.MaxMessageCount);
                command.Parameters.AddWithValue("@LocalTargetUsersToCreate", pProfile.LocalTargetUsersToCreate);
                command.Parameters.AddWithValue("@LocalTargetListsToCreate", pProfile.LocalTargetListsToCreate);
                command.Parameters.AddWithValue("@ClearUnaddressedMessagesMailboxAtStartup", pProfile.ClearUnaddressedMessagesMailbxAtStartup);
                command.Parameters.AddWithValue("@ClearLocalMailboxesAtStartup", pProfile.ClearLocalMailboxesAtStartup);
                command.Parameters.AddWithValue("@RunForMinutes", pProfile.RunForMinutes);

                command.CommandText = "INSERT INTO MessageProfiles (ProfileName, SmallSendsToUserPerHour, LargeSendsToUserPerHour,SmallSendsToListPerHour,LargeSendsToListPerHour,MaxMessageCount, LocalTargetUsersToCreate,LocalTargetListsToCreate,ClearUnaddressedMessagesMailboxAtStartup,ClearLocalMailboxesAtStartup,RunForMinutes) VALUES (@ProfileName, @SmallSendsToUserPerHour, @LargeSendsToUserPerHour,@SmallSendsToListPerHour,@LargeSendsToListPerHour,@MaxMessageCount, @LocalTargetUsersToCreate,@LocalTargetListsToCreate,@ClearUnaddressedMessagesMailboxAtStartup,@ClearLocalMailboxesAtStartup,@RunForMinutes)";

                try
                {
                    var result = command.ExecuteNonQuery();
                    // Prints the rows-changed count to the console; the method's result does not
                    // depend on it.
                    Console.WriteLine(result); 
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) adding new profile in database in AddMessageProfile on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Counts the MessageProfiles rows with exactly this name. As with directory profiles,
        /// false covers both a name that is absent and a check that could not run, whether from a
        /// closed connection, a lock timeout or a query error.
        /// </summary>
        public static bool DoesMessageProfileExist(string pProfileName)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - DoesMessageProfileExist call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in DoesMessageProfileExist", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "SELECT COUNT(*) FROM MessageProfiles WHERE ProfileName=@ProfileName";

                try
                {
                    var result=command.ExecuteScalar();
                    int count;
                    // For example, a count of 0 gives false and 1 gives true; a result whose text
                    // is not a whole number also gives false instead of throwing.
                    return int.TryParse(result.ToString(), out count) && count>0;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in DoesMessageProfileExist on SqliteDatabaseFunctions:"+ex.Message,true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }

        /// <summary>
        /// Removes all MessageProfiles rows with the name and returns true whenever the DELETE
        /// runs, whether or not any row matched. Because the open check comes first, an empty name
        /// given while the connection is closed is logged as a closed-database error.
        /// </summary>
        public static bool DeleteMessageProfile(string pProfileName)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - DeleteMessageProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (string.IsNullOrEmpty(pProfileName))
            {
                Logger.Log("(error) empty profile name passed to DeleteMessageProfile", true );
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in DeleteMessageProfile", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "DELETE FROM MessageProfiles WHERE ProfileName = @ProfileName";

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) deleting profile on DeleteMessageProfile in SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return false;
        }

        /// <summary>
        /// Works like GetDirectoryProfileNames but over MessageProfiles: the names come in no
        /// guaranteed order, the list is empty on an early failure, and it is partial if a read
        /// fails part way through.
        /// </summary>
        public static List<string> GetMessageProfileNames()
        {
            var profiles=new List<string>();
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetMessageProfileNames call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return profiles;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetMessageProfileNames", true, true, false, false, true);
                return profiles;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = "SELECT ProfileName FROM MessageProfiles";

                try
                {
                    using (var reader=command.ExecuteReader())
                    {
                        while (reader != null && reader.Read())
                        {
                            profiles.Add(reader[0].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetMessageProfileNames on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                    return profiles;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return profiles;
        }

        /// <summary>
        /// Loads one message profile by name. The empty-profile name, compared without regard to
        /// case, returns true with pProfile null and runs no query, so a true result alone does not
        /// promise a profile. An unknown name, a closed connection, a lock timeout or a parse error
        /// gives false.
        /// </summary>
        public static bool GetMessageProfile(string pProfileName, out MessageProfile pProfile, string pEmptyProfileName)
        {
            pProfile = null;

            if (string.IsNullOrEmpty(pProfileName))
            {
                Logger.Log("(error) empty profile name passed to GetMessageProfile on SqliteDatabaseFunctions", true );
                return false;
            }

            if (pProfileName.Equals(pEmptyProfileName,StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetMessageProfile call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetMessageProfile", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = "SELECT * FROM MessageProfiles WHERE ProfileName = @ProfileName";

                try
                {
                    reader=command.ExecuteReader();

                    if (reader != null && reader.Read())
                    {
                        pProfile = new MessageProfile();
                        // Name is set before the numeric and boolean parses. If one of them
                        // throws, for example uint.Parse on a NULL (empty text) or a negative
                        // value, the method logs and returns false while pProfile keeps the partly
                        // filled object.
                        pProfile.Name = reader["ProfileName"].ToString();
                        pProfile.RunForMinutes = uint.Parse(reader["RunForMinutes"].ToString());
                        pProfile.ClearLocalMailboxesAtStartup = bool.Parse(reader["ClearLocalMailboxesAtStartup"].ToString());
                        pProfile.ClearUnaddressedMessagesMailbxAtStartup = bool.Parse(reader["ClearUnaddressedMessagesMailboxAtStartup"].ToString());
                        pProfile.LargeSendsToUserPerHour = uint.Parse(reader["LargeSendsToUserPerHour"].ToString());
                        pProfile.SmallSendsToUserPerHour = uint.Parse(reader["SmallSendsToUserPerHour"].ToString());
                        pProfile.LargeSendsToListPerHour = uint.Parse(reader["LargeSendsToListPerHour"].ToString());
                        pProfile.SmallSendsToListPerHour = uint.Parse(reader["SmallSendsToListPerHour"].ToString());
                        pProfile.MaxMessageCount = uint.Parse(reader["MaxMessageCount"].ToString());
                        pProfile.LocalTargetUsersToCreate = uint.Parse(reader["LocalTargetUsersToCreate"].ToString());
                        pProfile.LocalTargetListsToCreate = uint.Parse(reader["LocalTargetListsToCreate"].ToString());

                        return true;
                    }
                    else
                    {
                        Logger.Log("(error) profile name not found in GetMessageProfile on SqliteDatabaseFunctions.cs:"+pProfileName,true);
                    }
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetMessageProfile on SqliteDatabaseFunctions.cs:"+ex.Message,true);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the MessageLoadProfile text from the first Config row. pReturnIfNoMatch is
        /// returned when the connection is closed, the lock times out, the table is empty or the
        /// query fails; a stored NULL instead gives an empty string.
        /// </summary>
        public static string GetSelectedMessageProfileName(string pReturnIfNoMatch="")
        {
            // The query reads the first Config row returned, while SetSelectedMessageProfileName
            // writes the row with Id 0.
            var sql = "SELECT MessageLoadProfile from Config";


            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetSelectedMessageProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetSelectedMessageProfileName", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                try
                {
                    reader=command.ExecuteReader();

                    if (reader != null && reader.Read())
                    {
                        return reader[0].ToString();
                    }
                    Logger.Log("(error) selected profile setting not found in GetSelectedMessageProfileName on SqliteDatabaseFunctions.cs",true);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) fetching profile on GetSelectedMessageProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
                return pReturnIfNoMatch;
            }
        }

        /// <summary>
        /// Works like GetSelectedMessageProfileName but reads MessageLoadOffPeakProfile, a column
        /// that AddNewColumnsIfNecessary adds to older databases. If that column is absent, the
        /// query error is logged and the default is returned.
        /// </summary>
        public static string GetSelectedMessageOffPeakProfileName(string pReturnIfNoMatch="")
        {
            var sql = "SELECT MessageLoadOffPeakProfile from Config";


            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetSelectedMessageOffPeakProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetSelectedMessageOffPeakProfileName", true, true, false, false, true);
                return pReturnIfNoMatch;
            }

            using (var command = new SQLiteCommand())
            {
                SQLiteDataReader reader=null;
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                try
                {
                    reader=command.ExecuteReader();

                    if (reader != null && reader.Read())
                    {
                        return reader[0].ToString();
                    }
                    Logger.Log("(error) selected profile setting not found in GetSelectedMessageOffPeakProfileName on SqliteDatabaseFunctions.cs",true);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) fetching profile on GetSelectedMessageOffPeakProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                    Monitor.Exit(_lockObject);
                }
                return pReturnIfNoMatch;
            }
        }

        /// <summary>
        /// Writes the message profile name to the Config row with Id 0 and returns true whenever
        /// the UPDATE runs, whether or not that row exists. The name is not checked against
        /// MessageProfiles.
        /// </summary>
        public static bool SetSelectedMessageProfileName(string pProfileName)
        {
            var sql = "UPDATE Config SET MessageLoadProfile = @ProfileName WHERE Id=0";

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - SetSelectedMessageProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in SetSelectedMessageProfileName", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = sql;

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) setting profile on SetSelectedMessageProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Works like SetSelectedMessageProfileName for the off-peak column. It returns true once
        /// the UPDATE runs, even if no row has Id 0.
        /// </summary>
        public static bool SetSelectedMessageOffPeakProfileName(string pProfileName)
        {
            var sql = "UPDATE Config SET MessageLoadOffPeakProfile = @ProfileName WHERE Id=0";

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - SetSelectedMessageOffPeakProfileName call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in SetSelectedMessageOffPeakProfileName", true, true, false, false, true);
                return false;
            }

            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@ProfileName", pProfileName);
                command.CommandText = sql;

                try
                {
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) setting profile on SetSelectedMessageOffPeakProfileName in SqliteDatabaseFunctions.cs:"+ex.Message,true);

                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }
            return false;
        }

        /// <summary>
        /// Fills pJobsTable with every JobHistory row through
        /// SettingsSqliteDatabaseFunctions.FillDataTable, under this class's lock, and returns that
        /// call's Successful flag. pJobsTable starts as an empty table, so callers get a non-null
        /// table on the early false returns; after the fill it is whatever table FillDataTable
        /// hands back through its own out parameter.
        /// </summary>
        public static bool GetJobHistoryTable(out DataTable pJobsTable)
        {
            pJobsTable=new DataTable();

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetJobHistoryTable call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetJobHistoryTable", true, true, false, false, true);
                return false;
            }

            try
            {
                // The lock is held for the whole fill, so it does not overlap with the other
                // locked methods of this class.
                var result=SettingsSqliteDatabaseFunctions.FillDataTable("SELECT * FROM JobHistory", out pJobsTable);
                return result.Successful;
            }
            catch (Exception ex)
            {
                // Concatenating ex logs the whole exception, stack trace included, not just its
                // message. Unlike most catches here, it does not break into the debugger.
                Logger.Log("(error) fetching data table in GetJobHistoryTable:"+ex, true);
                return false;
            }
            finally
            {
                Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// Loads all JobStats rows for one job id into pJobStatsTable through a data adapter. A job
        /// with no stats still returns true with an empty table. False means an empty id, a closed
        /// connection, a lock timeout or a query error.
        /// </summary>
        public static bool GetJobStatsTable(string pJobId, out DataTable pJobStatsTable)
        {
            pJobStatsTable=new DataTable();

            if (string.IsNullOrEmpty(pJobId))
            {
                Logger.Log("(error) empty jobId passed to GetJobStatsTable",true);
                return false;
            }

           if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - GetJobStatsTable call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if (!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in GetJobStatsTable", true, true, false, false, true);
                return false;
            }

            try
            {
                // The adapter runs this command itself. Since the connection is already open, the
                // adapter leaves it open after filling, which the other methods here depend on.
                using (var command = new SQLiteCommand("SELECT * FROM JobStats WHERE JobId=@JobId", LocalSqliteConnection))
                {
                    command.Parameters.AddWithValue("@JobId", pJobId);
                    using (var adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(pJobStatsTable);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("(error) fetching data table in GetJobStatsTable:"+ex, true);
                return false;
            }
            finally
            {
                Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// Starts a job record: it makes a new GUID as pJobId, inserts one JobHistory row with the
        /// seven profile names and the current local time as StartTime, and returns true on
        /// success. EndTime and LogFilePath stay unset until UpdateLoadJob runs with the same id.
        /// </summary>
        public static bool AddNewLoadJob(out string pJobId, string pMessageProfileName, string pUserProfileName, string pListProfileName, string pContactProfileName, string pPartitionProfileName, string pSearchSpaceProfileName, string pVpimContactProfileName)
        {
            // The id is made before any check, so on a closed connection or lock timeout the
            // caller still gets a fresh id together with false. Guid.ToString gives the
            // 36-character hyphenated form, which fits the CHAR(36) JobId of JobPerformance.
            pJobId=Guid.NewGuid().ToString();

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddNewLoadJob call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddNewLoadJob", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@UserProfileName", pUserProfileName);
                command.Parameters.AddWithValue("@ListProfileName", pListProfileName);
                command.Parameters.AddWithValue("@ContactProfileName", pContactProfileName);
                command.Parameters.AddWithValue("@VpimContactProfileName", pVpimContactProfileName);
                command.Parameters.AddWithValue("@PartitionProfileName", pPartitionProfileName);
                command.Parameters.AddWithValue("@SearchSpaceProfileName", pSearchSpaceProfileName);
                command.Parameters.AddWithValue("@MessageProfileName", pMessageProfileName);
                // DateTime.Now is local time; UpdateLoadJob and AddPerformanceData stamp their
                // times the same way, so all the times stored for one job share one clock basis.
                command.Parameters.AddWithValue("@StartTime", DateTime.Now);
                command.Parameters.AddWithValue("@JobId", pJobId);

                command.CommandText = "INSERT INTO JobHistory (MessageProfileName, UserProfileName, ListProfileName, ContactProfileName, VpimContactProfileName, PartitionProfileName, SearchSpaceProfileName, StartTime,JobId) VALUES (@MessageProfileName, @UserProfileName, @ListProfileName, @ContactProfileName,@VpimContactProfileName, @PartitionProfileName, @SearchSpaceProfileName, @StartTime, @JobId)";

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) adding new job in Sqlite database in AddNewLoadJob on SqliteDatabaseFunctions:"+ex.Message, true);
                    // Cleared so that a caller who ignores the false result does not carry on with
                    // an id that has no JobHistory row.
                    pJobId = "";
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Appends one JobPerformance snapshot row stamped with the current local time. Nothing is
        /// merged or updated, so two calls with the same job and snapshot id store two rows. The
        /// counts are long while the table declares INT columns; SQLite gives INT columns integer
        /// affinity with up to 64 bits, so large counts are kept.
        /// </summary>
        public static bool AddPerformanceData(string pJobId, int pSnapshotId, string pServerName, string pLocationObjectId, long pAdds, long pEdits, long pDeletes, long pErrors)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddPerformanceData call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            // A null or empty job id is refused here, unlike AddJobStatistics, which only logs a
            // warning and goes on.
            if (string.IsNullOrEmpty(pJobId))
            {
                Logger.Log("(error) invalid jobId passed to AddPerformanceData - call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }
            
            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddPerformanceData", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@Date", DateTime.Now);
                command.Parameters.AddWithValue("@JobId", pJobId);
                command.Parameters.AddWithValue("@SnapshotId", pSnapshotId);
                command.Parameters.AddWithValue("@ServerName", pServerName);
                command.Parameters.AddWithValue("@LocationObjectId", pLocationObjectId);
                command.Parameters.AddWithValue("@Adds", pAdds);
                command.Parameters.AddWithValue("@Edits", pEdits);
                command.Parameters.AddWithValue("@Deletes", pDeletes);
                command.Parameters.AddWithValue("@Errors", pErrors);

                // The column list is in a different order from the parameters added above; binding
                // is by name, so only the name pairs have to match.
                command.CommandText = "INSERT INTO JobPerformance (Date, JobId, SnapshotId, Adds, Deletes, Edits, Errors, ServerName, LocationObjectId) VALUES (@Date, @JobId, @SnapshotId, @Adds, @Deletes, @Edits, @Errors, @ServerName, @LocationObjectId)";

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) adding new job in Sqlite database in AddPerformanceData on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Closes a job record: it sets EndTime to the current time and LogFilePath to the logger's
        /// current file name on the JobHistory row with this id. Returns true once the UPDATE runs,
        /// even when no row has that id, for example the empty id AddNewLoadJob leaves after a
        /// failed insert.
        /// </summary>
        public static bool UpdateLoadJob(string pJobId)
        {
            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddNewLoadJob call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddNewLoadJob", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@JobId", pJobId);
                command.Parameters.AddWithValue("@EndTime", DateTime.Now);
                // The file name is taken when the job is closed, not when it was started.
                command.Parameters.AddWithValue("@LogFilePath", Logger.CurrentLogFileName);

                command.CommandText = "UPDATE JobHistory Set EndTime=@EndTime, LogFilePath=@LogFilePath WHERE JobId=@JobId";


                try
                {
                    var result = command.ExecuteNonQuery();
                    Console.WriteLine(result); 
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) closing job in UpdateLoadJob on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }

        /// <summary>
        /// This upserts one stats row keyed by job, target location and engine name. The count
        /// query does not check that the connection is open.
        /// </summary>
        public static bool WriteJobStatistics(string pJobId, NetworkNode pTargetNode,
                                              string pTrafficEngineName, int pEngineType, long pCreates, long pEdits,
                                              long pDeletes, long pCreateErrors, long pEditErrors, long pDeleteErrors)
        {
            // The count and the add or update that follows hold the lock together, so two
            // callers with the same key cannot both insert.
            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in WriteJobStatistics", true, true, false, false, true);
                return false;
            }
            try
            {
                // Stays 0 when the count query throws, and the insert path is then taken.
                var recordCount = 0;
                using (var command = new SQLiteCommand("SELECT COUNT(*) FROM JobStats WHERE JobId=@JobId AND TargetLocationObjectId=@TargetLocationObjectId AND TrafficEngineName=@TrafficEngineName", LocalSqliteConnection))
                {
                    // Null keys are replaced with an empty string, here and in the insert and update.
                    command.Parameters.AddWithValue("@JobId", pJobId ?? "");
                    // A null pTargetNode throws a NullReferenceException here. There is no catch
                    // at this level, so the exception leaves the method after the finally releases
                    // the lock.
                    command.Parameters.AddWithValue("@TargetLocationObjectId", pTargetNode.LocationObjectId ?? "");
                    command.Parameters.AddWithValue("@TrafficEngineName", pTrafficEngineName ?? "");
                    try
                    {
                        recordCount = Convert.ToInt32(command.ExecuteScalar());
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("(error) counting job stats in WriteJobStatistics on SqliteDatabaseFunctions:"+ex.Message, true);
                    }
                }

                // Example: the first call for job J, location L and engine E counts 0 and inserts;
                // each later call with the same three keys counts 1 and updates that row in place.
                if (recordCount == 0)
                {
                    // The callee takes the lock again. Monitor counts this nested entry, and the
                    // callee's own Exit undoes only that entry, so the lock stays held until the
                    // finally below.
                    return AddJobStatistics(pJobId, pTargetNode, pTrafficEngineName, pEngineType, pCreates, pEdits,
                                            pDeletes, pCreateErrors, pEditErrors, pDeleteErrors);
                }
                return UpdateJobStatistics(pJobId, pTargetNode, pTrafficEngineName, pEngineType, pCreates, pEdits, pDeletes,
                                           pCreateErrors, pEditErrors, pDeleteErrors);
            }
            finally
            {
                Monitor.Exit(_lockObject);
            }
        }

   
        /// <summary>
        /// Inserts one JobStats row with the given totals; it is reached only through
        /// WriteJobStatistics after a count of 0. It takes the lock itself as well, which is a
        /// nested entry when called from there. Returns false on a closed connection, lock timeout
        /// or insert error.
        /// </summary>
        private static bool AddJobStatistics(string pJobId, NetworkNode pTargetNode,
                                              string pTrafficEngineName, int pEngineType, long pCreates, long pEdits,
                                              long pDeletes, long pCreateErrors, long pEditErrors, long pDeleteErrors)
        {
            // Only a warning: the insert goes ahead, and through the ?? "" below a null id is
            // stored as an empty string, matching the key the count query used.
            if (string.IsNullOrEmpty(pJobId))
            {
                Logger.Log("(warning) empty jobId passed to AddJobStatistics", true);
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - AddJobStatistics call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in AddJobStatistics", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@JobId", pJobId ?? "");
                command.Parameters.AddWithValue("@TargetLocationObjectId", pTargetNode.LocationObjectId ?? "");
                // ServerName is passed as is, without the empty-string substitution used for the
                // three key columns, since it is not part of the lookup key.
                command.Parameters.AddWithValue("@TargetServerName", pTargetNode.ServerName);
                command.Parameters.AddWithValue("@TrafficEngineName", pTrafficEngineName ?? "");
                command.Parameters.AddWithValue("@TrafficEngineType", pEngineType);
                command.Parameters.AddWithValue("@Creates", pCreates);
                command.Parameters.AddWithValue("@Edits", pEdits);
                command.Parameters.AddWithValue("@Deletes", pDeletes);
                command.Parameters.AddWithValue("@CreateErrors", pCreateErrors);
                command.Parameters.AddWithValue("@EditErrors", pEditErrors);
                command.Parameters.AddWithValue("@DeleteErrors", pDeleteErrors);

                command.CommandText = "INSERT INTO JobStats (JobId, TargetLocationObjectId, TargetServerName, TrafficEngineName, TrafficEngineType, Creates, Edits, Deletes, CreateErrors, EditErrors, DeleteErrors) VALUES (@JobId, @TargetLocationObjectId, @TargetServerName, @TrafficEngineName, @TrafficEngineType, @Creates, @Edits, @Deletes, @CreateErrors, @EditErrors, @DeleteErrors)";


                try
                {
                    var result = command.ExecuteNonQuery();
                    Console.WriteLine(result); 
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) updating stats in AddJobStatistics on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Overwrites the six counters of the row that matches job, location and engine with the
        /// values passed, so callers pass running totals, not increments. For example, a row
        /// holding Creates 10 updated with 25 ends at 25, not 35. Engine type and server name are
        /// written only when the row is first inserted.
        /// </summary>
        private static bool UpdateJobStatistics(string pJobId, NetworkNode pTargetNode,
                                              string pTrafficEngineName, int pEngineType, long pCreates, long pEdits,
                                              long pDeletes, long pCreateErrors, long pEditErrors, long pDeleteErrors)
        {
            if (string.IsNullOrEmpty(pJobId))
            {
                Logger.Log("(warning) empty jobId passed to UpdateJobStatistics", true);
            }

            if (LocalSqliteConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) settings database is not open - UpdateJobStatistics call aborted in SqliteDatabaseFunctions", true, true, false, false, true);
                return false;
            }

            if(!Monitor.TryEnter(_lockObject, 5000))
            {
                Logger.Log("Could not get lock to update settings file in UpdateJobStatistics", true, true, false, false, true);
                return false;
            }
            using (var command = new SQLiteCommand())
            {
                command.Connection = LocalSqliteConnection;
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@JobId", pJobId ?? "");
                command.Parameters.AddWithValue("@TargetLocationObjectId", pTargetNode.LocationObjectId ?? "");
                command.Parameters.AddWithValue("@TargetServerName", pTargetNode.ServerName);
                command.Parameters.AddWithValue("@TrafficEngineName", pTrafficEngineName ?? "");
                command.Parameters.AddWithValue("@TrafficEngineType", pEngineType);
                command.Parameters.AddWithValue("@Creates", pCreates);
                command.Parameters.AddWithValue("@Edits", pEdits);
                command.Parameters.AddWithValue("@Deletes", pDeletes);
                command.Parameters.AddWithValue("@CreateErrors", pCreateErrors);
                command.Parameters.AddWithValue("@EditErrors", pEditErrors);
                command.Parameters.AddWithValue("@DeleteErrors", pDeleteErrors);

                // The WHERE keys use the same null-to-empty substitutions as the count in
                // WriteJobStatistics, so the row that was counted is the row updated.
                command.CommandText = "UPDATE JobStats SET Creates=@Creates, Edits=@Edits, Deletes=@Deletes, CreateErrors=@CreateErrors, EditErrors=@EditErrors, DeleteErrors=@DeleteErrors WHERE JobId=@JobId AND TargetLocationObjectId=@TargetLocationObjectId AND TrafficEngineName=@TrafficEngineName";


                try
                {
                    var result = command.ExecuteNonQuery();
                    // The printed count is the number of matching rows updated; the method returns
                    // true whatever that number is.
                    Console.WriteLine(result); 
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) updating stats in UpdateJobStatistics on SqliteDatabaseFunctions:"+ex.Message, true);
                    return false;
                }
                finally
                {
                    Monitor.Exit(_lockObject);
                }
            }

            return true;
        }
    }
}

/*
 * Keeps an archive as a Jet (Access) database file plus a Data folder of sample files under one
 * storage path, and exposes its settings, sources, streams, schedules and operation history.
 * Create and Open share a private constructor that checks the folder, builds the database when
 * asked, and caches the archive ID and name. Each public operation opens its own OleDbConnection
 * through OpenDbConnection, binds positional parameters, and turns OleDbException into
 * ArchiveStorageException through the factory methods at the end. Data files are reserved as .tmp
 * by NewDataFile and registered by AddDataFiles, which first frees room through MakeSpaceAvailable
 * and renames them to .xpa before committing. Expiry runs GetExpiredFileStreams,
 * GetFilesWithFileStreams and AllFileStreamsExpired before RemoveDataFile deletes rows and files.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Text;

using Integral.Archiving.Contracts;
using Integral.Archiving.Utilities;

namespace Integral.Archiving.Storage
{
	public partial class Archive
	{
		/// <summary>
		/// Schema version written into ArchiveInfo.Version when CreateArchive builds a new
		/// database; nothing in this class reads it back.
		/// </summary>
		private const int dbVersion = 1;

		/// <summary>
		/// Fixed name of the database file; its presence in a folder is what Exists, the
		/// constructor and CheckArchiveLocation take as an archive being there.
		/// </summary>
		private static string dbFileName = "IArchive.mdb";
		/// <summary>
		/// Folder under the storage path that holds per-source data; SourceDataDirectory,
		/// NewDataFile and Delete all build their paths from it.
		/// </summary>
		private static string dataSubdirName = "Data";

		/// <summary>
		/// Root folder given to Create or Open; every relative path stored in the Files table is
		/// combined with it.
		/// </summary>
		private string storagePath;
		/// <summary>
		/// Full path of the database file, fixed in the constructor and used by OpenDbConnection,
		/// Size and Delete.
		/// </summary>
		private string dbFilePath;
		/// <summary>
		/// Cached copy of ArchiveInfo.Name, read once in the constructor and refreshed by the Name
		/// setter under lock(this); the exception factories also put it into their messages.
		/// </summary>
		private string archiveName;
		/// <summary>
		/// ArchiveInfo.ArchiveID as read in the constructor; it does not change afterwards and is
		/// copied into operation statuses and exceptions.
		/// </summary>
		private Guid uniqueID;

		/// <summary>
		/// Rejects a folder for a new archive when an archive database already sits in it, anywhere
		/// below it, or in any folder above it, so archives never nest inside one another. Throws
		/// ArchiveStorageException naming the first database found and returns normally otherwise.
		/// </summary>
		public static void CheckArchiveLocation(string storagePath)
		{
			// Depth-first search of the whole subtree, which covers storagePath itself as well.
			string[] dbFiles = ExistingArchiveLocationSearch(storagePath);
			if (dbFiles != null && dbFiles.Length != 0)
				throw NewArchiveDbExistsException(dbFiles[0]);

			// Walks upward by cutting the path at its last separator each round and testing that
			// ancestor for the database file: for a path a, b, c it checks the a-b folder and then
			// a, stopping once no separator is left.
			string parentDir = storagePath;
			int sepIdx;
			while ((sepIdx = parentDir.LastIndexOf(Path.DirectorySeparatorChar)) >= 0)
			{
				// Taking the substring of storagePath gives the same prefix as cutting parentDir,
				// because parentDir is always a leading part of storagePath.
				parentDir = storagePath.Substring(0, sepIdx);
				string parentDbFile = Path.Combine(parentDir, dbFileName);
				if (File.Exists(parentDbFile))
					throw NewArchiveDbExistsException(parentDbFile);
			}
		}

		/// <summary>
		/// Returns database files found by a depth-first search that tries each subdirectory before
		/// the folder's own files and stops at the first non-empty result. An empty root gives
		/// null; an exception while listing (missing folder, denied access) ends that level
		/// silently and returns what was already found there, which may be null or empty.
		/// </summary>
		private static string[] ExistingArchiveLocationSearch(string root)
		{
			string[] files = null;

			if (root == string.Empty)
				return null;

			try
			{
				// Recursion depth follows the folder tree; a folder with no subfolders falls
				// straight through to the file check below.
				string[] dirs = Directory.GetDirectories(root);
				foreach (string dir in dirs)
				{
					files = ExistingArchiveLocationSearch(dir);
					if (files != null && files.Length > 0)
					{
						return files;
					}
				}

				// The pattern is the exact file name with no wildcard, so only this folder's own
				// database file can match.
				files = Directory.GetFiles(root, dbFileName);
				return files;
			}
			catch (Exception)
			{
			}

			return files;
		}
 
		/// <summary>
		/// Shared body of Create and Open: createNew decides whether an existing database is an
		/// error (Create) or a requirement (Open). A new archive is checked against nesting and
		/// built by CreateArchive; then, as for an opened one, its ID and name are loaded from the
		/// ArchiveInfo row.
		/// </summary>
		private Archive(string storagePath, bool createNew)
		{
			this.storagePath = storagePath;
			this.dbFilePath = Path.Combine(this.storagePath, dbFileName);

			// Only the database file decides the branch; the Data folder is not looked at.
			if (File.Exists(this.dbFilePath))
			{
				if (createNew)
					throw NewArchiveDbExistsException();
			}
			else
			{
				if (!createNew)
					throw NewArchiveDbNotFoundException();
				// The location check runs before CreateArchive, so nothing is written to disk when
				// another archive is in the way.
				CheckArchiveLocation(this.storagePath);
				CreateArchive();
			}

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// ExecuteScalar takes the first column of the first row; CreateArchive inserts
					// exactly one ArchiveInfo row and no method here adds another.
					cmd.CommandText = "SELECT ArchiveID FROM ArchiveInfo";
					this.uniqueID = (Guid)cmd.ExecuteScalar();

					cmd.CommandText = "SELECT Name FROM ArchiveInfo";
					// TrimEnd drops trailing spaces from the stored text; names and paths are
					// trimmed the same way wherever they are read back.
					this.archiveName = ((string)cmd.ExecuteScalar()).TrimEnd();
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}
		}

	    /// <summary>
		/// <para>
		/// Creates a new archive storage.
		/// </para>
		/// </summary>
		/// <param name="storagePath">
		/// The storage path for the archive.
		/// </param>
		/// <returns>
		/// The created archive object.
		/// </returns>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public static Archive Create(string storagePath)
		{
			// Throws if the database file already exists at the path, or if CheckArchiveLocation
			// finds another archive above or below it.
			return new Archive(storagePath, true);
		}

		/// <summary>
		/// <para>
		/// Opens an archive storage.
		/// </para>
		/// </summary>
		/// <param name="storagePath">
		/// The path of the archive to be opened.
		/// </param>
		/// <returns>
		/// The opened archive object.
		/// </returns>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public static Archive Open(string storagePath)
		{
			// Opening never creates anything; a missing database file throws before any connection
			// is made.
			return new Archive(storagePath, false);
		}

		/// <summary>
		/// <para>
		/// Determines whether the specified archive exists.
		/// </para>
		/// </summary>
		/// <param name="storagePath">The folder for the archive.</param>
		/// <returns>
		/// <para>
		/// A <see cref="Boolean"/>.
		/// </para>
		/// <para>
		/// <c>true</c> if the archive exists, otherwise <c>false</c>.
		/// </para>
		/// </returns>
		public static bool Exists(string storagePath)
		{
			// Only the database file is tested, with no connection opened; a Data folder on its
			// own does not count as an archive.
			string dbFilePath = Path.Combine(storagePath, dbFileName);
			return File.Exists(dbFilePath);
		}

		/// <summary>
		/// Free bytes on the drive holding storagePath as reported by SystemDriveInfo; a drive that
		/// is not ready yields 0, which AvailableSpace then treats as no room at all.
		/// </summary>
		public static long GetStorageFreeSpace(string storagePath)
		{
			Drive sd = SystemDriveInfo.GetDrive(storagePath);
			if (!sd.IsReady)
				return 0;
			return sd.AvailableFreeSpace;
		}

		/// <summary>
		/// <para>
		/// The root folder of the archive storage.
		/// </para>
		/// </summary>
		public string StoragePath
		{
			get
			{
				return this.storagePath;
			}
		}

		/// <summary>
		/// <para>
		/// The unique identifier of the archive.
		/// </para>
		/// </summary>
		public Guid UniqueID
		{
			get
			{
				return this.uniqueID;				
			}
		}

		/// <summary>
		/// <para>
		/// The name of the archive.
		/// </para>
		/// </summary>
		public string Name
		{
			get
			{
				string name;
				// The lock pairs with the one in the setter, so a reader on another thread sees
				// the latest name the setter stored.
				lock (this)
				{
					name = this.archiveName;
				}
				return name;
			}

			// The database is written first and the cache only after the UPDATE succeeds, so a
			// failed write leaves the old name in memory. The UPDATE has no WHERE clause and
			// changes every ArchiveInfo row, of which CreateArchive writes one.
			set
			{
				using (OleDbConnection conn = OpenDbConnection())
				{
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "UPDATE ArchiveInfo SET Name = ?";

						// OleDb binds ? placeholders by position, not by the name given here; the
						// same holds for every parameterised command in this class, so parameters
						// must be added in the order their marks appear.
						cmd.Parameters.AddWithValue("Name", value);
						cmd.ExecuteNonQuery();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbUpdateException(dbEx);
					}
				}

				lock (this)
				{
					this.archiveName = value;
				}
			}
		}
		/// <summary>
		/// <para>
		/// The start date of the archive.
		/// </para>
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				decimal startDate = 0;
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT StartDate FROM ArchiveInfo";

						// StartDate is stored as DateTime.Ticks in a DECIMAL(20,0) column, so it
						// comes back as decimal and is narrowed to long; a new archive holds 0,
						// which reads back as DateTime.MinValue.
						startDate = (decimal)cmd.ExecuteScalar();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}
				}

				return new DateTime((long)startDate);
			}
			
			set
			{
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "UPDATE ArchiveInfo SET StartDate = ?";

						// Only the tick count is stored, not the DateTimeKind, so a UTC and a
						// local value with equal ticks read back the same.
						cmd.Parameters.AddWithValue("StartDate", (decimal)value.Ticks);
						cmd.ExecuteNonQuery();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbUpdateException(dbEx);
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// The max size of the archive in bytes. A value of 0 means unlimited archive size.
		/// </para>
		/// </summary>
		public long SizeLimit
		{
			get
			{
				decimal sizeLimit = 0;
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT SizeLimit FROM ArchiveInfo";

						sizeLimit = (decimal)cmd.ExecuteScalar();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}
				}

				// The column only ever receives whole numbers written from a long, so
				// Convert.ToInt64 has nothing to round.
				return Convert.ToInt64(sizeLimit);
			}

			set
			{
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "UPDATE ArchiveInfo SET SizeLimit = ?";

						// CreateArchive starts this at 0; MakeSpaceAvailable and AvailableSpace
						// ignore the limit for any value of 0 or less.
						cmd.Parameters.AddWithValue("SizeLimit", Convert.ToDecimal(value));
						cmd.ExecuteNonQuery();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbUpdateException(dbEx);
					}
				}
			}
		}

		/// <summary>
		/// <para>
		/// The time of the last campaign to delete expired data.
		/// </para>
		/// </summary>
		public DateTime LastExpiryTime
		{
			get
			{
				// The DateTime.MinValue default is replaced by the query result before use;
				// CreateArchive writes 0 ticks here, which reads back as DateTime.MinValue.
				decimal lastExpiryTime = (decimal)DateTime.MinValue.Ticks;
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT LastExpiryTime FROM ArchiveInfo";

						lastExpiryTime = (decimal)cmd.ExecuteScalar();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}
				}

				return new DateTime((long)lastExpiryTime);
			}

			set
			{
				using (OleDbConnection conn = OpenDbConnection())
				{
					try 
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "UPDATE ArchiveInfo SET LastExpiryTime = ?";

						cmd.Parameters.AddWithValue("LastExpiryTime", (decimal)value.Ticks);
						cmd.ExecuteNonQuery();
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbUpdateException(dbEx);
					}
				}
			}
		}

		/// <summary>
		/// Earliest positive FirstSampleTime among file streams, read as a UTC Windows file time.
		/// Zero or negative entries are skipped, but only among the 50 smallest values fetched; if
		/// none of those is positive, or there are no rows, it throws.
		/// </summary>
		public DateTime EarliestSampleTime
		{
			get
			{
				long minSampleTime = 0L;
				using (OleDbConnection conn = OpenDbConnection())
				{
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						// Sample times are stored as file times (100-nanosecond units from the
						// file-time epoch), not as DateTime ticks like the ArchiveInfo dates,
						// which is why FromFileTimeUtc converts them below.
						cmd.CommandText = "SELECT TOP 50 FirstSampleTime FROM FileStreams ORDER BY FirstSampleTime ASC";
						OleDbDataReader rdr = cmd.ExecuteReader();
						if (rdr != null)
						{
							// Keeps reading while no positive value has been found: for values 0,
							// 0, 7 the third row gives 7 and the loop stops.
							while (minSampleTime <= 0)
							{
								if (!rdr.Read())
									break;
								minSampleTime = (long)rdr.GetDecimal(0);
							}
						}
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}

					// Sits outside the try, so a missing value is raised as its own search error
					// rather than through the select-error wrapper.
					if (minSampleTime <= 0)
						throw NewArchiveSearchMinSampleTimeException();
				}

				return DateTime.FromFileTimeUtc(minSampleTime);
			}
		}

		/// <summary>
		/// Latest LastSampleTime over all file streams as a UTC file time. With no rows MAX gives
		/// NULL, maxSampleTime stays 0 and the result is the file-time epoch instead of an
		/// exception, unlike EarliestSampleTime.
		/// </summary>
		public DateTime LatestSampleTime
		{
			get
			{
				long maxSampleTime = 0L;
				using (OleDbConnection conn = OpenDbConnection())
				{
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT MAX(LastSampleTime) FROM FileStreams";
						object scalarValue = cmd.ExecuteScalar();
						if (scalarValue != DBNull.Value)
							maxSampleTime = Convert.ToInt64(scalarValue);
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}
				}

				return DateTime.FromFileTimeUtc(maxSampleTime);
			}
		}

		/// <summary>
		/// <para>
		/// Gets the current UpdateSchedule if any.
		/// </para>
		/// </summary>
		/// <returns>
		/// The current UpdateSchedule, or <c>null</c> if no value has been set.
		/// </returns>
        public UpdateSchedule GetUpdateSchedule()
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;
					// Only the first UpdateSchedule row is read; AddUpdateScheduleRow empties the
					// table before each insert, so at most one row is written through this class.
					cmd.CommandText = "SELECT DateAdded, RecurrenceType, SerializedRecurrence FROM UpdateSchedule";

					cmd.Parameters.Clear();
					using (OleDbDataReader br = cmd.ExecuteReader())
					{
						if (br.Read())
						{
							try
							{
								// RecurrenceType holds the assembly-qualified type name written by
								// AddUpdateScheduleRow, so Type.GetType can load the exact
								// recurrence type; it returns null when that type cannot be found.
								Type propType = Type.GetType(br.GetString(1));
								string propValue = br.GetString(2);
								// The as-cast yields null when the deserialized value is not a
								// Recurrence, so the schedule is then built around null rather
								// than failing here.
								return new UpdateSchedule(PropertySerializer.DeserializePropertyValue(propType, propValue) as Recurrence);

							}
							catch (Exception ex)
							{
								// Any failure to rebuild the schedule is reported only through
								// Debug.Fail and becomes a null result, the same answer as an
								// empty table.
								Debug.Fail(ex.Message);
								return null;
							} 
						}
					}					
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}

			return null;
		}

		/// <summary>
		/// <para>
		/// Adds an UpdateSchedule.
		/// </para>
		/// </summary>
		/// <param name="sched">The schedule to add.</param>
		/// <exception cref="ArgumentException">
		/// The recurrence passed in is not unique or is not supported.
		/// </exception>
		public void AddUpdateSchedule(UpdateSchedule sched)
		{
			// A null schedule, or one that serializes to blank text, is ignored without touching
			// the table, so the stored schedule stays as it was.
			if (sched == null)
				return;

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					Type propType = sched.Schedule.GetType();
					// Serialization runs before any transaction starts; an exception from it that
					// is not an OleDbException reaches the caller unwrapped.
					StringWriter serialized = PropertySerializer.SeralizePropertyValue(propType, sched.Schedule);

					if (null == serialized || serialized.ToString().Trim() == string.Empty)
						return;

					// The transaction makes the delete-then-insert in AddUpdateScheduleRow atomic:
					// a failed insert also rolls back the delete.
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						AddUpdateScheduleRow(cmd, propType, serialized.ToString().Trim());

						trans.Commit();
					}
					catch
					{
						// Any exception rolls back and rethrows; the outer handler wraps only
						// OleDbException, so other exception types reach the caller unchanged. The
						// other write methods follow the same pattern.
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}			
		}


		/// <summary>
		/// <para>
		/// Adds the status of the latest update operation status event.
		/// </para>
		/// </summary>
		/// <param name="status">The status of the operation to record</param>
		public void AddUpdateOperationStatus(ArchiveOperationStatus status)
		{
			// Null statuses are ignored. OperationID is the table's primary key, so recording the
			// same Id twice fails in the insert and surfaces as an update exception.
			if (status == null)
				return;

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						AddUpdateOperationStatusRow(cmd, status);

						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}
		}


		/// <summary>
		/// <para>
		/// Gets the identifier of the latest completed operation.
		/// </para>
		/// </summary>
		/// <returns>
		/// The operation identifier, or 0 if no operation has been recorded.
		/// </returns>
		public long GetLastOperationID()
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// MAX covers every operation type, unlike GetLastUpdateOperationStatus, which
					// looks only at DataUpdate rows; an empty table gives NULL and the method
					// returns 0.
					cmd.CommandText = "SELECT MAX(OperationID) FROM CompletedUpdateOperationStatus";

					cmd.Parameters.Clear();
					object value = cmd.ExecuteScalar();
					if (value == DBNull.Value)
						return 0;

					// The LONG column comes back as int and widens to the long return type.
					return (int)value;
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Gets the status of the latest update operation.
		/// </para>
		/// </summary>
		/// <returns>
		/// The archive operation status.
		/// </returns>
		public ArchiveOperationStatus GetLastUpdateOperationStatus()
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// The subquery picks the highest OperationID among DataUpdate rows, with the
					// enum written into the text as an integer literal. Rows 3 and 4 of DataUpdate
					// type plus row 5 of another type select row 4.
					cmd.CommandText = 
						"SELECT OperationID, Type, Result, ScheduledStartTime, StartTime, EndTime, ElapsedTime, "
						+ "PercentProgress, EstimatedTimeRemaining FROM CompletedUpdateOperationStatus "
						+ "WHERE OperationID = (SELECT MAX(OperationID) FROM CompletedUpdateOperationStatus "
						+ "WHERE Type = " + (int)ArchiveOperationType.DataUpdate + ")";

					cmd.Parameters.Clear();
					using (OleDbDataReader br = cmd.ExecuteReader())
					{
						if (br.Read())
						{
							ArchiveOperationStatus status = new ArchiveOperationStatus();

							try
							{
								status.Id = br.GetInt32(0);
								status.Type = (ArchiveOperationType)br.GetInt32(1);
								status.Result = (ArchiveOperationResult)br.GetInt32(2);
								// These three times are stored as DateTime.Ticks, unlike sample
								// times, which are file times.
								status.ScheduledStartTime = new DateTime((long)br.GetDecimal(3));
								status.StartTime = new DateTime((long)br.GetDecimal(4));
								status.EndTime = new DateTime((long)br.GetDecimal(5));
								status.ElapsedTime = br.GetDouble(6);
								status.PercentProgress = br.GetInt32(7);
								status.EstimatedTimeRemaining = br.GetDouble(8);
								// ArchiveGuid is not a column; it comes from the ID cached by the
								// constructor.
								status.ArchiveGuid = UniqueID;

								return status;
							}
							catch (Exception ex)
							{
								// A row whose columns cannot be read as expected is reported only
								// through Debug.Fail and returned as null.
								Debug.Fail(ex.Message);
								return null;
							} 
						}
					}					
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}

			return null;
		}

		/// <summary>
		/// <para>
		/// Adds an Archive operation error.
		/// </para>
		/// </summary>
		/// <param name="error">The error to add.</param>
		public void AddOperationError(ArchiveOperationError error)
		{
			// Null errors are skipped; each non-null error is written in a transaction of its own,
			// and a database failure is rethrown as an update exception.
			if (error == null)
				return;

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						AddOperationErrorRow(cmd, error);

						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Adds a collection of update operation errors.
		/// </para>
		/// </summary>
		/// <param name="errors">The errors to add.</param>
		public void AddOperationErrorRange(IEnumerable<ArchiveOperationError> errors)
		{
			if (errors == null) 
				return;

			// Errors are committed one at a time, so a failure partway leaves the earlier ones
			// stored and stops the rest; null entries are skipped inside AddOperationError.
			foreach (ArchiveOperationError error in errors) {
				AddOperationError(error);
			} // end loop through all of the errors
		}

		/// <summary>
		/// <para>
		/// Gets the error of the last operation.
		/// </para>
		/// </summary>
		/// <returns>
		/// The archive operation error.
		/// </returns>
		public ArchiveOperationError GetLastUpdateOperationError(Guid sourceGuid, ArchiveErrorSource errorSourceType)
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// Selects the errors of the latest DataUpdate operation for the given source
					// and error source type; only the first matching row is returned, and no match
					// gives null.
					cmd.CommandText =
						"SELECT OperationID, SourceID, ErrorSourceType, IntervalStartTime, IntervalEndTime, "
						+ "RetryCount, ErrorStackTrace FROM OperationError "
						+ "WHERE OperationID = (SELECT MAX(OperationID) FROM CompletedUpdateOperationStatus "
						+ "WHERE Type = " + (int)ArchiveOperationType.DataUpdate + ") "
						+ "AND SourceID = ? AND ErrorSourceType = ?";

					cmd.Parameters.Clear();
					// SourceID must be added before ErrorSourceType to follow the order of the ?
					// marks.
					cmd.Parameters.AddWithValue("SourceID", sourceGuid);
					cmd.Parameters.AddWithValue("ErrorSourceType", (int)errorSourceType);
					using (OleDbDataReader br = cmd.ExecuteReader())
					{
						if (br.Read())
						{
							ArchiveOperationError error = new ArchiveOperationError();

							try
							{
								error.OperationID = br.GetInt32(0);
								error.RecorderSourceGuid = br.GetGuid(1);
								error.ErrorSource = (ArchiveErrorSource)br.GetInt32(2);
								error.StartInterval = new DateTime((long)br.GetDecimal(3));
								error.EndInterval = new DateTime((long)br.GetDecimal(4));
								error.RetryCount = br.GetInt32(5);
								error.ErrorStackTrace = br.GetString(6);

								return error;
							}
							catch (Exception ex)
							{
								Debug.Fail(ex.Message);
								return null;
							} 
						}
					}					
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}

			return null;
		}


  		/// <summary>
		/// <para>
		/// Returns the specified source of the archive, with its associated streams.
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">
		/// The unique identifier of the wanted source.
		/// </param>
		/// <returns>
		/// The <see cref="SourceSettings"/> with the wanted source or <c>null</c> if the source was not found.
		/// </returns>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public SourceSettings GetSource(Guid sourceGuid)
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					SourceSettings sourceConfig = null;
					cmd.CommandText = "SELECT SourceType, Name, EndDate, DefaultArchivingEnabled, DefaultRetentionPolicy, DefaultRetentionPeriod, "
						+ "DefaultVideoSampleTypes, DefaultMaxFrameRate FROM Sources WHERE SourceID = ?";

					cmd.Parameters.Clear();
					cmd.Parameters.AddWithValue("SourceID", sourceGuid);

					using (OleDbDataReader rdr = cmd.ExecuteReader())
					{
						if (rdr.Read())
						{
							// Only the Recorder type is built; a row of any other type leaves
							// sourceConfig null, so the method returns null just as for an unknown
							// GUID.
							switch ((SourceType)rdr.GetInt32(0))
							{
								case SourceType.Recorder:
									{
										RecorderSourceSettings rc = new RecorderSourceSettings();
										rc.SourceGuid = sourceGuid;
										rc.Name = rdr.GetString(1).TrimEnd();
										// EndDate holds DateTime.Ticks; a source that has never
										// had data added keeps the 0 written by
										// AddSourcesTableRow, that is DateTime.MinValue.
										rc.EndDate = new DateTime((long)rdr.GetDecimal(2));
										rc.DefaultArchivingEnabled = rdr.GetBoolean(3);
										rc.DefaultRetention = new RetentionSpecification();
										rc.DefaultRetention.Policy = (RetentionPolicy)rdr.GetInt32(4);
										rc.DefaultRetention.Period = rdr.GetInt32(5);
										rc.DefaultVideoSampleTypes = (VideoSampleTypes)rdr.GetInt32(6);
										rc.DefaultMaxFrameRate = rdr.GetFloat(7);
										sourceConfig = rc;
										break;
									}

								default:
									break;
							}
						}
					}

					if (null == sourceConfig)
						return null;

					// Streams are read on the same connection, after the reader above has been
					// disposed.
					sourceConfig.Streams = GetStreams(conn, sourceConfig);

					return sourceConfig;
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Returns the sources of the archive, each with its associated streams.
		/// </para>
		/// </summary>
		/// <returns>
		/// An array of <see cref="SourceSettings"/>.
		/// </returns>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public SourceSettings[] GetSources()
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// Sources are collected first and their streams fetched only after this reader
					// is disposed, because GetStreams runs its own reader on the same connection.
					List<SourceSettings> sources = new List<SourceSettings>();
					cmd.CommandText = "SELECT SourceID, SourceType, Name, EndDate, DefaultArchivingEnabled, DefaultRetentionPolicy, DefaultRetentionPeriod, "
						+ "DefaultVideoSampleTypes, DefaultMaxFrameRate FROM Sources";
					using (OleDbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							// Rows of unknown source type are skipped, so the array can hold fewer
							// entries than the Sources table has rows.
							switch ((SourceType)rdr.GetInt32(1))
							{
								case SourceType.Recorder:
									{
										RecorderSourceSettings rc = new RecorderSourceSettings();
										rc.SourceGuid = rdr.GetGuid(0);
										rc.Name = rdr.GetString(2).TrimEnd();
										rc.EndDate = new DateTime((long)rdr.GetDecimal(3));
										rc.DefaultArchivingEnabled = rdr.GetBoolean(4);
										rc.DefaultRetention = new RetentionSpecification();
										rc.DefaultRetention.Policy = (RetentionPolicy)rdr.GetInt32(5);
										rc.DefaultRetention.Period = rdr.GetInt32(6);
										rc.DefaultVideoSampleTypes = (VideoSampleTypes)rdr.GetInt32(7);
										rc.DefaultMaxFrameRate = rdr.GetFloat(8);
										sources.Add(rc);
										break;
									}

								default:
									break;
							}
						}
					}

					foreach(SourceSettings src in sources)
						src.Streams = GetStreams(conn, src);
					return sources.ToArray();
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Registers a new archive source in the current archive.
		/// </para>
		/// </summary>
		/// <param name="sourceSettings">The new source to add.</param>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public void AddSource(SourceSettings sourceSettings)
		{
			// Upserts the source and then each listed stream in one transaction, so a failing
			// stream also rolls back the source change. Streams already stored but missing from
			// sourceSettings.Streams are left untouched.
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						AddSourcesTableRow(cmd, sourceSettings);
						if (sourceSettings.Streams != null)
						{
							foreach (StreamSettings ss in sourceSettings.Streams)
							{
								AddStreamsTableRow(cmd, sourceSettings, ss);
							}
						}

						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Removes the specified archive source and all its associated streams, files and stream files.
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">The unique identifier of the source to be deleted.</param>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public void DeleteSource(Guid sourceGuid)
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						// Delete Files
						cmd.CommandText =
							"DELETE FROM Files where Files.FileID IN "
							+ "(SELECT DISTINCT Files.FileID FROM (FileStreams INNER JOIN Streams ON FileStreams.StreamID = Streams.StreamID) INNER JOIN Files ON Files.FileID = FileStreams.FileID "
							+ "WHERE  Streams.SourceID = ?)";

						// Files go first because they are reached through FileStreams and Streams;
						// once the source row is deleted its Streams rows cascade away and this
						// join could no longer find them. Deleting a Files row cascades to its
						// FileStreams rows.
						cmd.Parameters.Clear();
						cmd.Parameters.AddWithValue("SourceID", sourceGuid);
						cmd.ExecuteNonQuery();


						//Delete Source
						cmd.CommandText = "DELETE FROM Sources WHERE SourceID = ?";

						cmd.Parameters.Clear();
						cmd.Parameters.AddWithValue("SourceID", sourceGuid);
						// Deleting the source row cascades through FK_SourceID and
						// FK_OperationSourceID to its Streams and OperationError rows.
						cmd.ExecuteNonQuery();

						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}

			// The folder is removed only after the commit, so a rolled-back delete keeps its data;
			// a missing folder counts as success and any other failure becomes a data-delete
			// exception naming the folder.
			string sourceDataDir = SourceDataDirectory(sourceGuid);
			try
			{
				Directory.Delete(sourceDataDir, true);
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (Exception ex)
			{
				throw NewArchiveDbDataDeleteException(ex, sourceDataDir);
			}
		}

		/// <summary>
		/// <para>
		/// Returns streams of the archive, in the specified interval.
		/// </para>
		/// <para>
		/// The streams are returned ordered by stream unique identifier. For each stream, its segments are returned ordered by time interval.
		/// </para>
		/// </summary>
		/// <param name="streamIDs">An array of unique identifiers of the streams to search.</param>
		/// <param name="startTime">The start time of the retrieval interval.</param>
		/// <param name="endTime">The end time of the retrieval interval.</param>
		/// <returns>
		/// An array of <see cref="ArchiveStreamInfo"/>.
		/// </returns>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public ArchiveStreamInfo[] SearchStreams(int[] streamIDs, DateTime startTime, DateTime endTime)
		{
			// No IDs gives an empty result without opening the database.
			if (streamIDs == null || streamIDs.Length == 0)
				return new ArchiveStreamInfo[0];

			StringBuilder cmdText = new StringBuilder(
				"SELECT Streams.StreamID, Streams.StreamType, Streams.Name, Files.FileID, Files.Path, "
				+ "FileStreams.StreamIndex, FileStreams.FirstSampleTime, FileStreams.LastSampleTime "
				+ "FROM (FileStreams INNER JOIN Streams ON FileStreams.StreamID = Streams.StreamID) "
				+ "INNER JOIN Files ON FileStreams.FileID = Files.FileID");
			// A segment matches when it overlaps the window: it ends at or after startTime and
			// begins at or before endTime, both as UTC file times. With a window from 100 to 200,
			// a segment 50 to 120 matches and 210 to 300 does not. Each number is written with a
			// trailing period.
			cmdText.Append(" WHERE FileStreams.LastSampleTime >= " + startTime.ToFileTimeUtc().ToString() +".");
			cmdText.Append(" AND  FileStreams.FirstSampleTime <= " + endTime.ToFileTimeUtc().ToString() + ".");
			cmdText.Append(" AND FileStreams.StreamID IN (");
			// The IDs are ints formatted straight into the text, so the IN list contains only
			// digits, minus signs, commas and spaces.
			for (int i = 0; i < streamIDs.Length; i++)
			{
				if (i != 0)
					cmdText.Append(", ");
				cmdText.Append(streamIDs[i].ToString());
			}
			cmdText.Append(")");
			// Sorting by StreamID first is what lets the loop below merge consecutive rows into
			// one ArchiveStreamInfo; within a stream, segments come in FirstSampleTime order.
			cmdText.Append(" ORDER BY Streams.StreamID ASC, FileStreams.FirstSampleTime ASC");

			List<ArchiveStreamInfo> searchResults = new List<ArchiveStreamInfo>();
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;
					cmd.Parameters.Clear();

					cmd.CommandText = cmdText.ToString();

					using(OleDbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							int streamID = rdr.GetInt32(0);
							int streamType = rdr.GetInt32(1);
							string name = rdr.GetString(2).TrimEnd();
							int fileID = rdr.GetInt32(3);
							string path = rdr.GetString(4).TrimEnd();
							int streamIdx = rdr.GetInt32(5);
							long firstSampleTime = (long)rdr.GetDecimal(6);
							long lastSampleTime = (long)rdr.GetDecimal(7);

							ArchiveStreamInfo streamInfo;
							// A new entry starts whenever the stream ID differs from the last one
							// added; since rows arrive sorted, each stream appears once in the
							// result.
							if (searchResults.Count == 0 || searchResults[searchResults.Count - 1].StreamID != streamID)
							{
								//Create new stream
								streamInfo = new ArchiveStreamInfo((StreamType)streamType, streamID, name,
									startTime.ToFileTimeUtc(), endTime.ToFileTimeUtc());

								searchResults.Add(streamInfo);
							}
							else
							{
								//Add to same stream
								streamInfo = searchResults[searchResults.Count - 1];
							}

							ArchiveStreamSegmentInfo segmentInfo = new ArchiveStreamSegmentInfo(
								fileID, path, streamIdx, firstSampleTime, lastSampleTime);

							streamInfo.AddSegment(segmentInfo);
						}
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}
			 
			return searchResults.ToArray();
		}

		/// <summary>
		/// <para>
		/// Gets the pathname of the specified archive source files folder.
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">The unique identifier for the archive source.</param>
		/// <returns>
		/// The full pathname of the source data folder.
		/// </returns>
		public string SourceDataDirectory(Guid sourceGuid)
		{
			// The result is the storage path, then Data, then the GUID in its default hyphenated
			// text; NewDataFile puts its dated subfolders inside this same folder, which
			// DeleteSource removes as a whole.
			string dataPath = string.Format("{0}{1}{2}",
				dataSubdirName, Path.DirectorySeparatorChar, sourceGuid);
			return Path.Combine(this.storagePath, dataPath);
		}

		/// <summary>
		/// <para>
		/// Creates a new data file for the specified time .
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">The identifier of the source that the file pertains to.</param>
		/// <param name="streamsSettings">An array of <see cref="StreamSettings"/>.</param>
		/// <param name="t">The time interval that the data file should pertain to.</param>
		/// <returns>
		/// A new <see cref="ArchiveDataFile"/>.
		/// </returns>
		public ArchiveDataFile NewDataFile(Guid sourceGuid, StreamSettings[] streamsSettings, DateTime t)
		{
			// An empty stream array is rejected before any folder or file is created.
			if (streamsSettings.Length == 0)
				throw NewNoFileStreamsException();

			// The relative folder is Data, the source GUID, then the year padded to four digits
			// and month and day to two: year 812, month 3, day 5 give 0812, 03 and 05.
			string subPath = string.Format("{0}{1}{2}{3}{4:d4}{5}{6:d2}{7}{8:d2}",
				dataSubdirName,
				Path.DirectorySeparatorChar, sourceGuid,
				Path.DirectorySeparatorChar, t.Year,
				Path.DirectorySeparatorChar, t.Month,
				Path.DirectorySeparatorChar, t.Day);
			string dirPath = Path.Combine(this.storagePath, subPath);

			// CreateDirectory also creates missing parent folders and does nothing when the folder
			// already exists.
			Directory.CreateDirectory(dirPath);
			// NewTempFileName has already created an empty .tmp file here, reserving the name
			// against other writers.
			string fileName = NewTempFileName(dirPath, t);

			// The path handed on is relative to the storage path, the same form AddDataFiles later
			// stores in the Files table.
			return new ArchiveDataFile(this.storagePath, Path.Combine(subPath, fileName), streamsSettings, true);
		}

		/// <summary>
		/// <para>
		/// Registers a new data file in the archive.
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">The unique identifier of the source that the data file pertains to.</param>
		/// <param name="endDate">The offline date of the source.</param>
		/// <param name="file">The new data file to register.</param>
		public void AddDataFile(Guid sourceGuid, DateTime endDate, ArchiveDataFile file, long operationID)
		{
			// Wraps the single file so it goes through the same space check and transaction as a
			// batch.
			ArchiveDataFile[] files = new ArchiveDataFile[1];
			files[0] = file;

			AddDataFiles(sourceGuid, endDate, files, operationID);
		}

		/// <summary>
		/// <para>
		/// Registers new data files in the archive.
		/// </para>
		/// </summary>
		/// <param name="sourceGuid">The unique identifier of the source that the data files pertains to.</param>
		/// <param name="endDate">The offline date of the source.</param>
		/// <param name="files">An array of <see cref="ArchiveDataFile"/> to register.</param>
		public void AddDataFiles(Guid sourceGuid, DateTime endDate, ArchiveDataFile[] files, long operationID)
		{
			// The total size of the new files decides how much room MakeSpaceAvailable must free
			// before any row is written; a sum that overflows a long is capped at long.MaxValue
			// instead of wrapping around.
			long fileSizeToAdd = 0L;
			try
			{
				foreach (ArchiveDataFile file in files)
					fileSizeToAdd = checked(fileSizeToAdd + file.Size);
			}
			catch (OverflowException)
			{
				fileSizeToAdd = long.MaxValue;
			}

			// Space is freed before the transaction begins, so files removed to make room stay
			// removed even if the registration below fails.
			MakeSpaceAvailable(fileSizeToAdd);

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.Transaction = trans;

						// The source's EndDate is updated first; zero rows changed means the GUID
						// is not registered, and the whole call fails with source-not-found.
						cmd.CommandText = "UPDATE Sources SET EndDate = ? WHERE SourceID = ?";
						cmd.Parameters.Clear();
						cmd.Parameters.AddWithValue("EndDate", (decimal)endDate.Ticks);
						cmd.Parameters.AddWithValue("SourceID", sourceGuid);

						int rowCount = cmd.ExecuteNonQuery();
						if (rowCount == 0)
							throw NewSourceNotFoundException();
						
						foreach (ArchiveDataFile dataFile in files)
						{
							SourceSettings rc = null;
							// The source row is re-read for each file to supply defaults for any
							// stream without a Streams row yet; rc is a plain SourceSettings
							// whatever source type is stored.
							cmd.CommandText = "SELECT SourceType, Name, EndDate, DefaultArchivingEnabled, DefaultRetentionPolicy, DefaultRetentionPeriod, "
								+ "DefaultVideoSampleTypes, DefaultMaxFrameRate FROM Sources WHERE SourceID = ?";

							cmd.Parameters.Clear();
							cmd.Parameters.AddWithValue("SourceID", sourceGuid);

							using (OleDbDataReader rdr = cmd.ExecuteReader())
							{
								if (rdr.Read())
								{
									rc = new SourceSettings();
									rc.SourceGuid = sourceGuid;
									rc.Name = rdr.GetString(1).TrimEnd();
									rc.EndDate = new DateTime((long)rdr.GetDecimal(2));
									rc.DefaultArchivingEnabled = rdr.GetBoolean(3);
									rc.DefaultRetention = new RetentionSpecification();
									rc.DefaultRetention.Policy = (RetentionPolicy)rdr.GetInt32(4);
									rc.DefaultRetention.Period = rdr.GetInt32(5);
									rc.DefaultVideoSampleTypes = (VideoSampleTypes)rdr.GetInt32(6);
									rc.DefaultMaxFrameRate = rdr.GetFloat(7);
								}
							}

							if (null == rc)
								throw NewSourceNotFoundException();

							// Inserting a new row in the Files table.

							string relPath = Path.ChangeExtension(dataFile.RelativePath, ".xpa");

							// The Files row records the final .xpa name even though the file on
							// disk is still .tmp; the rename happens just before the commit.
							cmd.CommandText = "INSERT INTO Files (Path, FileSize, DateAdded, MinSampleTime, MaxSampleTime) VALUES (?, ?, ?, ?, ?)";
							cmd.Parameters.Clear();
							cmd.Parameters.AddWithValue("Path", relPath);
							cmd.Parameters.AddWithValue("FileSize", (decimal)dataFile.Size);
							cmd.Parameters.AddWithValue("DateAdded", (decimal)DateTime.UtcNow.Ticks);
							cmd.Parameters.AddWithValue("MinSampleTime", (decimal)dataFile.MinimumSampleTime);
							cmd.Parameters.AddWithValue("MaxSampleTime", (decimal)dataFile.MaximumSampleTime);
							cmd.ExecuteNonQuery();

							// @@IDENTITY returns the last AutoNumber generated on this connection,
							// here the FileID of the row just inserted.
							cmd.CommandText = "SELECT @@IDENTITY";
							cmd.Parameters.Clear();
							
							int fileID = (int)cmd.ExecuteScalar();

							// Inserting new rows in the FileStreams table.

							int streamCount = dataFile.StreamCount;
							// One FileStreams row is written per stream in the file; streamIdx is
							// the stream's position inside the data file and is stored as
							// StreamIndex.
							for (int streamIdx = 0; streamIdx < streamCount; streamIdx++)
							{
								StreamType streamType = dataFile.GetStreamType(streamIdx);
								int streamNumber = dataFile.GetStreamNumber(streamIdx);
								string streamName = dataFile.GetStreamName(streamIdx);


								// Check whether the stream exists for the source otherwise create a new StreamSettings.

								cmd.CommandText = "UPDATE Streams SET Name = ? WHERE SourceID = ? AND StreamType = ? AND StreamNumber = ?";

								// This UPDATE doubles as an existence test on the unique
								// (SourceID, StreamType, StreamNumber) key and also refreshes the
								// stream's name from the file.
								cmd.Parameters.Clear();
								cmd.Parameters.AddWithValue("Name", streamName);
								cmd.Parameters.AddWithValue("SourceID", sourceGuid);
								cmd.Parameters.AddWithValue("StreamType", (int)streamType);
								cmd.Parameters.AddWithValue("StreamNumber", streamNumber);

								rowCount = cmd.ExecuteNonQuery();

								int streamId;
								// No row changed means a new stream: it is inserted with the
								// source's default archiving and retention, video streams also
								// take the default sample types and frame rate, and the new
								// StreamID comes back from InsertStreamsTableRow.
								if (rowCount == 0)
								{
									StreamSettings ssettings;
									if (streamType == StreamType.Video)
										ssettings = new VideoStreamSettings {
											VideoSampleTypes = rc.DefaultVideoSampleTypes,
											MaxFrameRate = rc.DefaultMaxFrameRate };
									else if (streamType == StreamType.Audio)
										ssettings = new AudioStreamSettings();
									else
										ssettings = new StreamSettings();

									// InsertStreamsTableRow does not write StreamId; the stored ID
									// comes from the AutoNumber column.
									ssettings.StreamId = -1;
									ssettings.StreamNumber = streamNumber;
									ssettings.Name = streamName;
									ssettings.ArchivingEnabled = rc.DefaultArchivingEnabled;
									ssettings.Retention = rc.DefaultRetention;

									streamId = InsertStreamsTableRow(cmd, rc, ssettings);
								}
								else
								{
									cmd.CommandText = "SELECT StreamID FROM Streams WHERE SourceID = ? AND StreamType = ? AND StreamNumber = ?";

									cmd.Parameters.Clear();
									cmd.Parameters.AddWithValue("SourceID", sourceGuid);
									cmd.Parameters.AddWithValue("StreamType", (int)streamType);
									cmd.Parameters.AddWithValue("StreamNumber", streamNumber);

									streamId = (int)cmd.ExecuteScalar();
								}


								cmd.CommandText = "INSERT INTO FileStreams (StreamID, FileID, StreamIndex, FirstSampleTime, LastSampleTime, OperationID) VALUES (?, ?, ?, ?, ?, ?)";
								cmd.Parameters.Clear();
								cmd.Parameters.AddWithValue("StreamID", streamId);
								cmd.Parameters.AddWithValue("FileID", fileID);
								cmd.Parameters.AddWithValue("StreamIndex", streamIdx);
								cmd.Parameters.AddWithValue("FirstSampleTime", (decimal)dataFile.GetStreamMinimumSampleTime(streamIdx));
								cmd.Parameters.AddWithValue("LastSampleTime", (decimal)dataFile.GetStreamMaximumSampleTime(streamIdx));
								// OperationID is narrowed to int for the LONG column.
								cmd.Parameters.AddWithValue("OperationID", (int)operationID);

								cmd.ExecuteNonQuery();
							}
						}

						// Temporary files are renamed to .xpa inside the transaction, so a failed
						// rename rolls back every row written above.
						foreach (ArchiveDataFile dataFile in files)
						{
							if (dataFile.IsTemporary)
								dataFile.ChangeExtension(".xpa");
						}

						trans.Commit();

						// IsTemporary is cleared only after the commit succeeds.
						foreach (ArchiveDataFile dataFile in files)
							dataFile.IsTemporary = false;
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Removes archive data of all streams whose retention period has elapsed.
		/// </para>
		/// </summary>
		public void RemoveExpiredData()
		{
			// Collects expired FileStreams rows, groups them by file, loads each of those files
			// with all of its streams, and deletes the whole file when AllFileStreamsExpired
			// agrees.
			FileStreamInfo[] expiredFileStreams = GetExpiredFileStreams(RetentionPolicy.RetainForExactly);
			
			// Map from FileID to that file's expired rows: rows for file 7 stream 1, file 7 stream
			// 2 and file 9 stream 1 give 7 with two entries and 9 with one.
			Dictionary<int, List<FileStreamInfo>> filesExpiredFileStreamsMap = new Dictionary<int, List<FileStreamInfo>>();
			foreach (FileStreamInfo efsinfo in expiredFileStreams)
			{
				List<FileStreamInfo> fileStreams = null;
				if (!filesExpiredFileStreamsMap.TryGetValue(efsinfo.FileID, out fileStreams))
					filesExpiredFileStreamsMap[efsinfo.FileID] = fileStreams = new List<FileStreamInfo>();
				fileStreams.Add(efsinfo);
			}

			int[] fileIDs = new int[filesExpiredFileStreamsMap.Count];
			filesExpiredFileStreamsMap.Keys.CopyTo(fileIDs, 0);

			// GetFilesWithFileStreams returns every FileStreams row of each file, not only the
			// expired ones, which AllFileStreamsExpired needs to tell a fully expired file from a
			// partly expired one.
			FileInfo[] filesWithFileStreams = GetFilesWithFileStreams(fileIDs);
			foreach(FileInfo finfo in filesWithFileStreams)
			{
                // The lookup cannot miss, because fileIDs were copied from this map's keys.
                List<FileStreamInfo> aExpFileStreams = filesExpiredFileStreamsMap[finfo.FileID];

                if (AllFileStreamsExpired(finfo, aExpFileStreams.ToArray()))
					RemoveDataFile(finfo);
				else
					RemoveDataFileStreams(finfo, aExpFileStreams.ToArray());
			}
		}

		/// <summary>
		/// True when each stream of the file appears among expiredFileStreams by StreamID and,
		/// unless the ArchivedTimeRetentionDisabled setting is nonzero, the file has been in the
		/// archive for at least the longest retention period among those streams.
		/// </summary>
		private bool AllFileStreamsExpired(Integral.Archiving.Storage.FileInfo finfo, FileStreamInfo[] expiredFileStreams)
		{
			foreach (FileStreamInfo fsinfo in finfo.FileStreams)
			{
				int idx = Array.FindIndex(expiredFileStreams, efs => efs.StreamID == fsinfo.StreamID);
				if (idx < 0)
					return false;
			}

			// Make sure that all file retention is satified. 
			// An archive sized limited archive can stop an archive from expiring a file.
			string disableArchivedTimeRetentionStr = string.Empty;
			// Stays 0 when the key is missing (null string) and also when parsing fails, since the
			// exception is swallowed; an absent AppSettings leaves an empty string, whose parse
			// fails the same way.
			int disableArchivedTimeRetention = 0; // default == timing
			try
			{
				if (ConfigurationManager.AppSettings != null)
					disableArchivedTimeRetentionStr = ConfigurationManager.AppSettings["ArchivedTimeRetentionDisabled"];
				if (disableArchivedTimeRetentionStr != null)
					disableArchivedTimeRetention = int.Parse(disableArchivedTimeRetentionStr);
			}
			catch (Exception)
			{				
			}

			// 0 == timing, 1 == disabled
			if (disableArchivedTimeRetention == 0)
			{
		        // get the max retention time out of the streams
				int maxRetentionPeriodInDays = 0;
				// Longest retention period in days among the expired streams: periods 7 and 30
				// give 30. A file added 10 days ago against that 30-day maximum is kept until
				// another 20 days have passed.
				foreach (FileStreamInfo fsinfo in expiredFileStreams)
				{
					if (maxRetentionPeriodInDays < fsinfo.RetentionPeriod)
						maxRetentionPeriodInDays = fsinfo.RetentionPeriod;
				}

			    // make sure that all files older than max retention time for
				// all the streams have been remove
				if ((finfo.DateAdded + new TimeSpan(maxRetentionPeriodInDays, 0, 0, 0)) > DateTime.UtcNow)
					return false;		
			}
			return true;
		}

		/// <summary>
		/// Deletes the Files row, whose FileStreams rows go with it through FK_FileID's cascade,
		/// and then the file on disk, inside one transaction; a failed disk delete is ignored and
		/// the row removal still commits.
		/// </summary>
		private void RemoveDataFile(Integral.Archiving.Storage.FileInfo finfo)
		{
		    using (OleDbConnection conn = this.OpenDbConnection())
		    {
		        try
		        {
		            OleDbTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
		            try
		            {
		                OleDbCommand cmd = conn.CreateCommand();
		                cmd.CommandType = CommandType.Text;
		                cmd.Transaction = trans;

		                cmd.CommandText = "DELETE FROM Files WHERE Files.FileID = ?";

		                cmd.Parameters.Clear();
		                cmd.Parameters.AddWithValue("FileID", finfo.FileID);
		                cmd.ExecuteNonQuery();

		                try
		                {
		                    // The stored path is relative to the storage path, as written by
		                    // AddDataFiles.
		                    File.Delete(Path.Combine(this.storagePath, finfo.Path));
		                }
		                catch (Exception) { }

		                trans.Commit();
		            }
		            catch
		            {
		                trans.Rollback();
		                throw;
		            }
		        }
		        catch (OleDbException dbEx)
		        {
		            throw NewArchiveDbUpdateException(dbEx);
		        }
		    }
		}

		private void RemoveDataFileStreams(Integral.Archiving.Storage.FileInfo finfo, FileStreamInfo[] streamsToRemove)
		{
		}

		/// <summary>
		/// <para>
		/// Deletes information for the current archive.
		/// </para>
		/// </summary>
		/// <exception cref="ArchiveStorageException">
		/// </exception>
		public void Delete()
		{
			// Tries both the database file and the Data folder even if the first step fails, then
			// throws the first error recorded; a missing Data folder is not an error. If the
			// database delete throws, dataDirPath is still empty, so the folder delete fails too,
			// but that second error is dropped because one is already held.
			Exception ex = null;

			string dataDirPath = string.Empty;
			try
			{
				File.Delete(this.dbFilePath);

				dataDirPath = Path.Combine(this.storagePath, dataSubdirName);
			}
			catch (Exception e)
			{
				ex = NewArchiveDbDeleteException(e);
			}

			try
			{
				Directory.Delete(dataDirPath, true);
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (Exception e)
			{
				if (ex == null)
					ex = NewArchiveDbDataDeleteException(e, dataDirPath);
			}

			if (ex != null)
				throw ex;
		}

		/// <summary>
		/// Builds a new archive: the folder, an empty database file created through the ADOX COM
		/// catalog with the Jet 4.0 OLE DB provider, the tables, and the ArchiveInfo row; COM
		/// failures become create exceptions.
		/// </summary>
		private void CreateArchive()
		{
			// Create the archive root directory.

			Directory.CreateDirectory(this.storagePath);

			// Create the Access database file.

			try
			{
				ADOX.Catalog cat = new ADOX.Catalog();

				cat.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source="
					+ this.dbFilePath + ";Jet OLEDB:Engine Type=5");

				cat = null;
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				throw NewArchiveDbCreateException(ex);
			}

			// Create the Access database tables.

			CreateDatabaseTables();

			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;
					// Five placeholders take bound values while LastExpiryTime is written as the
					// literal DateTime.MinValue.Ticks, which is 0; StartDate and SizeLimit also
					// start at 0, the latter meaning no size limit.
					cmd.CommandText = "INSERT INTO ArchiveInfo (ArchiveID, Version, Name, StartDate, SizeLimit, LastExpiryTime) VALUES (?, ?, ?, ?, ?, "
						+ DateTime.MinValue.Ticks + ")";

					// A fresh GUID per archive becomes UniqueID; the initial name comes from the
					// Strings resources.
					cmd.Parameters.AddWithValue("ID", Guid.NewGuid());
					cmd.Parameters.AddWithValue("Version", dbVersion);
					cmd.Parameters.AddWithValue("Name", Strings.DefaultArchiveName);
					cmd.Parameters.AddWithValue("StartDate", (decimal)DateTime.MinValue.Ticks);
					cmd.Parameters.AddWithValue("SizeLimit", new decimal());
					cmd.ExecuteNonQuery();
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbUpdateException(dbEx);
				}
			}
		}

		/// <summary>
		/// Bytes used by the archive: the database file's length plus the sum of Files.FileSize as
		/// recorded. With no Files rows SUM yields NULL and only the database length is returned.
		/// </summary>
		public long Size 
		{
			get
			{	
				long archiveSize = 
					new System.IO.FileInfo(this.dbFilePath).Length;

				using (OleDbConnection conn = OpenDbConnection())
				{
					try
					{
						OleDbCommand cmd = conn.CreateCommand();
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT Sum(FileSize) AS CurrentSize FROM Files";

						cmd.Parameters.Clear();

						object scalarValue = cmd.ExecuteScalar();
						if (scalarValue == DBNull.Value)
							return archiveSize;

						return archiveSize + Convert.ToInt64(scalarValue);
					}
					catch (OleDbException dbEx)
					{
						throw NewArchiveDbSelectException(dbEx);
					}
				}
			}
		}
		
		/// <summary>
		/// Room left for new data: drive free space, further capped by the size limit when one is
		/// set. With a 100 GB limit, 80 GB used and 50 GB free on the drive, the result is 20 GB;
		/// when usage exceeds the limit it is 0.
		/// </summary>
		public long AvailableSpace
		{
			get
			{
				long curSize = this.Size;
				long sizeLimit = this.SizeLimit;
				long availSpace = this.StorageFreeSpace;

				if (sizeLimit > 0)
				{
					long availLimit = Math.Max(sizeLimit - curSize, 0);

					availSpace = Math.Min(availSpace, availLimit);
				}

				return availSpace;
			}
		}

		/// <summary>
		/// GetStorageFreeSpace applied to this archive's own folder; AvailableSpace reads it.
		/// </summary>
		public long StorageFreeSpace 
		{
			get
			{
				return GetStorageFreeSpace(this.storagePath);
			}
		}

		#region Access Database Operations

		/// <summary>
		/// Opens a new connection on every call; callers own it and dispose it with using. Only
		/// OleDbException from Open is wrapped into a connect exception.
		/// </summary>
		private OleDbConnection OpenDbConnection()
		{
			OleDbConnection conn;
			try
			{
				conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + this.dbFilePath);
				conn.Open();
			}
			catch (OleDbException dbEx)
			{
				throw NewArchiveDbConnectException(dbEx);
			}

			return conn;
		}

		/// <summary>
		/// Creates each table in Jet SQL on one connection without a transaction, so a failure
		/// partway leaves the tables already created in place and is reported as a create
		/// exception.
		/// </summary>
		private void CreateDatabaseTables()
		{
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					// Create table ArchiveInfo.

					cmd.CommandText =
						"CREATE TABLE ArchiveInfo"
						+ " ( ArchiveID GUID NOT NULL, Version LONG NOT NULL"
						+ ", Name VARCHAR(255) NOT NULL"
						+ ", StartDate DECIMAL(20,0) NOT NULL"
						+ ", SizeLimit DECIMAL(20,0) NOT NULL"
						+ ", LastExpiryTime DECIMAL(20,0) NOT NULL"
						+ ")";
					// Times and sizes use DECIMAL(20,0) so full 64-bit tick, file-time and byte
					// counts fit, since long.MaxValue has 19 digits.
					cmd.ExecuteNonQuery();

					// Create table Sources

					cmd.CommandText =
						"CREATE TABLE Sources"
						+ " ( SourceID GUID NOT NULL CONSTRAINT PK_SourceID PRIMARY KEY"
						+ ", SourceType LONG NOT NULL"
						+ ", Name VARCHAR(255) NOT NULL"
						+ ", EndDate DECIMAL(20,0) NOT NULL"
						+ ", DefaultArchivingEnabled LOGICAL NOT NULL"
						+ ", DefaultRetentionPolicy LONG NOT NULL"
						+ ", DefaultRetentionPeriod LONG NOT NULL"
						+ ", DefaultVideoSampleTypes LONG NOT NULL"
						+ ", DefaultMaxFrameRate SINGLE NOT NULL"
						+ ")";
					cmd.ExecuteNonQuery();

					// Create table Streams.

					cmd.CommandText =
						"CREATE TABLE Streams"
						+ " ( StreamID IDENTITY NOT NULL CONSTRAINT PK_StreamID PRIMARY KEY"
						+ ", SourceID GUID NOT NULL"
						+ ", StreamType LONG NOT NULL"
						+ ", StreamNumber LONG NOT NULL"
						+ ", Name VARCHAR(255) NOT NULL"
						+ ", ArchivingEnabled LOGICAL NOT NULL"
						+ ", RetentionPolicy LONG NOT NULL"
						+ ", RetentionPeriod LONG NOT NULL"
						+ ", VideoSampleTypes LONG"
						+ ", MaxFrameRate SINGLE"
						+ ", CONSTRAINT UC_Streams UNIQUE (SourceID, StreamType, StreamNumber)"
						+ ", CONSTRAINT FK_SourceID FOREIGN KEY (SourceID) REFERENCES Sources (SourceID) ON UPDATE CASCADE ON DELETE CASCADE"
						+ ")";
					// UC_Streams makes (SourceID, StreamType, StreamNumber) unique, which the
					// update-then-insert logic in AddStreamsTableRow and AddDataFiles relies on;
					// deleting a source cascades to its streams.
					cmd.ExecuteNonQuery();

					// Create table Files

					cmd.CommandText =
						"CREATE TABLE Files"
						+ " ( FileID IDENTITY NOT NULL CONSTRAINT PK_FileID PRIMARY KEY"
						+ ", Path LONGTEXT NOT NULL"
						+ ", FileSize DECIMAL(20,0) NOT NULL"
						+ ", DateAdded DECIMAL(20,0) NOT NULL"
						+ ", MinSampleTime DECIMAL(20,0) NOT NULL"
						+ ", MaxSampleTime DECIMAL(20,0) NOT NULL"
						+ ")";
					cmd.ExecuteNonQuery();

					// Create table FileStreams.

					cmd.CommandText =
						"CREATE TABLE FileStreams"
						+ " ( StreamID LONG NOT NULL"
						+ ", FileID LONG NOT NULL"
						+ ", StreamIndex LONG NOT NULL"
						+ ", FirstSampleTime DECIMAL(20,0) NOT NULL"
						+ ", LastSampleTime DECIMAL(20,0) NOT NULL"
						+ ", OperationID LONG NOT NULL"
						+ ", CONSTRAINT FK_Stream FOREIGN KEY (StreamID) REFERENCES Streams (StreamID) ON UPDATE CASCADE ON DELETE CASCADE"
						+ ", CONSTRAINT FK_FileID FOREIGN KEY (FileID) REFERENCES Files (FileID) ON UPDATE CASCADE ON DELETE CASCADE"
						+ ")";
					// Both foreign keys cascade, so deleting either a stream or a file also
					// deletes its FileStreams rows.
					cmd.ExecuteNonQuery();

					// Create table Update Schedule.

					cmd.CommandText =
						"CREATE TABLE UpdateSchedule"
						+ " ( DateAdded DECIMAL(20,0) NOT NULL"
						+ ", RecurrenceType LONGTEXT NOT NULL"
						+ ", SerializedRecurrence LONGTEXT NOT NULL"
						+ ")";
					cmd.ExecuteNonQuery();

					// Create table CompletedUpdateOperationStatus

					cmd.CommandText =
						"CREATE TABLE CompletedUpdateOperationStatus"
						+ " ( OperationID LONG NOT NULL CONSTRAINT PK_OperationID PRIMARY KEY"
						+ ", Type LONG NOT NULL"
						+ ", Result LONG NOT NULL"
						+ ", ScheduledStartTime DECIMAL(20,0) NOT NULL"
						+ ", StartTime DECIMAL(20,0) NOT NULL"
						+ ", EndTime DECIMAL(20,0) NOT NULL"
						+ ", ElapsedTime DOUBLE NOT NULL"
						+ ", PercentProgress LONG NOT NULL"
						+ ", EstimatedTimeRemaining DOUBLE NOT NULL"
						+ ")";
					// OperationID is the primary key supplied by the caller, not an AutoNumber.
					cmd.ExecuteNonQuery();

					// Create table OperationError.

					cmd.CommandText =
						"CREATE TABLE OperationError"
						+ " ( OperationID LONG NOT NULL"
						+ ", SourceID GUID NOT NULL"
						+ ", ErrorSourceType LONG NOT NULL"
						+ ", IntervalStartTime DECIMAL(20,0) NOT NULL"
						+ ", IntervalEndTime DECIMAL(20,0) NOT NULL"
						+ ", RetryCount LONG NOT NULL"
						+ ", ErrorStackTrace LONGTEXT NOT NULL"
						+ ", CONSTRAINT FK_OperationID FOREIGN KEY (OperationID) REFERENCES CompletedUpdateOperationStatus (OperationID) ON UPDATE CASCADE ON DELETE CASCADE"
						+ ", CONSTRAINT FK_OperationSourceID FOREIGN KEY (SourceID) REFERENCES Sources (SourceID) ON UPDATE CASCADE ON DELETE CASCADE"
						+ ")";
					// An error row needs an existing status row with its OperationID and an
					// existing source, so a status must be recorded before its errors; deleting
					// either parent cascades to the errors.
					cmd.ExecuteNonQuery();

				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbCreateException(dbEx);
				}
			}
		}

		/// <summary>
		/// Reserves a unique HHmmss_NN.tmp name in dirName by creating the empty file, trying
		/// suffixes 00 to 99 and skipping any whose .tmp or .xpa form already exists. A time of
		/// 14:07:09 tries 140709_00.tmp, then 140709_01.tmp, and so on. Returns the bare file name
		/// and throws a temp-file error after 100 failures.
		/// </summary>
		private string NewTempFileName(string dirName, DateTime t)
		{
			for (int i = 0; i < 100; i++)
			{
				string name = string.Format("{0:d2}{1:d2}{2:d2}_{3:d2}", t.TimeOfDay.Hours, t.TimeOfDay.Minutes, t.TimeOfDay.Seconds, i);
				string path = Path.Combine(dirName, name);

				string tempPath = path + ".tmp";
				string finalPath = Path.ChangeExtension(tempPath, ".xpa");
				if (File.Exists(tempPath) || File.Exists(finalPath))
					continue;
				try
				{
					// FileMode.CreateNew fails if the file appeared since the check, so two
					// writers cannot claim the same name; the IOException just moves on to the
					// next suffix.
					File.Open(tempPath, FileMode.CreateNew).Close();
				}
				catch (IOException)
				{
					continue;
				}
				// The final name is checked again after reserving; if an .xpa with that name
				// exists now, the reservation is dropped and the loop moves on whether or not the
				// delete succeeds.
				if (File.Exists(finalPath))
				{
					try
					{
						File.Delete(tempPath);
					}
					catch (Exception)
					{
						continue;
					}
				}
				else
					return name + ".tmp";
			}

			throw NewTempFileException();
		}

		/// <summary>
		/// Does nothing when no size limit is set. extraNeeded is how far the new data would pass
		/// the limit: limit 1000, size 900 and need 250 give 150 bytes to free. Each round asks
		/// ReduceArchiveSize for the remainder and recomputes from the new Size; a round that
		/// reports failure throws archive full.
		/// </summary>
		private void MakeSpaceAvailable(long spaceNeeded)
		{
			long sizeLimit = this.SizeLimit;
			if (sizeLimit <= 0)
				return;

			long extraNeeded = spaceNeeded - (sizeLimit - this.Size);
			while (extraNeeded > 0)
			{
				if (!ReduceArchiveSize(extraNeeded))
					throw NewArchiveFullException();

				extraNeeded = spaceNeeded - (sizeLimit - this.Size);
			}
		}

		/// <summary>
		/// Frees space by deleting whole files whose streams have all expired, in order of oldest
		/// MaxSampleTime, stopping once amount bytes are covered; it reports success only when
		/// amount has gone below zero.
		/// </summary>
		private bool ReduceArchiveSize(long amount)
		{
			// Both RetainForExactly and RetainForAtLeast streams count here, unlike RemoveExpiredData.
			FileStreamInfo[] expiredFileStreams = GetExpiredFileStreams(RetentionPolicy.RetainForExactly, RetentionPolicy.RetainForAtLeast);

			Dictionary<int, List<FileStreamInfo>> filesExpiredFileStreamsMap = new Dictionary<int, List<FileStreamInfo>>();
			foreach (FileStreamInfo efsinfo in expiredFileStreams)
			{
				List<FileStreamInfo> fileStreams = null;
				if (!filesExpiredFileStreamsMap.TryGetValue(efsinfo.FileID, out fileStreams))
					filesExpiredFileStreamsMap[efsinfo.FileID] = fileStreams = new List<FileStreamInfo>();
				fileStreams.Add(efsinfo);
			}

			int[] fileIDs = new int[filesExpiredFileStreamsMap.Count];
			filesExpiredFileStreamsMap.Keys.CopyTo(fileIDs, 0);

			FileInfo[] filesWithFileStreams = GetFilesWithFileStreams(fileIDs);
			// Ascending by MaxSampleTime, so files holding the oldest data are removed first.
			Array.Sort<FileInfo>(filesWithFileStreams, (FileInfo f1, FileInfo f2) => Math.Sign(f1.MaxSampleTime - f2.MaxSampleTime));

			List<FileInfo> filesWithSomeExpiredFileStreams = new List<FileInfo>();
			foreach(FileInfo finfo in filesWithFileStreams)
			{
				if (amount <= 0)
					break;

				if (AllFileStreamsExpired(finfo, filesExpiredFileStreamsMap[finfo.FileID].ToArray()))
				{
					long fileSize = finfo.Size;
					RemoveDataFile(finfo);
					// The saving counted is the file's recorded size, read before the row is
					// deleted.
					amount -= fileSize;
				}
				else
					filesWithSomeExpiredFileStreams.Add(finfo);
			}

			foreach(FileInfo finfo in filesWithSomeExpiredFileStreams)
			{
				if (amount <= 0)
					break;

				long fileSize = finfo.Size;
				RemoveDataFileStreams(finfo, filesExpiredFileStreamsMap[finfo.FileID].ToArray());
				amount -= fileSize - finfo.Size;
			}

			return amount < 0;
		}

		/// <summary>
		/// Reads every Streams row of the source on the caller's connection, which the caller keeps
		/// owning. Video columns left NULL fall back to the source defaults; audio and other types
		/// carry no extra fields. Null settings give null.
		/// </summary>
		private StreamSettings[] GetStreams(OleDbConnection conn, SourceSettings sourceSettings)
		{
			OleDbCommand cmd = conn.CreateCommand();
			cmd.CommandType = CommandType.Text;

			if (sourceSettings == null)
				return null;

			List<StreamSettings> streams = new List<StreamSettings>();

			cmd.CommandText = "SELECT StreamType, StreamID, StreamNumber, Name, ArchivingEnabled, RetentionPolicy, RetentionPeriod, "
				+ "VideoSampleTypes, MaxFrameRate FROM Streams WHERE SourceID = ?";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);

			using (OleDbDataReader rdr = cmd.ExecuteReader())
			{
				while (rdr.Read())
				{
					StreamSettings s;
					StreamType stype = (StreamType)rdr.GetInt32(0);
					if (stype == StreamType.Video)
						s = new VideoStreamSettings {
							VideoSampleTypes = rdr.IsDBNull(7) ? sourceSettings.DefaultVideoSampleTypes : (VideoSampleTypes)rdr.GetInt32(7),
							MaxFrameRate = rdr.IsDBNull(8) ? sourceSettings.DefaultMaxFrameRate : rdr.GetFloat(8) };
					else if (stype == StreamType.Audio)
						s = new AudioStreamSettings();
					else
						s = new StreamSettings();
					s.StreamId = rdr.GetInt32(1);
					s.StreamNumber = rdr.GetInt32(2);
					s.Name = rdr.GetString(3).TrimEnd();
					s.ArchivingEnabled = rdr.GetBoolean(4);
					s.Retention = new RetentionSpecification();
					s.Retention.Policy = (RetentionPolicy)rdr.GetInt32(5);
					s.Retention.Period = rdr.GetInt32(6);

					streams.Add(s);
				}
			}
			return streams.ToArray();
		}

		/// <summary>
		/// Maps settings to the stored SourceType by runtime type; anything other than
		/// RecorderSourceSettings is stored as Unknown, which GetSource and GetSources skip when
		/// reading back.
		/// </summary>
		internal static SourceType GetSourceType(SourceSettings sourceSettings)
		{
			if (sourceSettings is RecorderSourceSettings)
				return SourceType.Recorder;

			return SourceType.Unknown;
		}

		/// <summary>
		/// Video is tested before Audio; any other settings type is stored as Unknown and read back
		/// by GetStreams as a plain StreamSettings.
		/// </summary>
		internal static StreamType GetStreamType(StreamSettings streamSettings)
		{
			if (streamSettings is VideoStreamSettings)
				return StreamType.Video;
			if (streamSettings is AudioStreamSettings)
				return StreamType.Audio;

			return StreamType.Unknown;
		}

		/// <summary>
		/// Replaces the whole UpdateSchedule table with one row; blank text returns before anything
		/// is deleted, so a stored schedule is never lost to an empty one.
		/// </summary>
		private void AddUpdateScheduleRow(OleDbCommand cmd, Type type, string serializedRecurrence)
		{
			if (serializedRecurrence.Trim() == string.Empty)
				return;

			cmd.CommandText = "DELETE FROM UpdateSchedule";
			cmd.Parameters.Clear();
	        cmd.ExecuteNonQuery();
	
			cmd.CommandText = "INSERT INTO UpdateSchedule (DateAdded, RecurrenceType, SerializedRecurrence) VALUES (?, ?, ?)";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("DateAdded", (decimal)DateTime.UtcNow.Ticks);
			// The assembly-qualified name lets GetUpdateSchedule reload the exact type with
			// Type.GetType.
			cmd.Parameters.AddWithValue("RecurrenceType", type.AssemblyQualifiedName);
			cmd.Parameters.AddWithValue("SerializedRecurrence", serializedRecurrence.Trim());

			cmd.ExecuteNonQuery();
		}

		private void AddUpdateOperationStatusRow(OleDbCommand cmd, ArchiveOperationStatus status)
		{
			// The nine values must be added in the order of the nine ? marks; the three times are
			// stored as DateTime.Ticks.
			cmd.CommandText = "INSERT INTO CompletedUpdateOperationStatus (OperationID, Type, Result, ScheduledStartTime, "
				+ "StartTime, EndTime, ElapsedTime, PercentProgress, EstimatedTimeRemaining) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("OperationID", (int)status.Id);
			cmd.Parameters.AddWithValue("Type", (int)status.Type);
			cmd.Parameters.AddWithValue("Result", (int)status.Result);
			cmd.Parameters.AddWithValue("ScheduledStartTime", (decimal)status.ScheduledStartTime.Ticks);
			cmd.Parameters.AddWithValue("StartTime", (decimal)status.StartTime.Ticks);
			cmd.Parameters.AddWithValue("EndTime", (decimal)status.EndTime.Ticks);
			cmd.Parameters.AddWithValue("ElapsedTime", status.ElapsedTime);
			cmd.Parameters.AddWithValue("PercentProgress", status.PercentProgress);
			cmd.Parameters.AddWithValue("EstimatedTimeRemaining", status.EstimatedTimeRemaining);

			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Upsert by SourceID: the editable columns are updated, and a row is inserted only when
		/// none changed. The update leaves SourceType and EndDate alone; a new row starts with
		/// EndDate 0 (DateTime.MinValue), and a null name is stored as empty text.
		/// </summary>
		private void AddSourcesTableRow(OleDbCommand cmd, SourceSettings sourceSettings)
		{
			cmd.CommandText = "UPDATE Sources SET Name = ?, DefaultArchivingEnabled = ?, DefaultRetentionPolicy = ?, DefaultRetentionPeriod = ?, "
				+ "DefaultVideoSampleTypes = ?, DefaultMaxFrameRate = ? WHERE SourceID = ?";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("Name", (sourceSettings.Name != null ? sourceSettings.Name : ""));
			cmd.Parameters.AddWithValue("DefaultArchivingEnabled", sourceSettings.DefaultArchivingEnabled);
			cmd.Parameters.AddWithValue("DefaultRetentionPolicy", (int)sourceSettings.DefaultRetention.Policy);
			cmd.Parameters.AddWithValue("DefaultRetentionPeriod", sourceSettings.DefaultRetention.Period);
			cmd.Parameters.AddWithValue("DefaultVideoSampleTypes", (int)sourceSettings.DefaultVideoSampleTypes);
			cmd.Parameters.AddWithValue("DefaultMaxFrameRate", sourceSettings.DefaultMaxFrameRate);
			cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);

			int rowCount = cmd.ExecuteNonQuery();
			if (rowCount == 0)
			{
				cmd.CommandText = "INSERT INTO Sources (SourceID, SourceType, Name, EndDate, DefaultArchivingEnabled, DefaultRetentionPolicy, DefaultRetentionPeriod, "
					+ "DefaultVideoSampleTypes, DefaultMaxFrameRate) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";

				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);
				cmd.Parameters.AddWithValue("SourceType", (int)GetSourceType(sourceSettings));
				cmd.Parameters.AddWithValue("Name", (sourceSettings.Name != null ? sourceSettings.Name : ""));
				cmd.Parameters.AddWithValue("EndDate", (decimal)DateTime.MinValue.Ticks); 
				cmd.Parameters.AddWithValue("DefaultArchivingEnabled", sourceSettings.DefaultArchivingEnabled);
				cmd.Parameters.AddWithValue("DefaultRetentionPolicy", (int)sourceSettings.DefaultRetention.Policy);
				cmd.Parameters.AddWithValue("DefaultRetentionPeriod", sourceSettings.DefaultRetention.Period);
				cmd.Parameters.AddWithValue("DefaultVideoSampleTypes", (int)sourceSettings.DefaultVideoSampleTypes);
				cmd.Parameters.AddWithValue("DefaultMaxFrameRate", sourceSettings.DefaultMaxFrameRate);

				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Upsert keyed by (SourceID, StreamType, StreamNumber) that returns the StreamID. The
		/// update leaves Name unchanged; a missing retention falls back to the source default, and
		/// non-video streams store NULL video columns.
		/// </summary>
		private int AddStreamsTableRow(OleDbCommand cmd, SourceSettings sourceSettings, StreamSettings streamSettings)
		{
			cmd.CommandText = "UPDATE Streams SET ArchivingEnabled = ?, RetentionPolicy = ?, RetentionPeriod = ?, VideoSampleTypes = ?, "
				+ "MaxFrameRate = ? WHERE SourceID = ? AND StreamType = ? AND StreamNumber = ?";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("ArchivingEnabled", streamSettings.ArchivingEnabled);
			if (streamSettings.Retention != null)
			{
				cmd.Parameters.AddWithValue("RetentionPolicy", (int)streamSettings.Retention.Policy);
				cmd.Parameters.AddWithValue("RetentionPeriod", streamSettings.Retention.Period);
			}
			else
			{
				cmd.Parameters.AddWithValue("RetentionPolicy", (int)sourceSettings.DefaultRetention.Policy);
				cmd.Parameters.AddWithValue("RetentionPeriod", sourceSettings.DefaultRetention.Period);
			}
			if (streamSettings is VideoStreamSettings)
			{
				VideoStreamSettings vs = streamSettings as VideoStreamSettings;
				cmd.Parameters.AddWithValue("VideoSampleTypes", (int)vs.VideoSampleTypes);
				cmd.Parameters.AddWithValue("MaxFrameRate", vs.MaxFrameRate);
			}
			else
			{
				cmd.Parameters.AddWithValue("VideoSampleTypes", DBNull.Value);
				cmd.Parameters.AddWithValue("MaxFrameRate", DBNull.Value);
			}
			cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);
			cmd.Parameters.AddWithValue("StreamType", (int)GetStreamType(streamSettings));
			cmd.Parameters.AddWithValue("StreamNumber", streamSettings.StreamNumber);

			int rowCount = cmd.ExecuteNonQuery();
			if (rowCount == 0)
			{
				return InsertStreamsTableRow(cmd, sourceSettings, streamSettings);
			}
			else
			{
				cmd.CommandText = "SELECT StreamID FROM Streams WHERE SourceID = ? AND StreamType = ? AND StreamNumber = ?";

				cmd.Parameters.Clear();
				cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);
				cmd.Parameters.AddWithValue("StreamType", (int)GetStreamType(streamSettings));
				cmd.Parameters.AddWithValue("StreamNumber", streamSettings.StreamNumber);

				// A second lookup is needed because an UPDATE does not return the key of the row
				// it changed.
				return (int)cmd.ExecuteScalar();
			}
		}

		private int InsertStreamsTableRow(OleDbCommand cmd, SourceSettings sourceSettings, StreamSettings streamSettings)
		{
			cmd.CommandText = "INSERT INTO Streams (SourceID, StreamType, StreamNumber, Name, ArchivingEnabled, RetentionPolicy, RetentionPeriod, "
				+ "VideoSampleTypes, MaxFrameRate) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";

			cmd.Parameters.Clear();
			cmd.Parameters.AddWithValue("SourceID", sourceSettings.SourceGuid);
			cmd.Parameters.AddWithValue("StreamType", (int)GetStreamType(streamSettings));
			cmd.Parameters.AddWithValue("StreamNumber", streamSettings.StreamNumber);
			cmd.Parameters.AddWithValue("Name", streamSettings.Name);
			cmd.Parameters.AddWithValue("ArchivingEnabled", streamSettings.ArchivingEnabled);
			if (streamSettings.Retention != null)
			{
				cmd.Parameters.AddWithValue("RetentionPolicy", (int)streamSettings.Retention.Policy);
				cmd.Parameters.AddWithValue("RetentionPeriod", streamSettings.Retention.Period);
			}
			else
			{
				cmd.Parameters.AddWithValue("RetentionPolicy", (int)sourceSettings.DefaultRetention.Policy);
				cmd.Parameters.AddWithValue("RetentionPeriod", sourceSettings.DefaultRetention.Period);
			}
			if (streamSettings is VideoStreamSettings)
			{
				VideoStreamSettings vs = streamSettings as VideoStreamSettings;
				cmd.Parameters.AddWithValue("VideoSampleTypes", (int)vs.VideoSampleTypes);
				cmd.Parameters.AddWithValue("MaxFrameRate", vs.MaxFrameRate);
			}
			else
			{
				cmd.Parameters.AddWithValue("VideoSampleTypes", DBNull.Value);
				cmd.Parameters.AddWithValue("MaxFrameRate", DBNull.Value);
			}

			cmd.ExecuteNonQuery();

			cmd.CommandText = "SELECT @@IDENTITY";
			cmd.Parameters.Clear();
			return (int)cmd.ExecuteScalar();
		}

		/// <summary>
		/// Loads each listed file with all of its FileStreams rows in one joined query; files
		/// without FileStreams rows drop out of the inner join. As in SearchStreams, rows are
		/// sorted by FileID and a new FileInfo starts whenever the ID changes.
		/// </summary>
		private FileInfo[] GetFilesWithFileStreams(int[] fileIDs)
		{
			if (fileIDs == null || fileIDs.Length == 0)
				return new FileInfo[0];

			StringBuilder cmdText = new StringBuilder(
				"SELECT Files.FileID, Path, FileSize, DateAdded, MinSampleTime, MaxSampleTime, FileStreams.StreamID, FileStreams.FileID, "
				+ "StreamIndex, FirstSampleTime, LastSampleTime FROM Files INNER JOIN FileStreams ON Files.FileID = FileStreams.FileID "
				+ "WHERE Files.FileID IN (");
			for (int i = 0; i < fileIDs.Length; i++)
			{
				if (i != 0)
					cmdText.Append(", ");
				// The IDs are ints formatted into the text, so the IN list contains only digits,
				// minus signs, commas and spaces.
				cmdText.Append(fileIDs[i].ToString());
			}
			cmdText.Append(") ");
			cmdText.Append(" ORDER BY Files.FileID ASC, FileStreams.FirstSampleTime ASC");

			List<FileInfo> filesWithFileStreams = new List<FileInfo>();
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					cmd.CommandText = cmdText.ToString();

					cmd.Parameters.Clear();

					Dictionary<int, FileInfo> fileMap = new Dictionary<int,FileInfo>();
					using(OleDbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							FileInfo fileInfo;

							int fileID = rdr.GetInt32(0);
							if (filesWithFileStreams.Count == 0 || filesWithFileStreams[filesWithFileStreams.Count - 1].FileID != fileID)
							{
								//Create new file
								fileInfo = new FileInfo(fileID, rdr.GetString(1));
								fileInfo.Size = (long)rdr.GetDecimal(2);
								fileInfo.DateAdded = new DateTime((long)rdr.GetDecimal(3));
								fileInfo.MinSampleTime = (long)rdr.GetDecimal(4);
								fileInfo.MaxSampleTime = (long)rdr.GetDecimal(5);

								fileMap[fileInfo.FileID] = fileInfo;
								filesWithFileStreams.Add(fileInfo);
							}
							else
							{
								//Add to same file.
								fileInfo = filesWithFileStreams[filesWithFileStreams.Count - 1];
							}

							// Columns 6, 7 and 8 are StreamID, FileStreams.FileID and StreamIndex,
							// passed in that order.
							FileStreamInfo fsinfo = new FileStreamInfo(rdr.GetInt32(6), rdr.GetInt32(7), rdr.GetInt32(8));
							fsinfo.FirstSampleTime = (long)rdr.GetDecimal(9);
							fsinfo.LastSampleTime = (long)rdr.GetDecimal(10);

							fileInfo.AddFileStream(fsinfo);
						}
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}

			return filesWithFileStreams.ToArray();
		}

		/// <summary>
		/// Lists FileStreams rows whose retention has run out, oldest LastSampleTime first, each
		/// with its stream's RetentionPeriod. The SQL text names RetainForAtLeast and
		/// RetainForExactly in its two UNION halves; the retentionPolicies argument only decides,
		/// when null or empty, that nothing is queried.
		/// </summary>
		private FileStreamInfo[] GetExpiredFileStreams(params RetentionPolicy[] retentionPolicies)
		{
			if (retentionPolicies == null || retentionPolicies.Length == 0)
				return new FileStreamInfo[0];

			// Expiry test: LastSampleTime plus RetentionPeriod days in 100-nanosecond units, which
			// TicksPerDay shares with file times, at or before the cutoff. A 30-day period adds 30
			// × 864,000,000,000 = 25,920,000,000,000 units.
			StringBuilder cmdText = new StringBuilder(
				"SELECT FileStreams.StreamID, FileStreams.FileID, StreamIndex, FirstSampleTime, LastSampleTime, Streams.RetentionPeriod "
					+ "FROM FileStreams INNER JOIN Streams ON FileStreams.StreamID = Streams.StreamID "
					+ "WHERE Streams.RetentionPolicy IN (" + (int)RetentionPolicy.RetainForAtLeast + ") "
					+ "AND FileStreams.LastSampleTime + (Streams.RetentionPeriod * " + TimeSpan.TicksPerDay + ".) <= ? "); 
			cmdText.Append(" UNION "
					+ "SELECT FileStreams.StreamID, FileStreams.FileID, StreamIndex, FirstSampleTime, LastSampleTime, Streams.RetentionPeriod "
					+ "FROM FileStreams INNER JOIN Streams ON FileStreams.StreamID = Streams.StreamID "
					+ "WHERE Streams.RetentionPolicy IN (" + (int)RetentionPolicy.RetainForExactly + ") "
					+ "AND FileStreams.LastSampleTime + (Streams.RetentionPeriod * " + TimeSpan.TicksPerDay + ".) <= ?"); 

			cmdText.Append(" ORDER BY FileStreams.LastSampleTime ASC ");

			List<FileStreamInfo> expiredFileStreams = new List<FileStreamInfo>();
			using (OleDbConnection conn = OpenDbConnection())
			{
				try
				{
					OleDbCommand cmd = conn.CreateCommand();
					cmd.CommandType = CommandType.Text;

					cmd.CommandText = cmdText.ToString();

					cmd.Parameters.Clear();
					// The parameters bind in order. RetainForAtLeast is compared with the start of
					// today (UTC), so expiry applies at day granularity, while RetainForExactly is
					// compared with the current instant.
					cmd.Parameters.AddWithValue("Atleast", (decimal)DateTime.UtcNow.Date.ToFileTimeUtc());
					cmd.Parameters.AddWithValue("Exactly", (decimal)DateTime.UtcNow.ToFileTimeUtc());

					using (OleDbDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							// Columns 0, 1 and 2 are StreamID, FileID and StreamIndex, in the same
							// order GetFilesWithFileStreams passes them.
							FileStreamInfo fsinfo = new FileStreamInfo(rdr.GetInt32(0), rdr.GetInt32(1), rdr.GetInt32(2));
							fsinfo.FirstSampleTime = (long)rdr.GetDecimal(3);
							fsinfo.LastSampleTime = (long)rdr.GetDecimal(4);
							fsinfo.RetentionPeriod = rdr.GetInt32(5);

							expiredFileStreams.Add(fsinfo);
						}
					}
				}
				catch (OleDbException dbEx)
				{
					throw NewArchiveDbSelectException(dbEx);
				}
			}

			return expiredFileStreams.ToArray();
		}
		#endregion

		#region Archive Exceptions

		/// <summary>
		/// Static form for CheckArchiveLocation, which has no instance; the path found is formatted
		/// into the message.
		/// </summary>
		private static ArchiveStorageException NewArchiveDbExistsException(string filePath)
		{
			string errMsg = Strings.ArchiveDbExistsError;
			errMsg = string.Format(errMsg, filePath);

			return new ArchiveStorageException(errMsg);
		}

		/// <summary>
		/// Instance form used by the constructor, naming this archive's own database path.
		/// </summary>
		private ArchiveStorageException NewArchiveDbExistsException()
		{
			string errMsg = Strings.ArchiveDbExistsError;
			errMsg = string.Format(errMsg, this.dbFilePath);

			return new ArchiveStorageException(errMsg);
		}

		private ArchiveStorageException NewArchiveDbNotFoundException()
		{
			string errMsg = Strings.ArchiveDbNotFoundError;
			errMsg = string.Format(errMsg, this.dbFilePath);

			return new ArchiveStorageException(errMsg);
		}

		/// <summary>
		/// Carries this archive's name, ID and path along with the inner OleDbException; when
		/// raised from the constructor before the ArchiveInfo row is read, name and ID are still
		/// unset.
		/// </summary>
		private ArchiveStorageException NewArchiveDbSelectException(OleDbException dbEx)
		{
			string errMsg = Strings.ArchiveDbSelectError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath, dbEx);
		}

		private ArchiveStorageException NewArchiveDbUpdateException(OleDbException dbEx)
		{
			string errMsg = Strings.ArchiveDbUpdateError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath, dbEx);
		}

		private ArchiveStorageException NewNoFileStreamsException()
		{
			string errMsg = Strings.NoFileStreamsError;

			// Errors without an underlying exception use the constructor overload that takes no
			// inner exception.
			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath);
		}

		private ArchiveStorageException NewArchiveFullException()
		{
			string errMsg = Strings.ArchiveFullError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath);
		}

		private ArchiveStorageException NewSourceNotFoundException()
		{
			string errMsg = Strings.ArchiveSourceNotFoundError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath);
		}

		private ArchiveStorageException NewArchiveDbCreateException(Exception ex)
		{
			string errMsg = Strings.ArchiveDbCreateError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath, ex);
		}

		private ArchiveStorageException NewArchiveDbConnectException(OleDbException dbEx)
		{
			string errMsg = Strings.ArchiveDbConnectError;

			return new ArchiveStorageException(errMsg, this.archiveName, this.uniqueID, this.storagePath, dbEx);
		}

		private ArchiveStorageException NewTempFileException()
		{
			string eMsg = Strings.ArchiveTempFileError;

			return new ArchiveStorageException(eMsg, this.archiveName, this.uniqueID, this.storagePath);
		}

		private ArchiveStorageException NewArchiveDbDataDeleteException(Exception ex, string dataPath)
		{
			// The folder path is formatted into the message; like the database-delete error, this
			// one carries no archive name, ID or storage path.
			string errMsg = Strings.ArchiveDbDataDeleteError;
			errMsg = string.Format(errMsg, dataPath);

			return new ArchiveStorageException(errMsg, ex);
		}

		private ArchiveStorageException NewArchiveDbDeleteException(Exception ex)
		{
			string errMsg = Strings.ArchiveDbDeleteError;

			return new ArchiveStorageException(errMsg, ex);
		}

		private ArchiveStorageException NewArchiveSearchMinSampleTimeException()
		{
			string eMsg = Strings.ArchiveDbSearchMinSampleTimeError;

			return new ArchiveStorageException(eMsg, this.archiveName, this.uniqueID, this.storagePath);
		}

		#endregion
	}
}

using JalmeTro.Data;
using JalmeTro.Mail;
using JalmeTro.Testing;
using JalmeTro.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace JalmeTro.ClubAccounting.Desktop {
	/// <summary>
	/// Creates a <see cref="ClubAccountingFactory"/> that uses Microsoft Access
	/// databases as its data source.
	/// </summary>
	public class DesktopClubAccountingFactory : ClubAccountingFactory {
		#region Desktop-Specific API
		/// <summary>
		/// The schema version of database this code is compaitble with.
		/// </summary>
		private const int CurrentSchemaVersion = 5;

		#endregion

		#region Backups
		private const string _Signature = "club accounting 3 export file; ";
		private const string _DESKey = "KEY_HERE";
		#endregion

		[TestCase(2)]
		static void TestNew() {
			using (DesktopClubAccountingFactory f = DesktopClubAccountingFactory.OpenTemporary()) {
				Test.OK(true, "survivied instantiation");
				f.Dispose();
			}
			Test.OK(true, "survived double dispose");
		}

		/// <summary>
		/// Opens (or creates) the user’s club accounting database for the current user.
		/// </summary>
		public static DesktopClubAccountingFactory OpenDefault() {
			MigrateObsoleteSettingsFolder();
			return new DesktopClubAccountingFactory(DefaultDatabasePath, FileMode.OpenOrCreate, false);
		}

		/// <summary>
		/// Opens (or creates) a club accounting database in any location.
		/// </summary>
		public static DesktopClubAccountingFactory Open(string filename, FileMode mode) {
			return new DesktopClubAccountingFactory(filename, mode, false);
		}

		[TestCase]
		static void TestOpen() {
			string temporaryFilename = Path.GetTempFileName();
			try {
				using (DesktopClubAccountingFactory cai = Open(temporaryFilename, FileMode.Create)) {
					OleDbConnection conn = cai.DB.Conn;
				}
			} finally {
				File.Delete(temporaryFilename);
			}
			Test.OK(true, "survived");
		}

		/// <summary>
		/// Creates the ‘open’ club accounting database for the current user.
		/// </summary>
		public static DesktopClubAccountingFactory OpenTemporary() {
			return OpenTemporary(Path.GetTempFileName(), FileMode.Create);
		}

		/// <summary>
		/// Creates a temporary club accounting database that persists as long as 
		/// the current <see cref="DesktopClubAccountingFactory"/>.
		/// </summary>
		public static DesktopClubAccountingFactory OpenTemporary(string databasePath, FileMode mode) {
			return new DesktopClubAccountingFactory(databasePath, mode, true);
		}

		public static DesktopClubAccountingFactory OpenByXml(string xmlFile)
		{
			DataSet ds = new DataSet();
			try
			{
				ds.ReadXml(xmlFile, XmlReadMode.InferSchema);
				//Correct the all data columns type from text to numeric
				ChangeTableColumnDataType(ref ds, "instrument_entry", "amount", "System.Decimal");
				ChangeTableColumnDataType(ref ds, "instrument_entry", "count", "System.Decimal");
				ChangeTableColumnDataType(ref ds, "member_entry", "amount", "System.Decimal");
			}
			catch (Exception ex)
			{
				throw new ClubDatabaseException("This XML file could not be imported.", ex, ClubDatabaseExceptionReason.FileIsNotDatabase);
			}
			return new DesktopClubAccountingFactory(ds);
		}

		/// <summary>
		/// Method to parse the amount and count data and convert into the database
		/// to support all type of mathematic operation.
		/// </summary>
		public static void ChangeTableColumnDataType(ref DataSet ds, string tableName, string colName, string typeName)
		{
			DataTable dt = ds.Tables[tableName];
			DataColumn dc = new DataColumn(colName + "2", System.Type.GetType(typeName));
			dt.Columns.Add(dc);
			foreach (DataRow dr in dt.Rows)
			{
				//To convert (-) numbers
				dr[colName + "2"] = decimal.Parse(dr[colName].ToString(), CultureInfo.InvariantCulture); // convert number data into decimal
			}
			dt.Columns.Remove(colName);
			dc.ColumnName = colName;
		}

		/// <summary>
		/// Ensures that temporary files are actually cleaned up after us.
		/// </summary>
		[TestCase(4)]
		static void TestOpenTemporary() {
			string path; // database in temporary file
			using (DesktopClubAccountingFactory daf = DesktopClubAccountingFactory.OpenTemporary()) {
				using (IDbCommand cmd = daf.DB.Cmd("select * from ICA_CLUB")) {
					using (cmd.ExecuteReader()) {
						// now, the file is in use
					}
				}
				path = daf.DatabasePath;
				Test.OK(File.Exists(path));
			}
			// the file should be deleted
			Test.OK(!File.Exists(path));

			using (DesktopClubAccountingFactory daf = DesktopClubAccountingFactory.OpenTemporary()) {
				using (IDbCommand cmd = daf.DB.Cmd("select * from ICA_CLUB")) {
					using (cmd.ExecuteReader()) {
					}
				}
				path = daf.DatabasePath;
				Test.OK(File.Exists(path));
				System.GC.Collect();
			}
			Test.OK(!File.Exists(path));
		}

		/// <summary>
		/// Opens the dataset stored as a .bin resource in the same assembly 
		/// as this class.
		/// </summary>
		/// <param name="datasetName">
		/// The name of the .bin resource that contains the backup file.
		/// </param>
		public static DesktopClubAccountingFactory OpenDataset(string datasetName) {
			return OpenDataset(Assembly.GetCallingAssembly(), datasetName);
		}

		/// <summary>
		/// Opens the dataset stored as a .bin resource in the same assembly 
		/// as this class.
		/// </summary>
		public static DesktopClubAccountingFactory OpenDataset(Assembly hostAssembly, string datasetName) {
			using (Stream datasetStream = Resources.OpenBinary(hostAssembly, datasetName)) {
				return OpenDataset(datasetStream);
			}
		}

		private static DesktopClubAccountingFactory OpenDataset(Stream dataset) {
			string databaseFile = Path.GetTempFileName();
			CopyStream(dataset, databaseFile);
			return new DesktopClubAccountingFactory(databaseFile, FileMode.Open, true);
		}

		/// <summary>
		/// Opens a club accounting database located in <see cref="DefaultDatabasePath"/>.
		/// If none exists, a new empty database is created.
		/// </summary>
		public static DesktopClubAccountingFactory OpenCopyOfDefault() {
			if (!File.Exists(DefaultDatabasePath)) {
				return OpenTemporary();
			}
			string databaseFile = Path.GetTempFileName();
			File.Copy(DefaultDatabasePath, databaseFile, true);
			return new DesktopClubAccountingFactory(databaseFile, FileMode.Open, true);
		}

		public DesktopClubAccountingFactory(DataSet ds) : base() {
			_dataset = ds;
		}

		#region ConstructionDestruction

		private DesktopClubAccountingFactory(string databasePath, FileMode mode, bool isTemp) : base() {
			this._databasePath = databasePath;
			this._isTemp = isTemp;

			if (Directory.Exists(DatabasePath)) {
				throw new ClubDatabaseException(
					String.Format(CultureInfo.InvariantCulture, "“{0}” is a directory.", DatabasePath),
					ClubDatabaseExceptionReason.FileIsNotDatabase);
			}

			bool exists;
			FileInfo file = new FileInfo(DatabasePath);
			exists = file.Exists && file.Length > 0;
			bool shouldCreateNew;
			switch (mode) {
				case FileMode.Open:
					shouldCreateNew = false;
					if (!exists) {
						throw new FileNotFoundException(
							String.Format(CultureInfo.InvariantCulture, "Cannot open club accounting database: “{0}” does not exist.", DatabasePath),
							databasePath);
					}
					break;
				case FileMode.OpenOrCreate:
					shouldCreateNew = !exists;
					break;
				case FileMode.Create:
					shouldCreateNew = true;
					break;
				case FileMode.CreateNew:
					shouldCreateNew = true;
					if (exists) {
						throw new ClubDatabaseException(
							String.Format(CultureInfo.InvariantCulture, "Cannot create club accounting database: “{0}” already exists.", DatabasePath));
					}
					break;
				case FileMode.Truncate:
					shouldCreateNew = true;
					if (!exists) {
						throw new ClubDatabaseException(
							String.Format(CultureInfo.InvariantCulture, "Cannot reset club accounting database: “{0}” does not exist.", DatabasePath));
					}
					break;
				case FileMode.Append:
				default:
					throw new ArgumentException("Invalid file mode (Append). Use a FileMode of Open, OpenOrCreate, Create, CreateNew, or Truncate.", "mode");
			}

			if (shouldCreateNew) {
				CreateDB(DatabasePath);
			} else {
				UpdateDB(DatabasePath);
			}
			_db = new OleDbDataSource("ICA");
			_db.InitState(BuildConnectionString(DatabasePath));
			OleDbConnection conn = _db.Conn;
		}

		#endregion

		#region Variables

		private string _databasePath;

		#endregion

		#region Properties
		public string DatabasePath {
			get { return _databasePath; }
		}

		public DataSet dataSet {
			get { return _dataset; }
		}

		private static string DefaultDatabasePath {
			get {
				return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					Path.Combine("JalmeTro",
						Path.Combine("Club Accounting", @"Club Data.mdb")));
			}
		}

		private bool _isTemp;

		#endregion

		#region Database handling

		static string BuildConnectionString(string databasePath) {
			return BuildConnectionString(databasePath, false);
		}

		private static string BuildConnectionString(string databasePath, bool exclusive) {
			databasePath = databasePath.Replace("'", "''");
			databasePath = databasePath.Replace("=", "==");
			return "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Password=;" +
				"Jet OLEDB:Database Password=DB_PASSWORD;" +
				"Data Source='" + databasePath + "'" +
				(exclusive ? ";Mode=12" : "");
		}

		static string BuildConnectionStringVer1(string databasePath){
			return BuildConnectionStringVer1(databasePath, false);
		}

		private static string BuildConnectionStringVer1(string databasePath, bool exclusive) {
			databasePath = databasePath.Replace("'", "''");
			databasePath = databasePath.Replace("=", "==");
			return "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Password=;" +
				"Jet OLEDB:Database Password=OLD_DB_PASSWORD;" +
				"Data Source='" + databasePath + "'" +
				(exclusive ? ";Mode=12" : "");
		}



		/// <summary>
		/// Returns the database the current <see cref="DesktopClubAccountingFactory"/>
		/// uses.
		/// </summary>
		/// <exception cref="ObjectDisposedException">
		/// If the <see cref="DesktopClubAccountingFactory"/> has been disposed off.
		/// </exception>
		public OleDbDataSource DB {
			get {
				if (IsDisposed) {
					throw BuildDisposedException();
				}
				return _db;
			}
		}
		private OleDbDataSource _db;

		/// <summary>
		/// Implements abstract member of base class.
		/// </summary>
		protected override DataSource InternalDB {
			get { return DB; }
		}
		#endregion

		#region Disposal

		protected override void Dispose(bool disposing) {
			if (disposing && DB != null) {
				DB.Conn.Close();
			}
			if (_isTemp) {
				IOException ex = null;
				for (int retries = 0; retries < 5; ++retries) {
					try {
						File.Delete(DatabasePath);
					} catch (IOException e) {
						ex = e;
						System.GC.Collect();
						System.GC.WaitForPendingFinalizers();
						continue;
					}
					ex = null;
					break;
				} // for
				if (ex != null) {
					Console.Error.WriteLine("{0}: {1}", Assembly.GetEntryAssembly().GetName().Name, ex);
				}
			} // if _isTemp
			base.Dispose(disposing);
		}

		/// <summary>
		/// Early builds of DesktopClubAccountingFactory used
		/// to save the database in ...\NAIC Club Accounting\ instead
		/// of ...\JalmeTro\Club Accounting\.
		/// 
		/// Mvoes the one if it’s found to the new path, deleting
		/// newly empty directories in the process.
		/// </summary>
		private static void MigrateObsoleteSettingsFolder() {
			string destination = Path.GetDirectoryName(DefaultDatabasePath);
			if (!Directory.Exists(destination)) {
				string[] possibleSources = new string[]{
					Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
						"Club Accounting"),
					Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
						"OBVEREL Club Accounting")
				};
				foreach (string source in possibleSources) {
					if (Directory.Exists(source)) {
						// Create destination folder if it doesn’t exist
						Directory.CreateDirectory(Path.GetDirectoryName(destination));

						try {
							Directory.Move(source, destination);
						} catch (UnauthorizedAccessException) { continue; }
						  catch (IOException) { continue; }

						try {
							DeleteEmptyParents(source);
						} catch (SystemException) {
							// ignore
						}
						break;
					}
				} // foreach
			}
		}

		#endregion

		#region Schema Updates

		[TestCase]
		static void TestSchemaTooNew() {
			string temporaryFilename = Path.GetTempFileName();
			try {
				using (DesktopClubAccountingFactory cai = Open(temporaryFilename, FileMode.Create)) {
					// schema version updated, but not compatible with code (create back-dated version numbers manually if you need to test this)
					cai.DB.Cmd("update DB_SCHEMA set sch_version = 9999").ExecuteNonQuery();
				}
				bool caught = false;
				try {
					Open(temporaryFilename, FileMode.Open).Dispose();
				} catch (ClubDatabaseException e) {
					caught = e.Reason == ClubDatabaseExceptionReason.DatabaseTooNew;
				}
				Test.OK(caught, "DB_SCHEMA.sch_version = 9999 should raise 'database too new' exception");
			} finally {
				File.Delete(temporaryFilename);
			}
		}

		private static void CreateDB(string destinationFilename) {
			Directory.CreateDirectory(Path.GetDirectoryName(destinationFilename));
			string tmpFilename = Path.GetTempFileName();
			try {
				using (Stream source = Resources.OpenBinary("Blank.mdb")) {
					CopyStream(source, tmpFilename);
				}
				CreateSchema(tmpFilename);
				CarefulMove(tmpFilename, destinationFilename);
			} finally {
				try {
					File.Delete(tmpFilename);
				} catch (IOException e) {
					Console.Error.WriteLine("{0}: {1}", Assembly.GetEntryAssembly().GetName().Name, e);
				}
			}
		}

		private static void CreateSchema(string databaseFilename) {
			using (OleDbConnection conn = new OleDbConnection(BuildConnectionString(databaseFilename))) {
				conn.Open();
				ExecuteSQLResource(conn, "Initial.sql");
				UpdateSchema(databaseFilename, 1);
			}
		}

		private static void UpdateDB(string filename) {
			int passwordVersion = GetPasswordVersion(filename);
			if (passwordVersion == 1) {
				// Update password to Jet 4.0-style one.
				SetNewPassword(filename, passwordVersion);
			}
			int schemaVersion = GetSchemaVersion(filename);
			if (schemaVersion > CurrentSchemaVersion) {
				throw new ClubDatabaseException(
					"The club accounting database is stored in a new format which cannot be opened by this version.",
					ClubDatabaseExceptionReason.DatabaseTooNew);
			} else if (schemaVersion < CurrentSchemaVersion) {
				string tmpFilename = Path.GetTempFileName();
				try {
					using (FileStream src = File.OpenRead(filename)) {
						CopyStream(src, tmpFilename);
					}
					UpdateSchema(tmpFilename, schemaVersion);
					CarefulMove(tmpFilename, filename);
				} finally {
					try {
						File.Delete(tmpFilename);
					} catch (IOException e) {
						Console.Error.WriteLine("{0}: {1}", Assembly.GetEntryAssembly().GetName().Name, e);
					}
				}
			}
		}

		private static int GetSchemaVersion(string databaseFilename) {
			using (OleDbConnection passwordTestConn = new OleDbConnection(BuildConnectionString(databaseFilename))) {
				passwordTestConn.Open();
				try {
					using (OleDbCommand cmd = new OleDbCommand("select sch_version from DB_SCHEMA", passwordTestConn)) {
						using (OleDbDataReader rdr = cmd.ExecuteReader()) {
							if (!rdr.Read()) {
								throw new ClubDatabaseException("This club accounting database is corrupt.", ClubDatabaseExceptionReason.DatabaseCorrupt);
							}
							return rdr.GetInt32(0);
						}
					} // using cmd
				} catch (OleDbException) {
					return 1;
				}
			}
		}

		private static int GetPasswordVersion(string databaseFilename) {
			// Try Jet 3.51 password
			try {
				using (OleDbConnection passwordTestConn = new OleDbConnection(BuildConnectionStringVer1(databaseFilename))) {
					passwordTestConn.Open();
					return 1; // Jet 3.51-style password works if Open succeeds
				}
			} catch { }
			// Still here? Try Jet 4.0 password.
			{
				OleDbConnection passwordTestConn;
				try {
					using (passwordTestConn = new OleDbConnection(BuildConnectionString(databaseFilename))) {
						passwordTestConn.Open();
					}
					return 2; // Jet 4.0-style password works if Open succeeds
				} catch { }
				return 0; // neither password works
			}
		}

		private static void SetNewPassword(string databaseFilename, int currentPasswordVersion) {
			if (currentPasswordVersion == 1) {
				using (OleDbConnection conn = new OleDbConnection(BuildConnectionStringVer1(databaseFilename, true))) {
					conn.Open();
					try {
						using (OleDbCommand cmd = new OleDbCommand("ALTER DATABASE PASSWORD [DB_PASSWORD] [OLD_DB_PASSWORD]", conn)) {
							cmd.ExecuteNonQuery();
						}
					} catch {
						// ignore, so as to ensure that database remains readable when
						// user re-opens file after this exception is raised.
					}
				}
			}
		}

		private static void UpdateSchema(string databaseFilename, int version) {
			using (OleDbConnection conn = new OleDbConnection(BuildConnectionString(databaseFilename))) {
				conn.Open();
				try {
					version = Math.Max(1, version);
					while (version < CurrentSchemaVersion) {
						ExecuteSQLResource(conn, String.Format(CultureInfo.InvariantCulture, "Upgrade{0:00}.sql", version));
						++version;
					}
					using (OleDbCommand cmd = new OleDbCommand("update DB_SCHEMA set sch_version = @v", conn)) {
						cmd.Parameters.Add("@v", version);
						cmd.ExecuteNonQuery();
					}
				} catch (OleDbException e) {
					throw new ClubDatabaseException("Couldn't update database.", e, ClubDatabaseExceptionReason.InternalError);
				}
			}
		}

		/// <summary>
		/// Reads a text resource containing multiple SQL snippets, separated by semi-colon,
		/// and executes each one.
		/// <para>Blank lines are ignored.</para>
		/// <para>A line beginning with “--” is treated as a comment.</para>
		/// <para>Continue with a semi-colon to use a single command over multiple lines.</para>
		/// <para>There must not be a semi-colon in a comment while using this parser because
		/// it parses the source file a character at a time (I wrote it this way to simplify
		/// the logic but it means that it cannot deal with semi-colons preceded by whitespace).
		/// </para>
		/// </summary>
		/// <param name="conn">Connection over which to execute commands.</param>
		/// <param name="resourceName">Filename of resource.</param>
		private static void ExecuteSQLResource(OleDbConnection conn, string resourceName) {
			using (TextReader strm = Resources.OpenText(resourceName)) {
				StringBuilder outputStr = new StringBuilder();
				string lineTerm = Environment.NewLine;
				int lineNum = 0;
				string line;
				while ((line = strm.ReadLine()) != null) {
					++lineNum;
					if (line.StartsWith("--")) {
						// ignore comments
						continue;
					}
					int i;
					while ((i = line.IndexOf(';')) != -1) {
						outputStr.Append(line.Substring(0, i));
						string command = outputStr.ToString();
						outputStr.Length = 0;
						try {
							using (OleDbCommand cmd = new OleDbCommand(command, conn)) {
								cmd.ExecuteNonQuery();
							}
						} catch (OleDbException e) {
							throw new ClubDatabaseException(
								String.Format(CultureInfo.InvariantCulture,
									"Couldn't initialize database. Failed at {0} line {1} on command:\r\n{2}",
										resourceName, lineNum, command),
								e, ClubDatabaseExceptionReason.InternalError);
						}
						line = line.Substring(i + 1);
					}
					if (line.Length > 0 || outputStr.Length != 0) {
						outputStr.Append(line);
						outputStr.Append(lineTerm);
					}
				}
				if (!Str.IsWhitespace(outputStr.ToString())) {
					throw new ClubDatabaseException(
						String.Format(CultureInfo.InvariantCulture,
							"Couldn't initialize database. Missing ';' in {0} is missing.", resourceName),
						ClubDatabaseExceptionReason.InternalError);
				}
			}
		}
		#endregion

		#region Backup and Restore, importing XML

		[TestCase(4)]
		static void TestBackupErrorReporting() {
			string path = Path.GetTempFileName();
			try {
				bool caught = false;
				try {
					DesktopClubAccountingFactory.OpenBackupFile(path).Dispose();
				} catch (ClubDatabaseException e) {
					caught = e.Reason == ClubDatabaseExceptionReason.FileIsNotDatabase;
				}
				Test.OK(caught, "empty file should raise 'file is not database' exception");
				using (StreamWriter tfs = File.CreateText(path)) {
					tfs.WriteLine("Tralalalalalalala! Tralalalalalalala! Tralalalalalalala!");
				}
				caught = false;
				try {
					DesktopClubAccountingFactory.OpenBackupFile(path).Dispose();
				} catch (ClubDatabaseException e) {
					caught = e.Reason == ClubDatabaseExceptionReason.FileIsNotDatabase;
				}
				Test.OK(caught, "garbage text should raise 'file is not database' exception");
				using (StreamWriter tfs = File.CreateText(path)) {
					tfs.WriteLine("club accounting 3 export file; Muahaha! Muahaha! Muahaha! Muahaha! Muahaha! Muahaha! Muahaha! Muahaha!");
				}
				caught = false;
				try {
					DesktopClubAccountingFactory.OpenBackupFile(path).Dispose();
				} catch (ClubDatabaseException e) {
					caught = e.Reason == ClubDatabaseExceptionReason.DatabaseCorrupt;
				}
				Test.OK(caught, "garbage cryptotext should raise 'corrupt file' exception");
				using (Stream cfs = File.Create(path)) {
					WriteFileSignature(cfs);
					using (Stream s2 = EncryptToStream(cfs)) {
						Compress(Stream.Null, s2, "db.2.mdb");
						s2.Close();
					}
				}
				caught = false;
				try {
					DesktopClubAccountingFactory.OpenBackupFile(path).Dispose();
				} catch (ClubDatabaseException e) {
					caught = e.Reason == ClubDatabaseExceptionReason.DatabaseTooNew;
				}
				Test.OK(caught, "missing db.1.mdb ZIP entry should raise 'database too new' exception");
			} finally {
				File.Delete(path);
			}
		}

		/// <summary>
		/// Writes a snapshot of the current database to a backup file.
		/// </summary>
		/// <param name="stream">The stream to write the backup to.</param>
		public void BackupToStream(Stream stream) {
			using (Stream databaseStream = OpenRawDatabaseStream()) {
				WriteFileSignature(stream);
				using (Stream cryptoStream = EncryptToStream(stream)) {
					Compress(databaseStream, cryptoStream, "db.1.mdb");
					cryptoStream.Close();
				}
			}
		}

		/// <summary>
		/// Reads a backup from the given stream and opens it as a temporary database.
		/// 
		/// Must delete returned database when finished using it.
		/// </summary>
		/// <param name="stream">Stream containing a backup for the club accounting database.</param>
		public static DesktopClubAccountingFactory OpenBackupStream(Stream stream) {
			ValidateFileSignature(stream);
			bool success = false;
			string temporaryFilename = Path.GetTempFileName();
			try {
				using (Stream rawDatabaseStream = File.OpenWrite(temporaryFilename)) {
					try {
						using (Stream encryptedStream = DecryptStream(stream)) {
							Decompress(encryptedStream, rawDatabaseStream, "db.1.mdb");
						}
					} catch (CryptographicException e) {
						throw new ClubDatabaseException(
							"This club accounting database is corrupted.",
							e, ClubDatabaseExceptionReason.DatabaseCorrupt);
					}
				}

				DesktopClubAccountingFactory cai = OpenTemporary(temporaryFilename, FileMode.Open);
				success = true;
				return cai;
			} finally {
				if (!success) {
					try {
						File.Delete(temporaryFilename);
					} catch (IOException) {
					} catch (UnauthorizedAccessException) {
					}
				}
			}
		}

		/// <summary>
		/// Opens or creates a Stream connected to the database file.
		/// The stream will have Read|Access and will be shared for reading.
		/// </summary>
		private Stream OpenRawDatabaseStream() {
			DB.AssertTransactionNestingLevel(0);
			DB.Conn.Close();

			Exception lastError = null;
			int numRetries = 0;
			do {
				try {
					return new FileStream(DatabasePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				} catch (IOException e) {
					// Kludge to manually GC the connection, since MSSQL clustered index changes
					// keep a connection held for longer than normally.
					lastError = e;
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
				}
				++numRetries;
			} while (numRetries < 5);
			throw new ClubDatabaseException("Could not access MDB file contents for backup.", lastError, ClubDatabaseExceptionReason.InternalError);
		}

		[TestCase(2)]
		static void TestBackupToStream() {
			using (JalmeTro.Mail.Storage backupStorage = new JalmeTro.Mail.MemoryStorage()) {
				using (DesktopClubAccountingFactory cai = DesktopClubAccountingFactory.OpenTemporary()) {
					using (Stream outStream = backupStorage.OpenStream(FileMode.Open, FileAccess.Write)) {
						cai.BackupToStream(outStream);
					}
				}
				Test.OK(backupStorage.Length > 0,
					"backup must not be empty");
				using (Stream readStream = backupStorage.OpenStream(FileMode.Open, FileAccess.Read)) {
					using (DesktopClubAccountingFactory readCai = DesktopClubAccountingFactory.OpenBackupStream(readStream)) {
						Test.OK(true,
							"backup must be readable");
					}
				}
			}
		}

		/// <summary>
		/// Writes a copy of the current database to a backup file.
		/// </summary>
		/// <param name="pathname">Filename to write backup to. Will be overwritten.</param>
		public void BackupToFile(string pathname) {
			string tmpFile = Path.GetTempFileName();
			try {
				using (Stream backupStream = File.Create(tmpFile)) {
					BackupToStream(backupStream);
				}
				CarefulMove(tmpFile, pathname);
			} finally {
				try {
					File.Delete(tmpFile);
				} catch (UnauthorizedAccessException) {
				} catch (IOException) {
				}
			}
		}

		/// <summary>
		/// Opens a backup from the given file.
		/// 
		/// Must delete returned temporary database when finished using it.
		/// </summary>
		/// <param name="filename">Backup to open.</param>
		public static DesktopClubAccountingFactory OpenBackupFile(string filename) {
			using (FileStream readStream = new FileStream(filename, FileMode.Open, FileAccess.Read)) {
				return OpenBackupStream(readStream);
			}
		}

		[TestCase(2)]
		static void TestBackupToFile() {
			string temporaryFilename = Path.GetTempFileName();
			try {
				using (DesktopClubAccountingFactory cai = OpenTemporary()) {
					// insert a test record
					DesktopClub c = cai.MakeClub();
					c.ID = 1;
					c.Name = "Test";
					c.Insert();

					// back up database
					cai.BackupToFile(temporaryFilename);
					Test.OK(new FileInfo(temporaryFilename).Length > 0,
						"backup file must not be empty");
				}

				using (DesktopClubAccountingFactory cai = OpenBackupFile(temporaryFilename)) {
					Test.OK(true,
						"a new backup must be readable");
				}
			} finally {
				File.Delete(temporaryFilename);
			}
		}

		private static void Compress(Stream source, Stream destination, string entryName) {
			using (SmartStorage tf = new SmartStorage()) {
				tf.Threshold = (int)(512.0 * 1024.0); // 512KB
				using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zos = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(
						tf.OpenStream(FileMode.Truncate, FileAccess.ReadWrite))) {
					zos.SetLevel(7);
					zos.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName));
					byte[] buffer = new byte[8192];
					int count;
					while ((count = source.Read(buffer, 0, buffer.Length)) != 0) {
						zos.Write(buffer, 0, count);
					}
				}
				using (Stream tfs = tf.OpenStream(FileMode.Open, FileAccess.Read)) {
					CopyStream(tfs, destination);
				}
			}
		}

		private static void Decompress(Stream source, Stream destination, string entryName) {
			using (SmartStorage tf = new SmartStorage()) {
				tf.Threshold = (int)(512.0 * 1024.0); // 512KB
				using (Stream tfs = tf.OpenStream(FileMode.Open, FileAccess.Write)) {
					CopyStream(source, tfs);
				}
				using (Stream tfs = tf.OpenStream(FileMode.Open, FileAccess.Read)) {
					using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zis = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(tfs)) {
						ICSharpCode.SharpZipLib.Zip.ZipEntry e;
						while ((e = zis.GetNextEntry()) != null) {
							if (e.Name == entryName) {
								CopyStream(zis, destination);
								return; // success!
							}
						}
					}
				}
			}

			throw new ClubDatabaseException(
				"The club accounting database is stored in a new format which cannot be opened by this version.",
				ClubDatabaseExceptionReason.DatabaseTooNew);
		}

		private static void WriteFileSignature(Stream stream) {
			byte[] textBytes = Encoding.ASCII.GetBytes(_Signature);
			stream.Write(textBytes, 0, textBytes.Length);
		}

		private static void ValidateFileSignature(Stream stream) {
			byte[] textBytes = Encoding.ASCII.GetBytes(_Signature);
			byte[] buffer = new byte[textBytes.Length];
			int numRead = 0;
			int count;
			while (numRead < buffer.Length && (count = stream.Read(buffer, numRead, buffer.Length - numRead)) != 0) {
				numRead += count;
			}
			if (numRead == textBytes.Length) {
				int i;
				for (i = 0; i < numRead; ++i) {
					if (buffer[i] != textBytes[i]) {
						break;
					}
				}
				if (i == numRead) {
					// success
					return;
				}
			}
			// failure
			throw new ClubDatabaseException("This is not a Club Accounting 3 backup file.",
				ClubDatabaseExceptionReason.FileIsNotDatabase);
		}

		/// <summary>
		/// Decrypts a Stream and returns a substream containing the decrypted data.
		/// </summary>
		/// <param name="readStream">Stream to decrypt.</param>
		/// <returns>A decrypted Stream</returns>
		private static Stream DecryptStream(Stream readStream) {
			return new CryptoStream(readStream, GetEncryptionAlgorithm().CreateDecryptor(), CryptoStreamMode.Read);
		}

		/// <summary>
		/// Encrypts a Stream and returns a substream containing the encrypted data.
		/// </summary>
		/// <param name="writeStream">Stream to encrypt</param>
		/// <returns>An encrypted Stream</returns>
		private static Stream EncryptToStream(Stream writeStream) {
			return new CryptoStream(writeStream, GetEncryptionAlgorithm().CreateEncryptor(), CryptoStreamMode.Write);
		}

		/// <summary>
		/// Creates appropriately keyed encryption provider.
		/// </summary>
		/// <returns>A new DES encryption provider.</returns>
		private static SymmetricAlgorithm GetEncryptionAlgorithm() {
			byte[] key = Encoding.ASCII.GetBytes(_DESKey);
			SymmetricAlgorithm sa = new DESCryptoServiceProvider();
			sa.Key = key;
			sa.IV = key;
			return sa;
		}

		private static void CarefulMove(string sourceFile, string destinationPath) {
			string backup = null;
			if (File.Exists(destinationPath)) {
				backup = destinationPath + ".bak";
				File.Delete(backup);
				File.Move(destinationPath, backup);
			}
			File.Move(sourceFile, destinationPath);
			if (backup != null)
				File.Delete(backup);
		}

		/// <summary>
		/// Deletes the specified empty directory; if the parent is also 
		/// empty and there is no other sibling, it is deleted as well, etc.
		/// This method does not check if a directory is empty before deleting
		/// it.
		/// </summary>
		private static void DeleteEmptyParents(string path) {
			DirectoryInfo dir = new DirectoryInfo(path);
			while (dir != null && !dir.Exists) {
				dir = dir.Parent;
			}
			while (dir != null) {
				DirectoryInfo parent = dir.Parent;
				if (dir.GetFileSystemInfos().Length > 0) return; // directory is not empty

				if (parent == null) {
					dir.Delete();
				}
				dir = parent;
			}
		}

		/// <summary>
		/// Copies from a given stream to a destination file.
		/// </summary>
		/// <param name="sourceStream">Stream to copy from.</param>
		/// <param name="destinationFilename">Filename to copy to.</param>
		private static void CopyStream(Stream sourceStream, string destinationFilename) {
			using (Stream destinationStream = File.Open(destinationFilename, FileMode.Create, FileAccess.Write, FileShare.None)) {
				CopyStream(sourceStream, destinationStream);
			}
		}

		private static void CopyStream(Stream source, Stream destination) {
			byte[] buf = new byte[8192];
			int n;
			while ((n = source.Read(buf, 0, buf.Length)) != 0) {
				destination.Write(buf, 0, n);
			}
		}

		#endregion

		#region *DataModel Factory Methods
		public DesktopClub MakeClub() {
			return new DesktopClub(this);
		}

		protected override Club DoMakeClub() {
			return MakeClub();
		}

		public DesktopMember MakeMember(DesktopClub club) {
			return new DesktopMember(club);
		}

		protected override Member DoMakeMember(Club club) {
			return MakeMember((DesktopClub)club);
		}

		public DesktopSecurity MakeSecurity(DesktopClub club) {
			return new DesktopSecurity(club);
		}

		protected override Security DoMakeSecurity(Club club) {
			return MakeSecurity((DesktopClub)club);
		}
		#endregion
	}
}

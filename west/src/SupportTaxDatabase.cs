/*
 * Imports child and spousal support cases from a set of dBASE tables, given either as a folder of
 * .dbf files or as a zipped export with the .stx extension, and turns them into SupportCase
 * objects or case files. Setting DbPath copies or extracts the tables into a fresh temporary
 * folder and duplicates the Husband1 table under the ATI name. It also drops the open connection,
 * so the next query reconnects through the Jet provider against that copy. RetrieveDataSet loads
 * every mapped table into one DataSet keyed by file name, optionally filtered by case IDs.
 * CreateSupportCases then walks the common table and fills each case from the matching husband,
 * wife, ATI and custody rows. A bad field is reported through the import-error and note delegates
 * and stored on the case, while an exception on a whole case goes to the fatal-error delegate and
 * that case is left out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Text;
using Ionic.Zip;
using System.Linq;
using System.Runtime.CompilerServices;
using west.support;
using west.tax;
using west.support.state;
using west.tax.us;
using west.util;

namespace west
{
	public class SupportTaxDatabase : IDisposable
	{
		/// <summary>
		/// Root of the system drive plus WSTX\data; for example, a system directory of
		/// C:\Windows\system32 gives C:\WSTX\data.
		/// </summary>
		public static string DefaultSupportTaxDatabaseLocation =
			Path.Combine(Path.GetPathRoot(Environment.SystemDirectory),Path.Combine("WSTX", "data"));

		/// <summary>
		/// The DbPath setter compares a path's extension against this value without regard to case.
		/// A match means the path is read as a zip archive instead of a table folder.
		/// </summary>
		public static string ExportExtension = ".stx";

		/// <summary>
		/// Backing delegate for OnImportError. populateSupportCaseWithData assigns it directly, so
		/// from the first imported case on it holds that method's per-case lambda instead of
		/// subscribed handlers.
		/// </summary>
		private System.Action<string> importError;
		/// <summary>
		/// The add and remove accessors are synchronized on the instance, so concurrent
		/// subscriptions do not lose each other's handlers.
		/// </summary>
		public event System.Action<string> OnImportError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { importError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { importError -= value; }
		}

		/// <summary>
		/// Backing delegate for OnAddNote; populateSupportCaseWithData assigns it per case in the
		/// same way as importError.
		/// </summary>
		private System.Action<string> addNote;
		public event System.Action<string> OnAddNote
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { addNote += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { addNote -= value; }
		}

		/// <summary>
		/// Backing delegate for OnFatalError. It is raised when building one case throws, and it is
		/// not reassigned during import.
		/// </summary>
		private System.Action<Exception> fatalError;
		public event System.Action<Exception> OnFatalError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { fatalError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { fatalError -= value; }
		}

		/// <summary>
		/// Goes through the DbPath setter, so construction throws FileNotFoundException when the
		/// default location does not exist.
		/// </summary>
		public SupportTaxDatabase() : this(DefaultSupportTaxDatabaseLocation)
		{ }

		/// <summary>
		/// Maps each source kind to the dBASE file name of every logical table. Export archives use
		/// underscore-prefixed names, and both kinds map Husband1Renamed to the same ati file. Each
		/// file name also serves as the DataSet table name after RetrieveDataSet.
		/// </summary>
		static Dictionary<SupportTaxDatabaseSource, Dictionary<SupportTaxTable, string>> TableNames = new Dictionary<SupportTaxDatabaseSource, Dictionary<SupportTaxTable, string>>()
			{
				{
					SupportTaxDatabaseSource.ExportFile,
					new Dictionary<SupportTaxTable, string>()
					{
						{SupportTaxTable.Custody,         "_custwrk.DBF"},
						{SupportTaxTable.Common,          "_common.DBF"},
						{SupportTaxTable.Husband,         "_husband.DBF"},
						{SupportTaxTable.Husband1,        "_husband1.DBF"},
						{SupportTaxTable.Husband1Renamed, "ati.DBF"},
						{SupportTaxTable.Wife,            "_wife.DBF"},
						{SupportTaxTable.Wife1,           "_wife1.DBF"}
					}
				},
				{
					SupportTaxDatabaseSource.Database,
					new Dictionary<SupportTaxTable, string>()
					{
						{SupportTaxTable.Custody,         "custwork.dbf"},
						{SupportTaxTable.Common,          "common.dbf"},
						{SupportTaxTable.Husband,         "husband.dbf"},
						{SupportTaxTable.Husband1,        "husband1.dbf"},
						{SupportTaxTable.Husband1Renamed, "ati.dbf"},
						{SupportTaxTable.Wife,            "wife.dbf"},
						{SupportTaxTable.Wife1,           "wife1.dbf"}
					}
				},
			};

		/// <summary>
		/// Assigning DbPath copies or extracts the given location immediately. The setter
		/// overwrites DataBaseSource based on the path's extension.
		/// </summary>
		public SupportTaxDatabase(string dbPath)
		{
			DataBaseSource = SupportTaxDatabaseSource.Database;
			DbPath         = dbPath;
		}

		/// <summary>
		/// Selects which column of TableNames ResolveTableName reads, so it must match the folder
		/// that DbPath points to.
		/// </summary>
		public SupportTaxDatabaseSource DataBaseSource { get; set; }

		/// <summary>
		/// Collects the import warnings of the case currently being built. CreateSupportCases
		/// clears it before each case and copies its entries into that case's Messages afterwards.
		/// </summary>
		private List<support.SupportCaseMessage> dbImportErrors = new List<support.SupportCaseMessage>(); 

		/// <summary>
		/// Opens the connection lazily on first use. Because the DbPath setter nulls the field, the
		/// next access reconnects to the new folder.
		/// </summary>
		public OleDbConnection DbConnection
		{
			get
			{
				if(_connection == null)
				{
					Connect();
				}
				return _connection;
			}
		}

		private string _dbPath;

		private OleDbConnection _connection;

		public string DbPath
		{
			get { return _dbPath; }
			// The order matters here. DataBaseSource is set before RenameTable so that the table
			// names resolve for the right source kind. The old connection is closed only after the
			// new copy is ready.
			set
			{
				// Accepts either an existing file (an export archive) or an existing directory (a
				// table folder); anything else throws before any state changes.
				if(!File.Exists(value) && !Directory.Exists(value))
				{
					throw new FileNotFoundException(string.Format("{0} not found.", value.ToString()));
				}

				var result = new DirectoryInfo(value);

				// An .stx extension selects the export-file table names and zip extraction. Any
				// other path is mirrored as a folder of database tables.
				if(Path.GetExtension(value).Trim().Equals(ExportExtension, StringComparison.CurrentCultureIgnoreCase))
				{
					DataBaseSource = SupportTaxDatabaseSource.ExportFile;
					result = UnPackZipFileToTempDirecotry(result);
				}
				else
				{
					DataBaseSource = SupportTaxDatabaseSource.Database;
					result = copyDatabaseToTempDir(result);
				}

				// Husband1 is duplicated under the ATI file name. Queries then read that copy,
				// because RetrieveDataSet skips the original Husband1 table.
				RenameTable(result);
				// The connection is dropped so that DbConnection opens a new one against the
				// temporary copy on next use.
				CloseConnection();
				_connection = null;
				// DbPath ends up pointing at the temporary copy, never at the location that was
				// assigned.
				_dbPath = result.FullName;
			}
		}

		/// <summary>
		/// Mirrors the whole source tree into a new temporary folder, so the import reads and
		/// modifies copies rather than the source tables.
		/// </summary>
		private DirectoryInfo copyDatabaseToTempDir(DirectoryInfo SourcePath)
		{
			DirectoryInfo CopyPath = CreateTempDir();

			// Directories are created first so that every file copy below has an existing target
			// folder.
			foreach(var dirPath in Directory.GetDirectories(SourcePath.FullName, "*",
				SearchOption.AllDirectories))
			{
				// Target paths are built by replacing the source root prefix with the copy root.
				// For example, src\sub becomes tmp\sub.
				var EditedCopyPath = dirPath.Replace(SourcePath.FullName, CopyPath.FullName);

				var td = Directory.CreateDirectory(EditedCopyPath);
				td.Attributes &= ~FileAttributes.ReadOnly;
			}

			// Existing targets are overwritten. Each copy is then set to Normal attributes, so a
			// read-only source file stays writable in the copy.
			foreach(var newPath in Directory.GetFiles(SourcePath.FullName, "*.*",
				SearchOption.AllDirectories))
			{
				File.Copy(newPath, newPath.Replace(SourcePath.FullName, CopyPath.FullName), true);
				File.SetAttributes(newPath.Replace(SourcePath.FullName, CopyPath.FullName), FileAttributes.Normal);
			}

			CopyPath.Attributes &= ~FileAttributes.ReadOnly;

			return CopyPath;
		}

		/// <summary>
		/// Creates a folder named DM- plus a random name under the user's temporary path. Each call
		/// gives a new folder, so every DbPath assignment gets its own copy.
		/// </summary>
		private DirectoryInfo CreateTempDir()
		{
			var tempName = "DM-" + Path.GetRandomFileName();

			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), tempName));
		}

		/// <summary>
		/// Returns a lookup that parses a named column of the given row as a Boolean. A missing
		/// column raises ArgumentException from the DataRow indexer; that is reported as an import
		/// warning and yields false. Other parse failures, such as a FormatException, propagate to
		/// the caller.
		/// </summary>
		private util.Func<string, bool> GetBoolParser(DataRow row)
		{
			return (s) =>
			{
				try
				{
					return Boolean.Parse(row[s].ToString());
				}
				catch(ArgumentException)
				{
					ImportError(string.Format("{0} field not found in SupporTax tab {1}", s, row.Table.TableName));
					return false;
				}
			};
		}

		/// <summary>
		/// Same pattern as GetBoolParser, for decimals: a missing column is reported and yields 0,
		/// while unparseable text throws. The parse uses the current culture.
		/// </summary>
		private util.Func<string, decimal> GetDecimalParser(DataRow row)
		{
			return (s) =>
			{
				try
				{
					return decimal.Parse(row[s].ToString());
				}
				catch(ArgumentException)
				{
					ImportError(string.Format("{0} field not found in SupporTax tab {1}", s, row.Table.TableName));
					return 0;
				}
			};
		}

		/// <summary>
		/// Checks every entry of the archive before extracting anything, then extracts everything
		/// into a new temporary folder.
		/// </summary>
		private DirectoryInfo UnPackZipFileToTempDirecotry(DirectoryInfo dbPath)
		{
			DirectoryInfo tempPath = CreateTempDir();

			using(var zip = ZipFile.Read(dbPath.FullName))
			{
				// A trailing separator is appended before the prefix test. Without it, a sibling
				// folder whose name starts with the same text, such as DM-abc2 next to DM-abc,
				// would pass the StartsWith check.
				var basePath = Path.GetFullPath(tempPath.FullName);
				if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					basePath += Path.DirectorySeparatorChar;
				}

				// Each entry is resolved to a full path first. An entry such as ..\x.dbf resolves
				// outside the base folder and stops the whole import with InvalidDataException.
				foreach(var entry in zip)
				{
					var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
					if(!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
					{
						throw new InvalidDataException(string.Format("Archive entry {0} lies outside the extraction folder.", entry.FileName));
					}
				}

				zip.ExtractAll(tempPath.FullName);
			}

			return tempPath;
		}

		/// <summary>
		/// Copies the Husband1 file to the ATI file name inside the given folder, overwriting any
		/// existing ATI file and clearing its attributes. It throws if Husband1 is absent.
		/// </summary>
		private void RenameTable(DirectoryInfo sptxDB)
		{
			var origName = ResolveTableName(SupportTaxTable.Husband1);
			var newName  = ResolveTableName(SupportTaxTable.Husband1Renamed);

			string origPath = Path.Combine(sptxDB.FullName, origName);
			string newPath  = Path.Combine(sptxDB.FullName, newName);

			File.Copy(origPath,newPath, true);
			File.SetAttributes(newPath, FileAttributes.Normal);
		}

		private void Connect()
		{
			// The Jet 4.0 provider with dBASE IV properties treats the folder as the database.
			// Each .dbf file in it is a table named by its file name.
			_connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DbPath + ";" +
				"Extended Properties=dBASE IV;");

			_connection.Open();
		}

		/// <summary>
		/// Loads every table without a case filter.
		/// </summary>
		public DataSet RetrieveDataSet()
		{
			return RetrieveDataSet(null);
		}

		/// <summary>
		/// Retrieves a DataSet of the SupporTax tables.</summary>
		/// <param name="caseIDs">A filter to get records for specific cases only. Set to null to retrieve all records.</param>
		public DataSet RetrieveDataSet(List<SupportTaxRecordInfo> caseIDs)
		{
			// Fills one DataSet with every table for the current source kind except the original
			// Husband1, whose contents are read through its ATI copy.
			var result = new DataSet();

			foreach(var tableName in TableNames[DataBaseSource].Values.Where(s => s != ResolveTableName(SupportTaxTable.Husband1)))
			{
				string sql = string.Format("Select * from {0}", tableName);

				if (caseIDs != null)
				{
					var whereCaseMatch = new List<string>();
					foreach(var id in caseIDs)
					{
						decimal caseId;
						// IDs that do not parse as decimals are skipped. The invariant culture
						// keeps the SQL literal in a form such as 12 or 12.5, whatever the user's
						// locale.
						if(decimal.TryParse(id.ID, out caseId))
						{
							whereCaseMatch.Add(string.Format(CultureInfo.InvariantCulture, "CASE_ID={0}", caseId));
						}
					}

					// When no ID parses, 1=0 makes the query return no rows instead of every row.
					// For example, an empty ID from GetCaseIDFromName yields empty tables.
					if(whereCaseMatch.Count == 0)
					{
						whereCaseMatch.Add("1=0");
					}

					// IDs are joined with OR; for example, IDs 3 and 7 give WHERE CASE_ID=3 OR
					// CASE_ID=7.
					var filter = " WHERE " + String.Join(" OR ", whereCaseMatch.ToArray());

					sql += filter;
				}

				var command = new OleDbCommand(sql, DbConnection);
				using(var dataAdapter = new OleDbDataAdapter(command))
				{
					// Each table is stored under its file name, which is why later lookups go
					// through ResolveTableName.
					dataAdapter.Fill(result, tableName);
				}
			}

			return result;
		}

		/// <summary>
		/// Closes but keeps the object; callers that need a fresh connection also null the field.
		/// </summary>
		private void CloseConnection()
		{
			if(_connection != null)
			{
				_connection.Close();
			}
		}

		/// <summary>
		/// Builds a case for every row in the common table.
		/// </summary>
		public IList<SupportCase> ToSupportCase()
		{
			return CreateSupportCases(null);
		}

		public SupportCase ToSupportCase(string CaseName)
		{
			// With duplicate titles, the ID of the last matching row is used. An unknown title
			// gives an empty ID, which results in a null return.
			var caseID = GetCaseIDFromName(CaseName);

			var result = CreateSupportCases(new List<SupportTaxRecordInfo>(){new SupportTaxRecordInfo(){ID = caseID, Title = CaseName}});

			// Returns null both when no case matched and when the case threw during population,
			// since a failed case is left out of the list.
			if(result.Count != 1)
			{
				return null;
			}

			return result[0];
		}

		/// <summary>
		/// Looks up a case ID by exact title through a positional OleDb parameter. A null name is
		/// sent as an empty string.
		/// </summary>
		private string GetCaseIDFromName(string CaseName)
		{
			string sql = string.Format("Select CASE_ID from {0} WHERE CASE_TITLE=?", ResolveTableName(SupportTaxTable.Common));

			using(var command = new OleDbCommand(sql, DbConnection))
			{
				command.Parameters.AddWithValue("?", CaseName ?? string.Empty);
				using(var dr = command.ExecuteReader())
				{
					var caseID = string.Empty;
					// Every matching row overwrites caseID, so the last one read wins; no match
					// leaves the empty string.
					while(dr.Read())
					{
						caseID = dr["CASE_ID"].ToString();
					}
					return caseID;
				}
			}
		}

		/// <summary>
		/// Builds one SupportCase per common-table row in the filtered DataSet. The other tables
		/// are matched to each row by CASE_ID.
		/// </summary>
		private List<SupportCase> CreateSupportCases(List<SupportTaxRecordInfo> p)
		{
			var result = new List<SupportCase>();

			var ds = RetrieveDataSet(p);

			foreach(DataRow row in ds.Tables[ResolveTableName(SupportTaxTable.Common)].Rows)
			{
				try
				{
					// The shared warning list is cleared per case, so each case's Messages receive
					// only the warnings raised while that case was built.
					dbImportErrors.Clear();
					var supportCase = populateSupportCaseWithData(ds, row["CASE_ID"].ToString());

					supportCase.Messages.AddRange(dbImportErrors);
					result.Add(supportCase);

				}
				catch(Exception ex)
				{
					// Any exception from one case is passed to the fatal-error delegate, and that
					// case is not added. The loop then continues with the next row.
					FatalError(ex);
				}
			}

			return result;
		}

		/// <summary>
		/// Fills a new case from the common row and the partner rows with the given CASE_ID.
		/// Husband data maps to P1 (Partner1) and wife data to P2 (Partner2).
		/// </summary>
		private SupportCase populateSupportCaseWithData(DataSet ds, string id)
		{
			var supportCase = new SupportCase();

			// Replaces the delegate for this case. Each warning is added to dbImportErrors with
			// the prefix Warn: SupportTaxImportError: and is also appended to the case notes.
			importError = (msg) =>
			{
				dbImportErrors.Add(new SupportCaseMessage(string.Format("Warn: SupportTaxImportError: {0}", msg)));
				AddNote(msg);
			};

			// Notes are appended to this case's Notes, one per line; null or empty strings are
			// ignored.
			addNote = (s) =>
				{
					if(!String.IsNullOrEmpty(s))
					{
						supportCase.Notes += s + Environment.NewLine;
					}
				};

			// The as casts yield null if the settings are not PartnerSettings, and later
			// assignments through them would then throw.
			var p1Settings = supportCase.P1Settings as PartnerSettings;
			var p2Settings = supportCase.P2Settings as PartnerSettings;

			var common         = ds.SelectRowFromTable(ResolveTableName(SupportTaxTable.Common), id);
			var husband        = ds.SelectRowFromTable(ResolveTableName(SupportTaxTable.Husband), id);
			var husband1       = ds.SelectRowFromTable(ResolveTableName(SupportTaxTable.Husband1Renamed), id);
			var wife           = ds.SelectRowFromTable(ResolveTableName(SupportTaxTable.Wife), id);
			var wife1          = ds.SelectRowFromTable(ResolveTableName(SupportTaxTable.Wife1), id);
			// Custody rows are selected through a DataTable filter expression on CASE_ID rather
			// than SelectRowFromTable, so every child row of the case is returned.
			var children       = ds.Tables[ResolveTableName(SupportTaxTable.Custody)].Select(string.Format("CASE_ID={0}", id));
			var boolParser     = GetBoolParser(common);
			var decimalParser  = GetDecimalParser(common);

			//Header
			supportCase.Title  = common["CASE_TITLE"].ToString();

			if(common["PETITIONER"].ToString().Length > 0)
			{
				// The exact text HUSBAND selects P1; any other non-empty value selects P2, and an
				// empty field leaves the default.
				supportCase.Petitioner = common["PETITIONER"].ToString().Equals("HUSBAND") ? supportCase.P1 : supportCase.P2;
			}

			if(common["REPRESENTS"].ToString().Length > 0)
			{
				supportCase.PrimaryClient = common["REPRESENTS"].ToString().Equals("HUSBAND") ? supportCase.P1 : supportCase.P2;
			}

			supportCase.County                = common["COUNTY"].ToString();
			supportCase.CourtInfo.CaseNumber  = common["FILING_NO"].ToString();
			supportCase.CourtInfo.County      = common["COUNTY"].ToString();
			// TAX_YEAR, JOINTLY, CALJOINTLY and the other directly parsed fields throw on missing
			// or malformed values, which fails the whole case.
			supportCase.Year                  = Int32.Parse(common["TAX_YEAR"].ToString());

			//notes
			var notes = common["NOTES"].ToString();
			if(!string.IsNullOrEmpty(notes))
			{
				AddNote(string.Format("SPTX Itemized Deductions Notes: {0}",notes));
			}

			// The same joint-filing choice is written to both partners' settings.
			p1Settings.MfjType      = p2Settings.MfjType      = Boolean.Parse(common["JOINTLY"].ToString())    ? MfjType.In : MfjType.Out;
			p1Settings.StateMfjType = p2Settings.StateMfjType = Boolean.Parse(common["CALJOINTLY"].ToString()) ? MfjType.In : MfjType.Out;
			supportCase.IsRdp                                 = Boolean.Parse(common["DMSPARTNER"].ToString());

			// CALCMETHOD 0 means guideline support; every other value means a user-entered amount.
			supportCase.ChildSupportMethod      = Int32.Parse(common["CALCMETHOD"].ToString()) == 0 ? ChildSupportMethod.Guideline : ChildSupportMethod.User;
			supportCase.UserDefinedChildSupportPayment = decimalParser("C_SUPPORT");
			var ChildisImposedOnF = boolParser("C_TO_WHOMF");
			// When C_TO_WHOMF is true, P2 is the payer; otherwise P1.
			supportCase.UserDefinedChildSupportPayer = ChildisImposedOnF ? supportCase.P2 : supportCase.P1;

			var spousalIsImposedOnF = boolParser("S_TO_WHOMF");
			supportCase.UserDefinedSpousalSupportPayment = decimalParser("S_SUPPORT");
			supportCase.UserDefinedSpousalSupportPayer  = spousalIsImposedOnF ? supportCase.P2 : supportCase.P1;

			// Percentages are stored as fractions; for example, LO_EARNER 40 becomes 0.40.
			supportCase.CustomSsLeMultiple = decimalParser("LO_EARNER") / 100;
			supportCase.CustomSsHeMultiple = decimalParser("HI_EARNER") / 100;

			// The method is stored as a string: a named method, or the county name for the default
			// and disabled cases.
			supportCase.SpousalSupportMethod = getSpousalSupportMethod(Int32.Parse(common["SS_METHOD"].ToString()), supportCase);

			// ADDONMETHD false gives a 50/50 split of add-on costs; true allocates them by the
			// other rule.
			if(!Boolean.Parse(common["ADDONMETHD"].ToString()))
			{
				supportCase.ChildCareMethod = ChildCareMethod.Allocate50_50;
			}
			else
			{
				supportCase.ChildCareMethod = ChildCareMethod.AllocatePerFc4061b;
			}

			p1Settings.ExemptionCountMethod = p2Settings.ExemptionCountMethod =
					boolParser("BEST_PE") ? ExemptionCountMethod.Automatic : ExemptionCountMethod.User;

			// SSAdjustmentMethod based on FLTSHARES
			supportCase.SSAdjustmentMethod = Boolean.Parse(common["FLTSHARES"].ToString()) ?
						SSAdjustmentMethod.FloatingShares : SSAdjustmentMethod.FixedShares;

			// Deductibility and Taxability are all or nothing in SPTX and simple yes, no in DM
			p1Settings.MaritalSupportPaidIsDeductible = p2Settings.MaritalSupportPaidIsDeductible =
				Boolean.Parse(common["DEDUCTBLTY"].ToString()) ? DeductibilityMode.Deductible : DeductibilityMode.Nondeductible;

			// Taxability of support received is also read from DEDUCTBLTY, so deductibility and
			// taxability are always set as a pair.
			p1Settings.MaritalSupportReceivedIsTaxable = p2Settings.MaritalSupportReceivedIsTaxable =
				Boolean.Parse(common["DEDUCTBLTY"].ToString()) ? TaxabilityMode.Taxable : TaxabilityMode.Nontaxable;

			// Domestic-partner deductibility and taxability are read only for RDP cases.
			if(supportCase.IsRdp)
			{
				p1Settings.DpSupportPaidIsDeductible = p2Settings.DpSupportPaidIsDeductible =
					Boolean.Parse(common["DMSDEDCTBL"].ToString()) ? DeductibilityMode.Deductible : DeductibilityMode.Nondeductible;

				p1Settings.DpSupportReceivedIsTaxable = p2Settings.DpSupportReceivedIsTaxable =
					Boolean.Parse(common["DMSTAXABLE"].ToString()) ? TaxabilityMode.Taxable : TaxabilityMode.Nontaxable;
			}

			//Tabs
			PopulatePartner(supportCase, supportCase.PrimaryRelationship.Partner1, p1Settings, husband);
			// The ATI rows supply the partners' adjustments to income.
			PopulatePartnerATI(supportCase.PrimaryRelationship.Partner1, p1Settings, husband1);

			PopulatePartner(supportCase, supportCase.PrimaryRelationship.Partner2, p2Settings, wife);
			PopulatePartnerATI(supportCase.PrimaryRelationship.Partner2, p2Settings, wife1);

			// Children come after both partners so that custody data can use the partner fields
			// already set.
			PopulateChildren(supportCase, husband, wife, children);

			var stxDisabledHardshipMethod = boolParser("HRDSHPMETH");
			// HRDSHPMETH true selects the sixty-forty hardship method; false selects income
			// difference.
			supportCase.HardshipMethod = stxDisabledHardshipMethod ? HardshipMethod.SixtyForty : HardshipMethod.IncomeDifference;

			var stx_forcemaxhs = boolParser("FORCEMAXHS");
			// FORCEMAXHS is applied to both partners' hardship-deduction setting.
			supportCase.P1Settings.CalculateHardshipDeduction = supportCase.P2Settings.CalculateHardshipDeduction = stx_forcemaxhs;

			return supportCase;
		}

		/// <summary>
		/// Copies ten adjustment-to-income amounts from an ATI row. A missing column becomes 0 with
		/// a warning.
		/// </summary>
		private void PopulatePartnerATI(
			Partner partner,
			PartnerSettings settings,
			DataRow dataRow)
		{
			var parser = GetDecimalParser(dataRow);

			partner.EducatorExpenses                   = parser("TICEDU");
			partner.BusinessExpenses                   = parser("TICBUS");
			partner.HealthSavingsAccountDeduction      = parser("TICHLTH");
			partner.MovingExpenses                     = parser("TICMOV");
			partner.SelfEmployedSep                    = parser("TICSEMPL");
			partner.EarlyWithdrawalPenalty             = parser("TICPENAL");
			partner.StudentLoanInterest                = parser("TICSTUD");
			partner.TuitionAndFees                     = parser("TICTUIT");
			partner.DomesticProductionDed              = parser("TICDOMES");
			partner.OtherAdjustmentsToIncome           = parser("TICOTHER");
		}
		/// <summary>
		/// Maps the numeric spousal method: 1 gives Formula and 2 gives UserSpecified. Code 3 turns
		/// off spousal support and returns the county; 0 and any unknown code also return the
		/// county.
		/// </summary>
		private string getSpousalSupportMethod(int supportTaxMethod, SupportCase supportCase)
		{
			switch(supportTaxMethod)
			{
				case 0:
					break;
				case 1:
					return "Formula";
				case 2:
					return "UserSpecified";
				case 3:
					supportCase.IncludeSpousalSupport = false;
					return supportCase.County;
			}

			return supportCase.County;
		}

		/// <summary>
		/// Places each custody row's child on a relationship and sets its custodian and
		/// noncustodial time share. If the custody rows do not add up to the partners' child
		/// counts, it falls back to generated children.
		/// </summary>
		private void PopulateChildren(SupportCase supportCase, DataRow husband, DataRow wife, DataRow[] children)
		{
			var husbandChildren = Int32.Parse(husband["CHILDREN"].ToString());
			var husbandHardshipKids = Int32.Parse(husband["HARDKIDS"].ToString());

			var wifeChildren = Int32.Parse(wife["CHILDREN"].ToString());
			var wifeHardshipKids = Int32.Parse(wife["HARDKIDS"].ToString());

			// For example, husband CHILDREN 2 and HARDKIDS 0 plus wife 1 and 0 need exactly 3
			// custody rows; any other row count uses the averaged fallback.
			if(((husbandChildren + husbandHardshipKids + wifeChildren + wifeHardshipKids) != children.Length))
			{
				ImportError("Unable to import children names, birthdate and timeshare from SupporTax.  Instead, the average timeshare for all children was applied to each child. Please change as applicable.");
				PopulateChildren(supportCase, husband, wife);
				return;
			}

			// assignedToF counts regular children given to P1; it is used to split children whose
			// time is exactly half.
			int assignedToF = 0;
			int assignedToM = 0;
			foreach(var child in children)
			{
				var kid = new Child
				{
					Name = child["NAME"].ToString()
				};

				DateTime dt;
				if (DateTime.TryParse(child["KIDDOB"].ToString(), out dt))
					kid.DateOfBirth = dt;

				// Hardship children (KIDTYPE H) go onto a partner's new relationship and are not
				// part of the time-share split.
				var hardship = child["KIDTYPE"].ToString().Trim().Equals("H");
				decimal wifePercentTime = decimal.Parse(child["WIFEPC"].ToString()) / 100;
				if(hardship)
				{
					// A hardship child whose WIFEPC is zero belongs to P1's new relationship; any
					// other value places it with P2.
					if (wifePercentTime == 0m)
					{
						supportCase.P1.NewRelationship.AddChild(kid);
						supportCase.ChildSettings[kid].Custodian = supportCase.P1;
					}
					else
					{
						supportCase.P2.NewRelationship.AddChild(kid);
						supportCase.ChildSettings[kid].Custodian = supportCase.P2;
					}
					continue;
				}

				var timeWithNcp = 0.0m;
				var custodian = default(Partner);

				util.Action assignToF = () =>
				{
					custodian = supportCase.P1;
					// P1 keeps custody and the wife's share is the noncustodial time, capped at
					// 0.4999. For example, WIFEPC 30 gives 0.30.
					timeWithNcp = Math.Min(.4999m, wifePercentTime);
					assignedToF++;
				};

				util.Action assignToM = () =>
				{
					custodian = supportCase.P2;
					// P2 keeps custody and the husband's share is the noncustodial time. For
					// example, WIFEPC 70 gives 1 - 0.70 = 0.30, and the cap keeps it under one
					// half.
					timeWithNcp = Math.Min(1.0m - wifePercentTime, .4999m);
					assignedToM++;
				};

				// Under half goes to P1 and over half to P2. At exactly 0.5, children go to P1
				// until assignedToF reaches husbandChildren, then to P2. For example, with
				// husbandChildren 1 and two children at 50, the first goes to P1 and the second to
				// P2, each at 0.4999.
				if(wifePercentTime < .5m)
				{
					assignToF();
				}
				else if(wifePercentTime > .5m)
				{
					assignToM();
				}
				else if(assignedToF < husbandChildren)
				{
					assignToF();
				}
				else
				{
					assignToM();
				}

				// Regular children join the primary relationship before their settings are read,
				// since ChildSettings is indexed by the added child.
				supportCase.PrimaryRelationship.AddChild(kid);
				var settings = supportCase.ChildSettings[kid];
				settings.TimeWithNcp = timeWithNcp;
				settings.Custodian = custodian;
			}

			// Add-on expenses are imported only after children exist, because they attach to the
			// first active child.
			ImportAddon(supportCase, husband, wife);
		}

		/// <summary>
		/// Pairs P1 with the husband row and P2 with the wife row for the dictionary-based
		/// overload.
		/// </summary>
		private void ImportAddon(SupportCase supportCase, DataRow husband, DataRow wife)
		{
			ImportAddon(supportCase, new Dictionary<Partner, DataRow> { { supportCase.P1, husband }, { supportCase.P2, wife } });
		}

		/// <summary>
		/// Fallback path: creates unnamed children from each partner's counts instead of from
		/// custody rows, then imports add-ons.
		/// </summary>
		private void PopulateChildren(
			SupportCase supportCase,
			DataRow husband,
			DataRow wife)
		{
			var childrenDictionary = new Dictionary<Partner, DataRow>
			{
				{supportCase.PrimaryRelationship.Partner1, husband},
				{supportCase.PrimaryRelationship.Partner2, wife}
			};
			AddChildren(supportCase, childrenDictionary);
			ImportAddon(supportCase, childrenDictionary);
		}

		/// <summary>
		/// For each partner, creates CHILDREN regular children with that partner as custodian, plus
		/// HARDKIDS hardship children on that partner's new relationship.
		/// </summary>
		private void AddChildren(
			SupportCase supportCase,
			Dictionary<Partner, DataRow> dict)
		{
			foreach(var partner in dict)
			{
				var childrenCount = Int32.Parse(partner.Value["CHILDREN"].ToString());
				var hardshipChildrenCount = Int32.Parse(partner.Value["HARDKIDS"].ToString());
				var otherPartner = supportCase.PrimaryRelationship.GetMyPartner(partner.Key);
				// The noncustodial share comes from the other partner's PERCNTTIME, so both
				// partners must be keys in the dictionary.
				var otherPartnerPercentTime  = decimal.Parse(dict[otherPartner]["PERCNTTIME"].ToString());

				for(int i = 0; i < childrenCount; i++)
				{
					var child = supportCase.PrimaryRelationship.AddChild();
					var setting = supportCase.ChildSettings[child];
					setting.Custodian   = partner.Key;
					// For example, husband CHILDREN 2 and wife PERCNTTIME 25 give two children in
					// P1's custody, each with 0.25 noncustodial time.
					setting.TimeWithNcp = otherPartnerPercentTime / 100m;
				}

				for(int i = 0; i < hardshipChildrenCount; i++)
				{
					var child = partner.Key.NewRelationship.AddChild();
					supportCase.ChildSettings[child].Custodian = partner.Key;
				}
			}
		}

		/// <summary>
		/// Puts each partner's add-on expenses on the first active child of the primary
		/// relationship. Nothing is imported when the relationship has no active children.
		/// </summary>
		private void ImportAddon(SupportCase supportCase,
		                         Dictionary<Partner, DataRow> dict)
		{
			foreach(var partner in dict.Keys)
			{
				if(supportCase.PrimaryRelationship.ActiveChildren.Count > 0)
				{
					var firstChild = (Child)supportCase.PrimaryRelationship.ActiveChildren[0];
					var childSettings = supportCase.ChildSettings[firstChild] as ChildSettings;
					partner.PerChildExpenses[firstChild].ChildCareExpenses =
							Decimal.Parse(dict[partner]["CHILDCARE"].ToString());

					// Other hardship money is added to uninsured health expenses, with a warning
					// for each partner whose amount is nonzero.
					var hardshipExpense = Decimal.Parse(dict[partner]["OTHRHRDSHP"].ToString());
					if(hardshipExpense != 0m)
						ImportError("Other hardship money imported to uninsured health expense to approximate SupporTax calculation.");
					partner.PerChildExpenses[firstChild].UninsHealthExpenses =
							Decimal.Parse(dict[partner]["UNIHLTHEXP"].ToString()) + hardshipExpense;

					// Travel expenses are EDUCATION plus VISITATION.
					partner.PerChildExpenses[firstChild].TravelExpenses =
							Decimal.Parse(dict[partner]["EDUCATION"].ToString()) + Decimal.Parse(dict[partner]["VISITATION"].ToString());

					// If child care, health and travel all end up zero, TOTCHLDEXP is used as
					// child care. For example, TOTCHLDEXP 500 with the other fields 0 gives child
					// care of 500.
					if(addOnsAreZero(partner.PerChildExpenses[firstChild]))
					{
						partner.PerChildExpenses[firstChild].ChildCareExpenses =
							Decimal.Parse(dict[partner]["TOTCHLDEXP"].ToString());
					}
					// Both partners write the same child's setting, so one partner's USECC4TAX
					// value overwrites the other's.
					childSettings.EnableChildCareCredit = Boolean.Parse(dict[partner]["USECC4TAX"].ToString()) ? CreditQualificationMode.Qualify : CreditQualificationMode.Exclude;
				}
			}
		}

		/// <summary>
		/// True only when child care, uninsured health and travel are all exactly zero.
		/// </summary>
		private bool addOnsAreZero(PerChildExpenses perChildExpenses)
		{
			return perChildExpenses.ChildCareExpenses == 0 && perChildExpenses.UninsHealthExpenses == 0 &&
					perChildExpenses.TravelExpenses == 0;
		}

		/// <summary>
		/// Maps one partner row onto income, deductions, tax settings and new-spouse data. Missing
		/// decimal or bool columns become 0 or false with a warning, while directly parsed columns
		/// throw.
		/// </summary>
		private void PopulatePartner(SupportCase sCase, Partner partner, PartnerSettings pSettings, DataRow dataRow)
		{
			var parser = GetDecimalParser(dataRow);
			var boolparser = GetBoolParser(dataRow);

			// A nonzero state tax adjustment is not imported and is reported as a warning.
			UnmappedDecimal("STTXADJUST", "DissoMaster uses a state tax adjustment factor", dataRow);
			partner.Name = dataRow["NAME"].ToString();

			partner.Wages                       = parser("EARNED");
			partner.SelfEmployedIncome          = parser("SELF_EMPL");
			partner.TaxableInterest             = parser("INTRESTINC");
			partner.ShortTermCapitalGain        = parser("STCAPGAIN");
			partner.OtherGains                  = parser("BUSNESLOSS");
			partner.RoyaltiesEtcIncome          = parser("ROYALTIES");
			partner.RentalIncome                = parser("RENTAL");
			// MiscTaxableIncome is accumulated with += from several fields (RETIREINC2, OTHER_INC,
			// possibly UNEARNED and taxable imputed assets), so it also keeps any value the
			// partner already had.
			partner.MiscTaxableIncome          += parser("RETIREINC2");
			partner.UnemploymentCompensation    = parser("UNEMPCOMP");
			partner.NonqualifiedDividends         = parser("NQDIV_INC");
			partner.MiscTaxableIncome          += parser("OTHER_INC");
			// The operating loss is stored negated, and the state loss is the federal amount minus
			// the state amount. For example, FED_NOL 1000 and ST_NOL 400 give -1000 and 600.
			partner.OperatingLosses   = -parser("FED_NOL");
			partner.CaNetOperatingLoss = parser("FED_NOL") - parser("ST_NOL");
			// UNEARNED is added only when every field checked by UnearnedIncomeFieldsAreZero is
			// zero. That includes MiscTaxableIncome, which at this point already holds RETIREINC2
			// and OTHER_INC.
			if(UnearnedIncomeFieldsAreZero(partner))
				partner.MiscTaxableIncome +=
						parser("UNEARNED");
			partner.MiscNonTaxableIncome        = parser("TAXFREE");
			partner.MiscNonTaxableIncome       += parser("ST_TAXCRED");
			partner.MiscNonTaxableIncome       += parser("FED_TAXCRD");
			partner.SocialSecurityBenefits      = parser("RETIRE_INC");

			bool impearndtx = boolparser("IMPEARNDTX");
			decimal impearn = parser("IMPEARND");

			// Imputed earnings go to wages when marked taxable and to nontaxable income otherwise.
			System.Action<decimal> impearnDecimalAction = impearndtx
				? new System.Action<decimal>((x) => { partner.Wages += x; })
				: new System.Action<decimal>((x) => { partner.MiscNonTaxableIncome += x; });
			impearnDecimalAction(impearn);

			bool impslfemtx   = boolparser("IMPSLFEMTX");
			decimal impselfemp = parser("IMPSELFEMP");

			// Imputed self-employment income is added to self-employment income when taxable, else
			// to imputed income for child support.
			System.Action<decimal> impslfemDecimalAction = impslfemtx
				? new System.Action<decimal>((x) => { partner.SelfEmployedIncome += x; })
				: new System.Action<decimal>((x) => { partner.ImputedIncomeForCs += x; });
			impslfemDecimalAction(impselfemp);

			bool impasststx = boolparser("IMPASSTSTX");
			decimal impassets = parser("IMPASSETS");

			// Imputed asset income is added to misc taxable income when taxable, else to imputed
			// income for child support.
			System.Action<decimal> impassetsDecimalAction = impasststx
				? new System.Action<decimal>((x) => { partner.MiscTaxableIncome += x; })
				: new System.Action<decimal>((x) => { partner.ImputedIncomeForCs += x; });
			impassetsDecimalAction(impassets);

			decimal impRental = parser("IMPRENTAL");

			// Imputed rental income always counts toward imputed income for child support.
			partner.ImputedIncomeForCs += impRental;

			// IMPUTEDRTL is used only when all four itemized imputed amounts are zero.
			if(impRental == 0 && impassets == 0 && impselfemp == 0 && impearn == 0)
			{
				partner.ImputedIncomeForCs += parser("IMPUTEDRTL");
			}
			// NEW_MATE is added to imputed income for child support unconditionally.
			partner.ImputedIncomeForCs += parser("NEW_MATE");

			partner.LongTermCapitalGain                     = parser("LTCAPGAIN");
			partner.QualifiedDividends                      = parser("DIV_INCOME");
			partner.ChildSupportOutReceived                 = parser("CSORAID");
			partner.RequiredUnionDues                       = parser("UNION_DUES");
			partner.JobRelatedExpenses                      = parser("JOBEXPENSE");
			partner.MandatoryRetirementContributions        = parser("RETIRE_DED");
			partner.SelfEmployedHealthInsuranceDeduction    = parser("HEALTH_INS");
			partner.ChildSupportOutPaid                     = parser("OTHER_CS");
			partner.MaritalSupportOutPaid                   = parser("OTHER_SS");

			// The source flags mean a deduction is excluded, so each is negated; for example,
			// ESOCSECDED true gives IncludeSocialSecurity false.
			pSettings.IncludeSocialSecurity = !Boolean.Parse(dataRow["ESOCSECDED"].ToString());
			pSettings.IncludeMedicare = !Boolean.Parse(dataRow["EMCAREDED"].ToString());
			pSettings.IncludeCasdi = !Boolean.Parse(dataRow["ESDIDED"].ToString());
			pSettings.IncludeSet = !Boolean.Parse(dataRow["ESETAXDED"].ToString());

			//FedFiling = 2 or 4 are MFS 2 vs MFS 1 in SPTX.  In DM there is only MFS 1.
			var fedFiling = Int32.Parse(dataRow["FED_FILING"].ToString());

			// Codes 2 and 4 both become married filing separately, with 2 setting MfjType In and 4
			// setting Out.
			if(fedFiling == 2 || fedFiling == 4)
			{
				pSettings.FederalTaxSettings.FilingStatus = FilingStatus.MarriedFilingSeparate;
				pSettings.MfjType = fedFiling == 2 ? MfjType.In : MfjType.Out;
			}
			else
			{
				// Other codes are cast straight to FilingStatus, so they depend on that enum's
				// numeric values; CAL_FILING below is cast the same way without remapping 2 or 4.
				pSettings.FederalTaxSettings.FilingStatus = (FilingStatus)fedFiling;
			}

			var calFiling = Int32.Parse(dataRow["CAL_FILING"].ToString());
			pSettings.StateFilingStatus = (FilingStatus)calFiling;
			pSettings.UserExemptions.Personal = Int32.Parse(dataRow["EXEMPTIONS"].ToString());

			parser("CCEXPENSES");
			pSettings.UserExemptions.CccKids = Int32.Parse(dataRow["CC_NUMBER"].ToString());
			pSettings.UserExemptions.EicKids = Int32.Parse(dataRow["EIC_KIDS"].ToString());
			pSettings.UserExemptions.CtcKids = Int32.Parse(dataRow["TAXCRDKIDS"].ToString());

			partner.IraDeduction = parser("IRA");

			Boolean.Parse(dataRow["IRA_DEDUCT"].ToString());
			pSettings.IncludeRentCredit = Boolean.Parse(dataRow["RENTERSCRD"].ToString());

			var est_itemized = parser("EST_TXDED");
			// Codes 0 to 3 map to a deduction method, and 1 and 3 emit a warning through the
			// callback. Any other code throws and fails the whole case.
			pSettings.DeductionMethod = setDeductionMethod(Int32.Parse(dataRow["DED_METH"].ToString()),
				(onErr) =>
				{
					if(onErr.Equals("estimated")) ImportError(string.Format("DissoMaster does not calculate estimated deductions. Your estimated deduction of {0:C0} not imported.", est_itemized));
					else if(onErr.Equals("average")) ImportError("DissoMaster does not calculate average deductions. Your deductions have been automatically calculated by DissoMaster. You can manually choose itemized or standard on the Taxes tab." );
				});

			var CAL_TAX = Int32.Parse(dataRow["CAL_TAX"].ToString());
			// CAL_TAX 0 produces a warning that a user-entered state tax is not imported.
			if(CAL_TAX == 0)
			{
				ImportError("STINCTXSTR","state tax entry. In addition to calculating state tax, DissoMaster supports state tax factors instead of user-entered state tax.");
			}
			if(CAL_TAX == 2)
			{
				// CAL_TAX 2 turns CAL_ADJ into a multiplier; for example, 105 becomes 1.05.
				pSettings.StateTaxMultiplier = (double)(parser("CAL_ADJ") / 100m);
			}

			// Fields prefixed NS fill Partner2 of this partner's new relationship.
			partner.NewRelationship.Partner2.Wages							= parser("NS_EARNED");
			partner.NewRelationship.Partner2.MiscTaxableIncome	+= parser("NS_UNEARND");
			partner.NewRelationship.Partner2.MiscNonTaxableIncome			= parser("NS_TAXFREE");
			partner.NewRelationship.Partner2.SelfEmployedIncome				= parser("NS_SE_INC");
			partner.NewRelationship.Partner2.SocialSecurityBenefits			= parser("NS_RET_INC");
			// If the itemized new-spouse fields leave GrossIncome at zero, NS_TOT_INC is used as
			// wages instead.
			if(partner.NewRelationship.Partner2.GrossIncome == 0)
			{
				partner.NewRelationship.Partner2.Wages = parser("NS_TOT_INC");
			}
			// Over-65 is stored as a birth date exactly 65 years before today's date.
			if(Boolean.Parse(dataRow["OVER65"].ToString()))
			{
				partner.DateOfBirth = DateTime.Now.Date.AddYears(-65);
			}
			partner.Blind = Boolean.Parse(dataRow["BLIND"].ToString());

			if(Boolean.Parse(dataRow["NS_OVER65"].ToString()))
			{
				partner.NewRelationship.Partner2.DateOfBirth = DateTime.Now.Date.AddYears(-65);
			}
			partner.NewRelationship.Partner2.Blind = Boolean.Parse(dataRow["NS_BLIND"].ToString());

			partner.DeductibleInterestExpense    = parser("INTRSTPAID");
			partner.MedicalExpenses              = parser("MEDICAL");
			partner.CharitableContributions      = parser("CONTRIB");
			partner.PropertyTax                  = parser("PROP_TAXES");
			partner.MiscellaneuosItemizedDeductions = parser("MISC_TXDED");
			AddNote(dataRow["MISC_TXNOT"].ToString());

			partner.AmtMortgageInterestAjustment         = parser("AMTINTREST");
			partner.AmtPrivateActivityBondInterest       = parser("AMTPRBONDS");
			partner.AmtInvestmentInterestExpense         = parser("AMTINVEST");
			partner.AmtPost1986Depreciation              = parser("AMTDEPREC");
			partner.AmtOtherAdjustments                  = parser("AMTADJGL");
			partner.AmtExcerciseOfIso                    = parser("AMTINCENT");
			partner.AmtPassiveActivities                 = parser("AMTPASSIVE");
			partner.AmtEstatesAndTrusts                  = parser("AMTTRUSTS");
			partner.AmtOtherAdjustments                 += parser("AMTOTHER");
			partner.CaAmtIncomeExclusion                 = parser("AMTEXCL");

			partner.AmtNetOperatingLossDeduction         = -parser("AMT_FEDNOL");
			partner.CaAmtNetOperatingLoss                = -parser("AMT_STNOL");
			// State sales tax paid is SALESTAX plus BIGTICKET.
			partner.CaStateSalesTaxPaid                  = parser("SALESTAX") + parser("BIGTICKET");
		}
		/// <summary>
		/// Maps the numeric deduction code and calls onErr with estimated or average for the codes
		/// that cannot be carried over.
		/// </summary>
		private DeductionMethod setDeductionMethod(int stxDeduction, util.Action<string> onErr)
		{
			switch(stxDeduction)
			{
				case 0:
					return DeductionMethod.Standard;
				case 1:
					onErr("estimated");
					return DeductionMethod.Itemized;
				case 2:
					return DeductionMethod.Itemized;
				case 3:
					onErr("average");
					return DeductionMethod.Automatic;
			}
			// Reached for any code outside 0 to 3.
			throw new ArgumentOutOfRangeException("stxDeduction");
		}

		/// <summary>
		/// Emits a warning with the description when the named column holds any text.
		/// </summary>
		private void UnmappedString(string key, string desc, DataRow dataRow)
		{
			if(dataRow[key].ToString().Length != 0)
				ImportError(key, desc);
		}

		/// <summary>
		/// True only if every listed income field is exactly zero.
		/// </summary>
		private bool UnearnedIncomeFieldsAreZero(Partner partner)
		{
			foreach(var property in new List<decimal>
													{
														partner.TaxableInterest,
														partner.ShortTermCapitalGain,
														partner.OtherGains,
														partner.RoyaltiesEtcIncome,
														partner.RentalIncome,
														partner.OperatingLosses,
														partner.CaNetOperatingLoss,
														partner.UnemploymentCompensation,
														partner.NonqualifiedDividends,
														partner.MiscTaxableIncome
													})
			{
				if(property != 0m)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Emits a warning with the description when the named column parses to a nonzero decimal.
		/// Unparseable text throws.
		/// </summary>
		private void UnmappedDecimal(string key, string desc, DataRow row)
		{
			if(decimal.Parse(row[key].ToString()) != 0.0m)
				ImportError(key, desc);
		}

		/// <summary>
		/// Calls the current import-error delegate if one is set; without one, the message is
		/// dropped.
		/// </summary>
		private void ImportError(string msg)
		{
			if(importError != null)
				importError(msg);
		}

		/// <summary>
		/// The warning text takes the form Unable to import followed by the description.
		/// </summary>
		private void ImportError(string field, string description)
		{
			ImportError(String.Format(" Unable to import {0}.", description));
		}

		/// <summary>
		/// Calls the current note delegate if one is set.
		/// </summary>
		private void AddNote(string note)
		{
			if(addNote != null)
				addNote(note);
		}

		/// <summary>
		/// Calls the fatal-error delegate if one is set; with no handler, the exception is dropped
		/// and the loop moves on.
		/// </summary>
		private void FatalError(Exception ex)
		{
			if(fatalError != null)
				fatalError(ex);
		}

		/// <summary>
		/// Assigning DbPath makes a new temporary copy before listing, so each call reads a fresh
		/// copy of the given location.
		/// </summary>
		public SupportTaxRecordInfo[] GetAllCases(string dbPath)
		{
			DbPath = dbPath;
			var ds = RetrieveDataSet();

			var result = new List<SupportTaxRecordInfo>();

			var dt = ds.Tables[ResolveTableName(SupportTaxTable.Common)];
			foreach(DataRow dr in dt.Rows)
			{
				result.Add(new SupportTaxRecordInfo(){Title = dr["CASE_TITLE"].ToString(), ID = dr["CASE_ID"].ToString()});
			}

			return result.ToArray();
		}

		/// <summary>
		/// Throws KeyNotFoundException if the table is not mapped for the current source kind.
		/// </summary>
		public string ResolveTableName(SupportTaxTable supportTaxTable)
		{
			return TableNames[DataBaseSource][supportTaxTable];
		}

		/// <summary>
		/// Builds the selected cases, writes each as XML to outputDir, and returns the warnings
		/// that were raised.
		/// </summary>
		public List<SupportCaseMessage> ImportCasesToDirectory(List<SupportTaxRecordInfo> p, string outputDir)
		{
			var errorMessages = new List<SupportCaseMessage>();

			var cases = CreateSupportCases(p);
			foreach(var c in cases)
			{
				var messages = new List<SupportCaseMessage>();
				// Keeps only messages whose trimmed Code equals SupportTaxImportError.
				messages.AddRange(c.Messages.FindAll(x => Object.Equals(x.Code.Trim(), "SupportTaxImportError")));
				errorMessages.AddRange(messages);

				var caseName = MakeValidFileName(c.Title);
				var path = Path.Combine(outputDir, caseName);

				// FileMode.Create overwrites an existing file, so two cases whose titles reduce to
				// the same file name leave only the last one written.
				using(var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					var writer = new CaseXmlWriter(fileStream);
					writer.WriteCase(c);
				}
			}

			return errorMessages;
		}
		/// <summary>
		/// Drops each character that is invalid in a file name and appends .dm; for example, A/B 2
		/// becomes AB 2.dm, and an empty title gives .dm.
		/// </summary>
		private string MakeValidFileName(string name)
		{
			var sb = new StringBuilder();

			var invalidChars = System.IO.Path.GetInvalidFileNameChars();
			foreach(char c in name)
			{
				if(Array.IndexOf(invalidChars, c) < 0)
					sb.Append(c);
			}

			sb.Append(".dm");

			return sb.ToString();
		}

		/// <summary>
		/// Closes the database connection if one was opened.
		/// </summary>
		public void Dispose()
		{
			CloseConnection();
		}
	}

}

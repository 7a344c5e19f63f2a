using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Data;
using System.Text;
using System.Globalization;

namespace Docs.Excel
{
	/// <summary>
	/// Handlers get this workbook and the step just made, as a percent increment.
	/// </summary>
	public delegate void ProgressEventHandler(ExcelWorkbook workbook, ProgressEventArgs eventargs);
	
	/// <summary>
	/// This class provides a data model of Excel spreadsheet file and has methods which enable to read 
	/// spreadsheets from streams or files manipulate them and write to streams or file.
	/// </summary>
	public class ExcelWorkbook
	{
		ProgressEventHandler readingProgressHandler;
		//Basic Workbook tables
		internal WorkbookOptions _Options;
		internal ExcelCellFontCollection Fonts;
		internal FormatCollection Formats;
		internal XFCollection XfTable;
		internal Window1 Win1;
		internal DateMode DMode;
		internal DefinedStyleCollection Styles;

		//Workbook Globals
		internal BoundSheetCollection BoundSheets;
		internal SST Sst;

		//Worksheet Collection
		internal ExcelWorksheetCollection _Worksheets;

		//Cell Name Table
		internal _3DRefCollection _3DRefs;
		internal DefineCellNameCollection defineCellNameList;

		/// <summary>
		/// An empty password means unencrypted output; XLS reads use it to check FILEPASS.
		/// </summary>
		internal string password;
		/// <summary>
		/// This is the sum of all steps reported through OnProgress; it is reset to 0 at the start
		/// of each write.
		/// </summary>
		internal float progressing;

		/// <summary>
		/// Handlers added here stay for the workbook's lifetime; the static readers attach theirs
		/// only for the read.
		/// </summary>
		public event ProgressEventHandler Progress
		{
			add { readingProgressHandler += value; }
			remove { readingProgressHandler -= value; }
		}

		#region Constructors

		/// <summary>
		/// This builds the information sheet that PreparingToWrite appends on every write.
		/// WorksheetNumber is set before Add, so it equals the sheet's position at the end of the
		/// list.
		/// </summary>
		private void CreateTrialSpreedsheet()
		{
			ExcelWorksheet InformWorksheet = new ExcelWorksheet("Trial Version", this);
			InformWorksheet.WorksheetNumber = Worksheets.Count;
			_Worksheets.Add(InformWorksheet);

			InformWorksheet.Cells[1, 1].Value = "Excel component for .NET";
			InformWorksheet.Cells[2, 1].Value = "The component to read, write and edit Excel files.";
			InformWorksheet.Cells[4, 1].Value = "TRIAL VERSION";
			InformWorksheet.Cells[6, 1].Value = "Limitations of Trial Version:";
			InformWorksheet.Cells[7, 1].Value = "* Maximum number of rows per sheet is 64.";
			InformWorksheet.Cells[8, 1].Value = "* Just First 3 Worksheets are available.";

			InformWorksheet.Cells[1, 1].Style.Font.Size = 14;
			InformWorksheet.Cells[1, 1].Style.Font.Underline = TypeOfUnderline.Single;
			InformWorksheet.Cells[2, 1].Style.Font.Italic = true;
			InformWorksheet.Cells[4, 1].Style.Font.Size = 14;
			InformWorksheet.Cells[4, 1].Style.Font.Bold = true;
			InformWorksheet.Cells[4, 1].Style.Font.Italic = true;
			InformWorksheet.Cells[6, 1].Style.Font.Underline = TypeOfUnderline.Single;
		}

		/// <summary>
		/// A new workbook starts with 5 fonts, 21 XFs, 6 defined styles, the Window1 and DateMode
		/// records, and an empty password, which means writes are not encrypted.
		/// </summary>
		public ExcelWorkbook()
		{
			_Options = new WorkbookOptions(this);
			InitTables();

			CreateBasicRecords();
			
			progressing = 0;
			password = string.Empty;
		}

		///<summary>
		///Initializate ExcelWorkbook tables.
		///</summary>
		private void InitTables()
		{
			Fonts = new ExcelCellFontCollection();
			XfTable = new XFCollection();
			Formats = new FormatCollection();
			Formats.InitStandartFormatTable();
			Styles = new DefinedStyleCollection();
			BoundSheets = new BoundSheetCollection();
			_Worksheets = new ExcelWorksheetCollection(this);
			_3DRefs = new _3DRefCollection();
			defineCellNameList = new DefineCellNameCollection(this);
			// Workbooks made at once on two threads must not build the shared tables twice.
			lock (typeof(Functions))
			{
				if (!Functions.IsInitialized)
					Functions.InitFunctions();
				if (!ColorPalette.IsInitialized)
					ColorPalette.InitPalette();
			}
		}

		///<summary>
		///Initializate records that are not contained in all files.
		///</summary>
		private void CreateBasicRecords()
		{
			// define datemode 
			Win1 = new Window1();
			DMode = new DateMode();

			// standart fonts (5)
			StandartFonts sf = new StandartFonts();
			Stream sfRecStrm = sf.GetData();
			int i = 0;
			while (i < 5)
			{
				GenericBiff gb = new GenericBiff(sfRecStrm);
				Fonts.AddFont(new ExcelCellFont(gb), false);
				i++;
			}
			sfRecStrm.Close();

			//standart xf (21)
			StandartXFCollection stXFs = new StandartXFCollection();
			Stream xfRecStrm = stXFs.GetData();
			i = 0;
			while (i < 16)
			{
				GenericBiff gb = new GenericBiff(xfRecStrm);
				XfTable.AddXF(new XF(gb, Fonts, Formats));
				i++;
			}
			xfRecStrm.Close();

			i = 0;
			while (i < 5)
			{
				// This appends copies of XF 0 to 4 after the 16 read above, giving 21 entries. XF
				// 15 is later used as the default cell format when reading and writing XLSX.
				XfTable.AddXF(XfTable[i]);
				i++;
			}

			//standart defined styles (6)
			StandartDefinedStyle st = new StandartDefinedStyle();
			Stream styleRecStrm = st.GetData();
			i = 0;
			while (i < 6)
			{
				GenericBiff gb = new GenericBiff(styleRecStrm);
				Styles.AddStyle(new DefinedStyle(gb));
				i++;
			}
			styleRecStrm.Close();
		}

		#endregion


		#region Methods / Functions

		//Check the path of URL.
		static bool CheckFileNameIsURL( string fileName )
		{
			string[] urlParts;
			string[] hostParts;
			urlParts = fileName.Split('/');
			if (urlParts.Length > 2)
			{
				// Only the scheme in the part before the first '/' decides the result, and the
				// host in part 2 does not change it.
				string protocol = urlParts[0].ToLower();
				hostParts = urlParts[2].Split('.');

				if (protocol == "ftp:"
					|| protocol == "http:"
					|| protocol == "https:")
				{
					string topLevelDomain = hostParts[hostParts.Length - 1].ToLower();
					switch (topLevelDomain)
					{
						case "com":
						case "net":
						case "org":
						case "gov":
						case "uk":
							break;
						default:
							break;
					}
					return true;
				}
			}
			
			return false;
		}

		//Check the workbook path.
		static bool CheckPathOfFileName(string fileName)
		{
		
			// A null, blank or missing path throws ArgumentException; the method never returns
			// false.
			if (fileName == null)
				throw new ArgumentException("This path incorrect!");
			if (fileName.Trim() == string.Empty)
				throw new ArgumentException("This path incorrect!");

			if (!File.Exists(fileName))
				throw new ArgumentException("Can't open the file. File \"" + fileName + "\" doesn't exist. Please check the path again.");	

			return true;
		}

		//Return stream from file.
		static Stream CreateFileStream(string fileName)
		{
			// FileShare.ReadWrite lets the file be read even while another process has it open for
			// writing. A zero-length file throws.
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if (fs.Length <= 0)	throw new ArgumentException("The file is empty.");
			return fs;
		}

		//Return stream from URL.
		static Stream CreateURLStream(Uri xlsUrlAddress)
		{
			// The whole download is buffered in memory before parsing, and an empty response
			// throws.
			WebClient client = new WebClient();
			MemoryStream ms = new MemoryStream(client.DownloadData(xlsUrlAddress));
			if (ms.Length == 0)
				throw new ArgumentException("Incorrect URL or remote address!");
			return ms;
		}
		
		// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <returns>ExcelWorkbook instantiate</returns>

		public static ExcelWorkbook ReadXLS( string fileName )
		{
			return ReadXLS(fileName, string.Empty);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>

		public static ExcelWorkbook ReadXLS(string fileName, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLS(fileName, string.Empty, readingProgressHandler);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS( string fileName, string password )
		{
			// A name starting with "ftp:", "http:" or "https:" and having at least two more
			// '/'-separated parts is downloaded; anything else must be an existing file.
			if (CheckFileNameIsURL(fileName))
				return ReadXLS(new Uri(fileName), password);
			else if (CheckPathOfFileName(fileName))
				return ReadXLS(CreateFileStream(fileName), password);
			else return null;
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS(string fileName, string password, ProgressEventHandler readingProgressHandler)
		{
			if (CheckFileNameIsURL(fileName))
				return ReadXLS(new Uri(fileName), password, readingProgressHandler);
			else if (CheckPathOfFileName(fileName))
				return ReadXLS(CreateFileStream(fileName), password, readingProgressHandler);
			else return null;
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLS file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS( Uri XlsUrlAddress )
		{
			return ReadXLS(XlsUrlAddress, string.Empty);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLS file</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS(Uri XlsUrlAddress, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLS(XlsUrlAddress, string.Empty, readingProgressHandler);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLS file</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS( Uri xlsUrlAddress, string password )
		{
			return ReadXLS(CreateURLStream(xlsUrlAddress), password);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLS file</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS(Uri xlsUrlAddress, string password, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLS(CreateURLStream(xlsUrlAddress), password, readingProgressHandler);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a xls file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS( Stream excelStream )
		{
			return ReadXLS(excelStream, string.Empty);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a xls file</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS( Stream excelStream, ProgressEventHandler readingProgressHandler )
		{
			return ReadXLS(excelStream, string.Empty, readingProgressHandler);
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a xls file</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS(Stream excelStream, string password)
		{
			// The password is set before reading because FILEPASS handling in ReadWorkbookStream
			// uses it.
			ExcelWorkbook ExcelBook = new ExcelWorkbook();
			ExcelBook.password = password;
			CompoundFile cFile = new CompoundFile(excelStream);
			
			ExcelBook.ReadWorkbookStream(cFile.FindStream("Workbook"));
			// The caller's stream is closed once reading succeeds.
			excelStream.Close();
			return ExcelBook;
		}

		/// <summary>
		/// Read an XLS file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a xls file</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLS(Stream excelStream, string password, ProgressEventHandler readingProgressHandler)
		{
			ExcelWorkbook ExcelBook = new ExcelWorkbook();
			ExcelBook.password = password;
			// The handler is attached only for the read and detached afterwards, so later writes
			// on the returned workbook do not call it.
			ExcelBook.readingProgressHandler += readingProgressHandler;
			CompoundFile cFile = new CompoundFile(excelStream);
			
			ExcelBook.ReadWorkbookStream(cFile.FindStream("Workbook"));

			ExcelBook.readingProgressHandler -= readingProgressHandler;

			excelStream.Close();
			return ExcelBook;
		}

		//Read XLS-workbook from workbook-stream.
		internal void ReadWorkbookStream(MemoryStream workbookStream)
		{
			// Every table is rebuilt, dropping the fonts, XFs and styles the constructor made, so
			// indexes in the file refer only to records read from it. Win1 and DMode are not
			// reset; they keep their constructor values when the file lacks those records.
			InitTables();
			CellName _Name;
			int i;

			BiffDecrypter decrypter = new BiffDecrypter();
			bool encrypt = false;
			// Progress fires when the stream position passes this mark, and the mark doubles each
			// time. For a 95,000-byte stream the marks are 1,000, 2,000, 4,000 and so on up to
			// 64,000, so seven 1% steps. The rest is made up at the end of the method.
			float nextProgressPosition = ((float)workbookStream.Length) / 95;
			BeginOfFile bof;

			// A record header is four bytes, an id and a length. Fewer bytes left means there is
			// nothing more to read.
			while ((workbookStream.Length - workbookStream.Position) >= 4)
			{
				#region read Records
				GenericBiff gbrec = new GenericBiff(workbookStream);

				if (gbrec.Id == 0x0809)
				{//BOF
					bof = new BeginOfFile(gbrec);
					// Only BIFF8 (version 0x600) is accepted. Older streams throw before any sheet
					// is read.
					if (bof.Version != 0x600) throw new Exception("Versions below Excel 97/2000 are currently not supported.");
					if (bof.Type == TypeBOF.WorkbookGlobals)
					{//Begin Global Workbook
						// Global records are read up to the EOF record (0x000A). Every record met
						// here is consumed, including ones no case handles.
						while (gbrec.Id != 0x000A)
						{//Read Global Workbook
							gbrec = new GenericBiff(workbookStream);
							// Once FILEPASS has been seen, every following record is decrypted.
							// FILEPASS itself is read in the clear because encrypt is still false.
							if (encrypt) gbrec = decrypter.Decrypt(gbrec);
							switch (gbrec.Id)
							{
								#region Decryption data
								case 0x002F:
									//FilePass
									FilePassRecord fpr = new FilePassRecord(gbrec);
									decrypter = new BiffDecrypter(fpr, password);
									// A wrong password throws an ExcelException here, before any
									// later record is read.
									if (decrypter.EncryptionKeyVerification())
									{
										decrypter.InitRC4(0);
										decrypter.Skip(78);
										encrypt = true;
									}
									else
										throw new ExcelException("The password you supplied is not correct.");
									break;
								#endregion
								case 0x0031:
									//Font
									ExcelCellFont font= new ExcelCellFont(gbrec);
									Fonts.AddFont(font, false);
									break;
								case (short)BIFF8Types.BoundSheet:
									//BoundSheet
									BoundSheet bs = new BoundSheet(gbrec);
									BoundSheets.AddBoundSheet(bs);
									break;
								case 0x003D:
									//Window1
									Win1 = new Window1(gbrec);
									break;
								case 0x0022:
									//DateMode
									DMode = new DateMode(gbrec);
									break;
								case 0x0017:
									//External sheets
									ExternSheet ers = new ExternSheet(gbrec);
									_3DRefs.Add(ers);
									break;
								case (short)BIFF8Types.Name:
									//Name
									_Name = new CellName(gbrec, _3DRefs);
									// Print_Titles names scoped to a sheet are dropped; every
									// workbook-scoped name is kept.
									if (_Name.worksheetInd >= 0)
									{
										if (_Name.name != "_xlnm.Print_Titles")
											defineCellNameList.Add(_Name);
									}
									else
									{
										defineCellNameList.Add(_Name);
									}
									break;
								case 0x041E:
									//Format
									Format format = new Format(gbrec);
									Formats.AddFormat(format);
									break;
								case 0x00E0:
									//XF
									XF xf = new XF(gbrec, Fonts, Formats);
									XfTable.AddXF(xf);
									break;
								case 0x00fc:
									//SST
									Sst = new SST(gbrec, workbookStream, Fonts, this, encrypt ? decrypter : null);
									break;
								case 0x01AE:
									//Supbook
									Supbook sup = new Supbook(gbrec);
									_3DRefs.Add(sup);
									break;
								case (short)BIFF8Types.DefinedStyle:
									//Style
									DefinedStyle style = new DefinedStyle(gbrec);
									Styles.AddStyle(style);
									break;
							}
							if (workbookStream.Position >= nextProgressPosition)
							{
								nextProgressPosition = nextProgressPosition * 2;
								OnProgress(1);
							}
						}
					}
					if (bof.Type == TypeBOF.Worksheet)
					{//Begin Worksheet
						// The n-th worksheet BOF takes its name from the n-th BOUNDSHEET, so all
						// BOUNDSHEET records must come in the globals before any worksheet
						// substream.
						ExcelWorksheet wsheet = _Worksheets.Add(BoundSheets[Worksheets.Count].Name);
						// Any nonzero sheet type in BOUNDSHEET marks the sheet hidden.
						if (BoundSheets[Worksheets.Count - 1].Type != 0) wsheet._ViewOptions.isHidden = true;
						if (encrypt) decrypter.Skip(20);
						while (gbrec.Id != 0x000A)
						{//Read Worksheet
							gbrec = new GenericBiff(workbookStream);
							if (encrypt)
								gbrec = decrypter.Decrypt(gbrec);
							switch (gbrec.Id)
							{
								case 0x00DD:
									//SCENPROTECT
									if (gbrec.Data[0] == 0x1) wsheet._ProtectedSheet.Scenarios = false;
									break;
								case 0x0867:
									//Sheet protection features
									wsheet._ProtectedSheet.SetProtection(gbrec);
									break;
								#region Read Records
								case (short)BIFF8Types.Index:
									//Index
									wsheet.Index = new Index(gbrec);
									break;
								case 0x0200:
									//DIMENSIONS
									break;
								case (short)BIFF8Types.ROW:
									//Row
									
									ExcelRow row = new ExcelRow(gbrec, wsheet, XfTable);							
									// Trial limit: rows at index 64 or above are dropped. Every
									// cell record below applies the same test to its own row.
									if (row.RowIndex >= 64) break;
									wsheet.Rows.Add(row);
									break;
								case (short)BIFF8Types.HLINK:
									//HyperlinkRecord
									wsheet.HyperlinkList.Add(new HyperlinkRecord(gbrec));
									break;
								case (short)BIFF8Types.HLINKTOOLTIP:
									//HyperlinkToolTip
									HyperlinkToolTip toolTip = new HyperlinkToolTip(gbrec);
									wsheet.Rows[toolTip.FirstRow].Cells[toolTip.FirstCol].Hyperlink.Tooltip = toolTip.ToolTip;
									break;
								case 0x00BE:
									//MULBLANK
								MULBLANK mulblank = new MULBLANK(gbrec);
								short[] mulblank_XfIndex = mulblank.XfIndex;
								int mulblank_firstCol = mulblank.FirstCol;
								int mulblank_lastCol = mulblank.LastCol;
								int mulblank_cntCol = 0;
								int mulblank_rowIndex = mulblank.RowIndex;

								if (mulblank_rowIndex >= 64)
									break;
								// The loop stops at whichever runs out first, the column range or
								// the XF list, so a short XF list is never indexed past its end.
								for (i = mulblank_firstCol; i <= mulblank_lastCol && mulblank_cntCol < mulblank_XfIndex.Length; i++, mulblank_cntCol++)
								{
									BasicExcelCell Cell = new BasicExcelCell(XfTable[ mulblank_XfIndex[mulblank_cntCol] ],
										"", wsheet, mulblank_rowIndex, i);
									Cell.CellType = TypeOfCells.Blank;
									wsheet.Rows[mulblank_rowIndex][i] = Cell;
								}
                                break;
								case 0x00BD:
									//MULRK
									MULRK mulrk = new MULRK(gbrec);
									int mulrk_rowIndex = mulrk.RowIndex;
									int mulrk_cntCol = 0;
									for (i = mulrk.FirstCol; i <= mulrk.LastCol; i++, mulrk_cntCol++)
									{
										short mulrk_xfIndex = mulrk.RkRec[mulrk_cntCol].xfIndex;
										object mulrk_value = mulrk.RkRec[mulrk_cntCol].rk.value;
										// This break leaves only the for loop, so no cell of such
										// a row is added.
										if (mulrk_rowIndex >= 64)
											break;
										BasicExcelCell mulrk_cell = new BasicExcelCell(XfTable[mulrk_xfIndex], mulrk_value, wsheet, mulrk_rowIndex, i);
										mulrk_cell.CellType = TypeOfCells.RK;
										wsheet.Rows[mulrk_rowIndex][i] = mulrk_cell;
									}
									break;
								case (short)BIFF8Types.BLANK:
									//BLANK
									BLANK blank = new BLANK(gbrec);
									int blank_xfIndex = blank.BasicProperties.XfIndex;
									int blank_rowIndex = blank.BasicProperties.RowIndex;
									int blank_colIndex = blank.BasicProperties.ColumnIndex;
									
									if (blank_rowIndex >= 64)
										break;
                                    
									BasicExcelCell blank_cell = new BasicExcelCell(XfTable[blank_xfIndex], "", wsheet, blank_rowIndex, blank_colIndex);
									blank_cell.CellType = TypeOfCells.Blank;
									wsheet.Rows[blank_rowIndex][blank_colIndex] = blank_cell;
									break;
								case 0x027E:
									//RK
									RK rk = new RK(gbrec);
									int rk_xfIndex = rk.BasicProperties.XfIndex;
									int rk_rowIndex = rk.BasicProperties.RowIndex;
									int rk_colIndex = rk.BasicProperties.ColumnIndex;
									object rk_value = rk.Rk.value;
                                    
									if (rk_rowIndex >= 64)
										break;
									BasicExcelCell rk_cell = new BasicExcelCell(XfTable[rk_xfIndex], rk_value, wsheet, rk_rowIndex, rk_colIndex);
									rk_cell.CellType = TypeOfCells.RK;
									wsheet.Rows[rk_rowIndex][rk_colIndex] = rk_cell;
									break;
								case (short)BIFF8Types.NUMBER:
									//NUMBER
									NUMBER number = new NUMBER(gbrec);
									int num_xfIndex = number.BasicProperties.XfIndex;
									int num_rowIndex = number.BasicProperties.RowIndex;
									int num_colIndex = number.BasicProperties.ColumnIndex;
									object num_value = number.Num;
                                    
									if (num_rowIndex >= 64)
										break;
									BasicExcelCell num_cell = new BasicExcelCell(XfTable[num_xfIndex], num_value, wsheet, num_rowIndex, num_colIndex);
									num_cell.CellType = TypeOfCells.Number;
									wsheet.Rows[num_rowIndex][num_colIndex] = num_cell;
									break;
								case (short)BIFF8Types.FORMULA:
									//Formula
									FORMULA formula = new FORMULA(gbrec, workbookStream, encrypt ? decrypter : null);
									int formula_xfIndex = formula.BasicProperties.XfIndex;
									int formula_rowIndex = formula.BasicProperties.RowIndex;
									int formula_colIndex = formula.BasicProperties.ColumnIndex;
									object formula_value = formula.Num;
									
									if (formula_rowIndex >= 64)
										break;
									BasicExcelCell formulaCell = new BasicExcelCell(XfTable[formula_xfIndex], formula_value, wsheet,
										formula_rowIndex, formula_colIndex);
                                    
									formulaCell.RPN = formula.FormulaData;
									formulaCell.CellType = TypeOfCells.Formula;
									wsheet.Rows[formula_rowIndex][formula_colIndex] = formulaCell;
									break;
                                case 0x04BC:
                                    //shared formula
									SHRFMLA shFm = new SHRFMLA(gbrec);
									wsheet.ShrFmlaList.Add(shFm);
                                    break;
								case (short)BIFF8Types.LABEL_SST:
									//LABELSST
									LABELSST labsst = new LABELSST(gbrec, Sst);
									int labsst_xfIndex = labsst.BasicProperties.XfIndex;
									int labsst_rowIndex = labsst.BasicProperties.RowIndex;
									int labsst_colIndex = labsst.BasicProperties.ColumnIndex;
									object labsst_value = "";
                                    
									if (labsst_rowIndex >= 64)
										break;
									BasicExcelCell labsst_cell = new BasicExcelCell(XfTable[labsst_xfIndex], labsst_value, wsheet, labsst_rowIndex, labsst_colIndex);
									// A plain string is stored as the cell value. A rich string
									// keeps its runs and is tied to this cell.
									if(!Sst.RichStringList[labsst.IndSST].IsRichString)
										labsst_cell._Value = Sst.RichStringList[labsst.IndSST].ToString();
									else 
										labsst_cell.RichString = new RichTextString(Sst.RichStringList[labsst.IndSST].RichString, labsst_cell);
									labsst_cell.CellType = TypeOfCells.LabelSST;
									wsheet.Rows[labsst_rowIndex][labsst_colIndex] = labsst_cell;
									break;
								case (short)BIFF8Types.BOOLERR:
									//BOOLERR
									BOOLERR booleanErr = new BOOLERR(gbrec);
									int bool_xfIndex = booleanErr.BasicProperties.XfIndex;
									int bool_rowIndex = booleanErr.BasicProperties.RowIndex;
									int bool_colIndex = booleanErr.BasicProperties.ColumnIndex;
									// With FlagError 0 the record holds a boolean, recovered by
									// comparing its text with "true". Otherwise the error text
									// itself becomes the value.
									object bool_value = booleanErr.FlagError == 0 ? (object)(booleanErr.BoolError == "true") : booleanErr.BoolError;

									if (bool_rowIndex >= 64)
										break;
									BasicExcelCell bool_cell = new BasicExcelCell(XfTable[bool_xfIndex], bool_value, wsheet, bool_rowIndex, bool_colIndex);
									bool_cell.CellType = TypeOfCells.BoolErr;
									wsheet.Rows[bool_rowIndex][bool_colIndex] = bool_cell;
									break;
								case (short)BIFF8Types.HEADER:
									//HEADER
									if (gbrec.Length > 0)
										wsheet._Header = new ExcelHeaderFooter(wsheet, gbrec);
									break;
								case 0x0015:
									//FOOTER
									if (gbrec.Length > 0)
										wsheet._Footer = new ExcelHeaderFooter(wsheet, gbrec);
									break;
								case 0x007D:
									//COLINFO
									ColInfo colInfo = new ColInfo(gbrec);
									wsheet.ColumnWidths.AddColumnInfo(colInfo);
									break;
								// режимы просмотра листов
								case 0x023E:
									//WINDOW2
									Window2 win2 = new Window2(gbrec);
									wsheet._ViewOptions.SetViewOptions(win2);
									if((win2.option & 512)>>10 ==1) _Options.ActiveWorksheet = _Worksheets.Count - 1;
									break;
								case 0x00A1:
									//SETUP
									Setup setup = new Setup(gbrec);
									wsheet._ViewOptions.orientation = setup.Orientation;
									break;
                                case 0x0012:
                                    //PROTECT
									Protect prot = new Protect(gbrec);
									wsheet._ProtectedSheet.IsProtected = prot.protect;
                                    break;
								case 0x0013:
								    //Password - sheet
								    Password pass = new Password(gbrec);
									wsheet._ProtectedSheet.SetHashPassword(pass.hash);
								    break;
                                case 0x0063:
                                    //OBJPROTECT
									if (gbrec.Data[0] == 0x1) wsheet._ProtectedSheet.Objects = false;
                                    break;
                                case 0x0055:
                                    //DEFCOLWIDTH
									DefColWidth dcw = new DefColWidth(gbrec);
									// The stored width is multiplied by 8, so a DEFCOLWIDTH of 8
									// becomes 64.
									wsheet.DefaultColumnWidth = (short)((float)dcw.Width * 8);
                                    break;
                                case 0x004D:
                                    //PLS
                                    break;
								case (short)BIFF8Types.PANE:
									//PANE
									wsheet._ViewOptions.panes = new ExcelPanes(gbrec, wsheet);
									break;
								case (short)BIFF8Types.STRING:
									//STRING
								case 0x00D6:
									//RSTRING
								case (short)BIFF8Types.DBCell:
									//DBCELL
									break;
                                case 0x001B:
                                    //HORIZONTALPAGEBREAKS
									wsheet._HorizontalPageBreaks = new HorizontalPageBreakCollection(gbrec);
                                    break;
                                case 0x001A:
                                    //VERTICALPAGEBREAKS
									wsheet._VerticalPageBreaks = new VerticalPageBreakCollection(gbrec);
                                    break;
								case 0x00E5:
									//MERGEDCELL
									MergeredExcelCellsCollection rangesOfMergered = new MergeredExcelCellsCollection(gbrec);
									for (i = 0; i < rangesOfMergered.Count; i++)
									{
										ExcelCellAddress fc = new ExcelCellAddress(rangesOfMergered[i].FirstRow,
											rangesOfMergered[i].FirstColumn, wsheet.WorksheetNumber);
										ExcelCellAddress lc = new ExcelCellAddress(rangesOfMergered[i].LastRow,
											rangesOfMergered[i].LastColumn, wsheet.WorksheetNumber);
										wsheet.Cells[fc.RowIndex, fc.ColumnIndex, lc.RowIndex, lc.ColumnIndex].IsMerged = true;
									}
									break;
								#endregion Read Records
							}
							if (workbookStream.Position >= nextProgressPosition)
							{
								nextProgressPosition = nextProgressPosition * 2;
								OnProgress(1);
							}
						}

						// Once the third worksheet is read, this break leaves the outer record
						// loop. Later sheets and any records after them are never parsed (trial
						// limit).
						if (Worksheets.Count == 3)
							break; //Trial Version
					}
				}
				#endregion
			}
			//Recalculate formulas
			#region ShrFmla
			int j;
			short t;
			int rowIndex;
			short columnIndex;
			SHRFMLA shForm;
			// Each shared formula is expanded into every cell of its range, and those cells must
			// exist in Rows. This must run before RecountFormulas, which works on each cell's own
			// RPN.
			for (j = 0; j < _Worksheets.Count; j++)
				for (t = 0; t < Worksheets[j].ShrFmlaList.Count; t++) 
				{
					shForm = Worksheets[j].ShrFmlaList[t];

					for (rowIndex = shForm.FirstRow; rowIndex <= shForm.LastRow; rowIndex++)
						for (columnIndex = shForm.FirstCol; columnIndex <= shForm.LastCol; columnIndex++)
							Worksheets[j].Rows[rowIndex].Cells[columnIndex].RPN = FormulaParser.ReplaceRefNToRef(rowIndex, columnIndex, shForm);
				}
			#endregion
			RecountFormulas();

			OnProgress(3.0f);

			#region Print_Area
			// Names are fetched 1-based, hence i + 1. Print_Area names become each sheet's print
			// area and are then removed from the name list.
			for (i = 0; i < defineCellNameList.Count; i++)
			{
				_Name = defineCellNameList.GetCellName(i + 1);
				if (_Name.name == "Print_Area")
					_Worksheets[_Name.topLeft.WsheetIndex]._ViewOptions.printArea.CreatePrintArea(_Name.topLeft, _Name.bottomRight);
			}
			defineCellNameList.RemovePrintArea();
			#endregion

			#region Hyperlinks
			for (i = 0; i < _Worksheets.Count; i++)
			{
				foreach (HyperlinkRecord record in _Worksheets[i].HyperlinkList)
				{
					// The first record at row 64 or beyond ends this sheet's loop. Records after
					// it in the list are not applied.
					if (record.FirstRow >= 64) break;
					// A record with no link but with a text mark uses the text mark as the link.
					if (record.Options.HasNoLink && record.Options.HasTextMark)
						_Worksheets[i].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Link = record.TextMark;
					else _Worksheets[i].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Link = record.Link;

					// An empty cell gets the description through the property; a cell with a value
					// gets it only through the _Description field.
					if (_Worksheets[i].Rows[record.FirstRow].Cells[record.FirstCol].Value == null)
						_Worksheets[i].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink.Description = record.Description;
					else _Worksheets[i].Rows[record.FirstRow].Cells[record.FirstCol].Hyperlink._Description = record.Description;
				}
			}
			#endregion
			OnProgress(2.0f);
			// This tops the total up to 100: if the steps so far add up to 62, this reports 38.
			OnProgress(100 - progressing);
			// Label cells already hold their strings, so the SST read from the file is released.
			// Writes build a new one in PreparingToWrite.
			Sst = null;
			workbookStream.Close();
		}

		#region ReadXLSX

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsxFileName">Name of file with full path</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(string fileName)
		{
			return ReadXLSX(fileName, string.Empty);
		}

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(string fileName, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLSX(fileName, string.Empty, readingProgressHandler);
		}

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(string fileName, string password)
		{
			if(CheckFileNameIsURL(fileName))
				return ReadXLSX(new Uri(fileName), password);
			else if (CheckPathOfFileName(fileName))
				return ReadXLSX(CreateFileStream(fileName), password);
			return null;
		}

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(string fileName, string password, ProgressEventHandler readingProgressHandler)
		{
			if (CheckFileNameIsURL(fileName))
				return ReadXLSX(new Uri(fileName), password, readingProgressHandler);
			else if (CheckPathOfFileName(fileName))
				return ReadXLSX(CreateFileStream(fileName), password, readingProgressHandler);
			return null;
		}

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLSX file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Uri XlsxUrlAddress)
		{
			return ReadXLSX(XlsxUrlAddress, string.Empty);
		}

		/// <summary>
		/// Read XLSX from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="XlsUrlAddress">URL of the XLSX file</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Uri XlsxUrlAddress, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLSX(XlsxUrlAddress, string.Empty, readingProgressHandler);
		}

		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="xlsxUrlAddress">URL of the XLSX file</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password)
		{
			return ReadXLSX(CreateURLStream(xlsxUrlAddress), password);
		}

		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="xlsxUrlAddress">URL of the XLSX file</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Uri xlsxUrlAddress, string password, ProgressEventHandler readingProgressHandler)
		{
			return ReadXLSX(CreateURLStream(xlsxUrlAddress), password, readingProgressHandler);
		}
		
		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="ExcelStream">The stream that contains a xls file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Stream ExcelStream)
		{
			Package XLSXDocument = new Package(ExcelStream);
			XLSXDocument.Extract();

			ExcelWorkbook wbook = new ExcelWorkbook();
			// Two percent is reported for unpacking before reading starts.
			wbook.OnProgress(2);
			wbook.ReadXLSXDocument(XLSXDocument);
			
			return wbook;
		}

		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="ExcelStream">The stream that contains a xls file</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Stream ExcelStream, ProgressEventHandler readingProgressHandler)
		{
			Package XLSXDocument = new Package(ExcelStream);
			XLSXDocument.Extract();

			ExcelWorkbook wbook = new ExcelWorkbook();
			wbook.readingProgressHandler += readingProgressHandler;
			wbook.OnProgress(2);
			wbook.ReadXLSXDocument(XLSXDocument);
			wbook.readingProgressHandler -= readingProgressHandler;

			return wbook;
		}

		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="ExcelStream">The stream that contains a xls file</param>
		/// <param name="workbookPassword"></param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Stream ExcelStream, string password)
		{
			// A non-empty password means the input is a compound file whose EncryptionInfo and
			// EncryptedPackage streams are decrypted into a plain package before reading.
			if (password != string.Empty)
			{
				CompoundFile cFile = new CompoundFile(ExcelStream);
				Stream encryptionInfoStream = cFile.FindStream("EncryptionInfo");
				Stream encryptedPackageStream = cFile.FindStream("EncryptedPackage");
	
				PackageDecrypter decrypter = new PackageDecrypter(encryptionInfoStream, encryptedPackageStream);
				ExcelWorkbook workbook = ReadXLSX(decrypter.Decrypt(password));
				workbook.password = password;
					
				return workbook;
			}
			return ReadXLSX(ExcelStream);
		}

		/// <summary>
		/// Read a XLSX file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="ExcelStream">The stream that contains a xls file</param>
		/// <param name="workbookPassword"></param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadXLSX(Stream ExcelStream, string password, ProgressEventHandler readingProgressHandler)
		{
			if (password != string.Empty)
			{
				CompoundFile cFile = new CompoundFile(ExcelStream);
				Stream encryptionInfoStream = cFile.FindStream("EncryptionInfo");
				Stream encryptedPackageStream = cFile.FindStream("EncryptedPackage");
	
				PackageDecrypter decrypter = new PackageDecrypter(encryptionInfoStream, encryptedPackageStream);
				ExcelWorkbook workbook = ReadXLSX(decrypter.Decrypt(password), readingProgressHandler);
				workbook.password = password;
					
				return workbook;
			}
			return ReadXLSX(ExcelStream, readingProgressHandler);
		}

		// загрузка из пакета XLSX
		private void ReadXLSXDocument (Package XLSXDocument)
		{
			Uri WBookUri = new Uri("/xl/workbook.xml", UriKind.Relative);

			Uri sstUri = new Uri("/xl/sharedStrings.xml", UriKind.Relative);
			// Parts are read in this order because worksheets refer to shared strings and styles
			// by index; the workbook part, which loads the sheets, comes last. Without a shared
			// strings part, an empty table is used and its 19% share is reported at once.
			if (XLSXDocument.HasPackagePart(sstUri))
				Sst = new SST(XLSXDocument.GetPart(sstUri), this);
			else 
			{
				Sst = new SST(this);
				OnProgress(19);
			}

			Uri themeUri = new Uri("/xl/theme/theme1.xml", UriKind.Relative);
			if (XLSXDocument.HasPackagePart(themeUri))
				ReadThemeXmlDocument(XLSXDocument.GetPart(themeUri));

			Uri styleUri = new Uri("/xl/styles.xml", UriKind.Relative);
			// The styles and workbook parts are required; if either is missing, reading throws.
			if (!XLSXDocument.HasPackagePart(styleUri))
				throw new ExcelException("Not found styles part.");
			ReadStyleXmlDocument(XLSXDocument.GetPart(styleUri));

			if (!XLSXDocument.HasPackagePart(WBookUri))
				throw new ExcelException("Not found workbook part.");
			ReadWorkbookXLSX(XLSXDocument.GetPart(WBookUri));
		}

		//чтение редакционной информации рабочей книги
		private void ReadWorkbookXLSX (PackagePart WorkbookPart)
		{
			XmlDocument WorkbookXmlDocument = new XmlDocument();
			WorkbookXmlDocument.Load(new MemoryStream(WorkbookPart.PartData));

			List<Relationship> list_rel = new List<Relationship>();

			XmlNode rootTag = WorkbookXmlDocument.GetElementsByTagName("workbook")[0];
			foreach (XmlNode childTag in rootTag.ChildNodes)
			{
				if (childTag.Name == "sheets")
					list_rel = ReadWorksheetDefinition(childTag, WorkbookPart);
				else if (childTag.Name == "definedNames")
					ReadDefinedCellNames(childTag);
			}

			OnProgress(1);

			//чтение информации о листах рабочей книги
			Uri worksheetUri;
			// Each sheet's share of 57%: three sheets get 19 each. ReadWorksheetXmlDocument splits
			// that into 5% for columns, 80% for rows and 15% for the rest.
			float percentForSheet = 57f / list_rel.Count;
			for (int i = 0; i < list_rel.Count; i++)
			{
				// Targets are taken relative to /xl/, so "worksheets/sheet1.xml" becomes
				// "/xl/worksheets/sheet1.xml". Sheet i is paired with relationship i by order.
				worksheetUri = new Uri("/xl/" + list_rel[i].TargetUri.OriginalString, UriKind.Relative);
				if (!WorkbookPart.Package.HasPackagePart(worksheetUri))
					throw new ExcelException("Not found" + worksheetUri + " part.");
				ReadWorksheetXmlDocument(_Worksheets[i], WorkbookPart.Package.GetPart(worksheetUri), percentForSheet);
			}

			#region ShrFmla
			int j;
			short t;
			int rowOffset;
			int colOffset;
			SHRFMLA shForm;
			for (j = 0; j < _Worksheets.Count; j++)
				for (t = 0; t < Worksheets[j].ShrFmlaList.Count; t++)
				{
					shForm = Worksheets[j].ShrFmlaList[t];

					int row_count = shForm.LastRow - shForm.FirstRow;
					int col_count = shForm.LastCol - shForm.FirstCol;
					for (rowOffset = 0; rowOffset <= row_count; rowOffset++)
						for (colOffset = 0; colOffset <= col_count; colOffset++)
						{
							Worksheets[j].Rows[shForm.FirstRow + rowOffset][shForm.FirstCol + colOffset]._RPN =
								FormulaParser.GetValidRPN(rowOffset, colOffset, Worksheets[j], shForm);
						}
				}
			#endregion

			RecountFormulas();
			OnProgress(100 - progressing);
		}
		//чтение информациии о листах рабочей книги
		private List<Relationship> ReadWorksheetDefinition (XmlNode tag_sheets, PackagePart WorkbookPart)
		{
			List<Relationship> list_rel = new List<Relationship>();

			foreach (XmlNode child in tag_sheets.ChildNodes) 
			{
				if (child.Name == "sheet")
				{
					foreach (XmlAttribute attribute in child.Attributes)
					{
						// "state" marks the most recently added sheet, so "name" must come before
						// it within the element.
						if (attribute.Name == "name")
							_Worksheets.Add(attribute.Value);
						else if (attribute.Name == "state" && (attribute.Value == "hidden" || attribute.Value == "veryHidden"))
							_Worksheets[_Worksheets.Count - 1].ViewOptions.isHidden = true;
						else if (attribute.Name == "r:id")
							list_rel.Add(WorkbookPart.GetRelationship(attribute.Value));
					}
				}

				// Trial limit: reading stops after three sheets that carry an r:id.
				if (list_rel.Count >= 3)
					break;
			}

			return list_rel;
		}
		//чтение именованных областей рабочей книги
		private void ReadDefinedCellNames (XmlNode tag_definedNames)
		{
			string definedCellName = string.Empty;
			ExcelCellAddress[] cellsAddress;
			foreach (XmlNode child in tag_definedNames.ChildNodes) 
			{
				if (child.Name == "definedName")
				{
					foreach (XmlAttribute attribute in child.Attributes)
						if (attribute.Name == "name")
							definedCellName = attribute.Value;
					//Пропуск ошибочных областей.
					if (child.InnerText == "#REF!" || child.InnerText == "#N/A" || definedCellName == string.Empty)
					{
						definedCellName = string.Empty;
						continue;
					}
						

					// If the address fails to parse, this name is skipped without an error.
					try
					{
						cellsAddress = ParseExcelCellAddress(child);

						// The print area goes to the sheet's view options, not to the name list.
						if (definedCellName == "_xlnm.Print_Area")
							_Worksheets[cellsAddress[0].WsheetIndex]._ViewOptions.printArea.CreatePrintArea(cellsAddress[0], cellsAddress[1]);
						else
							defineCellNameList.Add(new CellName(definedCellName, cellsAddress[0], cellsAddress[1]));
					}
					catch (Exception) { definedCellName = string.Empty; continue; }

					definedCellName = string.Empty;
				}
			}
		}
		//разбор строки адреса области на ExcelCellAddress
		private ExcelCellAddress[] ParseExcelCellAddress (XmlNode tag_definedName)
		{
			string celladdr = tag_definedName.InnerText;
			ExcelCellAddress beginCell, endCell;
			// "'My Sheet'!$A$1:$C$4" gives the sheet "My Sheet" and the range "A1:C4". A single
			// cell gives the same address for both ends. Text without '!' throws, and
			// ReadDefinedCellNames catches it.
			string [] addr = celladdr.Split('!');
			addr[0] = addr[0].Replace("'", "");
			string cuttedAddr = addr[1].Replace("$", "");
			
			string[] cellsAddress = cuttedAddr.Split(':');
			beginCell = ExcelCellCollection.GetSimpleIndex(cellsAddress[0], _Worksheets[addr[0]].WorksheetNumber);
			if (cellsAddress.Length == 2)
				endCell = ExcelCellCollection.GetSimpleIndex(cellsAddress[1], _Worksheets[addr[0]].WorksheetNumber);
			else endCell = beginCell;

			return new ExcelCellAddress[] {beginCell, endCell};
		}
		//загрузка возможных тем
		private void ReadThemeXmlDocument (PackagePart themePart)
		{
			XmlDocument XmlTheme = new XmlDocument();
			XmlTheme.Load(new MemoryStream(themePart.PartData));

			XmlNode rootTag = XmlTheme.GetElementsByTagName("a:themeElements")[0];
			foreach (XmlNode childTag in rootTag.ChildNodes)
				if (childTag.Name == "a:clrScheme")
				{
					// Only the first colour scheme is read.
					ReadTagClrScheme(childTag);
					break;
				}
		}
		//загрузка темы
		private void ReadTagClrScheme (XmlNode tag_clrScheme)
		{
			Color color;
			foreach (XmlNode child1 in tag_clrScheme.ChildNodes)
				if (child1.FirstChild.Name == "a:srgbClr")
				{
					color = Color.FromArgb(Convert.ToInt32(child1.FirstChild.Attributes[0].Value, 16));
					// ColorPalette is shared by all workbooks, so these replacements affect every
					// workbook in the process, not only this one.
					switch (child1.Name)
					{
						case "a:dk2" :
							ColorPalette.ReplaceThemeColor(3, color); break;
						case "a:lt2":
							ColorPalette.ReplaceThemeColor(2, color); break;
						case "a:accent1":
							ColorPalette.ReplaceThemeColor(4, color); break;
						case "a:accent2":
							ColorPalette.ReplaceThemeColor(5, color); break;
						case "a:accent3":
							ColorPalette.ReplaceThemeColor(6, color); break;
						case "a:accent4":
							ColorPalette.ReplaceThemeColor(7, color); break;
						case "a:accent5":
							ColorPalette.ReplaceThemeColor(8, color); break;
						case "a:accent6":
							ColorPalette.ReplaceThemeColor(9, color); break;

					}
				}
		}
		// загрузка информации о стилях
		private void ReadStyleXmlDocument (PackagePart StylePart)
		{
			XmlDocument XmlStyle = new XmlDocument();
			XmlStyle.Load(new MemoryStream(StylePart.PartData));

			XmlBorderCollection BorderList = new XmlBorderCollection();
			XmlFillCollection FillList = new XmlFillCollection();
			XmlCellStyleXFCollection StyleXFList = new XmlCellStyleXFCollection();

			if (XmlStyle.GetElementsByTagName("numFmts").Count > 0)				// Формат displayFormat
				Formats.AddXmlFormats(XmlStyle.GetElementsByTagName("numFmts")[0]);
			OnProgress(1);

			if (XmlStyle.GetElementsByTagName("fonts").Count > 0)				// Шрифты
				Fonts.AddXmlFonts(XmlStyle.GetElementsByTagName("fonts")[0]);
			OnProgress(2);

			if (XmlStyle.GetElementsByTagName("borders").Count > 0)				// Границы
				BorderList = new XmlBorderCollection(XmlStyle.GetElementsByTagName("borders")[0]);
			OnProgress(2);

			if (XmlStyle.GetElementsByTagName("fills").Count > 0)				// Заполнение
				FillList = new XmlFillCollection(XmlStyle.GetElementsByTagName("fills")[0]);
			OnProgress(2);

			if (XmlStyle.GetElementsByTagName("cellStyleXfs").Count > 0)		// StyleXF
				StyleXFList = new XmlCellStyleXFCollection(XmlStyle.GetElementsByTagName("cellStyleXfs")[0],
					Fonts, Formats, BorderList, FillList);

			if (XmlStyle.GetElementsByTagName("cellXfs").Count > 0)				// CellXF
				XfTable.AddXmlCellXfs(XmlStyle.GetElementsByTagName("cellXfs")[0], Fonts, Formats,
					BorderList, FillList, this);

			// XF 15 is the default cell format. It is replaced by the first cellStyleXfs entry,
			// which is also the only XF carried over when writing XLSX.
			XfTable[15] = StyleXFList[0];
		}
		//загрузка информации листа
		private void ReadWorksheetXmlDocument (ExcelWorksheet Worksheet, PackagePart WorksheetPart, float sheetPercent)
		{
			XmlDocument XmlWorksheet = new XmlDocument();
			XmlWorksheet.Load(new MemoryStream(WorksheetPart.PartData));

			//Настройки отображения на листе
			XmlNodeList sheetViews = XmlWorksheet.GetElementsByTagName("sheetView");
			if (sheetViews.Count > 0)
				Worksheet._ViewOptions.SetViewOptions(sheetViews[0]);
			
			//Ширина вертикальных колонок
			XmlNodeList elements = XmlWorksheet.GetElementsByTagName("cols");
			if (elements.Count > 0)
			{
				foreach (XmlNode child in elements)
					Worksheet.ColumnWidths.AddColumnInfo(child);
			}
			OnProgress(sheetPercent * 0.05f);

			//Данные
			elements = XmlWorksheet.GetElementsByTagName("row");
			if (elements.Count > 0) 
			{
				int count = 0;
				if (elements.Count < 10)
					OnProgress(sheetPercent * 0.8f);
				float percentFor10Rows = 0;
				if (elements.Count >= 10)
					percentFor10Rows = (sheetPercent * 0.8f) / (elements.Count / 10);

				foreach (XmlNode child in elements)
				{
					// Trial limit: from the 65th row element on, the node is emptied of attributes
					// and children, and an ExcelRow is still built from it.
					if (count >= 64)
						child.RemoveAll();
					Worksheet._Rows.Add(new ExcelRow(child, Worksheet));
					count++;
					if ((count + 1) % 10 == 0)
						OnProgress(percentFor10Rows);
				}
			} 
			else OnProgress(sheetPercent * 0.8f);
			
			//Объединенные ячейки
			elements = XmlWorksheet.GetElementsByTagName("mergeCell");
			if (elements.Count > 0) 
			{
				foreach (XmlNode child in elements)
				{
					// Only the first attribute is checked, and it must be "ref".
					XmlAttribute attr = child.Attributes[0];
					if (attr.Name != "ref")
						throw new ExcelDataFormatException("Unknown name of attribute of \"mergeCell\" - tag. Name of attribute - " + attr.Name + ".");
					Worksheet.Cells[attr.Value].IsMerged = true;
				}
			}

			//Гиперссылки
			elements = XmlWorksheet.GetElementsByTagName("hyperlink");
			if (elements.Count > 0) 
			{
				foreach (XmlNode child in elements)
				{
					XmlHyperlink _XmlHyperlink = new XmlHyperlink(child, WorksheetPart);
					if (_XmlHyperlink.IsExternal)
						Worksheet._Rows[_XmlHyperlink.CellAddress.RowIndex][_XmlHyperlink.CellAddress.ColumnIndex].Hyperlink.Link = _XmlHyperlink.Link;
					else
					{
						Worksheet._Rows[_XmlHyperlink.CellAddress.RowIndex][_XmlHyperlink.CellAddress.ColumnIndex].Hyperlink.Link = _XmlHyperlink.Location;
						Worksheet._Rows[_XmlHyperlink.CellAddress.RowIndex][_XmlHyperlink.CellAddress.ColumnIndex].Hyperlink.Description = _XmlHyperlink.Display;
					}

					if(_XmlHyperlink.HasTooltip)
						Worksheet._Rows[_XmlHyperlink.CellAddress.RowIndex][_XmlHyperlink.CellAddress.ColumnIndex].Hyperlink.Tooltip = _XmlHyperlink.Tooltip;
				}
			}

			//Пути к странице изображения
			elements = XmlWorksheet.GetElementsByTagName("drawing");
			if (elements.Count > 0)
			{
				XmlAttribute _XmlAttribute;
				Relationship _Relationship;
				string URIString;
				Uri _Uri;
				PackagePart drawingPart;
				foreach (XmlNode child in elements)
				{
					_XmlAttribute = child.Attributes["r:id"];
					_Relationship = WorksheetPart.GetRelationship(_XmlAttribute.Value);
					URIString = _Relationship.TargetUri.OriginalString;
					// Each ".." is replaced by "/xl", so "../drawings/drawing1.xml" becomes
					// "/xl/drawings/drawing1.xml". With several drawing elements, the last one
					// wins.
					URIString = URIString.Replace("..", "/xl");
					_Uri = new Uri(URIString, UriKind.Relative);
					drawingPart = WorksheetPart.Package.GetPart(_Uri);
					Worksheet._ExcelPictureList = new ExcelPictureCollection(Worksheet , drawingPart);
				}
			}

			//Верхний и нижний колонтитул
			elements = XmlWorksheet.GetElementsByTagName("headerFooter");
			if (elements.Count > 0) 
			{
				// This relies on _Header and _Footer already existing on the sheet.
				foreach (XmlAttribute xmlattr in elements[0].Attributes)
					switch (xmlattr.Name)
					{
						case "differentFirst":
							if (XmlBoolean.ToBit(xmlattr.Value) == "1")
							{
								Worksheet._Header.IsDifferentFirst = true;
								Worksheet._Footer.IsDifferentFirst = true;
							}
							else
							{
								Worksheet._Header.IsDifferentFirst = false;
								Worksheet._Footer.IsDifferentFirst = false;
							}
							break;
						case "differentOddEven":
							if (XmlBoolean.ToBit(xmlattr.Value) == "1")
							{
								Worksheet._Header.IsDifferentOddEven = true;
								Worksheet._Footer.IsDifferentOddEven = true;
							}
							else
							{
								Worksheet._Header.IsDifferentOddEven = false;
								Worksheet._Footer.IsDifferentOddEven = false;
							}
							break;
						default:
							break;
					}
				XmlNodeList headerFooters = elements[0].ChildNodes;
				foreach (XmlNode child in headerFooters)
				{
					switch (child.Name)
					{
						case "evenHeader":
							Worksheet._Header.EvenPageString = child.InnerText;
							break;
						case "firstHeader":
							Worksheet._Header.FirstPageString = child.InnerText;
							break;
						case "oddHeader":
							Worksheet._Header.DefaultString = child.InnerText;
							break;
						case "evenFooter":
							Worksheet._Footer.EvenPageString = child.InnerText;
							break;
						case "firstFooter":
							Worksheet._Footer.FirstPageString = child.InnerText;
							break;
						case "oddFooter":
							Worksheet._Footer.DefaultString = child.InnerText;
							break;
						default:
							// Any child other than the six header and footer kinds throws.
							throw new ExcelDataFormatException("Unknown child node name of headerFooter tag. Unknown child node name - " + child.Name + ".");
					}
				}
			}

			//Защита листа
			elements = XmlWorksheet.GetElementsByTagName("sheetProtection");
			if (elements.Count > 0) 
			{	
				// Defaults are set first. Each attribute below only moves a property away from its
				// default, so absent attributes keep these values.
				Worksheet._ProtectedSheet.IsProtected = true;
				Worksheet._ProtectedSheet.SelectLockedCells = true;
				Worksheet._ProtectedSheet.SelectUnlockedCells = true;

				Worksheet._ProtectedSheet.Objects = true;
				Worksheet._ProtectedSheet.Scenarios = true;

				// The cases below compare with "1"/"0"; ST_Boolean may also be "true"/"false".
				foreach (XmlAttribute attr in elements[0].Attributes)
					attr.Value = XmlBoolean.ToBit(attr.Value);
				foreach (XmlAttribute attr in elements[0].Attributes)
					switch (attr.Name)
					{
						case "password":
							Worksheet._ProtectedSheet.SetHashPassword(attr.Value);
							break;
						case "autoFilter":
							if (attr.Value == "0") Worksheet._ProtectedSheet.AutoFilter = true;
							break;
						case "deleteColumns":
							if (attr.Value == "0") Worksheet._ProtectedSheet.DeleteColumns = true;
							break;
						case "deleteRows":
							if (attr.Value == "0") Worksheet._ProtectedSheet.DeleteRows = true;
							break;
						case "formatCells":
							if (attr.Value == "0") Worksheet._ProtectedSheet.FormatCells = true;
							break;
						case "formatColumns":
							if (attr.Value == "0") Worksheet._ProtectedSheet.FormatColumns = true;
							break;
						case "formatRows":
							if (attr.Value == "0") Worksheet._ProtectedSheet.FormatRows = true;
							break;
						case "insertColumns":
							if (attr.Value == "0") Worksheet._ProtectedSheet.InsertColumns = true;
							break;
						case "insertHyperlinks":
							if (attr.Value == "0") Worksheet._ProtectedSheet.InsertHyperlinks = true;
							break;
						case "insertRows":
							if (attr.Value == "0") Worksheet._ProtectedSheet.InsertRows = true;
							break;
						case "objects":
							if (attr.Value == "1") Worksheet._ProtectedSheet.Objects = false;
							break;
						case "pivotTables":
							if (attr.Value == "0") Worksheet._ProtectedSheet.PivotTables = true;
							break;
						case "scenarios":
							if (attr.Value == "1") Worksheet._ProtectedSheet.Scenarios = false;
							break;
						case "selectLockedCells":
							if (attr.Value == "1") Worksheet._ProtectedSheet.SelectLockedCells = false;
							break;
						case "selectUnlockedCells":
							if (attr.Value == "1") Worksheet._ProtectedSheet.SelectUnlockedCells = false;
							break;
						case "sort":
							if (attr.Value == "0") Worksheet._ProtectedSheet.Sort = true;
							break;
						default:
							break;
					}
			}

			//Страница с установкой
			elements = XmlWorksheet.GetElementsByTagName("pageSetup");
			if (elements.Count > 0) 
			{
				foreach (XmlAttribute xmlattr in elements[0].Attributes)
					if (xmlattr.Name == "orientation")
					{
						if (xmlattr.Value == "landscape")
							Worksheet._ViewOptions.orientation = WorksheetOrientation.Landscape ;
						else Worksheet._ViewOptions.orientation =  WorksheetOrientation.Portrait ;
					}
			}
			
			elements = XmlWorksheet.GetElementsByTagName("rowBreaks");
			if (elements.Count > 0)
			{
				Worksheet._HorizontalPageBreaks = new HorizontalPageBreakCollection(elements[0]);
			}

			elements = XmlWorksheet.GetElementsByTagName("colBreaks");
			if (elements.Count > 0)
			{
				Worksheet._VerticalPageBreaks = new VerticalPageBreakCollection(elements[0]);
			}

			List<Relationship> worksheetRelationships = WorksheetPart.GetRelationshipList();
			for(int i = 0; i < worksheetRelationships.Count; i++)
				if (worksheetRelationships[i].RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments")
				{
					ReadCommentsXmlDocument(Worksheet, worksheetRelationships[i]);
					break;
				}

			elements = XmlWorksheet.GetElementsByTagName("legacyDrawing");
			if (elements.Count > 0)
				ReadVmlDocument(Worksheet, elements[0], WorksheetPart);

			OnProgress(sheetPercent * 0.15f);
		}

		//загрузка xml-файла с примечаниями
		private void ReadCommentsXmlDocument (ExcelWorksheet worksheet, Relationship relationship)
		{
			//Формирование абсолютного пути в прставке
			string[] splittedString = relationship.SourceUri.OriginalString.Split('/', '\\');
			string tmpCommentsURI = string.Empty;

			// With the source "/xl/worksheets/sheet1.xml", the first loop keeps "/xl". The
			// target's first segment is dropped, so "../comments1.xml" adds "/comments1.xml",
			// giving "/xl/comments1.xml".
			for (int i = 1; i < splittedString.Length - 2; i++)
				tmpCommentsURI += "/" + splittedString[i];

			splittedString = relationship.TargetUri.OriginalString.Split('/', '\\');

			for (int i = 1; i < splittedString.Length; i++)
				tmpCommentsURI += "/" + splittedString[i];
			worksheet.commentsBuffer = relationship.Package.GetPart(new Uri(tmpCommentsURI, UriKind.Relative)).PartData;
		}
		//загрузка VML-документа
		private void ReadVmlDocument (ExcelWorksheet worksheet, XmlNode legacyDrawing, PackagePart worksheetPart)
		{
			foreach (XmlAttribute attribute in legacyDrawing.Attributes)
				if (attribute.Name == "r:id")
				{
					Relationship relationship = worksheetPart.GetRelationship(attribute.Value);

					//Формирование абсолютного пути в прставке
					string[] splittedString = relationship.SourceUri.OriginalString.Split('/', '\\');
					string tmpVmlURI = string.Empty;

					// The path is built as in ReadCommentsXmlDocument; only the first
					// legacyDrawing r:id is used.
					for (int i = 1; i < splittedString.Length - 2; i++)
						tmpVmlURI += "/" + splittedString[i];

					splittedString = relationship.TargetUri.OriginalString.Split('/', '\\');

					for (int i = 1; i < splittedString.Length; i++)
						tmpVmlURI += "/" + splittedString[i];
					worksheet.vmlBuffer = relationship.Package.GetPart(new Uri(tmpVmlURI, UriKind.Relative)).PartData;
					break;
				}
		}

		#endregion


		#region ReadCSV

		/// <summary>
		/// Read CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(string fileName)
		{
			return ReadCSV(fileName, ';', Encoding.Default);
		}

		/// <summary>
		/// Read CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(string fileName, ProgressEventHandler readingProgressHandler)
		{
			return ReadCSV(fileName, ';', Encoding.Default, readingProgressHandler);
		}

		/// <summary>
		/// Read CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, Encoding characterEncoding)
		{
			if (CheckFileNameIsURL(fileName))
				return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding);
			else if (CheckPathOfFileName(fileName))
				return ReadCSV(CreateFileStream(fileName), csvDelimeter, characterEncoding);
			else return null;
		}

		/// <summary>
		/// Read CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="fileName">Name of file with full path</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(string fileName, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
		{
			if (CheckFileNameIsURL(fileName))
				return ReadCSV(new Uri(fileName), csvDelimeter, characterEncoding, readingProgressHandler);
			else if (CheckPathOfFileName(fileName))
				return ReadCSV(CreateFileStream(fileName), csvDelimeter, characterEncoding, readingProgressHandler);
			else return null;
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a csv file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Uri csvUrlAddress)
		{
			return ReadCSV(csvUrlAddress, ';', Encoding.Default);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="csvUrlAddress">URL of the CSV file</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, ProgressEventHandler readingProgressHandler)
		{
			return ReadCSV(csvUrlAddress, ';', Encoding.Default, readingProgressHandler);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="csvUrlAddress">URL of the CSV file</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, Encoding characterEncoding)
		{
			return ReadCSV(CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="csvUrlAddress">URL of the CSV file</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Uri csvUrlAddress, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler)
		{
			return ReadCSV(CreateURLStream(csvUrlAddress), csvDelimeter, characterEncoding, readingProgressHandler);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a csv file</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Stream csvStream)
		{
			return ReadCSV(csvStream, ';', Encoding.Default);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a csv file</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV(Stream csvStream, ProgressEventHandler readingProgressHandler)
		{
			return ReadCSV(csvStream, ';', Encoding.Default, readingProgressHandler);
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a csv file</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV( Stream CsvStream, char csvDelimeter, Encoding characterEncoding )
		{
			ExcelWorkbook excelBook = new ExcelWorkbook();
			
			excelBook.Options.CsvDelimiter = csvDelimeter;
			excelBook.Options.CsvCharacterEncoding = characterEncoding;
			excelBook.ReadCSVStream(CsvStream, csvDelimeter, characterEncoding);

			return excelBook;
		}

		/// <summary>
		/// Read a CSV file from a stream and returns filled ExcelWorkbook object
		/// </summary>
		/// <param name="excelStream">The stream that contains a csv file</param>
		/// <param name="csvDelimeter">Sets csv delimiter</param>
		/// <param name="characterEncoding">Sets csv character encoding</param>
		/// <param name="readingProgressHandler">Method used to show progress of reading</param>
		/// <returns>ExcelWorkbook instantiate</returns>
		public static ExcelWorkbook ReadCSV( Stream CsvStream, char csvDelimeter, Encoding characterEncoding, ProgressEventHandler readingProgressHandler )
		{
			ExcelWorkbook excelBook = new ExcelWorkbook();
			
			excelBook.Options.CsvDelimiter = csvDelimeter;
			excelBook.Options.CsvCharacterEncoding = characterEncoding;
			excelBook.readingProgressHandler += readingProgressHandler;
			excelBook.ReadCSVStream(CsvStream, csvDelimeter, characterEncoding);

			excelBook.readingProgressHandler -= readingProgressHandler;
			
			return excelBook;
		}

		//Read CSV-workbook from csv-stream.
		private void ReadCSVStream(Stream CsvStream, char csvDelimeter, Encoding characterEncoding)
		{
			//Add first worksheet to workbook.
			ExcelWorksheet ws = Worksheets.Add("Sheet1");

			//Define formatting rules such as Float value and Exponential value
			NumberStyles number2DoubleValueStyle = NumberStyles.Any;
			CultureInfo local = CultureInfo.CurrentCulture;

			string line;
			List<string> strArray;
			int countOfCell = 0;
			int rowPos = 0;
			
			//Initialize File StreamReader object and start to read row by row.
			StreamReader reader = new StreamReader(CsvStream, this.Options.CsvCharacterEncoding);
			while (!reader.EndOfStream)
			{
				//Add New Row to Sheet.
				ws.Rows.Add(new ExcelRow(rowPos, ws));

				//Read next string from csv-file.
				line = ReadLine(reader, false);

				//Parsing current string to cells value.
				strArray = SplitString(line, this.Options.CsvDelimiter);

				//Validatation number of cells in sheet row. Maximum limited in 16383 cells.
				if (countOfCell < strArray.Count)
					countOfCell = strArray.Count;
				// The widest row so far is checked, so a row over 16,383 fields throws even after
				// earlier rows were added.
				if (countOfCell > 16383)
					throw new Exception( "Error file structure. The count of row cells is over then 16383" );

				//One-by-one filling the Excel Sheet
				for (int i = 0; i < strArray.Count; i++)
				{
					BasicExcelCell _BasicExcelCell = new BasicExcelCell(ws);
					_BasicExcelCell.CellIndex = new ExcelCellAddress(rowPos, i, ws.WorksheetNumber);
					if (strArray[i].Length > 0)
					{
						double number;
						// NumberStyles.Any with the current culture: where the comma is the
						// decimal mark, "1,5" becomes 1.5; where it groups thousands, it becomes
						// 15. Currency symbols are accepted too.
						if (Double.TryParse(strArray[i], number2DoubleValueStyle, local, out number))
						{
							_BasicExcelCell.CellType = TypeOfCells.Number;
							_BasicExcelCell._Value = number;
						}
						else
						{
							if(strArray[i].Contains("\n")|| strArray[i].Contains("\r"))
								_BasicExcelCell.Style.WrapText = true;
							_BasicExcelCell.CellType = TypeOfCells.LabelSST;
							_BasicExcelCell._Value = strArray[i];
						}
					}
					else
						_BasicExcelCell.CellType = TypeOfCells.Blank;

					ws.Rows[rowPos][i] = _BasicExcelCell;
				}
				rowPos++;

				//Update progress
				OnProgress((float)line.Length / (float)CsvStream.Length * 100.0f);

				#region Trial
				//Trial limitation
				if (rowPos >= 64)
				{
					OnProgress(100 - progressing);
					progressing = 100;
					break;
				}
				
				#endregion
				
				//Validatation number of cell in worksheet column. Maximum limited in 1048575 cells.
				if (rowPos > 1048575)
					throw new Exception("Error file structure. The count of row is over then 1048575");
			}
			reader.Close();
			
			//Update progress to 100%.
			if (progressing < 100.0f)
				OnProgress(100 - progressing);
		}
		//разделение строки csv-файла на состовляющие
		private List<string> SplitString(string InputString, char Delimeter)
		{
			List<string> al = new List<string>();
			string tempStr;
			bool flag = false;
			int startPosition = 0;

			for (int i = 0; i < InputString.Length; i++)
			{
				if (InputString[i] == '\"')
				{
					// A quote switches quoted mode on or off, and a delimiter inside quotes is not
					// a split point. Quote characters are stripped from fields ended by a
					// delimiter: 'a;"b;c";d' with ';' gives a, b;c and d.
					flag = !flag;
				}
				if (InputString[i] == Delimeter && !flag)
				{
					tempStr = InputString.Substring(startPosition, i - startPosition);
					tempStr = tempStr.Replace("\"", "");
					al.Add(tempStr);
					startPosition = i + 1;
				}
			}
			al.Add(InputString.Substring(startPosition, InputString.Length - startPosition));
			return al;
		}
		//Read CSV-string with convert "\n" character
		private string ReadLine(StreamReader reader, bool indissolubleFlag)
		{
			// An odd number of quotes leaves a quoted field open. The next line is then appended
			// after a '\n', and this repeats until the quotes balance.
			string temp = reader.ReadLine();

			for (int i = 0; i < temp.Length; i++)
			{
				if (temp[i] == '\"')
				{
					indissolubleFlag = !indissolubleFlag;
				}
			}

			if (indissolubleFlag == true)
			{
				temp = temp + '\n';
				temp = temp + ReadLine(reader, indissolubleFlag);
			}

			return temp;
		}

		#endregion


		#region Recalculate Formulas
		//Recount formulas cached value.
		internal void RecountFormulas()
		{
			// A formula cell loses its RPN and keeps its cached value as a plain value if it
			// refers to a sheet not in the workbook, if its text starts with '#', or if anything
			// throws.
			for (int i = 0; i < _Worksheets.Count; i++)
			{
				ExcelRow[] rows = Worksheets[i].Rows.GetRows();
				for (int j = 0; j < rows.Length; j++)
				{
					BasicExcelCell[] cells = rows[j].GetCells();
					for (int k = 0; k < cells.Length; k++)
					{
						if(cells[k].IsFormula)
						{
							FormulaParser.ReplaceAreaNToArea(ref cells[k]._RPN, j, k);

							if (FormulaParser.IsRefOnMissingSpreadsheet(cells[k]._RPN, Worksheets[i]))
							{
								cells[k]._RPN = null;
								cells[k].Value = cells[k]._Value;
							}
							else
							try
							{
								cells[k].FindConnection();
								string result = FormulaParser.RPNToString(cells[k]._RPN, this);
								if (result[0] == '#')
								{
									//Called, when formula contains error string and broken on reaching error.
									cells[k]._RPN = null;
									cells[k].Value = cells[k]._Value;
								}
								else
								{
									//Formula part correct string.
									cells[k]._FormulaString = "=" + result;
									cells[k].ReCountFormula();									
								}
							}
							catch
							{
								cells[k]._RPN = null;
								cells[k].Value = cells[k]._Value;
							}
						}
					}
				}
			}	
		}
		#endregion Recalculate Formulas


		#region Write XLS
		/// <summary>
		/// Write the spreadsheet to a file
		/// </summary>
		/// <param name="FileName">The name of file with path</param>
		public void WriteXLS(string FileName)
		{
			// FileMode.Create overwrites an existing file.
			FileStream fs = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
			MemoryStream ms = WriteXLS();
			ms.WriteTo(fs);
			fs.Close();
		}

		/// <summary>
		/// Write the spreadsheet to a stream
		/// </summary>
		/// <returns>Stream recorded in Excel98 - Excel2003 format.</returns>
		public MemoryStream WriteXLS()
		{
			// The compound file holds one stream named "Workbook", the name ReadXLS looks for.
			CompoundFile CFile = new CompoundFile();
			MemoryStream[] MemStreams = {WriteWorkbookStream()};
			string[] MemStreamNames = { "Workbook" };

			MemoryStream ms = CFile.Save(MemStreams, MemStreamNames);
			OnProgress(100 - progressing);
			return ms;
		}
		//Write XLS-workbook to memory stream.
		private MemoryStream WriteWorkbookStream()
		{
			progressing = 0;

			ExcelCellFontCollection FontTable;
			FormatCollection FormatsTable;
			XFCollection XFTable;
			BoundSheetCollection BoundSheetTable;
			SST SharedStringTable;
			PreparingToWrite(out FontTable, out FormatsTable, out XFTable, out BoundSheetTable, out SharedStringTable, true);
			
			#region addDefineCellNames
			if (defineCellNameList.Count > 0)
				defineCellNameList.PreparingToWrite();
			#endregion

			#region preparingToPasswordRC4.
			BiffEncrypter BE;
			#endregion
			
			MemoryStream memStream = new MemoryStream();
			WorkbookWriter Wr;
			BE = new BiffEncrypter();
			// An empty password writes plain records. Any other value sends every record through
			// CryptoWriter with this encrypter.
			if (password != string.Empty)
			{
				Wr = new CryptoWriter(memStream, BE);
				BE.CreateFilePassRecord(password);
				BE.InitRC4(0);
				
			}
			else
			{
				Wr = new WorkbookWriter(memStream); 
			}
			//BeginOfFile of Excel97/2000-workbook or Excel98-workbook.
			BeginOfFile bofWorkbook = new BeginOfFile((short)TypeBOF.WorkbookGlobals);
			bofWorkbook.WriteTo(Wr);
			// FILEPASS goes right after the globals BOF. This matches ReadWorkbookStream, which
			// turns on decryption only after it has seen this record.
			if (password != string.Empty)
				BE.filePass.WriteTo(Wr);

			//Write Globals workbook records.
			Win1.WriteTo(Wr);
			DMode.WriteTo(Wr);
			CodePage cp = new CodePage();
			cp.WriteTo(Wr);
			FontTable.WriteTo(Wr);
			FormatsTable.WriteTo(Wr);
			XFTable.WriteTo(Wr);
			Styles.WriteTo(Wr);

			if (_3DRefs.CountOfSupBookBlock > 0)
			    _3DRefs.WriteTo(Wr);
			if (defineCellNameList.Count > 0)
				defineCellNameList.WriteTo(Wr);

			SharedStringTable.WriteTo(Wr);
			BoundSheetTable.WriteTo(Wr);
			//Write EOF of Globals workbook records.
			new EndOfFile().WriteTo(Wr);
			// Sheets are written in the same order as the BOUNDSHEET records, so index j matches
			// BoundSheetTable[j].
			for (int j = 0; j < Worksheets.Count; j++)
			{
				// k counts the rows written so far across this sheet's DBCELL blocks. Each sheet's
				// BOF offset is the stream length just before its BOF is written, and it is handed
				// to the BOUNDSHEET entry written earlier in the globals.
				int k = 0;

				//Initialize current worksheet by reference.
				ExcelWorksheet worksheet = Worksheets[j];

				//Непосредственная запись списка запписей рабочего листа.
				BoundSheetTable[j].WriteBOfPos(Wr, (int)Wr.BaseStream.Length);

				//BeginOfFile of worksheet
				new BeginOfFile((short)TypeBOF.Worksheet).WriteTo(Wr);

				//Write Worksheet records - Index
				worksheet.Index.WriteTo(Wr);
				worksheet.ColumnWidths.WriteTo(Wr);

				//write dimensions
				worksheet.Dimension.WriteTo(Wr);
				//Write notes
				if (worksheet.note.Count > 0)
				{
					for (int i = 0; i < worksheet.note.Count; i++)
						worksheet.note[i].WriteTo(Wr);
				}

				//Write worksheet page setup
				new Setup(worksheet._ViewOptions.orientation).WriteTo(Wr);
				
				//Write worksheet protection
				if (worksheet._ProtectedSheet.IsProtected)
					worksheet._ProtectedSheet.WriteTo(Wr);

				//Write WINDOW2-record with Worksheet options - frozen, zoom value, grid lines
				new Window2(worksheet).WriteTo(Wr);

				//Write worksheet frozen panes
				if(worksheet._ViewOptions.Panes.IsFrozenPane)
					worksheet._ViewOptions.Panes.WriteTo(Wr);

				//Write wortsheet pagebreaks
				if (worksheet.VerticalPageBreaks.Count > 0)
					worksheet.VerticalPageBreaks.WriteTo(Wr);
				if (worksheet.HorizontalPageBreaks.Count > 0)
					worksheet.HorizontalPageBreaks.WriteTo(Wr);

				//Write worksheet Header And Footer
				if (worksheet.Header.HasHeaderFooter)
					worksheet.Header.WriteTo(Wr);
				if (worksheet.Footer.HasHeaderFooter)
					worksheet.Footer.WriteTo(Wr);

				//Progress
				OnProgress(0.05f * (60.0f / Worksheets.Count));
				if (worksheet.DBCells.Count > 0)
				{
					// With three sheets, each gets 20%. 1% was reported for the header records and
					// the other 19% is spread over the sheet's DBCELL blocks.
					float percentage = ((60.0f / Worksheets.Count) - (60.0f / Worksheets.Count) * 0.05f) / worksheet.DBCells.Count;
					ExcelRow[] rows = worksheet.Rows.GetRows();
					for (int i = 0; i < worksheet.DBCells.Count; i++)
					{
						DBCell db = worksheet.DBCells[i];

						int firstRowLocalOffSet = (int)Wr.BaseStream.Position;
						long startBlockPosition = Wr.BaseStream.Position + 20;

						//Initialize Localy cells and rows in current block.
						int lenRowArray = db.ArrayOffsets.Length;
						// All rows of a block are written before their cells. k advances through
						// the sheet's rows block by block, so the blocks must cover the rows in
						// order.
						for (int rowIt = k; rowIt < k + lenRowArray; rowIt++)
							rows[rowIt].WriteTo(Wr);

						//Set record accurance pointers and write cells record in block.
						for (int indexOffSet = 0; indexOffSet < lenRowArray; indexOffSet++)
						{
							// Each offset is measured from the end of the previous row's cells;
							// the first is measured from 20 bytes past the block start.
							db.ArrayOffsets[indexOffSet] = (short)((Wr.BaseStream.Position) - startBlockPosition);
							startBlockPosition = Wr.BaseStream.Position;

							BasicExcelCell[] cells = rows[k++].GetCells();
							int len = cells.Length;
							for (int cellIt = 0; cellIt < len; cellIt++)
							{
								BasicExcelCell c = cells[cellIt];
								// A cell is written when it has a non-default style or a value.
								if (!c.Style.IsDefaultStyle | !c.IsEmpty)
									c.WriteTo(Wr);
							}
						}

						// This is the distance from the block's first row to the DBCELL written
						// next.
						db.FirstRowOffset = (int)(Wr.BaseStream.Position - firstRowLocalOffSet);
						Wr.WritePended((int)Wr.BaseStream.Position);

						worksheet.DBCells[i].WriteTo(Wr);
						OnProgress(percentage);
					}
				}
				else
					OnProgress((60.0f / Worksheets.Count) - (60.0f / Worksheets.Count) * 0.05f);
                
				//Write MergedCells record if worksheet contains it.
				if (Worksheets[j].MergeredCells.Count > 0)
					Worksheets[j].MergeredCells.WriteTo(Wr);

				//Write EOF of current Worksheet records.
				new EndOfFile().WriteTo(Wr);
			}

			//"Упаковка" стрима.
			if (memStream.Length % 512 != 0)
			{
				// The workbook stream is padded up to whole 512-byte sectors: 5,000 bytes become
				// 5,120.
				int sizeIn512Byte = (int)(memStream.Length / 512);
				memStream.SetLength((sizeIn512Byte + 1) * 512);
			}
			// Compound files keep streams shorter than 4,096 bytes in the mini stream; growing the
			// stream to 4,096 keeps the workbook in regular sectors. A 1,000-byte stream is first
			// padded to 1,024, then to 4,096.
			if (memStream.Length < 4096)
				memStream.SetLength(4096);

			memStream.Position = 0;

			// PreparingToWrite appended the trial information sheet as the last worksheet. This
			// removes it again, so the workbook ends with the sheets it had before the write. It
			// must run after every sheet has been written.
			_Worksheets.Remove(_Worksheets.Count - 1);
			// Print areas were added to the name list in PreparingToWrite only for writing. They
			// are taken out again here, and the other names stay.
			defineCellNameList.RemovePrintArea();
			return memStream;
		}
		#endregion Write XLS
		

		#region WriteXLSX
		/// <summary>
		/// Write the spreadsheet to a file
		/// </summary>
		/// <param name="FileName">The name of file with path</param>
		public void WriteXLSX(string FileName)
		{
			FileStream fs = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
			MemoryStream ms = CreatePackageStream();
			ms.WriteTo(fs);
			fs.Close();
		}

		/// <summary>
		/// Write the spreadsheet to a stream
		/// </summary>
		/// <returns>Stream recorded in Office 2007-2010 format.</returns>
		public MemoryStream WriteXLSX()
		{
			return CreatePackageStream();
		}

		//Create XLSX package stream.
		private MemoryStream CreatePackageStream()
		{
			progressing = 0;
			ExcelCellFontCollection FontTable;
			FormatCollection FormatsTable;
			XFCollection XFTable;
			BoundSheetCollection BoundSheetTable;
			SST SharedStringTable;
			PreparingToWrite(out FontTable, out FormatsTable, out XFTable, out BoundSheetTable, out SharedStringTable, false);

			MemoryStream Stream = new MemoryStream();
			Package excelDocument = new Package(Stream);
			excelDocument.compression = Options.GetCompressionXLSX();
			Uri WBookUri = new Uri("/xl/workbook.xml", UriKind.Relative);

			//create sstPart and fill
			SharedStringTable.CreateSSTPart(excelDocument, WBookUri, Options.GetCompressionXLSX());

			//create style part
			CreateXmlStyleDocument(excelDocument, WBookUri, FontTable, FormatsTable, XFTable);

			//create workbook part
			CreateWorkbookPart(BoundSheetTable, excelDocument);

			// These relationships are added after CreateWorkbookPart because the workbook part
			// they hang on must exist first.
			Uri tmpUri = new Uri("sharedStrings.xml", UriKind.Relative);
			excelDocument.GetPart(WBookUri).CreateRelationship(tmpUri, TargetMode.Internal,
				  "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
			tmpUri = new Uri("styles.xml", UriKind.Relative);
			excelDocument.GetPart(WBookUri).CreateRelationship(tmpUri, TargetMode.Internal,
				  "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
			
			//save document to stream
			excelDocument.Save();
			// This drops the trial sheet appended by PreparingToWrite, after Save has already put
			// it in the package, as the XLS path does.
			_Worksheets.Remove(_Worksheets.Count - 1);

			// Encryption wraps the saved package in a compound file with EncryptedPackage and
			// EncryptionInfo streams, the layout ReadXLSX reads when given a password.
			if(password != string.Empty)
				Stream = EncryptPackageStream(Stream);
			Stream.Position = 0;
			OnProgress(100 - progressing);
			return Stream;
		}

		// Создание шифрованного пакета XLSX
		private MemoryStream EncryptPackageStream(Stream packageStream)
		{   
			PackageEncrypter Encrypter = new PackageEncrypter(packageStream);
			MemoryStream[] Streams = { Encrypter.Encrypt(password),
										 Encrypter.encryptionInfo.GetStream() };
			string[] StreamNames = {"EncryptedPackage", "EncryptionInfo"};

			return new CompoundFile().Save(Streams, StreamNames);
		}

		#region Создание частей
		// создание WorkbookPart
		internal void CreateWorkbookPart (BoundSheetCollection BoundSheets, Package package)
		{
			Uri WbookUri = new Uri("/xl/workbook.xml", UriKind.Relative);
			PackagePart WorkbookPart = package.CreatePart(WbookUri,
								 "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
			WorkbookPart.compression = Options.GetCompressionXLSX();
			MemoryStream Stream = new MemoryStream();
			StreamWriter wb = new StreamWriter(Stream, Encoding.UTF8);

			wb.Write(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes"" ?> <workbook " + 
					@"xmlns=""http://schemas.openxmlformats.org/spreadsheetml/2006/main"" " + 
					@"xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"">");

			#region definesheets
			wb.Write(@"<sheets>");
			Relationship relation;
			// PreparingToWrite always adds the trial sheet, so the count is at least 1. This is
			// integer division: 4 sheets give 11 each.
			float percentForSheet = 45 / _Worksheets.Count;
			for (int i = 0; i < _Worksheets.Count; i++)
			{
				relation = Worksheets[i].CreateWorksheetPart(package, WbookUri, Options.GetCompressionXLSX(), percentForSheet);
				wb.Write("<sheet name=\"" + XmlValidateString(_Worksheets[i].Name) + "\" ");
				wb.Write("sheetId=\"" + (i + 1).ToString() + "\" ");
				if (_Worksheets[i].ViewOptions.isHidden)
					wb.Write("state=\"hidden\" ");
				wb.Write("r:id=\"" + relation.Id + "\" />");
			}
			wb.Write(@"</sheets>");
			#endregion

			if (defineCellNameList.Count > 0)
			{
				// Print areas added by PreparingToWrite are written as _xlnm.Print_Area, scoped to
				// the sheet taken from their extern sheet entry.
				defineCellNameList.PreparingToWrite();
				wb.Write(@"<definedNames>");
				
				CellName CN;
				for (int i = 0; i < defineCellNameList.Count; i++)
				{
					CN = defineCellNameList.GetCellName(i + 1);
					if (CN.name == "Print_Area")
						wb.Write(@"<definedName name=""_xlnm.Print_Area"" localSheetId=""" +
								 this._3DRefs.GetExternSheet(CN.externSheetInd).IndFirstSheet.ToString() + @""">");
					else wb.Write(@"<definedName name=""" + XmlValidateString(CN.name) + @""">");
					wb.Write(CN.GetAreaString(XmlValidateString("'" + _Worksheets[CN.topLeft.WsheetIndex].Name + "'")));
					wb.Write(@"</definedName>");
				}

				wb.Write(@"</definedNames>");
			}
			
			wb.Write(@"</workbook>");
			defineCellNameList.RemovePrintArea();

			wb.Flush();
			WorkbookPart.PartData = Stream.ToArray();

			Stream.Dispose();
			Stream.Close();

			package.CreateRelationship(WbookUri, TargetMode.Internal,
				  "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
		}

		//Create styles part.
		private void CreateXmlStyleDocument(Package package, Uri WBookUri, ExcelCellFontCollection FontList,
											FormatCollection FormatList, XFCollection XfList)
		{
			Uri tmpUri = new Uri("/xl/styles.xml", UriKind.Relative);
			PackagePart StylesPart = package.CreatePart(tmpUri, "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml");
			StylesPart.compression = Options.GetCompressionXLSX();
			MemoryStream Stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(Stream, Encoding.UTF8);
			sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
			sw.Write("<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">");
			
			if (!FormatList.IsOnlyBasicFormat)
				sw.Write(FormatList.CreateTagNumFmts());				// numFmts

			sw.Write("<fonts count=\"" + FontList.Count.ToString() + "\">");				// Fonts
			short[] fInd = FontList.Keys;
			for (int i = 0; i < fInd.Length; i++)
				sw.Write(FontList[fInd[i]].CreateTagFont());
			sw.Write("</fonts>");
			OnProgress(1);

			XmlFillCollection FillList = new XmlFillCollection(XfList);					// Fills
			sw.Write("<fills count=\"" + FillList.Count.ToString() + "\">");
			for (int i = 0; i < FillList.Count; i++)
				sw.Write(FillList[i].CreateFillTag());
			sw.Write("</fills>");
			OnProgress(1);

			XmlBorderCollection BorderList = new XmlBorderCollection(XfList);				// Borders
			sw.Write("<borders count=\"" + BorderList.Count.ToString() + "\">");
			for (int i = 0; i < BorderList.Count; i++)
				sw.Write(BorderList[i].CreateTagBorder());
			sw.Write("</borders>");
			OnProgress(1);

			sw.Write("<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" /></cellStyleXfs>");

			sw.Write("<cellXfs count=\"" + XfList.Count.ToString() + "\">");				// XF defined
			for (int i = 0; i < XfList.Count; i++)
				sw.Write(XfList[i].CreateTagXf());
			sw.Write("</cellXfs></styleSheet>");

			sw.Flush();
			StylesPart.PartData = Stream.ToArray();
			Stream.Dispose();
			Stream.Close();
			OnProgress(7);
		}

		//validate string
		private string XmlValidateString(string inputString)
		{
			// '&' must be replaced first, or the '&' of the entities added later would be escaped
			// again: "A&B<" becomes "A&amp;B&lt;". Single quotes are left as they are.
			string temp = inputString.Replace("&", "&amp;");
			temp = temp.Replace("\"", "&quot;");
			temp = temp.Replace("<", "&lt;");
			temp = temp.Replace(">", "&gt;");
			return temp;
		}
		#endregion Создание частей


		#endregion WriteXLSX


		#region WriteCSV
		/// <summary>
		/// Write the spreadsheet to a file
		/// </summary>
		/// <param name="FileName">The name of file with path</param>
		public void WriteCSV(string FileName)
		{
			FileStream fs = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite);
			this.WriteCSV(fs);
			fs.Flush();
			fs.Close();
		}

		/// <summary>
		/// Write the spreadsheet to a stream
		/// </summary>
		/// <returns>Stream recorded in CSV format.</returns>
		public MemoryStream WriteCSV()
		{
			MemoryStream memStream = new MemoryStream();
			WriteCSV(memStream);
			memStream.Position = 0;
			return memStream;
		}

		private void WriteCSV(Stream csvStream)
		{
			progressing = 0;
			object tempObject;
			BinaryWriter bs = new BinaryWriter(csvStream, Options.CsvCharacterEncoding);
			string temp = "";
			// Only the first worksheet is written.
			int rowCount = _Worksheets[0]._Rows.Count;

			int lastCellIndex;
			// The step per ten rows: 250 rows give 98 / 25 = 3.92.
			float percentFor10Rows = 98;
			if (rowCount > 10)
			percentFor10Rows = 98f / (rowCount / 10); 
			for (int i = 0; i < rowCount; i++)
			{
				// An empty row still writes a line break, so later rows keep their positions.
				if (_Worksheets[0]._Rows[i].IsEmpty)
					bs.Write('\n');
				else 
				{
					lastCellIndex = _Worksheets[0]._Rows[i].LastCellIndex;
					for (int j = 0; j < lastCellIndex; j++)
					{
						tempObject = _Worksheets[0]._Rows[i][j].Value;
						if (tempObject != null)
						{
							// Values containing the delimiter or a line feed are wrapped in
							// quotes.
							if(tempObject.ToString().Contains(_Options.CsvDelimiter.ToString()) || tempObject.ToString().Contains("\n"))
								temp += ("\"" + tempObject.ToString() + "\"");
							else temp += tempObject.ToString();
							
							// Delimiters go only between cells, never after the last one.
							if (j < lastCellIndex - 1)
								temp += _Options.CsvDelimiter;
						}
						else if (j < lastCellIndex - 1)
							temp += _Options.CsvDelimiter;
						
						if ((i + 1) % 10 == 0)
							OnProgress(percentFor10Rows);
					}
					bs.Write(temp.ToCharArray());
					bs.Write('\n');
					temp = "";
				}
			}
			OnProgress( 100 - progressing );
		}

		#endregion WriteCSV

		//Prepare calc-method.
		private void PreparingToWrite(out ExcelCellFontCollection NewFontTable, out FormatCollection NewFormats,
									  out XFCollection NewXFTable, out BoundSheetCollection NewBoundSheets,
									  out SST NewSST, bool IsXls)
		{
			//Create collection instance by defaults.
			NewFontTable = new ExcelCellFontCollection();
			NewFormats = new FormatCollection();
			NewXFTable = new XFCollection();
			NewBoundSheets = new BoundSheetCollection();
			NewSST = new SST(this);

			#region for trial
			int cnt;
			int[] countRowsByDBCell;
			System.Globalization.CultureInfo local = System.Globalization.CultureInfo.CurrentCulture;
			//удаление листов сверх трёх
			for (int i = 3; i < Worksheets.Count; i++)
				Worksheets.Remove(i);
			//удаление лишних строк для Trail-версии
			for (int i = 0; i < Worksheets.Count; i++)
			{
				// Trial limits act on this workbook's own rows and sheets, not on copies, so rows
				// at index 64 or above are gone from the sheets after any write.
				ExcelRow[] ex = Worksheets[i].Rows.GetRows();
				for (int j = 0; j < ex.Length; j++)
					if (ex[j].RowIndex >= 64)
						Worksheets[i].Rows.FastRemoveRow(ex[j].RowIndex);
			}
			// The trial sheet is appended last so the write methods can remove it with
			// Remove(Count - 1). It also makes Worksheets.Count at least 1 for the divisions by
			// the sheet count below and in the write methods.
			CreateTrialSpreedsheet();
			#endregion

			for (int i = 0; i < Worksheets.Count; i++)
				NewBoundSheets.AddBoundSheet(new BoundSheet(Worksheets[i]));

			if (IsXls)
			{
				// XLS keeps every font and XF in their original order, so the indexes stored in
				// cells stay valid. XLSX starts from one Calibri 11 font and uses XF 15 alone.
				short[] originalFontsIndexes = Fonts.Keys;
				for (int i = 0; i < originalFontsIndexes.Length; i++)
					NewFontTable.AddFont(Fonts[originalFontsIndexes[i]], false);
			}
			else
			{
				NewFontTable.AddFont(new ExcelCellFont("Calibri", 11,
					ColorPalette.KnownColor_WindowText), false);
			}

			short[] originalFormatsIndexes = Formats.Keys;
			for (int i = 0; i < originalFormatsIndexes.Length; i++)
				NewFormats.AddFormat(Formats[originalFormatsIndexes[i]]);

			if (IsXls)
			{
				for (int i = 0; i < XfTable.Count; i++)
					NewXFTable.AddXF(XfTable[i]);
			}
			else NewXFTable.AddXF(XfTable[15]);

			OnProgress(1.5f);
			float percentForSheet = 18.5f / Worksheets.Count;
			for (short sheetIt = 0; sheetIt < Worksheets.Count; sheetIt++)
			{
				if (!IsXls)
					Worksheets[sheetIt].XmlHyperlinkList = new List<XmlHyperlink>();
				if (Worksheets[sheetIt]._ViewOptions.printArea.HasPrintArea)
					defineCellNameList.Add(Worksheets[sheetIt]._ViewOptions.printArea.GetPrintArea());
				for (int i = 0; i < Worksheets[sheetIt].ColumnWidths.Count; i++)
					CreatedStyleCollections(Worksheets[sheetIt].ColumnWidths.GetColumnDescriptor(i).ColumnStyle, NewFontTable, NewFormats, NewXFTable);

				ExcelRow[] rows = Worksheets[sheetIt].Rows.GetRows();
				if (IsXls)
				{	
					// XLS limits: rows from 65,535 on are removed here, and cells from column 255
					// on below.
					if (Worksheets[sheetIt].Rows.LastRow >= 65535)
					{
						for (int i = 0; i < rows.Length; i++)
							if (rows[i].RowIndex >= 65535)
								Worksheets[sheetIt].Rows.FastRemoveRow(rows[i].RowIndex);
					}
				}
				for (int i = 0; i < rows.Length; i++)
				{
					CreatedStyleCollections(rows[i].Style.BasicStyle, NewFontTable, NewFormats, NewXFTable);
					// A row is kept if it has cells, a non-default style or a height other than
					// 16. Otherwise it is removed.
					if (!rows[i].IsEmpty || !rows[i].Style.IsDefaultStyle || rows[i].Height != 16)
					{
						BasicExcelCell[] cells = rows[i].GetCells();
						
						if(IsXls)
						{
							if (rows[i].LastCellIndex >= 255)
							{
								for (int j = 0; j < cells.Length; j++)
									if (cells[j]._CellIndex.ColumnIndex >= 255)
										rows[i].FastRemoveCell(cells[j]._CellIndex.ColumnIndex);
							}
						}
						for (int j = 0; j < cells.Length; j++)
						{
							if (cells[j].IsMerged)
								Worksheets[sheetIt].MergeredCells.AddMERGEDCELLS(cells[j].MergedCells);
							if (!cells[j].Style.IsDefaultStyle || !cells[j].IsEmpty)
							{
								CreatedStyleCollections(cells[j].Style, NewFontTable, NewFormats, NewXFTable);
								//Если строковая ячейка или гиперссылка - то добавить в SST-DataTable
								if (cells[j].CellType == TypeOfCells.LabelSST || cells[j].CellType == TypeOfCells.Hyperlink)
								{
									// The fonts of rich runs are added to the new font table
									// first, so each run's font index points into the table being
									// written.
									if (cells[j]._RichString.IsRichString)
									{
										for (int k = 0; k < cells[j]._RichString.Count; k++)
											cells[j]._RichString.RichString[k].IndFont =
												NewFontTable.AddFont(cells[j]._RichString.RichString[k]._Font, true);

										// The cell keeps the index of its string in the new SST.
										int traceIndexSST = NewSST.AddUserStrings(cells[j]._RichString);
										Worksheets[sheetIt].Rows[rows[i].RowIndex][cells[j].CellIndex.ColumnIndex].IndSst = traceIndexSST;
									}
									else
									{
										string tempString = Convert.ToString(cells[j].Value, local);
										int traceIndexSST = NewSST.AddUserStrings(new RichTextString(tempString, cells[j]));
										Worksheets[sheetIt].Rows[rows[i].RowIndex][cells[j].CellIndex.ColumnIndex].IndSst = traceIndexSST;
									}
									// For XLSX, hyperlink cells are also collected into the
									// sheet's hyperlink list.
									if (cells[j].CellType == TypeOfCells.Hyperlink && !IsXls)
										Worksheets[sheetIt].XmlHyperlinkList.Add(new XmlHyperlink(cells[j]));
								}
							}
						}
					}
					else Worksheets[sheetIt].Rows.FastRemoveRow(rows[i].RowIndex);
				}
				OnProgress(percentForSheet * 0.7f);

				Worksheets[sheetIt].DBCells.Clear();
				rows = Worksheets[sheetIt].Rows.GetRows();

				if (rows.Length > 0)
				{
					// DBCELL blocks hold 32 rows each. With rows 0 to 69 present, (69 - 0) / 32 +
					// 1 = 3 blocks of 32, 32 and 6 rows. The block count comes from the row span,
					// but rows are assigned by their position in the array. A sparse sheet with
					// rows 0 and 100 gets 4 blocks: 2 rows in the first and none in the rest.
					cnt = (Worksheets[sheetIt].Rows.LastRow - Worksheets[sheetIt].Rows.FirstRow) / 32 + 1;
					countRowsByDBCell = new int[cnt];

					for (int i = 0; i < rows.Length; i++)
						countRowsByDBCell[i / 32]++;

                    for (int i = 0; i < countRowsByDBCell.Length; i++)
                        Worksheets[sheetIt].DBCells.AddDBCell(new DBCell(countRowsByDBCell[i]));
					Worksheets[sheetIt].Index = new Index(Worksheets[sheetIt].Rows.FirstRow,
															Worksheets[sheetIt].Rows.LastRow, cnt);
				}
				else Worksheets[sheetIt].Index = new Index(0, 0, 0);
                
				// Dimension is computed after the rows have been pruned.
				Worksheets[sheetIt].Dimension = new Dimension(Worksheets[sheetIt]);
				OnProgress(percentForSheet * 0.3f);
			}
		}

		//Create new StyleCollection Fonts, with updating fonts references(also Formats, XF).
		private void CreatedStyleCollections(BasicExcelCellStyle Style, ExcelCellFontCollection Fonts,
											FormatCollection Formats, XFCollection XFTable)
		{
			// A format string not yet in the table is added with the next free index.
			int i = Formats.GetFormatIndex(Style.StringFormat);
			if (i == -1)
			{
				Formats.AddFormat(new Format(Style.StringFormat, Formats.MaxIndex + 1));
				Style.IndFormat = (short)(Formats.MaxIndex);
			}
			else
				Style.IndFormat = (short)i;
			// Font, format and XF indexes are written back onto the style, so after this call a
			// cell's style points into the new tables.
			Style.IndFont = Fonts.AddFont(Style.Font, true);

			XF GlobalXFRecord = new XF(Style, Fonts, Formats);
			// Identical XFs are shared: an XF already in the table is reused by its index.
			i = XFTable.GetIndex(GlobalXFRecord);
			if (i == -1)
			{
				XFTable.AddXF(GlobalXFRecord);
				Style.IndXF = (short)(XFTable.Count - 1);
			}
			else Style.IndXF = (short)i;
		}

		/// <summary>
		/// Create a datatables and returns as new DataSet
		/// </summary>
		/// <returns>DataSet instantiate</returns>
		public DataSet WriteToDataSet()
		{
			DataSet ds = new DataSet();

			ds.BeginInit();
			for (int i = 0; i < Worksheets.Count; i++)
			{
				ds.Tables.Add(Worksheets[i].WriteToDataTable());
			}
			ds.EndInit();
			return ds;
		}

		/// <summary>
		/// Create an worksheets and cells of worksheets from the datatables
		/// </summary>
		/// <param name="Dataset">Contains DataSet object that used to render cells and sheets</param>
		public void ReadFromDataSet(DataSet Dataset)
		{
			for (int i = 0; i < Dataset.Tables.Count; i++)
			{
				ExcelWorksheet workSheet = Worksheets.Add(Dataset.Tables[i].TableName);
				workSheet.ReadFromDataTable(Dataset.Tables[i]);
				// The check runs after Add, so tables 0 to 3 are read, four sheets in all.
				if (i >= 3)
					break;
			}
		}

		// получение массива CellName
		public string[] GetListNamesOfCells()
		{
			// Names are fetched 1-based.
			string[] names = new string[defineCellNameList.Count];
			for (int i = 0; i < defineCellNameList.Count; i++)
				names[i] = defineCellNameList.GetCellName(i + 1).name;
			return names;
		}

		/// <summary>
		/// Returns cell by cell defined name.
		/// </summary>
		/// <param name="cellName">Defined name of cell.</param>
		/// <returns>Excel cell</returns>
		public ExcelCell GetCellByName(string cellName)
		{
			// The range comes from the name's corners, on the sheet given by worksheetInd.
			CellName CN = defineCellNameList.GetCellName(cellName);
			return _Worksheets[CN.worksheetInd].Cells[CN.topLeft.RowIndex, CN.topLeft.ColumnIndex,
														CN.bottomRight.RowIndex, CN.bottomRight.ColumnIndex];
		}

		//Calls when progress(reading or writing) event is raising.
		internal void OnProgress(float percent)
		{
			// The percent is an increment, not a running total. Handlers get the step size and
			// progressing adds up the steps; the handler is called before the sum changes.
			if (readingProgressHandler != null)
				readingProgressHandler(this, new ProgressEventArgs(percent));

			progressing += percent;
		}
		#endregion Methods / Functions


		#region Properties
		/// <summary>
		/// The collection of worksheets
		/// </summary>
		public ExcelWorksheetCollection Worksheets
		{
			get { return _Worksheets; }
		}

		/// <summary>
		/// The options of spreadsheet
		/// </summary>
		public WorkbookOptions Options
		{
			get { return _Options; }
			set { _Options = value; }
		}
		#endregion
	}
}

/*
 * Declares the shared enums, delegates and interfaces used by the spreadsheet, archive and
 * HTML-parsing code in three namespaces. Most enums give every member an explicit number, so
 * reordering members is harmless but changing a number changes the value stored and compared.
 * Enums without explicit numbers count from zero in declaration order. IArchiveStorage pairs a
 * temporary output stream with its conversion to a final stream, and FileUpdateMode reports which
 * way an update goes.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;


using Path = System.IO.Path;

namespace Docs.Excel
{
	public enum TypeOfActivePane
	{
		BottomRight = 0,
		TopRight = 1,
		BottomLeft = 2,
		TopLeft = 3,
	}
	
	/// <summary>
	/// Stored as a byte, so every value must stay within 0–255.
	/// </summary>
	public enum TypeOfVAlignment : byte
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
		Justify = 3,
		Distributed = 4,
	}
	public enum TypeOfCsvDelimeter
	{
		CommaDelimited, 
        SemicolonDelimited,
        TabDelimited,
        SpaceDelimited,
	}
	/// <summary>
	/// The accounting styles use 0x21 and 0x22, so the values are not contiguous, and a check such
	/// as value &lt;= Double would not include them.
	/// </summary>
	public enum TypeOfUnderline:byte 
    {
        None = 0x00,
        Single = 0x01,
        Double = 0x02,
        SingleAccounting = 0x21,
        DoubleAccounting = 0x22,
    }
    public enum TypeOfScript:byte 
    {
        None = 0x00,
        Superscript = 0x01,
        Subscript = 0x02,
    }
	public enum TypeOfHeaderFooter 
    {
        Even = 0x00,
        First = 0x01,
        Odd = 0x02,
    }
	/// <summary>
	/// No explicit numbers, so Off is 0 and is the default.
	/// </summary>
	public enum UseZip64 
	{
        Off,
        On,
        Dynamic 
	}
	/// <summary>
	/// The gaps are deliberate: each value is a fixed method number rather than a position, so new
	/// members need explicit values too.
	/// </summary>
	public enum CompressionMethod
	{
		Stored = 0,
		Deflated = 8,
		Deflate64 = 9,
		BZip2 = 11,
		WinZipAES = 99,
	}
	
	/// <summary>
	/// There is no 1, so casting an arbitrary byte can produce an unnamed value.
	/// </summary>
	public enum WorksheetOrientation : byte
	{
		Landscape = 0,
		Portrait = 2,
	}
	public enum TypeOfCellDataFormat 
    {
        DataTime, 
        Financial,
        Fractional, 
        General,
        Numerical, 
        Percentage, 
        Textual, 
        Unknown
    }
	/// <summary>
	/// Single sides are bit flags, and the combined members are their unions: Horizontal is Top |
	/// Bottom, Vertical is Left | Right, and Diagonal is DiagonalUp | DiagonalDown. All covers only
	/// the four sides, not the diagonals or Outside. The enum has no Flags attribute, so ToString
	/// prints a name only when the combination itself is defined.
	/// </summary>
	public enum TypeOfMultipleBorders 
    {
        Top = 0x01,
        Bottom = 0x02,
        Left = 0x04,
        Right = 0x08,
        DiagonalUp = 0x10,
        DiagonalDown = 0x20,
        Outside = 0x40,
        Horizontal = 0x03,
        Vertical = 0x0C,
        Diagonal = 0x30,
        All = 0x0F,
    }
	public enum TypeOfDiagonal:byte 
    {
        None = 0x00,
        Down = 0x01,
        Up = 0x02,
        /// <summary>
        /// Both equals Down | Up.
        /// </summary>
        Both = 0x03,
    }
	
	public enum TestStrategy
	{
		FindFirstError,
		FindAllErrors
	}
	public enum TestOperation
	{
		Initialising,
		EntryHeader,
		EntryData,
		EntryComplete,
		MiscellaneousTests,
		Complete
	}
	public enum FileUpdateMode
	{
		Safe,
		Direct,
	}
	/// <summary>
	/// GetTemporaryOutput supplies a stream to write to, and ConvertTemporaryToFinal turns that
	/// output into the result stream.
	/// </summary>
	public interface IArchiveStorage
	{
        System.IO.Stream GetTemporaryOutput();
        System.IO.Stream ConvertTemporaryToFinal();
        System.IO.Stream MakeTemporaryCopy(System.IO.Stream stream);
        System.IO.Stream OpenForDirectUpdate(System.IO.Stream stream);
		void Dispose();
		FileUpdateMode UpdateMode { get; }
	}
	/// <summary>
	/// Both failure delegates take ScanFailureEventArgs, so one handler method can serve either.
	/// </summary>
	public delegate void DirectoryFailureDelegate(object sender, ScanFailureEventArgs e);
	public delegate void FileFailureDelegate(object sender, ScanFailureEventArgs e);
	public delegate void ProcessDirectoryDelegate(object sender, DirectoryEventArgs e);
	public delegate void ProcessFileDelegate(object sender, ScanEventArgs e);
	internal delegate void ZipTestResultHandler(TestStatus status, string message);
	
	internal enum TargetMode 
    {
        Internal,
        External,
    }
    
	/// <summary>
	/// Backed by a 16-bit short.
	/// </summary>
	internal enum TypeBOF : short 
    {
        WorkbookGlobals=0x0005,
        VisualBasicModule=0x0006, 
        Worksheet=0x0010, 
        Chart=0x0020, 
        Excel4MacroSheet=0x0040, 
        Workspace=0x0100,
    }
    
	/// <summary>
	/// Numbered 0x00 to 0x09 with no gaps.
	/// </summary>
	internal enum TypeOfCells:byte 
    {
        Blank = 0x00,
        Number = 0x01,
        LabelSST = 0x02,
        Formula = 0x03,
        Hyperlink = 0x04,
        RK = 0x05,
        BoolErr = 0x06,
        Str = 0x07,
        Boolean = 0x08,
        Error = 0x09,
    }
    
	internal enum TypeOfHyperlink:byte
    {
        NONE = 0x00,
        URL = 0x01,
        FILE = 0x02,
        BOOKMARK = 0x03,
    }
	
	internal enum TypeOfInputString:int 
    {
        Link,
        Description,
        FormulaOrSST,
        NullTerminated,
    }
	
	/// <summary>
	/// All identifiers sit in the 0xF000 range. The blip types run from 0xF018 to 0xF117, and the
	/// numbers in between are not named.
	/// </summary>
	internal enum TypeOfEscherRecord : int
	{
		DggContainer	= 0xF000,
		BstoreContainer	= 0xF001,
		DgContainer		= 0xF002,
		SpgrContainer	= 0xF003,
		SpContainer		= 0xF004,
		SolverContainer	= 0xF005,
		Dgg				= 0xF006,
		BSE				= 0xF007,
		Dg				= 0xF008,
		Spgr			= 0xF009,
		Sp				= 0xF00A,
		OPT				= 0xF00B,
		ChildAnchor		= 0xF00F,
		ClientAnchor	= 0xF010,
		ClientData		= 0xF011,
		ConnectorRule	= 0xF012,
		AlignRule		= 0xF013,
		ArcRule			= 0xF014,
		ClientRule		= 0xF015,
		CLSID			= 0xF016,
		CalloutRule		= 0xF017,
		BlipStart		= 0xF018,
		BlipMetafileEMF	= 0xF01A,
		BlipMetafileWMF	= 0xF01B,
		BlipMetafilePICT= 0xF01C,
		BlipBitmapJPEG	= 0xF01D,
		BlipBitmapPNG	= 0xF01E,
		BlipBitmapDIB	= 0xF01F,
		BlipEnd			= 0xF117,
		RegroupItems	= 0xF118,
		Selection		= 0xF119,
		ColorMRU		= 0xF11A,
		DeletedPspl		= 0xF11D,
		SplitMenuColors	= 0xF11E,
		OleObject		= 0xF11F,
		ColorScheme		= 0xF120,
	}
	
	internal enum TypeOfGradientFill : byte
	{
		Horizontal = 0,
		HorizontalRevers = 1,
		HorizontalCenter = 2,
		Vertical = 3,
		VerticalRevers = 4,
		VarticalCenter = 5,
		DiagonalUp = 6,
		DiagonalUpRevers = 7,
		DiagonalUpCenter = 8,
		DiagonalDown = 9,
		DiagonalDownRevers = 10,
		DiagonalDownCenter = 11,
		FromCornerTopLeft = 12,
		FromCornerTopRight = 13,
		FromCornerBottomLeft = 14,
		FromCornerBottomRigth = 15,
		FromCenter = 16,
	}
	
	internal enum NodeColor:byte 
    {
        Red,
        Black,
    }
	
	/// <summary>
	/// SuperFast is 0, so default(CompressionOption) is SuperFast, not NotCompressed.
	/// </summary>
	internal enum CompressionOption
    {
        NotCompressed = 1,
        SuperFast = 0,
    }
	
	internal enum LocationId
	{
		USA = 0,
		Norway = 1,
		German = 2,
		Spanish = 3,
		French = 4,
		Italian = 5,
		Portugese	 = 6
    }

}
namespace Docs.Excel.Converting
{
public enum PictureOptions
	{
		None,
		Internal,
		ExternalFile
	}
}
namespace Docs.Html
{
	/// <summary>
	/// States of the HTML parser, numbered in declaration order from 0.
	/// </summary>
	internal enum ParseStatus
	{
		ReadText,
		ReadEndTag,
		ReadStartTag,
		ReadAttributeName,
		ReadAttributeValue,
	}
}

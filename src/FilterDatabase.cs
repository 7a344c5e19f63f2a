/*
 * Holds a sheet id and an address string; the CellName constructor leaves both fields at their
 * defaults, zero and null.
 */
namespace Docs.Excel
{
	internal class FilterDatabase
	{
		#region Fields
		
		public int LocalSheetId;
		public string Address;
		
		#endregion Fields
		
		#region Constructors
		
		public FilterDatabase(int localSheetId, string address)
		{
			LocalSheetId = localSheetId;
			Address = address;
		}
		
		public FilterDatabase(CellName cellName)
		{
		}
		
		#endregion Constructors
	}
}

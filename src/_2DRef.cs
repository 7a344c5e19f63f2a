/*
 * Wraps a fixed-size object array with an indexer; Count is the length set at construction.
 */
namespace Docs.Excel
{
	internal class _2DRef
	{
		object[] Values;

		public _2DRef(int TotalNumber)
		{
			Values = new object[TotalNumber];
		}

		public object this[int index]
		{
			get {return Values[index];}
			set {Values[index] = value;}
		}

		public int Count 
		{
			get {return Values.Length;}
		}
	}
}

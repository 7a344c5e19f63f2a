namespace Docs.Excel
{
	/// <summary>
	/// Node of a RedBlackTree; leaves point to the shared black Nil sentinel.
	/// </summary>
	internal class RedBlackTreeNode<T>
	{
		public static readonly RedBlackTreeNode<T> Nil = new RedBlackTreeNode<T>(default(T), NodeColor.Black);

		public T Data;
		public NodeColor Color;
		public RedBlackTreeNode<T> Left;
		public RedBlackTreeNode<T> Right;
		public RedBlackTreeNode<T> Parent;

		public RedBlackTreeNode(T data, NodeColor color)
		{
			Data = data;
			Color = color;
			Left = Nil;
			Right = Nil;
			Parent = Nil;
		}
	}
}

/*
 * Builds a red-black tree by insertion, with leaves and the root's parent pointing at a shared
 * black Nil sentinel instead of null, restores balance after each Add by recolouring and
 * rotations, and yields nodes in sorted order through a recursive walk. Equal keys go to the
 * right.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// Red-black tree (insertion only), used to lay out the members of a compound file storage.
	/// </summary>
	internal class RedBlackTree<T> where T : IComparable<T>
	{
		private static readonly RedBlackTreeNode<T> Nil = RedBlackTreeNode<T>.Nil;

		public RedBlackTreeNode<T> Root = Nil;

		public void Add(T data)
		{
			RedBlackTreeNode<T> z = new RedBlackTreeNode<T>(data, NodeColor.Red);
			RedBlackTreeNode<T> y = Nil;
			RedBlackTreeNode<T> x = Root;
			while (x != Nil)
			{
				y = x;
				x = data.CompareTo(x.Data) < 0 ? x.Left : x.Right;
			}
			z.Parent = y;
			if (y == Nil) Root = z;
			else if (data.CompareTo(y.Data) < 0) y.Left = z;
			else y.Right = z;

			// A red parent breaks the rule that red nodes have black children; the root's parent
			// is the black Nil, so the loop stops there.
			while (z.Parent.Color == NodeColor.Red)
			{
				RedBlackTreeNode<T> grand = z.Parent.Parent;
				bool parentIsLeft = z.Parent == grand.Left;
				RedBlackTreeNode<T> uncle = parentIsLeft ? grand.Right : grand.Left;
				// With a red uncle, recolouring pushes the violation two levels up to grand.
				if (uncle.Color == NodeColor.Red)
				{
					z.Parent.Color = NodeColor.Black;
					uncle.Color = NodeColor.Black;
					grand.Color = NodeColor.Red;
					z = grand;
				}
				else
				{
					// When z is on the inner side, a rotation of its parent moves it outward, so
					// one rotation of grand then fixes the subtree.
					if (z == (parentIsLeft ? z.Parent.Right : z.Parent.Left))
					{
						z = z.Parent;
						Rotate(z, parentIsLeft);
					}
					z.Parent.Color = NodeColor.Black;
					grand.Color = NodeColor.Red;
					Rotate(grand, !parentIsLeft);
				}
			}
			// Recolouring can leave the root red.
			Root.Color = NodeColor.Black;
		}

		// Left rotation when toLeft is true, right rotation otherwise.
		private void Rotate(RedBlackTreeNode<T> x, bool toLeft)
		{
			RedBlackTreeNode<T> y = toLeft ? x.Right : x.Left;
			RedBlackTreeNode<T> inner = toLeft ? y.Left : y.Right;
			if (toLeft) x.Right = inner; else x.Left = inner;
			// The check keeps the shared sentinel's Parent from being changed.
			if (inner != Nil) inner.Parent = x;
			y.Parent = x.Parent;
			if (x.Parent == Nil) Root = y;
			else if (x == x.Parent.Left) x.Parent.Left = y;
			else x.Parent.Right = y;
			if (toLeft) y.Left = x; else y.Right = x;
			x.Parent = y;
		}

		public IEnumerable<RedBlackTreeNode<T>> InorderTreeWalk(RedBlackTreeNode<T> node)
		{
			if (node == Nil) yield break;
			foreach (RedBlackTreeNode<T> left in InorderTreeWalk(node.Left)) yield return left;
			yield return node;
			foreach (RedBlackTreeNode<T> right in InorderTreeWalk(node.Right)) yield return right;
		}
	}
}

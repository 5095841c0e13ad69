/*
 * A list of embedded blocks backed by an ArrayList. The public GetEnumerator lets foreach walk the
 * items in the order they were added, which is the order they were matched in the body. The
 * indexer casts each stored item back to EmbeddedTextItem.
 */
using System;
using System.Collections;

namespace CalnoVik.Web.Handlers
{
	internal class EmbeddedTextItems
	{
		private System.Collections.ArrayList embeddedTextItems;

		public EmbeddedTextItems()
		{
			embeddedTextItems = new System.Collections.ArrayList(4);
		}

		internal void Add(EmbeddedTextItem embeddedTextItem)
		{
			embeddedTextItems.Add(embeddedTextItem);
		}

		internal void Clear()
		{
			embeddedTextItems.Clear();
		}

		internal bool Contains(EmbeddedTextItem embeddedTextItem)
		{
			return embeddedTextItems.Contains(embeddedTextItem);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return embeddedTextItems.GetEnumerator();
		}

		internal void Remove(EmbeddedTextItem embeddedTextItem)
		{
			embeddedTextItems.Remove(embeddedTextItem);
		}

		internal EmbeddedTextItem this[int index]
		{
			get
			{
				return ((EmbeddedTextItem) embeddedTextItems[index]);
			}
			set
			{
				embeddedTextItems[index] = value;
			}
		}

		internal int Count
		{
			get
			{
				return embeddedTextItems.Count;
			}
		}
	}

}

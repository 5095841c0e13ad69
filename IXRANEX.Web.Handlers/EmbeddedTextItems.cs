/*
 * Typed wrapper over an ArrayList that holds parsed items in document order. Each container item
 * owns one of these collections, which gives the tree that Template builds and walks.
 */
namespace IXRANEX.Web.Handlers
{
	using System;
	using System.Collections;

	internal class EmbeddedTextItems
	{
		private ArrayList embeddedTextItems;

		public EmbeddedTextItems ()
		{
			this.embeddedTextItems = new ArrayList(4);
		}

		internal void Add (EmbeddedTextItem embeddedTextItem)
		{
			this.embeddedTextItems.Add(embeddedTextItem);
		}

    internal void Clear ()
    {
			this.embeddedTextItems.Clear();
		}

		internal bool Contains (EmbeddedTextItem embeddedTextItem)
		{
			return this.embeddedTextItems.Contains(embeddedTextItem);
		}

    /// <summary>
    /// This is public so that foreach works over the collection, and Template's recursive walks
    /// depend on it.
    /// </summary>
    public IEnumerator GetEnumerator ()
    {
			return this.embeddedTextItems.GetEnumerator();
		}

    /// <summary>
    /// ArrayList.Remove removes only the first equal element and ignores items that are not
    /// present.
    /// </summary>
    internal void Remove (EmbeddedTextItem embeddedTextItem)
    {
			this.embeddedTextItems.Remove(embeddedTextItem);
		}

    internal EmbeddedTextItem this[int index]
    {
        get { return (EmbeddedTextItem)this.embeddedTextItems[index]; }
        set { this.embeddedTextItems[index] = value; }
    }

    internal int Count
    {
    	get { return this.embeddedTextItems.Count; }
    }
	}
}

namespace CalnoVik.Web
{
	/// <summary>
	/// A ByteRange instance defines a portion of the file that corresponds with 
	/// the "FirstByte" and "LastByte" properties.  Defines a single range.
	/// </summary>
	public class ByteRange
	{
		private long firstByte;
		private long lastByte;

		/// <summary>
		/// Initializes a new instance of the ByteRange class using the specified
		/// values.
		/// </summary>
		/// <param name="firstByte">
		/// The first byte in the range.
		/// </param>
		/// <param name="lastByte">
		/// The last byte in the range.
		/// </param>
		internal ByteRange(long firstByte, long lastByte)
		{
			this.firstByte = firstByte;
			this.lastByte = lastByte;
		}
		/// <summary>
		/// Gets or sets the first byte in the range.
		/// </summary>
		public long FirstByte
		{
			get
			{
				return this.firstByte;
			}
			set
			{
				this.firstByte = value;
			}
		}

		/// <summary>
		/// Gets or sets the last byet in the range.
		/// </summary>
		public long LastByte
		{
			get
			{
				return this.lastByte;
			}
			set
			{
				this.lastByte = value;
			}
		}

		/// <summary>
		/// Gets the length of the byte ranges.
		/// </summary>
		public long Length
		{
			get
			{
				return this.lastByte - this.firstByte + 1;
			}
		}
	}
}

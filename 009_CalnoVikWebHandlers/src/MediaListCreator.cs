using System;

namespace CalnoVik.Web.Handlers
{
	/// <summary>
	/// Base for every playlist or feed writer; subclasses are built by reflection with exactly a
	/// context and a DateTime, so that constructor shape must be kept.
	/// </summary>
	public abstract class MediaListCreator
	{
		protected HttpContext context;
		protected DateTime lastModified;
		protected string feedName;
		/// <summary>
		/// Captured once at construction, so every item in one reply shares this time.
		/// </summary>
		protected DateTime time = DateTime.Now;

		public MediaListCreator(HttpContext context, DateTime lastModified)
		{
			this.context = context;
			this.lastModified = lastModified;
		}

		internal abstract void Create();
		protected abstract void CreateBody();
	}
}

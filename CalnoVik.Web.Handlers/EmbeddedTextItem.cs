/*
 * Base for the vm: tag blocks found in a template. Each block holds its matched text, its start
 * index, its inner body and the blocks nested in that body. ProcessChildItems copies the body to
 * the response and hands each nested block's span to that block's Process.
 */
using System.Collections.Specialized;
using System.IO;

namespace CalnoVik.Web.Handlers
{
	internal abstract class EmbeddedTextItem : CalnoVik.Scripting.ScriptSection
	{
		protected EmbeddedTextItems embeddedItems;
		protected bool isContainer;
		protected Template template;

		internal abstract void Process(System.IO.DirectoryInfo processFolder, HttpContext context);

		public EmbeddedTextItem(Template template, string text, int sequence, int start) : base(text, sequence, start)
		{
			this.template = template;
			embeddedItems = new EmbeddedTextItems();
		}

		internal void ProcessChildItems(System.IO.DirectoryInfo processFolder, HttpContext context)
		{
			ProcessChildItems(processFolder, context, null);
		}

		internal void ProcessChildItems(System.IO.DirectoryInfo processFolder, HttpContext context, NameValueCollection passOnValues)
		{
			int offset = 0;

			foreach (EmbeddedTextItem embeddedItem in embeddedItems)
			{
				// Passed values only fill in missing attributes, so a child's own type attribute
				// wins.
				if (passOnValues != null)
				{
					foreach (string key in passOnValues.Keys)
					{
						if (embeddedItem.Attributes[key] == null)
						{
							embeddedItem.Attributes[key] = passOnValues[key];
						}
					}
				}
				if (offset < embeddedItem.Start)
				{
					context.Response.Write(body.Substring(offset, (embeddedItem.Start - offset)));
				}
				offset = embeddedItem.Start;
				embeddedItem.Process(processFolder, context);
				// Skips the whole matched text, tags included. Start is relative to this body: for
				// a body "ab<vm:x>..." with a child at 2, "ab" is written first.
				offset = (offset + embeddedItem.Text.Length);

			}
			if (offset < body.Length)
			{
				context.Response.Write(body.Substring(offset));
			}

		}

		internal EmbeddedTextItems EmbeddedItems
		{
			get
			{
				return embeddedItems;
			}
		}

		internal bool IsContainer
		{
			get
			{
				return isContainer;
			}
		}
		internal Template Template
		{
			get
			{
				return template;
			}
		}
	}
}

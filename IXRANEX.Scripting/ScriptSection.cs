/*
 * Parses one tagged section of script text into a body and a set of attributes. The text, sequence
 * number and start position are given at construction. The constructor stores them and runs the
 * parse at once, so the properties are ready as soon as the object exists.
 */
namespace IXRANEX.Scripting {
	using System;
	using System.Collections.Specialized;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Summary description for ScriptSection.
	/// </summary>
	public class ScriptSection {
		protected NameValueCollection attributes;
		protected string body;
		protected int sequence;
		protected int start;
		protected string text;

		public ScriptSection( string text, int sequence, int start) {
			this.text = text;
			this.sequence = sequence;
			this.start = start;
			ExtractParts();
		}

		protected void ExtractParts() {
			string expression = @"<vm:(\w*)\b";
			attributes = new NameValueCollection();
			Regex regex = new Regex( expression);
			// The first match only finds the tag name after the vm prefix. That name is put into
			// the engine's embedded expression, so the closing tag must carry the same name. If
			// either match fails, body stays null and attributes stays empty.
			Match match = regex.Match( text);
			if ( match.Success) {
				expression = ScriptingEngine.EmbeddedExpression.Replace( "<%typeName%>", match.Groups[1].Value);
				regex = new Regex( expression);
				match = regex.Match( text);
				if ( match.Success) {
					// For example, <vm:code a="1">x</vm:code> gives group 1 "code", group 3 body
					// "x" and group 2 the attribute text a="1".
					body = match.Groups[3].Value;
					regex = new Regex( "(\\S*)=\\\"([^\\\"]*?)\\\"");
					// Group 2 repeats and its pattern is greedy, so one capture may hold several
					// name="value" pairs; the inner NextMatch loop collects each of them. A
					// repeated name is added to the collection beside the earlier value rather
					// than replacing it.
					foreach ( Capture capture in match.Groups[2].Captures) {
						Match attributeMatch = regex.Match( capture.Value);
						while ( attributeMatch.Success) {
							attributes.Add( attributeMatch.Groups[1].Value, attributeMatch.Groups[2].Value);
							attributeMatch = attributeMatch.NextMatch();
						}
					}
				}
			}
		}

		public NameValueCollection	Attributes {
			get {
				return	attributes;
			}
		}

		public string Body {
			get {
				return	body;
			}
		}

		public int Sequence {
			get {
				return	sequence;
			}
		}

		public int Start {
			get {
				return	start;
			}
		}

		public string Text {
			get {
				return	text;
			}
		}
	}
}

/*
 * Holds query parameters as a case-insensitive map from each name to an array of its values, so
 * repeated names keep every value. Values are stored exactly as given, with no percent decoding.
 * They can be read, added or replaced, then written back out as ?name=value&... text.
 */
using System;
using System.Collections;
using System.Text;

namespace IXRANEX.Web
{
	public class QueryString
	{
		#region Private Variables

		private Hashtable	strings;

		#endregion

		#region Constructor(s)

		internal QueryString( string queryString )
		{
			strings				= new Hashtable( CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default );

			SetQueryString(queryString);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns null, not an empty array, for an absent name.
		/// </summary>
		public string[] this[string name]
		{
			get
			{
				string[]	values = null;
			
				if( strings.ContainsKey( name ) )
				{
					values	= (string[]) strings[name];
				}

				return values;
			}
		}
		#endregion
		
		#region Internal Methods

		/// <summary>
		/// Splits on &amp; and then on =, so "a=1&amp;a=2&amp;b" gives a = [1, 2] and b = [""].
		/// Empty parameters are skipped, and anything after a second = is dropped. Values are
		/// grouped first, so each name is stored once with all its values in order.
		/// </summary>
		internal void SetQueryString( string queryString )
		{
			strings.Clear();

			if( queryString != null )
			{
				string[]		parameters	= queryString.Split('&');

				Hashtable		valueLists	= new Hashtable(CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
		
				foreach( string parameter in parameters )
				{
					if( parameter.Length == 0 )
					{
						continue;
					}

					string[]	pieces		= parameter.Split('=');

					if( !valueLists.ContainsKey( pieces[0] ) )
					{
						valueLists.Add( pieces[0], new ArrayList() );
					}

					((ArrayList) valueLists[pieces[0]]).Add( (pieces.Length > 1) ? pieces[1] : "" );
				}
				
				ArrayList		keys		= new ArrayList(valueLists.Keys);

				foreach( string key in keys )
				{
					strings.Add( key, ((ArrayList) valueLists[key]).ToArray(typeof(string)) );
				}
			}
		}
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Appends by copying the current values into an array one element longer and storing it
		/// through Replace.
		/// </summary>
		public void Add( string name, string value )
		{
			string[]	values		= null;
			
			if( strings.ContainsKey(name) )
			{
				string[]	current		= (string[]) strings[name];
		
				values					= new string[current.Length + 1];

				for( int counter = 0; counter < current.Length; counter++ )
				{
					values[counter] = current[counter];
				}
			}
			else
			{
				values					= new string[1];
			}

			values[values.Length - 1] = value;

			Replace(name, values);
		}

		/// <summary>
		/// Hashtable.Add throws when the name is already present, unlike the single-value overload.
		/// </summary>
		public void Add( string name, string[] values )
		{
			strings.Add( name, values );
		}

		/// <summary>
		/// The order follows the Hashtable's enumeration, not insertion. An empty collection gives
		/// an empty string without a ?.
		/// </summary>
		public string GetFullQueryString()
		{
			StringBuilder		sb		= new StringBuilder(100);
			bool				first	= true;
			ArrayList			keys	= new ArrayList(strings.Keys);

			foreach( string name in keys )
			{
				string[]		value		= (string[]) strings[name];

				foreach( string val in value )
				{
					if( first )
					{
						sb.Append("?");
					}
					else
					{
						sb.Append("&");
					}

					sb.Append( name + "=" + val );

					first					= false;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Emits only the listed names, in the order given, and skips names that are absent.
		/// </summary>
		public string GetPartialQueryString( params string[] names )
		{
			StringBuilder		sb		= new StringBuilder(100);
			bool				first	= true;

			foreach( string name in names )
			{
				if( strings.ContainsKey(name) )
				{
					string[]	value		= (string[]) strings[name];

					foreach( string val in value )
					{
						if( first )
						{
							sb.Append("?");
						}
						else
						{
							sb.Append("&");
						}

						sb.Append( name + "=" + val );

						first					= false;
					}
				}
			}

			return sb.ToString();
		}

		public void Replace( string name, string value )
		{
			string[]	values	= new string[1];

			values[0]			= value;	
				
			Replace( name, values);
		}

		public void Replace( string name, string[] values )
		{
			if( strings.ContainsKey(name) )
			{
				strings[name] 			= values;
			}
			else
			{
				strings.Add( name, values );
			}
		}
		#endregion
	}
}

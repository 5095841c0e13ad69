using System;
using System.Text;
using System.Collections;

namespace CalnoVik.Web
{
  /// <summary>
  ///   The QueryString collection gives access to the query string passed by
  ///   the client in a normal non-case-sensitive manner.
  /// </summary>
  public class QueryString
  {
    private Hashtable strings;

    /// <summary>
    /// Initializes a new instance of the CalnoVik.Web.QueryString class 
    /// using the passed query string.
    /// </summary>
    /// <param name="queryString">
    /// A query string in the form of name1=value1&name2=value2.
    /// </param>
    internal QueryString(string queryString)
    {
      this.strings = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
      SetQueryString(queryString);
    }

    public string[] this[string name]
    {
      get
      {
        string[] value = null;
        if (strings.ContainsKey(name))
        {
          value = (string[]) strings[name];
        }
        return value;
      }
    }

    /// <summary>
    ///   Sets the query string from a full query string of the form
    ///   name1=value1&name2=value2.
    /// </summary>
    /// <param name="queryString">
    ///   The value to pass in for the query string.
    /// </param>
    internal void SetQueryString(string queryString)
    {
      this.strings.Clear();

      if (queryString != null)
      {
        string[] pairs = queryString.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

        Hashtable intermediateResults = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        string[] args;
        foreach (string s in pairs)
        {
          //A name without "=" has an empty value; a value may itself hold "=".
          args = s.Split(new char[] { '=' }, 2);
          if (!intermediateResults.ContainsKey(args[0]))
          {
            intermediateResults.Add(args[0], new ArrayList());
          }
          ((ArrayList) intermediateResults[args[0]]).Add(args.Length > 1 ? args[1] : "");
        }
        ArrayList keys = new ArrayList(intermediateResults.Keys);
        foreach (string key in keys)
        {
          this.strings.Add(key, 
            ((ArrayList) intermediateResults[key]).ToArray(Type.GetType("System.String")));
        }
      }
    }

    /// <summary>
    ///   Adds a single value to an already existing query string item.  If the
    ///   item does not already exist, creates one.  Works like ASP.NET in that it
    ///   will create a list of strings for the name parameter.
    /// </summary>
    /// <param name="name">
    ///   The name of the name/value pair to add the value to.  If it doesn't
    ///   exist, it is created.
    /// </param>
    /// <param name="value">
    ///   The value to add to the collection's indexed item.
    /// </param>
    public void Add(string name, string value)
    {
      string[] newValues = null;
      if (this.strings.ContainsKey(name))
      {
        string[] oldValues = (string[]) strings[name];
        newValues = new string[oldValues.Length + 1];
        for (int i = 0; i < oldValues.Length; i++)
        {
          newValues[i] = oldValues[i];
        }
      }
      else
      {
        newValues = new string[1];
      }
      newValues[newValues.Length - 1] = value;
      this.Replace(name, newValues);
    }

    /// <summary>
    ///   Adds a set of values to the collection for a given key.
    /// </summary>
    /// <param name="name">
    ///   The key to add the values to.
    /// </param>
    /// <param name="values">
    ///   the values to add.
    /// </param>
    public void Add(string name, string[] values)
    {
      this.strings.Add(name, values);
    }

    /// <summary>
    ///   Returns the entire query string suitable to be passed as a query 
    ///   string in an HTTP request.  includes the ?.
    /// </summary>
    /// <remarks>
    ///   The data is not URL encoded - it is the same as the data passed or 
    ///   data added.
    /// </remarks>
    /// <returns>
    ///   The query string.
    /// </returns>
    public string GetFullQueryString()
    {
      StringBuilder builder = new StringBuilder(100);
      bool first = true;

      ArrayList strings = new ArrayList(this.strings.Keys);
      foreach (string key in strings)
      {
        string[] keyVal = (string[]) this.strings[key];
        foreach (string val in keyVal)
        {
          if (first)
          {
            builder.Append("?");
          }
          else
          {
            builder.Append("&");
          }
          builder.Append(key + "=" + val);
          first = false;
        }
      }
      return builder.ToString();
    }

	  public string GetPartialQueryString(params string[] names) 
	  {
		  StringBuilder builder = new StringBuilder(100);
		  bool first = true;

		  foreach (string name in names) 
		  {
			  if (strings.ContainsKey(name)) 
			  {
				  string[] keyVal = (string[]) this.strings[name];
				  foreach (string val in keyVal)
				  {
					  if (first)
					  {
						  builder.Append("?");
					  }
					  else
					  {
						  builder.Append("&");
					  }
					  builder.Append(name + "=" + val);
					  first = false;
				  }
			  }
		  }
		  return builder.ToString();
	  }

    /// <summary>
    ///   Replace the value(s) of a given key with the passed value.
    /// </summary>
    /// <param name="name">
    ///   The key to replace the value(s) of.
    /// </param>
    /// <param name="value">
    ///   The new value.
    /// </param>
    public void Replace(string name, string value)
    {
      string[] values = new string[1];
      values[0] = value;
      this.Replace(name, values);
    }

    /// <summary>
    ///   Replace the value(s) of a given key with the passed value(s).
    /// </summary>
    /// <param name="name">
    ///   The key to replace the value(s) of.
    /// </param>
    /// <param name="values">
    ///   The new value(s).
    /// </param>
    public void Replace(string name, string[] values)
    {
      if (strings.ContainsKey(name))
      {
        this.strings[name] = values;
      }
      else
      {
        this.strings.Add(name, values);
      }
    }
  }
}

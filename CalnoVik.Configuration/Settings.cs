/*
 * Holds one settings element's attributes as name-value pairs, plus its name, description and
 * child list, and resolves values through a shared translator. The public GetValue overloads all
 * funnel into one private pipeline: existence check, placeholder translation unless raw, type
 * conversion, optional range check, then fallback to a default. A non-null default turns failures
 * that would throw into a returned default or an unchecked value. Replacing the child list raises
 * SettingChanged.
 */
using System;
using System.Collections.Specialized;
	
namespace CalnoVik.Configuration
{
	public sealed class Settings : NameValueCollection
	{		
		public Settings() : this(null, null)
		{
		}

		public Settings(string name) : this(name, null)
		{			
		}
			
		public Settings(string name, string description)
		{
			this.name = name;
			this.description = description;
			this.childList = new SettingsList();
		}
		
		public event SettingChangedEventHandler SettingChanged;
		private void OnSettingChanged(SettingChangedEventArgs e)
		{
			SettingChanged?.Invoke(this, e);
		}
		
		/// <summary>
		/// Overriding Get makes ordinary lookups return translated text, so a translator must be
		/// assigned before values are read.
		/// </summary>
		public override string Get(int index)
		{
			return this.translator.TranslateValue(base.Get(index));
		}

		public override string Get(string name)
		{
			return this.translator.TranslateValue(base.Get(name));
		}

		/// <summary>
		/// A null conversionType returns the string unchanged; a failed conversion yields null when
		/// a default exists, which lets GetValue substitute the default.
		/// </summary>
		private object ConvertValue(string value, Type conversionType, bool defaultExists, string indexerType, string indexerValue)
		{
			object valueConverted = null;
			
			if (conversionType == null)
			{
				valueConverted = value;
			}
			else
			{
				try
				{
					valueConverted = Convert.ChangeType(value, conversionType);
				}
				catch
				{	
					if (!defaultExists)
					{
						throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" having the value \"" + value + "\" is invalid because it is not of type " + conversionType.Name + ".");
					}
				}
			}
			
			return valueConverted;
		}			
		
		/// <summary>
		/// Example: a stored "abc" requested as int with default 80 fails conversion, leaves null
		/// and returns 80; a stored "8080" with bounds 1 and 65535 returns the int 8080.
		/// </summary>
		private object GetValue(string value, string indexerType, string indexerValue, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue)
		{
			object valueConverted = null;
			
			if (this.ValueExists(value, mustExist, (defaultValue != null), indexerType, indexerValue))
			{
				if (!rawValue)
				{
					value = this.translator.TranslateValue(value);
				}

				valueConverted = ConvertValue(value, conversionType, (defaultValue != null), indexerType, indexerValue);				

				// Zero for both bounds means no check, so a range of exactly 0 to 0 cannot be
				// requested; once either bound is nonzero, both apply.
				// A value that failed conversion is left to the default, and a value requested
				// without a type is checked as the string it is.
				if (valueConverted != null && (minValue != 0 || maxValue != 0))
				{
					this.ValidateRange(valueConverted, valueConverted.GetType(), minValue, maxValue, (defaultValue != null), indexerType, indexerValue);
				}
			}
			
			if (valueConverted == null && defaultValue != null)
			{
				// A string default is translated like a stored value unless raw output was asked
				// for; other defaults are returned as given.
				if (rawValue || defaultValue.GetType() != Type.GetType("System.String")) 
				{
					valueConverted = defaultValue;
				}
				else
				{
					valueConverted = this.translator.TranslateValue((string)defaultValue);
				}
			}

			return valueConverted;
		}
		
		private bool ValidateRange(object value, Type conversionType, double minValue, double maxValue, bool defaultExists, string indexerType, string indexerValue)
		{
			bool noConstraintViolations = true;		
			String violatedConstraint = null;
			
			// Strings are checked by length, and dates by days before and after now; for example,
			// bounds 7 and 30 accept dates from a week ago to a month ahead. Anything else is
			// compared as a double if it converts, and otherwise passes.
			switch (conversionType.FullName)
			{
				case "System.String":
					if (((string)value).Length < minValue)
					{
						violatedConstraint = "has less than the required " + minValue + " character(s).";
					}
					else if (((string)value).Length > maxValue)
					{
						violatedConstraint = "has more than the required " + maxValue + " character(s).";
					}
					break;
				case "System.DateTime":
					if ((DateTime)value < DateTime.Now.AddDays(-minValue))
					{
						violatedConstraint = "is less than " + minValue + " days ago.";
					}
					else if ((DateTime)value > DateTime.Now.AddDays(maxValue))
					{
						violatedConstraint = "is more than " + maxValue + " days from now.";
					}
					break; 
				default:
					bool isNumeric = true;
						
					try
					{
						Convert.ToDouble(value);
					}
					catch
					{
						isNumeric = false;
					}

					if (isNumeric)
					{
						if (Convert.ToDouble(value) < minValue)
						{
							violatedConstraint = "is less than the required value of " + minValue + ".";
						}				
						else if (Convert.ToDouble(value) > maxValue)
						{
							violatedConstraint = "is more than the required value of " + maxValue	+ ".";
						}
					}
					break;
			}

			noConstraintViolations = (violatedConstraint == null);
			// A violation throws only when there is no default; with a default, the result is
			// false and GetValue keeps the converted value.
			if (!noConstraintViolations && !defaultExists)
			{
				throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" having the value \"" + value + "\" is invalid because it " + violatedConstraint);
			}
			
			return noConstraintViolations;
		}
		
		/// <summary>
		/// Null means absent; absence throws only when the value is required and no default was
		/// given.
		/// </summary>
		private bool ValueExists(string value, bool mustExist, bool defaultExists, string indexerType, string indexerValue)
		{
			bool valueExists = (value != null);
			
			if (!valueExists)
			{
				if (mustExist && !defaultExists)
				{
					throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" is not present and is required.");
				}
			}

			return valueExists;
		}

		public object GetValue(int index)
		{
			return this.GetValue(index, false);
		}
			
		public object GetValue(int index, bool rawValue)
		{
			return this.GetValue(index, rawValue, false );
		}
		
		public object GetValue(int index, bool rawValue, bool mustExist)
		{
			return this.GetValue(index, rawValue, mustExist, null);
		}

		public object GetValue(int index, bool rawValue, bool mustExist, Type conversionType)
		{
			return this.GetValue(index, rawValue, mustExist, conversionType, 0, 0);
		}

		public object GetValue(int index, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue)
		{
			return this.GetValue(index, rawValue, mustExist, conversionType, minValue, maxValue, null);
		}
		
		public object GetValue(int index, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue)
		{
			// base.Get bypasses the translating override, so the rawValue flag alone decides
			// whether translation happens.
			return this.GetValue(base.Get(index), "index", index.ToString(), rawValue, mustExist, conversionType, minValue, maxValue, defaultValue);
		}
		
		public object GetValue(string name)
		{
			return this.GetValue(name, false);
		}
		
		public object GetValue(string name, bool rawValue)
		{
			return this.GetValue(name, rawValue, false );
		}
		
		public object GetValue(string name, bool rawValue, bool mustExist)
		{
			return this.GetValue(name, rawValue, mustExist, null);
		}
		
		public object GetValue(string name, bool rawValue, bool mustExist, Type conversionType)
		{
			return this.GetValue(name, rawValue, mustExist, conversionType, 0, 0);
		}
		
		public object GetValue(string name, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue)
		{
			return this.GetValue(name, rawValue, mustExist, conversionType, minValue, maxValue, null);
		}

		public object GetValue(string name, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue)
		{
			// Same as the index form, but error messages name the attribute instead of its
			// position.
			return this.GetValue(base.Get(name), "name", name, rawValue, mustExist, conversionType, minValue, maxValue, defaultValue);
		}

		/// <summary>
		/// Set by the manager or a parser when the Settings is attached to a tree.
		/// </summary>
		internal SettingsTranslator Translator
		{
			get
			{
				return this.translator;
			}
			set
			{
				this.translator = value;
			}
		}
		
		public SettingsList ChildList
		{
			get
			{
				return this.childList;
			}
			// Subscribers receive the new list and the one it replaces before the assignment takes
			// effect.
			set
			{
				if (value == null)
				{
					throw new Exception("The child SettingsList for Settings " + this.name + " cannot be null.");
				}

				this.OnSettingChanged(new SettingChangedEventArgs(value, this.childList));
				this.childList = value;
			}
		}
		
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		
		private string name;
		private SettingsList childList;
		private SettingsTranslator translator;
		private string description;
	}
}

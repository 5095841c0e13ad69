/*
 * Holds one named group of string values, keyed by name or position, with a description and a list
 * of child groups. Every read goes through a translator supplied from outside, which swaps
 * placeholders in the stored text. The GetValue overloads all funnel into one private pipeline. It
 * checks the value exists, translates it unless raw is asked for, converts it to the requested
 * type, checks its range, then falls back to the default. Failures throw unless a default is
 * given. Replacing the child list raises SettingChanged with both the new and the old list.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace IXRANEX.Configuration {
	public sealed class Settings : NameValueCollection {
        private string name;
        /// <summary>
        /// Created empty by the constructor, so a new group always starts with a child list.
        /// </summary>
        private SettingsList childList;
        /// <summary>
        /// Shared with other groups and assigned through Translator; it is null until then, and
        /// Get, GetValue translation and string defaults all call into it.
        /// </summary>
        private SettingsTranslator translator;
        private string description;
        private SettingChangedEventHandler SettingChangedEvent;
		#region Constructors

		public Settings() : this(null, null) {}
        public Settings( string name ) : this( name, null ) {}
        public Settings( string name, string description ) {
            this.name = name;
            this.description = description;
            this.childList = new SettingsList();
        }
        #endregion
        #region Events

        /// <summary>
        /// Add and remove are marked Synchronized, so they lock on this instance while changing the
        /// handler chain.
        /// </summary>
        public event SettingChangedEventHandler SettingChanged {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                SettingChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                SettingChangedEvent -= value;
            }
        }

        /// <summary>
        /// Raises the event with this group as sender and does nothing when no handler is attached.
        /// </summary>
        private void OnSettingChanged( SettingChangedEventArgs e ) {
            if (SettingChangedEvent != null) { SettingChangedEvent( this, e ); }
        }
        #endregion
        #region Accessors

        /// <summary>
        /// Both overrides hand the stored text to the translator, so plain reads return the
        /// translated form; GetValue reads base.Get instead so rawValue can bypass translation.
        /// </summary>
        public override string Get( int index ) { return( this.translator.TranslateValue( base.Get( index ) ) ); }
		public override string Get( string name ) { return( this.translator.TranslateValue( base.Get( name ) ) ); }

        /// <summary>
        /// With no target type the string is returned as is. When Convert.ChangeType fails, the
        /// error is swallowed only if a default exists, which leaves null so GetValue falls back to
        /// that default; otherwise it throws, naming the key and the type.
        /// </summary>
        private object ConvertValue( string value, Type conversionType, bool defaultExists, string indexerType, string indexerValue ) {
            object result = null;
            if (conversionType == null) {
                result = value;
            } else {
                try {
                    result = Convert.ChangeType( value, conversionType );
                } catch {
                    if (!defaultExists) {
                        throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" having the value \"" + value +
                                "\" is invalid because it is not of type " + conversionType.Name + ".");
                    }
                }
            }
			return( result );
		}
		/// <summary>
		/// indexerType and indexerValue only label error messages, as index "3" or name "Port". A
		/// missing value skips translation, conversion and range checks and leaves the result null.
		/// </summary>
		private object GetValue( string value, string indexerType, string indexerValue, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue ) {
			object result = null;
			if (ValueExists( value, mustExist, defaultValue != null, indexerType, indexerValue )) {
                if (!rawValue) { value = this.translator.TranslateValue( value ); }
                result = ConvertValue( value, conversionType, defaultValue != null, indexerType, indexerValue );
                // A range check runs only when either bound is nonzero, and then both bounds
                // apply; 0 and 0 means no range. An out-of-range value is dropped so the default
                // applies.
                if (result != null && (minValue != 0 || maxValue != 0) && !ValidateRange( result, conversionType, minValue, maxValue, defaultValue != null, indexerType, indexerValue )) { result = null; }
            }
            // The default is used whenever the result is still null, whether the value was missing,
            // failed to convert or was out of range. A string default is translated like a stored
            // value unless rawValue is set, and other defaults are returned unchanged.
            if (result == null && defaultValue != null) {
                if (rawValue || defaultValue.GetType() != Type.GetType("System.String")) {
                    result = defaultValue;
                } else {
                    result = this.translator.TranslateValue( (string)defaultValue );
                }
            }
			return(result);
        }
        /// <summary>
        /// Bounds mean different things by type: character counts for strings, days around the
        /// current time for DateTime, and plain numeric limits otherwise.
        /// </summary>
        private bool ValidateRange( object value, Type conversionType, double minValue, double maxValue, bool defaultExists, string indexerType, string indexerValue ) {
            bool valid = true;
            string valueRange = null;
            switch ((conversionType == null) ? "System.String" : conversionType.FullName) {
                case "System.String":
                    if (((string)value).Length < minValue) {
                        valueRange = "has less than the required " + minValue.ToString() + " character(s).";
                    } else if (((string)value).Length > maxValue) {
                        valueRange = "has more than the required " + maxValue.ToString() + " character(s).";
                    }
                    break;
                case "System.DateTime":
                    // minValue counts days back from now and maxValue counts days ahead; with
                    // minValue 30 and maxValue 7, a date 40 days ago or 10 days ahead fails.
                    if ((DateTime)value < DateTime.Now.AddDays(-minValue)) {
                        valueRange = "is less than " + minValue.ToString() + " days ago.";
                    } else if ((DateTime)value > DateTime.Now.AddDays(maxValue)) {
                        valueRange = "is more than " + maxValue.ToString() + " days from now.";
                    }
                    break;
                default:
                    bool isNumber = true;
                    try { Convert.ToDouble(value); } catch { isNumber = false; }
                    if (isNumber) {
                        if (Convert.ToDouble(value) < minValue) {
                            valueRange = "is less than the required value of " + minValue.ToString() + ".";
                        } else if (Convert.ToDouble(value) > maxValue) {
                            valueRange = "is more than the required value of " + maxValue.ToString() + ".";
                        }
                    }
                    break;
            }
            valid = valueRange == null;
            // An out-of-range value throws only when no default exists; otherwise the method just
            // returns false.
            if (!valid && !defaultExists) {
                throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" having the value \"" + value.ToString() +
                    "\" is invalid because it " + valueRange);
            }
            return valid;
        }
        /// <summary>
        /// Returns whether the value is non-null, throwing only when it is missing, required and
        /// has no default.
        /// </summary>
        private bool ValueExists( string value, bool mustExist, bool defaultExists, string indexerType, string indexerValue ) {
            bool exists = value != null;
            if (!exists) {
                if (mustExist && !defaultExists) {
                    throw new Exception("The requested setting for " + indexerType + " \"" + indexerValue + "\" is not present and is required.");
                }
            }
			return( exists );
		}

        /// <summary>
        /// The shorter overloads fill the remaining arguments with false, null and zero bounds,
        /// which turns off each optional step.
        /// </summary>
        public object GetValue( int index ) { return( this.GetValue( index, false, false, null, 0, 0, null ) ); }
        public object GetValue( int index, bool rawValue ) { return( this.GetValue( index, rawValue, false, null, 0, 0, null ) ); }
        public object GetValue( int index, bool rawValue, bool mustExist ) { return( this.GetValue( index, rawValue, mustExist, null, 0, 0, null ) ); }
        public object GetValue( int index, bool rawValue, bool mustExist, Type conversionType ) { return( this.GetValue( index, rawValue, mustExist, conversionType, 0, 0, null ) ); }
        public object GetValue( int index, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue ) { return( this.GetValue( index, rawValue, mustExist, conversionType, minValue, maxValue, null ) ); }
        public object GetValue( int index, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue ) {
            // Reads the raw stored text through base.Get so translation happens once, inside the
            // pipeline, and only when rawValue is false.
            return( GetValue( base.Get( index ), "index", index.ToString(), rawValue, mustExist, conversionType, minValue, maxValue, defaultValue ) );
        }
		public object GetValue( string name ) { return( this.GetValue( name, false, false, null, 0, 0, null ) ); }
        public object GetValue( string name, bool rawValue ) { return( this.GetValue( name, rawValue, false, null, 0, 0, null ) ); }
        public object GetValue( string name, bool rawValue, bool mustExist ) { return( this.GetValue( name, rawValue, mustExist, null, 0, 0, null ) ); }
        public object GetValue( string name, bool rawValue, bool mustExist, Type conversionType ) { return( this.GetValue( name, rawValue, mustExist, conversionType, 0, 0, null ) ); }
        public object GetValue( string name, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue ) { return( this.GetValue( name, rawValue, mustExist, conversionType, minValue, maxValue, null ) ); }
        public object GetValue( string name, bool rawValue, bool mustExist, Type conversionType, double minValue, double maxValue, object defaultValue ) {
            return( this.GetValue( base.Get( name ), "name", name, rawValue, mustExist, conversionType, minValue, maxValue, defaultValue ) );
        }

        internal SettingsTranslator Translator {
            set { this.translator = value; }
            get { return (this.translator); }
        }
        public SettingsList ChildList {
            set {
                if (value == null) { throw new Exception("The child SettingsList for Settings " + name + " cannot be null."); }
                // The event fires before the assignment, with the new list as the current one and
                // the existing list as previous, so handlers see both while the old list is still
                // in place.
                OnSettingChanged( new SettingChangedEventArgs( value, this.childList ) );
                this.childList = value;
            }
            get { return (this.childList); }
        }
        public string Description {
            set { description = value; }
            get { return (this.description); }
        }
		public string Name {
            set { name = value; }
            get { return (this.name); }
		}
		#endregion
	}
}

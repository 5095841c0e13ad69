/*
 * Holds a theme name fixed at construction and one value of any type that callers may read and
 * replace at will.
 */
namespace IXRANEX.Scripting {
	/// <summary>
	/// Summary description for Current.
	/// </summary>
	public class Current {

		private object holdValue = null;
		private string themeName = null;

		public Current( string themeName) {
			this.themeName = themeName;
		}

		public string ThemeName {
			get {
				return themeName ;
			}
		}
		
		public object HoldValue {
			get {
				return holdValue;
			}
			set {
				holdValue = value;
			}
		}
	}
}

/*
 * Carries one compiler error from the script engine to subscribers of the compiler error event,
 * through the delegate declared below.
 */
namespace IXRANEX.Scripting {
	using System;
	using Microsoft.Vsa;

	public class CompilerErrorEventArgs : EventArgs {
		private readonly IVsaError error;

		public CompilerErrorEventArgs( IVsaError error) {
			this.error = error;
		}
		
		public IVsaError Error {
			get {
				return error;
			}
		}
	}

	public delegate void CompilerErrorEventHandler( object sender, CompilerErrorEventArgs e);
}

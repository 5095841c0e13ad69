/*
 * Declares HTTP status codes, each member valued at its numeric code, and handler signatures for
 * stream written and closed events.
 */
namespace CalnoVik.Web {
	public enum StatusCode {
		OK = 200,
		NoContent = 204,
		PartialContent = 206,
		ObjectMoved = 302,
		NotModified = 304,
		BadRequest = 400,
		Unauthorized = 401,
		Forbidden = 403,
		NotFound = 404,
		InternalError = 500
	}

	internal delegate void StreamWrittenEventHandler(object sender, StreamWrittenArgs e);
	internal delegate void StreamClosedEventHandler(object sender, StreamClosedArgs e);
}

/*
 * Groups an integer status code, a SimpleJSON object payload and a BackendRequestType value.
 */
using SimpleJSON;

public class ApiResponse
{
	public int StatusCode;

	public JSONObject Payload;

	public BackendRequestType Options;
}

/*
 * Groups a SimpleJSON object, a CallResult and two strings that start empty rather than null.
 */
using SimpleJSON;

public class RequestData2
{
    public JSONObject JsonBody;

    public CallResult Processor;

    public string FirstText = "";

    public string SecondText = "";
}

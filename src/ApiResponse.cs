/// <summary>
/// Maps a parsed JSON reply's success, message and data keys onto fields; AuthResponse then builds
/// a User from data, but only when success is true.
/// </summary>
public class ApiResponse
{
    public bool success;
    public string message;
    public JSONObject data;

    public ApiResponse()
    {
        success = false;
        message = string.Empty;
        data = null;
    }

    public ApiResponse(JSONObject obj)
    {
        for (int i = 0; i < obj.list.Count; i++)
        {
            string k = (string)obj.keys[i];
            JSONObject v = (JSONObject)obj.list[i];
            if (k == "success")
            {
                success = v.b;
            }
            else if (k == "message")
            {
                message = v.str;
            }
            else if (k == "data")
            {
                data = v;
            }
        }
    }
}

public class AuthResponse : ApiResponse
{
    public User user;

    public AuthResponse(JSONObject obj) : base(obj)
    {
        // On a failed reply user stays null, so callers must check success before reading it.
        if (!success)
        {
            return;
        }
        user = new User(data);
    }
}

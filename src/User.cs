using SimpleJSON;

/// <summary>
/// The signed-in player's data, read from the server's user/init_load reply.
/// </summary>
public class User
{
    public string UserID;

    public User(JSONNode data)
    {
        UserID = data["user_id"].AsString;
    }
}

/// <summary>
/// The game server's status numbers.
/// </summary>
public static class StatusCode
{
    public const int SUCCESS = 0;
    public const int CONNECTION_ERROR = 1;
    public const int INVALID_SESSION = 2;
    public const int INVALID_RECEIPT = 3;
    public const int NOT_FOUND = 4;
}

public class StatusData
{
    public int status_no;
    public string message;
}

/// <summary>
/// The server's answer: its status, and the response itself as base64-encoded JSON.
/// </summary>
public class HttpResponse
{
    public StatusData status_data = new StatusData();
    public string response;

    public bool IsSuccess()
    {
        return status_data.status_no == StatusCode.SUCCESS;
    }

    public string GetDecodedResponse()
    {
        return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(response));
    }
}

public class SessionResponse
{
    public string session_token;
    public string player_key;
    public string refresh_token;
}

/// <summary>
/// The chapters an accepted receipt unlocks.
/// </summary>
public class IAPResponse
{
    public string[] chapters;
}

/// <summary>
/// A store receipt not yet sent to the game's server.
/// </summary>
public class IAPReceiptData
{
    public string productid;
    public string receiptdata;
    public string signature;
}

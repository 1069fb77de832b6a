using UnityEngine;

/// <summary>
/// Keeps the sign-in token across starts, so sign-out can send the token that sign-in received.
/// </summary>
public static class SecureTokenManager
{
    const string AuthTokenKey = "AuthToken";

    public static void SaveAuthToken(string token)
    {
        PlayerPrefs.SetString(AuthTokenKey, token);
    }

    public static string LoadAuthToken()
    {
        return PlayerPrefs.GetString(AuthTokenKey, "");
    }
}

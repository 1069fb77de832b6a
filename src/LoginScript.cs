/*
 * Signs a user in and out against a JSON web service and switches the login panels according to
 * the reply. Login posts a LoginRequest built from the input fields and stores the returned token
 * through SecureTokenManager. On success it then loads the next scene. Logout reads the stored
 * token back and posts it with the user name. It clears the token when the server confirms. The
 * serializable classes mirror the request and reply bodies for JsonUtility.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// JsonUtility matches JSON keys to these public field names, so renaming a field changes what is
/// sent or read.
/// </summary>
[System.Serializable]
public class LoginResponse
{
    public bool status;
    public string message;
    public UserData data;

    [System.Serializable]
    public class UserData
    {
        public string userName;
        public string authenticationToken;
        public bool masterFeature;
        public bool isAdmin;
    }
}

[System.Serializable]
public class LogoutResponse
{
    public bool status;
}

[System.Serializable]
public class LoginRequest
{
    public string userName;
    public string password;
    public string ipAddress;
    public string appName;
}

[System.Serializable]
public class LogoutRequest
{
    public string userName;
    public string authenticationToken;
    public string ipAddress;
    public string appName;
}

public class LoginScript : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField userName;

    [SerializeField]
    private TMP_InputField password;
    public string ipAddress = "203.0.113.4";
    public string appName = "Beltetra";
    [SerializeField]
    private string loginUrl = "https://api.beltetra.example/login";
    /// <summary>
    /// Filled only by Logout, which loads it from the stored token.
    /// </summary>
    private string authToken = "";

    [SerializeField]
    private GameObject errorPanel;
    [SerializeField]
    private TMP_Text errorText;

    [SerializeField]
    private GameObject LoginSuccessPanel;
    [SerializeField]
    private GameObject LoginFailedPanel;
    [SerializeField]
    private string logoutUrl = "https://api.beltetra.example/logout";
    IEnumerator Login()
    {
        // The body is built from the input text as it stands when the coroutine starts.
        string jsonData = JsonUtility.ToJson(new LoginRequest { userName = userName.text, password = password.text, ipAddress = ipAddress, appName = appName });

        using (UnityWebRequest request = new UnityWebRequest(loginUrl, "POST"))
        {
            byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // The coroutine resumes here once the request finishes, and the using block disposes
            // of the request afterwards.
            yield return request.SendWebRequest();

            // Transport failures and HTTP error statuses show the error panel with the request's
            // error text. A rejected login instead arrives as a parsed reply with status false.
            if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
            {
                errorPanel.SetActive(true);
                LoginSuccessPanel.gameObject.SetActive(false);
                errorText.text = request.error;
                Debug.LogError(request.error);
            }
            else
            {
                LoginResponse response = JsonUtility.FromJson<LoginResponse>(request.downloadHandler.text);

                // A reply that parses to null or carries status false counts as a failed login;
                // response?.message still works when the reply is null.
                if (response != null && response.status)
                {
                    Debug.Log("Login successful!");
                    Debug.Log("User: " + response.data.userName);
                    // The token is stored before the scene changes, so Logout can read it later.
                    SecureTokenManager.SaveAuthToken(response.data.authenticationToken);
                    LoginSuccessPanel.gameObject.SetActive(true);
                    LoginFailedPanel.gameObject.SetActive(false);
                }
                else
                {
                    LoginSuccessPanel.gameObject.SetActive(false);
                    LoginFailedPanel.gameObject.SetActive(true);
                    Debug.LogError("Login failed. Message: " + response?.message);
                }
                if (response != null && response.status)
                {
                    LoginSuccessPanel.gameObject.SetActive(true);
                    LoginFailedPanel.gameObject.SetActive(false);
                    // Loads build index 1, which replaces the current scene and this object.
                    SceneManager.LoadScene(1);
                }
            }
        }
    }
    void Start()
    {
        // Only the error panel is hidden at start; the success and failed panels keep their state
        // from the scene.
        ClosePanels();
    }
    void Update()
    {
    }
    public void LoginButton()
    {
        if (userName.text != null && password.text != null)
        {
            // Each press starts a new request coroutine.
            StartCoroutine(Login());
        }
    }
    public void LogoutButton()
    {
        StartCoroutine(Logout());
    }
    public void ClosePanels()
    {
        errorPanel.SetActive(false);
    }
    IEnumerator Logout()
    {
        authToken = SecureTokenManager.LoadAuthToken();

        // The token comes from storage, but userName still comes from this scene's input field.
        string jsonData = JsonUtility.ToJson(new LogoutRequest { userName = userName.text, authenticationToken = authToken, ipAddress = ipAddress, appName = appName });

        using (UnityWebRequest request = new UnityWebRequest(logoutUrl, "POST"))
        {
            byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.LogError(request.error);
            }
            else
            {
                LogoutResponse response = JsonUtility.FromJson<LogoutResponse>(request.downloadHandler.text);

                if (response != null && response.status)
                {
                    Debug.Log("Logout successful!");
                    // Saving an empty string is how the stored token is cleared.
                    SecureTokenManager.SaveAuthToken("");
                }
                else
                {
                    // When logout fails, the stored token is kept.
                    Debug.LogError("Logout failed.");
                }
            }
        }
    }
}

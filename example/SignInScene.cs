// Scene 0, the sign-in screen, built in code as a designer would lay it out in the editor.
using UnityEngine;
using static Designer;

public static class SignInScene
{
    public static void Build(string server)
    {
        Make<UnityEngine.EventSystems.EventSystem>("EventSystem");
        var canvas = Obj("SignIn");
        Text("Title", canvas, "Sign in");
        var login = Make<LoginScript>("LoginScript", canvas);
        var error = Obj("ErrorPanel", canvas);
        Set(login, "userName", Input("UserName", canvas));
        Set(login, "password", Input("Password", canvas));
        Button("Login", canvas, login.LoginButton, "Login");
        Set(login, "errorPanel", error);
        Set(login, "errorText", Text("ErrorText", error));
        Button("CloseError", error, login.ClosePanels, "Close");
        var success = Obj("LoginSuccessPanel", canvas, false);
        Set(login, "LoginSuccessPanel", success);
        Text("LoginSuccessText", success, "Signed in");
        var failed = Obj("LoginFailedPanel", canvas, false);
        Set(login, "LoginFailedPanel", failed);
        Text("LoginFailedText", failed, "Wrong user name or password");
        SetServer(login, server);
    }

    /// <summary>Points the sign-in script at the account server that the setting names.</summary>
    public static void SetServer(LoginScript login, string server)
    {
        Set(login, "loginUrl", server.TrimEnd('/') + "/login");
        Set(login, "logoutUrl", server.TrimEnd('/') + "/logout");
    }
}

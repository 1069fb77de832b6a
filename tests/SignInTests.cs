// Job 1: sign in, a wrong password, the server down, closing the error, sign out; against the
// sign-in server stand-in, started on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public sealed class SignInServer : IDisposable
{
    public readonly string Address;
    readonly Process process;

    public SignInServer()
    {
        // Port 0 makes the OS pick a free loopback port; the probe is stopped at once so the
        // server process can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Address = $"http://127.0.0.1:{port}";
        var dll = Path.Combine(AppContext.BaseDirectory, "SignInServer.dll");
        // Starts the server DLL from the test output folder on that port with two accounts; the
        // second password holds a quote and a backslash, escaped for the command line.
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --user alice:secret --user \"bob:my\\\"pass\\1\"") { RedirectStandardOutput = true });
        // Blocks until the server's first output line starts with "listening", so tests never send
        // requests before it is ready.
        Assert.StartsWith("listening", process.StandardOutput.ReadLine());
        // The remaining output is drained in the background so a full pipe cannot stall the
        // server.
        process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
    }

    public void Dispose() => process.Kill();
}

/// <summary>
/// As a class fixture, one server instance serves every test in the class, and it is killed once
/// they have all run.
/// </summary>
public class SignInTests : GameTest, IClassFixture<SignInServer>
{
    /// <summary>
    /// Each test gets a fresh instance that opens scene 0 and runs one frame before any clicks.
    /// </summary>
    public SignInTests(SignInServer server) : base(server.Address)
    {
        SceneManager.Open(0);
        host.Frame();
    }

    /// <summary>
    /// Waits three seconds for the server's reply and returns the command output.
    /// </summary>
    string SignIn(string password, string user = "alice") => Run("click UserName", "type " + user, "click Password", "type " + password, "click Login", "wait 3");

    [Fact]
    public void GoodAccountReachesTheMainMenu()
    {
        SignIn("secret");
        Assert.Equal(1, SceneManager.activeSceneIndex);
        Assert.NotNull(host.Find("Addition"));
        Assert.NotEqual("", PlayerPrefs.GetString("AuthToken"));
        NoErrors();
    }

    [Fact]
    public void PasswordWithAQuoteAndABackslashSignsIn()
    {
        SignIn("my\"pass\\1", "bob");
        Assert.Equal(1, SceneManager.activeSceneIndex);
        NoErrors();
    }

    [Fact]
    public void WrongPasswordShowsTheFailedPanelAndStays()
    {
        SignIn("guess");
        Assert.Equal(0, SceneManager.activeSceneIndex);
        Assert.NotNull(host.Find("LoginFailedPanel"));
        Assert.Null(host.Find("LoginSuccessPanel"));
        Assert.Equal("", PlayerPrefs.GetString("AuthToken"));
    }

    [Fact]
    public void SignOutIsAcceptedOnceForTheSavedToken()
    {
        SignIn("secret");
        Run("click Logout", "wait 0.1");
        NoErrors();
        Run("click Logout", "wait 0.1");
        // The token is accepted by the first sign-out only; the second logs exactly this one
        // error.
        Assert.Equal(new[] { "Logout failed." }, UnityEngine.Debug.errors);
    }
}

public class ServerDownTests : GameTest
{
    /// <summary>
    /// Points at a loopback port that refuses connections, as the error text asserted below shows.
    /// </summary>
    public ServerDownTests() : base("http://127.0.0.1:9")
    {
        SceneManager.Open(0);
        host.Frame();
    }

    [Fact]
    public void ServerDownShowsTheRequestErrorUntilClosed()
    {
        Run("click UserName", "type alice", "click Password", "type secret", "click Login", "wait 1");
        Assert.Contains("ErrorText: Cannot connect to destination host", host.Show());
        Assert.Equal(0, SceneManager.activeSceneIndex);
        Assert.Equal("clicked CloseError", Run("click CloseError"));
        Assert.Null(host.Find("ErrorPanel"));
    }
}

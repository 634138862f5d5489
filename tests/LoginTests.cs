/*
 * Checks register, login and the account cache against a local account server. Each test instance
 * starts its own server and publishes the server's port through GAME_SERVER_PORT, while the module
 * initializer points GAME_SERVER at 127.0.0.1. Each test boots the player on a fresh temp folder
 * through Start, drives the Login page with Send, and waits with Until, because answers arrive on
 * the server's threads. Results are read from UI texts, the loaded scene, and
 * AccountCache.pelvitix under the data folder; Dispose stops the server.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Incoming.Script;
using Incoming.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

// The start goes FileCheck, Login, StartMenu; the Login page talks to the account server stand-in on a free local port.
public class LoginTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder and no cache
    /// carries over from another test.
    /// </summary>
    private readonly string data = Path.Combine(Path.GetTempPath(), "login-" + Path.GetRandomFileName());
    private readonly string accounts = Path.GetTempFileName();
    /// <summary>
    /// The stored and cached form of bob's password; the tests compare against this hash, never
    /// against the plain text.
    /// </summary>
    private readonly string md5 = Cryption.EncodingMD5("secret");
    private readonly AccountServer server;
    private Player player;

    // No boot of this assembly dials the address that the code names: the game's setting points at this machine.
    [ModuleInitializer]
    internal static void PointAtThisMachine()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1");
    }

    public LoginTests()
    {
        // Port 0 leaves the choice to the system, so the real port is only known from server.port
        // after Start, which is why the variable is set after that call.
        server = new AccountServer(accounts, 0);
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.port.ToString());
        // One account, bob, in the name:hash line form; amy has no line until the register test
        // creates one.
        File.WriteAllText(accounts, "bob:" + md5 + "\n");
    }

    public void Dispose()
    {
        server.Stop();
    }

    [Fact]
    public void RegisterMakesAnAccountOnlyOnce()
    {
        Start();
        // Commands take the form name_password; the second register with the same name must be
        // refused even though the password differs.
        Send("register=amy_pass");
        Until(() => Text("Window/textTitle") == "Yeah!");
        Send("register=amy_other");
        Until(() => Text("Window/textTitle") == "No!");
        Assert.Contains("AccountExists", Text("Window/textMessageOfNoIcon"));
    }

    [Fact]
    public void LoginChecksThePasswordAndCachesTheAccount()
    {
        Start();
        Send("login=bob_wrong");
        // The failure title is matched exactly, capitals included, so "NO!" here and "No!" for the
        // register refusal are different texts.
        Until(() => Text("Window/textTitle") == "NO!");
        Send("login=bob_secret");
        Until(() => Application.loadedLevelName == "StartMenu");
        // A successful login writes the header line, selected index 0 and bob's hash line, never
        // the plain password.
        Assert.Equal(new[] { "Account:PasswordMD5", "Selected:0", "bob:" + md5 }, PELVITIXReader.readPELVITIXFile(data + "/PELVITIX/AccountCache.pelvitix"));
    }

    [Fact]
    public void QuickLoginOfflineOpensTheStartMenu()
    {
        // Stopped before boot, so quick login has no server to reach.
        server.Stop();
        Start();
        Send("quicklogin=@");
        Until(() => Application.loadedLevelName == "StartMenu");
    }

    [Fact]
    public void QuickLoginWithTheCachedAccount()
    {
        Start();
        Send("addcache=bob_" + md5);
        Send("quicklogin=@");
        // Boots again on the same data folder so the Login page reads back the cache that addcache
        // wrote.
        Start();
        Assert.Equal("bob", Text("Accounts/textCurSelectedAccount"));
        Send("quicklogin=~");
        Until(() => Application.loadedLevelName == "StartMenu");
    }

    [Fact]
    public void SelectAndRemoveCachedAccounts()
    {
        Start();
        Send("addcache=bob_" + md5);
        Send("addcache=amy_" + md5);
        Send("quicklogin=@");
        Start();
        Assert.Equal(2, player.ScreenLines().FindAll(l => l.EndsWith("textMain: bob") || l.EndsWith("textMain: amy")).Count);
        Send("selectcache=1");
        Assert.Equal("amy", Text("Accounts/textCurSelectedAccount"));
        // After amy at index 1 is selected, removing index 0 drops bob, leaving a single listed
        // account.
        Send("removecache=0");
        Assert.Single(player.ScreenLines().FindAll(l => l.Contains("textMain: ")));
        Send("quicklogin=@");
        Until(() => Application.loadedLevelName == "StartMenu");
        // With bob gone, amy moves to index 0, hence Selected:0.
        Assert.Equal(new[] { "Account:PasswordMD5", "Selected:0", "amy:" + md5 }, PELVITIXReader.readPELVITIXFile(data + "/PELVITIX/AccountCache.pelvitix"));
    }

    // Boots the player on this test's data folder and runs the start until the Login page is up.
    private void Start()
    {
        player = Player.Boot(data);
        Until(() => Application.loadedLevelName == "Login");
    }

    private void Send(string _command)
    {
        player.Run("send " + _command);
    }

    // Runs frames until the condition holds: the server answers in real time, on its own threads.
    private void Until(Func<bool> _condition)
    {
        // At most 3000 one-frame steps, each with a 1 ms sleep; the final assert reports a
        // condition that never held.
        for (int i = 0; i < 3000 && !_condition(); i++)
        {
            player.Frames(1);
            Thread.Sleep(1);
        }
        Assert.True(_condition());
    }

    private static string Text(string _path)
    {
        return GameObject.Find("Canvas/" + _path).GetComponent<Text>().text;
    }
}

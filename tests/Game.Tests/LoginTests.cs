/*
 * Runs the sign-in, data and market flows of LoginScene against a StubServer on a loopback port,
 * reached through a GAME_HOSTS mapping that is set before the trial is accepted. GAME_AUTO_LOGIN
 * is 0, so stored credentials do not sign in by themselves until a test sets it to 1. Screens are
 * driven by command strings, with 2.1-second waits between screen changes and a few frames for
 * server replies. Dispose restores the environment and reachability, stops the server, then
 * deletes the folder.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>LoginScene against the server stand-in on a free loopback port.</summary>
    public class LoginTests : GameTest
    {
        /// <summary>
        /// Port 0 picks a free port, read back through Port. As a field initialiser it runs before
        /// the base constructor starts the game.
        /// </summary>
        readonly StubServer.Running m_Server = StubServer.Start(0);
        /// <summary>
        /// The previous mapping is kept so Dispose can put it back.
        /// </summary>
        readonly string m_Hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");

        public LoginTests() : base(false)
        {
            Environment.SetEnvironmentVariable("GAME_HOSTS", "demoapi.example=127.0.0.1:" + m_Server.Port);
            Environment.SetEnvironmentVariable("GAME_AUTO_LOGIN", "0");
            AcceptTrial();
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_HOSTS", m_Hosts);
            Environment.SetEnvironmentVariable("GAME_AUTO_LOGIN", null);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            m_Server.Dispose();
            base.Dispose();
        }

        static void Run(params string[] lines) { foreach (string l in lines) Host.Game.Do(l); }

        /// <summary>Context-menu items, each with a frame for the server's answer to be read.</summary>
        static void Menu(params string[] items) { foreach (string i in items) Run("menu " + i, "frames 1"); }

        // Opens LoginScene unless the licence just did (BackendManager kept from an earlier visit)
        // and waits for the Login screen.
        static void OpenLogin()
        {
            // After the licence the scene may already be LoginScene; 2.1 seconds let the Login
            // screen appear.
            if (Scene != "LoginScene") Run("scene LoginScene");
            Run("seconds 2.1");
        }

        static void Register(string email)
        {
            OpenLogin();
            // Signs up through the form, then three frames let the server's reply move the game
            // on.
            Run("click SignUp", "seconds 2.1", "type Email " + email, "type Name Ada", "type Password secret", "click Submit", "frames 3");
        }

        /// <summary>
        /// Gives null when the element is absent rather than throwing.
        /// </summary>
        static string Shown(string name) { return Host.Game.Find(name)?.GetComponent<TMPro.TextMeshProUGUI>().text; }

        [Fact]
        public void RegisterSavesTokenThenNextRunLogsInByItself()
        {
            Register("ada@colony.example");
            Assert.Equal("MainMenuScene", Scene);
            // Registering stores the credentials as JSON in PlayerPrefs, including the token the
            // live backend holds.
            UserCredentials saved = JsonUtility.FromJson<UserCredentials>(PlayerPrefs.GetString("UserCredentials"));
            Assert.False(string.IsNullOrEmpty(saved.api_token));
            Assert.Equal(saved.api_token, BackendManager.Instance.userCredentials.api_token);
            Assert.Equal(("Ada", "ada@colony.example", "secret"), (saved.playerDetails.name, saved.playerDetails.email, saved.playerDetails.password));

            Environment.SetEnvironmentVariable("GAME_AUTO_LOGIN", "1");
            Host.Game.Start(m_Dir);
            AcceptTrial();
            Run("frames 3");
            Assert.Equal("MainMenuScene", Scene);
            // A restart with auto-login on reaches the main menu by itself, and the changed token
            // shows a new login was made.
            Assert.NotEqual(saved.api_token, BackendManager.Instance.userCredentials.api_token);
        }

        [Fact]
        public void WrongPasswordAndForgotShowTheServersMessageThenOkBackToLogin()
        {
            Register("ada@colony.example");
            OpenLogin();
            Run("type Email ada@colony.example", "type Password wrong", "click Submit", "seconds 2.1");
            Assert.Equal("Wrong password.  Please try again", Shown("Message"));
            Run("click OK");
            Assert.Equal("LoginScene", Scene);
            Assert.NotNull(Host.Game.Find("Login"));
            Assert.Null(Host.Game.Find("Approval"));
            Run("seconds 2.1", "click Forgot", "seconds 2.1");
            Assert.Equal("A password reset link has been sent to ada@colony.example.", Shown("Message"));
            Run("click OK", "seconds 2.1", "type Email bob@colony.example", "click Forgot", "seconds 2.1");
            Assert.Equal("No account found for this email.", Shown("Message"));
        }

        [Fact]
        public void NoInternetFailsTheCallBeforeSending()
        {
            OpenLogin();
            // Reachability is cut after the screen opens, so the failure comes from the call
            // itself before anything is sent.
            Application.internetReachability = NetworkReachability.NotReachable;
            Run("type Email ada@colony.example", "type Password secret", "click Submit", "seconds 2.1");
            Assert.Equal("API Call Failed for auth/login: No internet.  Please try again", Shown("Message"));
        }

        [Fact]
        public void SaveDataThenGetItBack()
        {
            Register("ada@colony.example");
            Run("menu BackendManager/Test Save", "menu BackendManager/Test Get");
            Assert.Contains("log: Getting:Its water", Host.Game.Log);
            BackendManager.SaveData(new System.Collections.Generic.Dictionary<string, string> { { "Water2", "Rain" }, { "mail", "weekly" } });
            // SaveData adds keys to those saved by the menu items, and GetData also returns the
            // account's email.
            Assert.Equal(("Its water", "Rain", "ada@colony.example", "weekly"), (BackendManager.GetData("Water"), BackendManager.GetData("Water2"), BackendManager.GetData("email"), BackendManager.GetData("mail")));
            Assert.True(BackendManager.Instance.userCredentials.playerDetails.saved);
            Response got = null;
            BackendManager.GetData(r => got = r);
            Host.Game.Frames(2);
            // The callback form returns the stored values as a dictionary in the first data
            // element.
            var data = (System.Collections.Generic.Dictionary<string, object>)got.data[0];
            Assert.Equal(("Its water", "Fibonacci"), (data["Water"], data["Colony"]));

            OpenLogin();
            Run("click Data", "seconds 2.1", "click Save", "seconds 2.1");
            Assert.Equal("Saved data", Shown("Message"));
            Run("click OK", "seconds 2.1");
            Assert.NotNull(Host.Game.Find("Save"));
        }

        [Fact]
        public void ScreenshotUploadsWithKeyDetailsAndDownloadsBack()
        {
            Register("ada@colony.example");
            string start = DateTime.Now.ToBinary().ToString();
            PlayerPrefs.SetString("sysString", start);
            BackendManager backend = BackendManager.Instance;
            OpenLogin();
            Run("click Data", "seconds 2.1", "click Upload", "frames 3");
            Assert.Equal(start, BackendManager.GetData("sysString"));
            Assert.True(backend.userCredentials.playerDetails.hasScreenShot);
            Assert.Equal(backend.imageData, backend.userCredentials.playerDetails.screesh);
            // The stored start time is uploaded with the key details, and the downloaded texture
            // must be 355 by 355.
            Assert.Equal((355, 355), (backend.tex.width, backend.tex.height));
        }

        [Fact]
        public void ScreenshotRefusedBeforeSignInIsNoSuccess()
        {
            OpenLogin();
            Run("click Data", "seconds 2.1", "click Upload", "frames 3");
            Assert.Contains("warning: Error: Unauthenticated: invalid or missing api_token.", Host.Game.Log);
            // The server's refusal is logged as a warning, with no exception.
            Assert.DoesNotContain(Host.Game.Log, l => l.StartsWith("exception"));
        }

        [Fact]
        public void ListedSaleWithoutLockOrOrderKeepsNone()
        {
            OpenLogin();
            var sold = new System.Collections.Generic.Dictionary<string, object> { ["id"] = 1, ["locked_by"] = 2, ["expire_at"] = "2026-12-14 10:00:00", ["ordered_by"] = 2, ["ordered_at"] = "2026-12-13 10:00:00" };
            var open = new System.Collections.Generic.Dictionary<string, object> { ["id"] = 2, ["locked_by"] = null, ["expire_at"] = null, ["ordered_by"] = null, ["ordered_at"] = null };
            EcommerceManager.Instance.OnConnectListSales(new Response(true, "Sales found.", new System.Collections.Generic.List<object> { sold, open }));
            Sale second = EcommerceManager.Instance.sales[1];
            // Null fields from the server become 0 or empty strings on the Sale.
            Assert.Equal((2, 0, "", 0, ""), (second.id, second.locked_by, second.expire_at, second.ordered_by, second.ordered_at));
        }

        [Fact]
        public void MarketCallsFillSalesAndAveragePrices()
        {
            Register("ada@colony.example");
            OpenLogin();
            Menu("Market/Test Average Price", "Market/Test Create Sale", "Market/Test cancel Sale", "Market/Test Create Sale");
            EcommerceManager market = EcommerceManager.Instance;
            // Average prices come back for resources 0 to 6 and 100, in that order.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 100 }, market.averagePrices.Select(a => a.resource));
            Assert.Contains("log: Sale Cancelled", Host.Game.Log);

            Register("bob@colony.example");
            OpenLogin();
            // The account registered second lists its own sale; after the next listing only that
            // sale is held, unordered.
            EcommerceManager.CreateSale("Bobland", 1, 5, 3, null);
            Run("frames 2");
            Menu("Market/Test List Sale");
            Sale uranium = Assert.Single(EcommerceManager.Instance.sales);
            Assert.Equal((1, 5, "3.00", "Bobland", 0), (uranium.resource, uranium.quantity, uranium.price_per_unit, uranium.colony, uranium.ordered_by));
            Menu("Market/Test List All Sales");
            Assert.Equal(new[] { 2, 3 }, EcommerceManager.Instance.sales.Select(s => s.id));
            Menu("Market/Test Buy", "Market/Test List All Sales", "Market/Test Average Price");
            // After a buy and a refresh only sale 3 is left, and water averages 2.00 with none
            // available.
            Assert.Equal(3, Assert.Single(EcommerceManager.Instance.sales).id);
            AveragePrice water = EcommerceManager.Instance.averagePrices[0];
            Assert.Equal(("2.00", 0), (water.avgPrice, water.available));
        }
    }
}

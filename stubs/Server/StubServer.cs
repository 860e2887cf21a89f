// Stand-in for the game's web servers: the sign-in and player-data service, the inter-colony
// market, and the licence server (which always refuses). Serves the paths the game's scripts
// call on 127.0.0.1; every JSON answer is {"response":{"status":bool,"msg":string,"data":[...]}}.
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Runs a minimal ASP.NET Core app on the loopback address whose routes share one Store of
/// accounts, sales and sign-in tokens, loaded from the data file at start when that file exists.
/// Each POST route reads its body as JSON or as form fields, runs its handler while holding a lock
/// on the store and, when a data file is set, rewrites the whole store after the handler, whether
/// it succeeded or failed. Authed routes find the account from the api_token field. Failures come
/// back as answers with status false, not HTTP errors; only the screenshot GET gives 404.
/// </summary>
public static class StubServer
{
    /// <summary>Runs the server on 127.0.0.1:SERVER_PORT (default 5080) until killed.
    /// SERVER_DATA_FILE, when set, names a JSON file the data is loaded from and saved to.</summary>
    public static void Main()
    {
        int port = int.TryParse(Environment.GetEnvironmentVariable("SERVER_PORT"), out var p) ? p : 5080;
        using var server = Start(port, Environment.GetEnvironmentVariable("SERVER_DATA_FILE"));
        Console.WriteLine($"Server stand-in listening on {server.Url}");
        server.WaitForShutdown();
    }

    /// <summary>Starts the server on 127.0.0.1:port (0 = any free port) with its own data
    /// (in memory, or in dataFile when given). Dispose the result to stop it.</summary>
    public static Running Start(int port, string dataFile = null)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        new Routes(dataFile).Map(app);
        app.StartAsync().GetAwaiter().GetResult();
        var url = app.Urls.First().Replace("localhost", "127.0.0.1");
        return new Running(app, new Uri(url).Port);
    }

    public sealed class Running : IDisposable
    {
        readonly WebApplication app;
        public int Port { get; }
        public string Url => $"http://127.0.0.1:{Port}";
        internal Running(WebApplication app, int port) { this.app = app; Port = port; }
        internal void WaitForShutdown() => app.WaitForShutdown();
        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }

    // ---- data ----

    class Account
    {
        public int id;
        public string name = "", email = "", salt = "", hash = "";
        public Dictionary<string, string> data = new();
        public byte[] image;
        public string imageType;
    }

    // Field names are the ones EcommerceManager reads.
    class Sale
    {
        public int id, resource, user_id, quantity;
        public string colony = "", price_per_unit = "", status = "open";
        public int? locked_by, ordered_by;
        public string expire_at, ordered_at, created_at, updated_at, buyer_colony;
    }

    class Store
    {
        public List<Account> accounts = new();
        public List<Sale> sales = new();
        public Dictionary<string, int> tokens = new();
    }

    // The resource codes of enums.ResourceCodes (Water..Rock, NCards).
    static readonly int[] Resources = { 0, 1, 2, 3, 4, 5, 6, 100 };
    static readonly JsonSerializerOptions Json = new() { IncludeFields = true };

    class Routes
    {
        readonly string file;
        readonly Store db;

        public Routes(string dataFile)
        {
            file = string.IsNullOrEmpty(dataFile) ? null : dataFile;
            db = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), Json) : new Store();
        }

        public void Map(WebApplication app)
        {
            // Sign-in and player data (BackendManager).
            Post(app, "/api/v1/auth/register", Register);
            Post(app, "/api/v1/auth/login", Login);
            Post(app, "/api/v1/ForgotPassword", Forgot);
            Authed(app, "/api/v1/game/data/save", SaveData);
            Authed(app, "/api/v1/game/data/get", (r, b, a) => Ok("Data found.", new Dictionary<string, string>(a.data)));
            Authed(app, "/api/v1/file/upload", Upload);
            app.MapGet("/api/v1/file/screenshot/{id:int}", (int id) =>
            {
                lock (db)
                {
                    var a = db.accounts.FirstOrDefault(x => x.id == id);
                    return a?.image == null ? Results.NotFound() : Results.Bytes(a.image, a.imageType ?? "image/png");
                }
            });

            // Market (EcommerceManager).
            Authed(app, "/api/v1/sales/list", List);
            Authed(app, "/api/v1/sales/create", Create);
            Authed(app, "/api/v1/sales/buy", Buy);
            Authed(app, "/api/v1/sales/cancel", Cancel);
            Authed(app, "/api/v1/sales/average-price", (r, b, a) => Averages());

            // Licence server (LicenseController): refuses every key, whatever is asked.
            app.Map("/api/v1/licence/{**rest}", () => Fail("Invalid licence key."));
        }

        // ---- accounts ----

        IResult Register(HttpRequest r, JsonObject b)
        {
            string email = Str(b, "email").Trim().ToLowerInvariant(), password = Str(b, "password");
            if (!email.Contains('@')) return Fail("The email must be a valid email address.");
            if (password.Length == 0) return Fail("The password field is required.");
            if (db.accounts.Any(a => a.email == email)) return Fail("The email has already been taken.");
            var salt = RandomNumberGenerator.GetBytes(16);
            var acc = new Account
            {
                id = db.accounts.Count == 0 ? 1 : db.accounts.Max(a => a.id) + 1,
                name = Str(b, "name").Trim(), email = email,
                salt = Convert.ToBase64String(salt), hash = Hash(password, salt),
            };
            db.accounts.Add(acc);
            return SignedIn(r, acc, "Registered successfully.");
        }

        IResult Login(HttpRequest r, JsonObject b)
        {
            string email = Str(b, "email").Trim().ToLowerInvariant();
            var acc = db.accounts.FirstOrDefault(a => a.email == email);
            if (acc == null) return Fail("No account found for this email.");
            var given = Convert.FromBase64String(Hash(Str(b, "password"), Convert.FromBase64String(acc.salt)));
            if (!CryptographicOperations.FixedTimeEquals(given, Convert.FromBase64String(acc.hash)))
                return Fail("Wrong password.");
            return SignedIn(r, acc, "Logged in successfully.");
        }

        // data = [api_token, details]: BackendManager reads data[0] as the token and turns every
        // entry of the details object into player data (name, email, screen_shot_url, saved data).
        IResult SignedIn(HttpRequest r, Account acc, string msg)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(30)).ToLowerInvariant();
            db.tokens[token] = acc.id;
            var details = new Dictionary<string, string>(acc.data)
            {
                ["name"] = acc.name, ["email"] = acc.email, ["screen_shot_url"] = ImageUrl(r, acc),
            };
            return Ok(msg, token, details);
        }

        IResult Forgot(HttpRequest r, JsonObject b)
        {
            string email = Str(b, "email").Trim().ToLowerInvariant();
            return db.accounts.Any(a => a.email == email)
                ? Ok($"A password reset link has been sent to {email}.")
                : Fail("No account found for this email.");
        }

        IResult SaveData(HttpRequest r, JsonObject b, Account acc)
        {
            if (b["data"] is not JsonObject data) return Fail("The data field is required.");
            foreach (var kv in data) acc.data[kv.Key] = Text(kv.Value);
            return Ok("Data saved.", new Dictionary<string, string>(acc.data));
        }

        IResult Upload(HttpRequest r, JsonObject b, Account acc)
        {
            var file = r.HasFormContentType ? r.Form.Files["image"] : null;
            if (file == null || file.Length == 0) return Fail("The image field is required.");
            using var ms = new MemoryStream();
            file.CopyTo(ms);
            acc.image = ms.ToArray();
            acc.imageType = string.IsNullOrEmpty(file.ContentType) ? "image/png" : file.ContentType;
            return Ok("Screenshot uploaded.", new Dictionary<string, string> { ["screen_shot_url"] = ImageUrl(r, acc) });
        }

        static string ImageUrl(HttpRequest r, Account acc) =>
            $"{r.Scheme}://{r.Host}/api/v1/file/screenshot/{acc.id}";

        // ---- market ----

        // Without top_number/quantity: every open sale ("list all"). With them: the open sales
        // of resource top_number, page quantity (10 a page), as TestCommerce passes them.
        IResult List(HttpRequest r, JsonObject b, Account acc)
        {
            var open = db.sales.Where(s => s.status == "open");
            int? resource = Int(b, "top_number"), page = Int(b, "quantity");
            if (resource != null && page != null)
                open = open.Where(s => s.resource == resource).Skip((Math.Max(page.Value, 1) - 1) * 10).Take(10);
            return Ok("Sales found.", open.Cast<object>().ToArray());
        }

        IResult Create(HttpRequest r, JsonObject b, Account acc)
        {
            int? resource = Int(b, "resource"), quantity = Int(b, "quantity"), price = Int(b, "price_per_unit");
            var colony = Str(b, "colony");
            if (resource == null || !Resources.Contains(resource.Value)) return Fail("Unknown resource.");
            if (quantity == null || quantity <= 0) return Fail("The quantity must be at least 1.");
            if (price == null || price <= 0) return Fail("The price per unit must be at least 1.");
            if (colony.Length == 0) return Fail("The colony field is required.");
            var now = Now();
            var sale = new Sale
            {
                id = db.sales.Count + 1, resource = resource.Value, user_id = acc.id, colony = colony,
                quantity = quantity.Value, price_per_unit = price.Value.ToString("F2"), created_at = now, updated_at = now,
            };
            db.sales.Add(sale);
            return Ok("Sale created.", sale);
        }

        IResult Buy(HttpRequest r, JsonObject b, Account acc)
        {
            var sale = db.sales.FirstOrDefault(s => s.id == Int(b, "sale_id"));
            if (sale == null) return Fail("Sale not found.");
            if (sale.user_id == acc.id) return Fail("You cannot buy your own sale.");
            if (sale.status != "open") return Fail(sale.status == "sold" ? "This sale has already been sold." : "This sale was cancelled.");
            sale.status = "sold";
            sale.ordered_by = acc.id;
            sale.buyer_colony = Str(b, "colony");
            sale.ordered_at = sale.updated_at = Now();
            return Ok("Sale bought.", sale);
        }

        IResult Cancel(HttpRequest r, JsonObject b, Account acc)
        {
            var sale = db.sales.FirstOrDefault(s => s.id == Int(b, "sale_id"));
            if (sale == null) return Fail("Sale not found.");
            if (sale.user_id != acc.id) return Fail("You can only cancel your own sales.");
            if (sale.status != "open") return Fail(sale.status == "sold" ? "This sale has already been sold." : "This sale was already cancelled.");
            sale.status = "cancelled";
            sale.updated_at = Now();
            return Ok("Sale cancelled.", sale);
        }

        // One entry per resource code: avg_price = price per unit averaged (weighted by quantity)
        // over the sales not cancelled ("0.00" when none), available = quantity on sale now.
        IResult Averages()
        {
            var list = Resources.Select((res, i) =>
            {
                var traded = db.sales.Where(s => s.resource == res && s.status != "cancelled").ToList();
                int units = traded.Sum(s => s.quantity);
                decimal total = traded.Sum(s => s.quantity * decimal.Parse(s.price_per_unit));
                return (object)new Dictionary<string, object>
                {
                    ["id"] = i + 1, ["resource"] = res,
                    ["avg_price"] = (units == 0 ? 0m : total / units).ToString("F2"),
                    ["available"] = traded.Where(s => s.status == "open").Sum(s => s.quantity),
                };
            });
            return Ok("Average prices.", list.ToArray());
        }

        // ---- plumbing ----

        void Post(WebApplication app, string path, Func<HttpRequest, JsonObject, IResult> handler) =>
            app.MapPost(path, async (HttpRequest r) =>
            {
                JsonObject body;
                try { body = await Body(r); }
                catch (Exception) { return Fail("Invalid request body."); }
                lock (db)
                {
                    var result = handler(r, body);
                    if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(db, Json));
                    return result;
                }
            });

        void Authed(WebApplication app, string path, Func<HttpRequest, JsonObject, Account, IResult> handler) =>
            Post(app, path, (r, b) =>
            {
                var acc = db.tokens.TryGetValue(Str(b, "api_token"), out var id) ? db.accounts.FirstOrDefault(a => a.id == id) : null;
                return acc == null ? Fail("Unauthenticated: invalid or missing api_token.") : handler(r, b, acc);
            });

        // The scripts post JSON (UploadHandlerRaw); the screenshot comes as a multipart form.
        static async Task<JsonObject> Body(HttpRequest r)
        {
            if (r.HasFormContentType)
            {
                var form = await r.ReadFormAsync();
                var o = new JsonObject();
                foreach (var kv in form) o[kv.Key] = kv.Value.ToString();
                return o;
            }
            var text = await new StreamReader(r.Body).ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
        }

        static string Text(JsonNode n) =>
            n == null ? "" : n is JsonValue v && v.TryGetValue<string>(out var s) ? s : n.ToJsonString();

        static string Str(JsonObject b, string key) => Text(b[key]);

        static int? Int(JsonObject b, string key) =>
            b[key] is JsonValue v && (v.TryGetValue<int>(out var i) || (v.TryGetValue<string>(out var s) && int.TryParse(s, out i))) ? i : null;

        static string Hash(string password, byte[] salt) =>
            Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 50_000, HashAlgorithmName.SHA256, 32));

        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

        static IResult Ok(string msg, params object[] data) => Answer(true, msg, data);
        static IResult Fail(string msg) => Answer(false, msg, Array.Empty<object>());
        static IResult Answer(bool status, string msg, object[] data) =>
            Results.Json(new Dictionary<string, object> { ["response"] = new Dictionary<string, object> { ["status"] = status, ["msg"] = msg, ["data"] = data } }, Json);
    }
}

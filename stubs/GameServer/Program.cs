// Stand-in for the game's web server (gateway.game.example): account lookup, account creation and gift codes (stand-in, not the real server).
// The game keeps its URLs; a run reaches this server through http_proxy=http://127.0.0.1:PORT, so requests come in absolute form and are routed by path.
// Usage: dotnet run --project stubs/GameServer -- [--port 5080] [--code GOLD100:1:100 --code DIA50:2:50 ...]   (code:gift_type:amount, 1 gold, 2 diamonds)
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

const string Key = "YOUR_API_SIGN_KEY";	// testHttp.key

int port = 5080;
var codes = new Dictionary<string, (int type, int num)>();
for (int i = 0; i < args.Length; i++) {
	if (args[i] == "--port" && i + 1 < args.Length) {
		port = int.Parse(args[++i]);
	} else if (args[i] == "--code" && i + 1 < args.Length) {
		string[] p = args[++i].Split(':');
		if (p.Length != 3 || p[0].Length == 0 || !int.TryParse(p[1], out int type) || (type != 1 && type != 2) || !int.TryParse(p[2], out int num)) {
			Console.Error.WriteLine("bad --code " + args[i] + " (want CODE:TYPE:AMOUNT, TYPE 1 gold or 2 diamonds)");
			return 2;
		}
		codes[p[0]] = (type, num);
	} else {
		Console.Error.WriteLine("usage: GameServer [--port N] [--code CODE:TYPE:AMOUNT]...");
		return 2;
	}
}

var accounts = new Dictionary<string, int>();	// AccountName -> AccountID
var usedCodes = new HashSet<string>();	// a gift code is good once, for whoever redeems it first
var gate = new object();
int nextId = 10001;

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + port);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);	// field names as the game reads them (AccountID, accountID)
var app = builder.Build();

app.Use(async (ctx, next) => {
	await next();
	Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path + ctx.Request.QueryString + " -> " + ctx.Response.StatusCode);
});

// E1: GET /api/getdata1?TableName=account&Where={"AccountName":"uid"}&time=T&token=md5("account"+Where+T+key)
app.MapGet("/api/getdata1", (HttpRequest req) => {
	string table = req.Query["TableName"], where = req.Query["Where"], time = req.Query["time"], token = req.Query["token"];
	if (table != "account" || string.IsNullOrEmpty(where) || string.IsNullOrEmpty(time) || string.IsNullOrEmpty(token)) {
		return Results.Json(new { status = 0, msg = "bad parameters" });
	}
	if (!TokenOk(token, table + where + time + Key)) {
		return Results.Json(new { status = -1, msg = "bad token" });
	}
	string name;
	try {
		using var doc = JsonDocument.Parse(where);
		name = doc.RootElement.GetProperty("AccountName").GetString();
	} catch (Exception) {
		return Results.Json(new { status = 0, msg = "bad Where" });
	}
	lock (gate) {
		if (name != null && accounts.TryGetValue(name, out int id)) {
			return Results.Json(new { status = 1, data = new object[] { new { AccountID = id } } });
		}
	}
	return Results.Json(new { status = 1, data = new object[0] });
});

// E2: GET /account/createrole?AccountName=uid&time=T&token=md5(uid+T+key)
app.MapGet("/account/createrole", (HttpRequest req) => {
	string name = req.Query["AccountName"], time = req.Query["time"], token = req.Query["token"];
	if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(time) || string.IsNullOrEmpty(token)) {
		return Results.Json(new { status = 0, msg = "bad parameters" });
	}
	if (!TokenOk(token, name + time + Key)) {
		return Results.Json(new { status = -1, msg = "bad token" });
	}
	lock (gate) {
		if (accounts.ContainsKey(name)) {
			return Results.Json(new { status = -2, msg = "account exists" });
		}
		int id = nextId++;
		accounts[name] = id;
		return Results.Json(new { status = 1, data = new { accountID = id } });
	}
});

// E3: GET /api/activecode?id=ACCOUNT&code=CODE  (status is a JSON bool here)
app.MapGet("/api/activecode", (HttpRequest req) => {
	string id = req.Query["id"], code = req.Query["code"];
	if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(code) || !int.TryParse(id, out int accountId)) {
		return Results.Json(new { status = false, code = 500 });
	}
	lock (gate) {
		if (!accounts.ContainsValue(accountId)) {
			return Results.Json(new { status = false, code = 400 });
		}
		if (!codes.TryGetValue(code, out var gift)) {
			return Results.Json(new { status = false, code = 501 });
		}
		if (!usedCodes.Add(code)) {
			return Results.Json(new { status = false, code = 502 });
		}
		return Results.Json(new { status = true, data = new { num = gift.num, gift_type = gift.type, gift_name = gift.type == 1 ? "gold" : "diamonds", gift_no = code } });
	}
});

Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + ", " + codes.Count + " gift code(s)");
app.Run();
return 0;

// md5 as testHttp.GetMD5Hash: lowercase hex of the UTF-8 bytes
static bool TokenOk(string token, string signed) {
	string md5 = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(signed)));
	return string.Equals(token, md5, StringComparison.OrdinalIgnoreCase);
}

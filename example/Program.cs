using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Devildom;

// The host: loads the scene, runs frames and plays the game with commands typed one a line (see Usage).
public static class Program {
	const string Usage = "commands: up | down | left | right | enter | esc | press KEY | click PATH | type PATH TEXT | wait SECONDS | show | quit";
	const int Settle = 10;	// frames run after each command

	public static int Main(string[] args) {
		string save = "save";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--save" && i + 1 < args.Length) {
				save = args[++i];
			} else if (args[i] == "--seed" && i + 1 < args.Length) {
				Host.Seed(int.Parse(args[++i], CultureInfo.InvariantCulture));
			} else {
				Console.WriteLine("usage: dotnet run --project example [-- --save DIR --seed N]");
				return 2;
			}
		}
		Host.SaveDir = save;
		Host.OnLog += line => Console.WriteLine(line.StartsWith("[") ? line : "[log] " + line);
		Host.OnSound += Console.WriteLine;
		Host.LoadScene();
		Host.Frames(Settle);

		string cmd;
		while (!Host.QuitRequested && (cmd = Console.ReadLine()) != null) {
			cmd = cmd.Trim();
			if (cmd.Length == 0 || cmd.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + cmd);
			if (cmd == "quit") {
				break;
			}
			try {
				if (!Run(cmd)) {
					Console.WriteLine(Usage);
					continue;
				}
				Host.Frames(Settle);
			} catch (Exception e) {
				Console.WriteLine("error: " + e);
			}
		}
		Application.Quit();	// ends as the application quits: PlayerPrefs are saved
		return 0;
	}

	public static bool Run(string cmd) {
		string[] w = cmd.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0]) {
		case "up": Step(KeyCode.UpArrow, false); return true;
		case "down": Step(KeyCode.DownArrow, false); return true;
		case "left": Step(KeyCode.LeftArrow, true); return true;
		case "right": Step(KeyCode.RightArrow, true); return true;
		case "enter": Host.Press(KeyCode.Return); return true;
		case "esc": Host.Press(KeyCode.Escape); return true;
		case "press":
			KeyCode k;
			if (!Enum.TryParse(arg, true, out k)) {
				Console.WriteLine("no key " + arg);
				return true;
			}
			Host.Press(k);
			return true;
		case "click":
			if (arg.Length == 0) {
				return false;
			}
			if (!Host.Click(arg)) {
				Console.WriteLine("nothing to click at " + arg);
			}
			return true;
		case "type":
			string[] pt = arg.Split(' ', 2);
			if (pt[0].Length == 0) {
				return false;
			}
			if (!Host.Type(pt[0], pt.Length > 1 ? pt[1] : "")) {
				Console.WriteLine("no input field at " + pt[0]);
			}
			return true;
		case "wait":
			float s;
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) {
				return false;
			}
			Host.Run(s);
			return true;
		case "show": Show(); return true;
		}
		return false;
	}

	// Holds the arrow frame by frame until the player has moved one cell (and the move ended) or the map refused the step.
	static void Step(KeyCode key, bool horizontal) {
		Player p = FindPlayer();
		if (p == null) {
			Host.Press(key);
			return;
		}
		Vector3 start = p.transform.position;
		bool moved = false;
		Host.Hold(key);
		try {
			for (int i = 0; i < 60 && !Host.QuitRequested; i++) {
				float timer = MapManager.Instance != null ? MapManager.Instance.timer : 0;
				Host.Frame();
				if (p == null) {
					break;
				}
				Vector3 now = p.transform.position;
				float d = Math.Abs(horizontal ? now.x - start.x : now.y - start.y);
				if (p.ismoving || d > 1) {
					moved = true;
				}
				if (moved) {
					if (!p.ismoving) {
						break;	// one cell (~48 units) walked, or the walk was cut short (teleport, death)
					}
				} else if (GameManager.Instance == null || GameManager.Instance.ispause || timer <= 0.02f) {
					break;	// the map read the key this frame (or does not listen) and did not move: refused
				}
			}
		} finally {
			Host.Release(key);
		}
	}

	static Player FindPlayer() {
		foreach (GameObject g in Host.All()) {
			Player[] p = g.name == "Player" ? g.GetComponents<Player>() : null;
			if (p != null && p.Length > 0) {
				return p[0];
			}
		}
		return null;
	}

	// Active texts, then the map's active sprites by cell, each marked by the kind of map object it belongs to.
	static void Show() {
		foreach (KeyValuePair<string, string> t in Host.Texts()) {
			Console.WriteLine(t.Key + ": " + (t.Value ?? "").Replace("\n", "\\n"));
		}
		List<string> buttons = new List<string>();
		foreach (GameObject g in Host.All()) {
			if (g.activeInHierarchy && g.GetComponents<UnityEngine.UI.Button>().Length > 0) {
				buttons.Add(Host.PathOf(g.transform));
			}
		}
		Console.WriteLine("buttons: " + string.Join("  ", buttons));
		if (UIControl.NowShowControlUITV != null && UIControl.NowShowControlUITV.nowBtn != null) {
			Console.WriteLine("focus: " + Host.PathOf(UIControl.NowShowControlUITV.nowBtn.transform));
		}
		Dictionary<GameObject, char> kinds = new Dictionary<GameObject, char>();
		List<SpriteRenderer> sprites = new List<SpriteRenderer>();
		foreach (GameObject g in Host.All()) {
			if (!g.activeInHierarchy) {
				continue;
			}
			foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>()) {
				char c = KindOf(m);
				char had;
				if (c != ' ' && (!kinds.TryGetValue(g, out had) || Rank(c) > Rank(had))) {
					kinds[g] = c;
				}
			}
			sprites.AddRange(g.GetComponents<SpriteRenderer>());
		}
		char[,] grid = new char[DataConst.COLS, DataConst.ROWS];
		bool any = false;
		foreach (SpriteRenderer r in sprites) {
			if (!r.enabled || r.sprite == null) {
				continue;
			}
			char c = ' ';
			for (Transform t = r.transform; t != null && c == ' '; t = t.parent) {
				kinds.TryGetValue(t.gameObject, out c);
				c = c == '\0' ? ' ' : c;
			}
			if (c == ' ') {
				continue;
			}
			Transform at = r.transform;
			if (c == 'P') {
				while (at.parent != null && at.gameObject.name != "Player") {
					at = at.parent;	// the player's cell, not its pet's or weapon's
				}
			}
			any = true;
			// walls, boxes, items and traps stand at y = 48*row, the player and monsters at 48*row - 24: both give row here
			int x = (int)Math.Round(at.position.x / DataConst.ONE_STEP), y = (int)Math.Floor((at.position.y + DataConst.TUNING_BY_PIVOT) / DataConst.ONE_STEP + 0.01f);
			if (x >= 0 && x < DataConst.COLS && y >= 0 && y < DataConst.ROWS && Rank(c) > Rank(grid[x, y])) {
				grid[x, y] = c;
			}
		}
		if (!any) {
			return;
		}
		for (int y = DataConst.ROWS - 1; y >= 0; y--) {
			char[] line = new char[DataConst.COLS];
			for (int x = 0; x < DataConst.COLS; x++) {
				line[x] = grid[x, y] == '\0' ? ' ' : grid[x, y];
			}
			Console.WriteLine(y.ToString("00") + " " + new string(line).TrimEnd());
		}
	}

	static char KindOf(MonoBehaviour m) {
		switch (m.GetType().Name) {
		case "Player": return 'P';
		case "Enemy": return ((Enemy)m).die || ((Enemy)m).inTheBox ? ' ' : 'M';	// a corpse, or a monster still in its box (the box shows)
		case "Item": return 'I';
		case "Obtical": return 'B';
		case "Trap": return 'T';
		case "Entrance": return 'E';
		case "Npc": return 'N';
		case "Bomb": return '*';
		case "Wall":
			WallType w = ((Wall)m).wallType;
			return w == WallType.OUT_Wall ? '#' : w == WallType.None ? ' ' : '.';
		}
		return ' ';
	}

	static int Rank(char c) {
		return "\0 .#ITB*ENMP".IndexOf(c);
	}
}

// The host's side, shared by the start program and the tests: registers the content, boots the game from
// "Entry", steps frames (in real time, or simulated for tests) and runs the typed commands (Program.Help)
// as keyboard, mouse and screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Launcher
{
	public class Player
	{
		public const float Dt = 1f / 30f;
		public bool RealTime;
		readonly Stopwatch clock = new Stopwatch();
		double due;

		public Player(bool realTime = false) { RealTime = realTime; }

		public static void Register() { Content.Register(); }

		// Set by Application.Quit (the quit command, or the game's exit buttons).
		public bool Done { get { return Engine.QuitRequested; } }

		// A fresh engine, "Entry" loaded as the Unity player does, then frames until the launch screen is up.
		public void Boot()
		{
			Engine.Reset();
			SceneManager.LoadScene("Entry");
			for (int i = 0; i < 600 && !LaunchScreenUp(); i++) Frame();
		}

		static bool LaunchScreenUp()
		{
			UIManager ui = UIManager.Instance();
			return ui && ui.screen_launch && ui.screen_launch.gameObject.activeInHierarchy;
		}

		public void Frame()
		{
			if (RealTime)
			{
				if (!clock.IsRunning) clock.Start();
				due += Dt;
				double wait = due - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				else if (wait < -0.5) due = clock.Elapsed.TotalSeconds;
			}
			try { Engine.Step(Dt); }
			catch (Exception e) { Console.WriteLine("error: " + Line(e)); }
		}

		public void Frames(float seconds)
		{
			for (int n = Math.Max(1, (int)Math.Round(seconds / Dt)); n > 0 && !Done; n--) Frame();
		}

		// Runs one command line; returns its output ("" for none). Errors come back as one line.
		public string Execute(string line)
		{
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return "";
			string rest = string.Join(" ", a.Skip(1));
			try
			{
				switch (a[0].ToLowerInvariant())
				{
					case "help": return Program.Help;
					case "show": return Show();
					case "wait": Frames(float.Parse(Arg(a, 1), CultureInfo.InvariantCulture)); return "";
					case "quit": Application.Quit(); Frame(); return "";
					case "key": Key(Arg(a, 1)); break;
					case "click": Arg(a, 1); Click(rest); break;
					case "gui": Arg(a, 1); Engine.ClickGui(rest); break;
					case "drag": Drag(Arg(a, 1), Arg(a, 2)); break;
					case "drop": Drop(a); break;
					case "type": Type(Arg(a, 1), string.Join(" ", a.Skip(2))); break;
					case "set": Set(Arg(a, 1), Arg(a, 2)); break;
					default: return "unknown command: " + a[0] + " (help lists the commands)";
				}
			}
			catch (ArgumentException e) { return "error: " + e.Message; }
			catch (FormatException e) { return "error: " + e.Message; }
			catch (Exception e) { return "error: " + Line(e); }
			Frames(0.2f);
			return "";
		}

		static string Arg(string[] a, int i)
		{
			if (i < a.Length) return a[i];
			throw new ArgumentException("missing argument to " + a[0] + " (see help)");
		}

		static string Line(Exception e)
		{
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			return e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " " + at : "");
		}

		// All keys down for a frame, the last released first (modifiers are still held), then the rest.
		void Key(string combo)
		{
			KeyCode[] keys = combo.Split('+').Select(KeyOf).ToArray();
			foreach (KeyCode k in keys) InputFeed.Press(k);
			Frame();
			InputFeed.Release(keys[keys.Length - 1]);
			Frame();
			foreach (KeyCode k in keys) InputFeed.Release(k);
		}

		static KeyCode KeyOf(string s)
		{
			if (s.Length == 1 && char.IsDigit(s[0])) s = "Alpha" + s;
			KeyCode k;
			if (Enum.TryParse(s, true, out k)) return k;
			throw new ArgumentException("unknown key " + s);
		}

		static GameObject Find(string name)
		{
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
				if (t.name == name || t.name == name + "(Clone)") return t.gameObject;
			throw new ArgumentException("no active object named " + name);
		}

		static PointerEventData Pointer(GameObject go)
		{
			return new PointerEventData(EventSystem.current) { position = Input.mousePosition, pointerEnter = go, clickCount = 1 };
		}

		static void Send<T>(GameObject go, Action<T> call)
		{
			foreach (T h in go.GetComponents<T>()) call(h);
		}

		static void Aim(Vector3 world)
		{
			Camera cam = Camera.main;
			if (!cam) throw new ArgumentException("no main camera");
			InputFeed.MousePosition = cam.WorldToScreenPoint(world);
		}

		// UI: a pointer click on the object's handlers (a Button only when interactable). World: the mouse on the
		// object, pressed and released, with OnMouseDown/OnMouseUp as when the mouse ray hits its collider.
		void Click(string name)
		{
			GameObject go = Find(name);
			if (go.GetComponents<IPointerClickHandler>().Length > 0)
			{
				Reachable(go, name);
				Selectable s = go.GetComponent<Selectable>();
				if (s && !s.interactable) throw new ArgumentException(name + " is not interactable");
				PointerEventData ev = Pointer(go);
				Send<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
				return;
			}
			Aim(go.transform.position);
			Frame();
			InputFeed.PressMouse(0);
			go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Frame();
			InputFeed.ReleaseMouse(0);
			go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}

		// A UI object under a full-screen screen drawn above it does not get the pointer (Unity's raycast).
		static void Reachable(GameObject go, string name)
		{
			GameObject cover = Engine.CoveredBy(go);
			if (cover) throw new ArgumentException(name + " is covered by " + cover.name);
		}

		// The keyboard typing into a field: its text changes (onValueChanged), then editing ends (onEndEdit).
		static void Type(string name, string text)
		{
			InputField f = Find(name).GetComponent<InputField>();
			if (!f) throw new ArgumentException(name + " is not an input field");
			f.text = text;
			f.onEndEdit.Invoke(text);
		}

		// The mouse setting a toggle, slider or dropdown: its value changes and its onValueChanged runs.
		static void Set(string name, string value)
		{
			GameObject go = Find(name);
			Toggle t = go.GetComponent<Toggle>();
			Slider s = go.GetComponent<Slider>();
			Dropdown d = go.GetComponent<Dropdown>();
			if (t) t.isOn = bool.Parse(value);
			else if (s) s.value = float.Parse(value, CultureInfo.InvariantCulture);
			else if (d) d.value = int.Parse(value, CultureInfo.InvariantCulture);
			else throw new ArgumentException(name + " is not a toggle, slider or dropdown");
		}

		static HexGrid Grid()
		{
			WorldInteraction w = WorldInteraction.Instance();
			return w ? w.currentGrid : null;
		}

		// A cell: "q,r", or the name or type of the top piece of a cell (the first such cell but 'except').
		static bool TryCell(HexGrid g, string s, GridCoordAxial? except, out GridCoordAxial cell)
		{
			string[] p = s.Split(',');
			int q, r;
			cell = new GridCoordAxial();
			if (p.Length == 2 && int.TryParse(p[0], out q) && int.TryParse(p[1], out r))
			{
				cell = new GridCoordAxial(q, r);
				return true;
			}
			foreach (GridCoordAxial c in Cells(g))
			{
				GamePiece top = g.GetGamePieceAt(c, true);
				if (c != except && top && (Name(top) == s || top.mType.ToString() == s))
				{
					cell = c;
					return true;
				}
			}
			return false;
		}

		static GridCoordAxial Cell(HexGrid g, string s, GridCoordAxial? except)
		{
			GridCoordAxial c;
			if (!g) throw new ArgumentException("no board");
			if (!TryCell(g, s, except, out c)) throw new ArgumentException("no cell " + s);
			return c;
		}

		static IEnumerable<GridCoordAxial> Cells(HexGrid g) { return g.gridLookup.Keys.OrderBy(c => c.r).ThenBy(c => c.q); }

		// Press on one cell, move to the other, release: WorldInteraction does the drag (the same cell twice: a touch).
		void Drag(string from, string to)
		{
			HexGrid g = Grid();
			GridCoordAxial a = Cell(g, from, null), b = to == from ? a : Cell(g, to, a);
			Aim(g.CalculateObjectWorldPosForGridPosition(a));
			Frame();
			InputFeed.PressMouse(0);
			Frames(0.1f);
			Aim(g.CalculateObjectWorldPosForGridPosition(b));
			Frames(0.1f);
			InputFeed.ReleaseMouse(0);
		}

		// drop [display] <slot> <target>: drags the item view of that slot of a visible inventory display (the
		// named one, else the first with an item there) through the EventSystems drag interfaces, as an event
		// system would, onto a board cell, a world object (mouse over it) or a UI object that takes drops.
		void Drop(string[] a)
		{
			string display = a.Length > 3 ? a[1] : null, target = Arg(a, a.Length > 3 ? 3 : 2);
			int slot = int.Parse(Arg(a, a.Length > 3 ? 2 : 1), CultureInfo.InvariantCulture);
			UI_InventoryItemDisplay item = null;
			foreach (UI_InventoryDisplay d in Object.FindObjectsOfType<UI_InventoryDisplay>())
				if (!item && (display == null || d.name == display))
					item = d.GetComponentsInChildren<UI_InventoryItemDisplay>().FirstOrDefault(i => i.owner == d && i.inventoryIndex == slot && i.itemDefinition);
			if (!item) throw new ArgumentException("no inventory item in slot " + slot);
			Reachable(item.gameObject, "slot " + slot);
			HexGrid g = Grid();
			GridCoordAxial cell;
			GameObject ui = null;
			Vector3 world;
			if (g && TryCell(g, target, null, out cell)) world = g.CalculateObjectWorldPosForGridPosition(cell);
			else
			{
				GameObject go = Find(target);
				world = go.transform.position;
				if (go.GetComponents<IDropHandler>().Length > 0) Reachable(ui = go, target);
			}
			GameObject drag = item.gameObject;
			PointerEventData ev = Pointer(drag);
			ev.pointerDrag = drag;
			Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(ev));
			Frame();
			if (!ui) Aim(world);
			ev.position = Input.mousePosition;
			Send<IDragHandler>(drag, h => h.OnDrag(ev));
			Frames(0.2f);
			if (ui) Send<IDropHandler>(ui, h => h.OnDrop(ev));
			Send<IEndDragHandler>(drag, h => h.OnEndDrag(ev));
		}

		static string Name(Object o) { return o.name.Replace("(Clone)", ""); }

		static string Inv(Inventory inv)
		{
			var items = new List<string>();
			for (int i = 0; i < inv.ItemCount(); i++)
				if (inv.TryGetItemDefAtIndex(i)) items.Add(i + ":" + inv.TryGetItemDefAtIndex(i).name + " x" + inv.GetItemCount(i));
			return items.Count > 0 ? string.Join(", ", items) : "empty";
		}

		// The screen: game state, the active UI screens with their buttons [name], texts, sliders and toggles, the world's
		// clickable objects, the OnGUI lines of the last frame, and during a round the board.
		public string Show()
		{
			var sb = new StringBuilder("state: ");
			GardenGame game = Object.FindObjectOfType<GardenGame>();
			sb.Append(game ? game.mGameState.ToString() : "none").Append(Time.timeScale == 0f ? " (paused)" : "");
			if (game) sb.Append(", energy ").Append(game.GetEnergy()).Append(", meta inventory: ").Append(game.metaInventory ? Inv(game.metaInventory) : "none");
			UIManager uim = UIManager.Instance();
			Transform root = uim ? uim.ParentUIObject().transform : null;
			if (root)
				foreach (Transform s in root)
					if (s.gameObject.activeInHierarchy && s.childCount > 0) Walk(s, sb.Append('\n').Append(s.name).Append(':'));
			if (uim && uim.CurrentPlayerMessage != "") sb.Append("\nmessage: ").Append(uim.CurrentPlayerMessage);
			MetaWorldCamera cam = MetaWorldCamera.Instance();
			if (cam)
			{
				sb.Append("\nworld: at ").Append(cam.targetNode ? cam.targetNode.name : "-").Append(';');
				foreach (Button b in Object.FindObjectsOfType<Button>())
					if (!root || !b.transform.IsChildOf(root)) sb.Append(" [").Append(b.name).Append(']');
				foreach (MetaArrow m in Object.FindObjectsOfType<MetaArrow>()) sb.Append(" [").Append(m.name).Append(']');
				foreach (CameraOverrideTrigger t in Object.FindObjectsOfType<CameraOverrideTrigger>()) sb.Append(" [").Append(t.name).Append(']');
				PCTriGridUnlock mosaic = PCTriGridUnlock.instance;
				if (mosaic && mosaic.isActiveAndEnabled && InView(mosaic.GridCenter.position)) Mosaic(mosaic, sb.Append("\nmosaic preview"));
			}
			if (Engine.GuiLines.Count > 0) sb.Append("\ngui: ").Append(string.Join(" | ", Engine.GuiLines));
			BoardHandler bh = BoardHandler.Instance();
			if (bh && bh.grid && bh.roundData != null)
			{
				RoundData r = bh.roundData;
				sb.AppendFormat("\nround: turns left {0}, score {1}, pattern {2} of {3}, undo {4}", r.turnsLeft, r.score, r.currentPatternIndex, r.currentPatternType, bh.UndoAvailable() ? "yes" : "no");
				sb.Append("\ninventory: ").Append(bh.inventory ? Inv(bh.inventory) : "none").Append("\ncells:");
				var empty = new List<string>();
				foreach (GridCoordAxial c in Cells(bh.grid))
				{
					var stack = new List<string>();
					for (GamePiece p = bh.grid.GetGamePieceAt(c, false); p; p = p.StackedGamePiece())
						if (p.mType != PieceType.Dirt) stack.Add(Name(p) + (p.mGoingAway ? "~" : ""));
					string at = c.q + "," + c.r;
					if (stack.Count == 0) empty.Add(at);
					else sb.Append(' ').Append(at).Append('=').Append(string.Join("+", stack));
				}
				sb.Append("\nempty: ").Append(string.Join(" ", empty));
			}
			return sb.ToString();
		}

		static bool InView(Vector3 world)
		{
			Vector3 s = Camera.main ? Camera.main.WorldToScreenPoint(world) : -Vector3.forward;
			return s.z > 0f && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
		}

		// The daily mosaic's preview as the player reads it: each gem hint on the table slot it stands for (the
		// preview is the table at 0.3 of its size around the table's centre, then turned), and the blanks on the
		// table's slots.
		static void Mosaic(PCTriGridUnlock m, StringBuilder sb)
		{
			sb.Append(" (turned ").Append(Mathf.RoundToInt(m.previewRoot.transform.localEulerAngles.y) % 360).Append(" degrees):");
			var slots = m.gridLookup.Values.ToList();
			foreach (Transform hint in m.previewRoot.transform)
			{
				Vector3 at = m.GridCenter.position + hint.localPosition / 0.3f;
				Transform slot = slots.OrderBy(t => new Vector2(t.position.x - at.x, t.position.z - at.z).sqrMagnitude).First();
				sb.Append(' ').Append(slot.name).Append('=').Append(Name(hint));
			}
			sb.Append("; blank:");
			foreach (Transform slot in slots.OrderBy(t => t.name))
				foreach (Transform c in slot)
					if (!c.GetComponent<GamePiece>()) sb.Append(' ').Append(slot.name);
		}

		static void Walk(Transform t, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			Button b = t.GetComponent<Button>();
			Text x = t.GetComponent<Text>();
			if (b) sb.Append(" [").Append(t.name).Append(b.interactable ? "]" : " off]");
			else if (x && x.enabled && x.text != "") sb.Append(' ').Append(t.name).Append("=\"").Append(x.text.Replace("\n", " ")).Append('"');
			// Slider and toggle positions, as the player sees them.
			else if (t.GetComponent<Slider>()) sb.Append(' ').Append(t.name).Append('=').Append(t.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture));
			else if (t.GetComponent<Toggle>()) sb.Append(' ').Append(t.name).Append('=').Append(t.GetComponent<Toggle>().isOn ? "on" : "off");
			if (!b) foreach (Transform c in t) Walk(c, sb);
		}
	}
}

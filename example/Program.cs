// The host's part: loads a scene, then runs the commands read from standard input, one a line.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

Engine.loader = Scenes.Build;
SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 2);
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null) {
	// A name with spaces goes in quotes: "Main Camera".
	string[] w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
	try {
		switch (w.FirstOrDefault()) {
			case null:
				break;
			case "down":
				Input.Press(Enum.Parse<KeyCode>(w[1]));
				break;
			case "up":
				Input.Release(Enum.Parse<KeyCode>(w[1]));
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(w[1]) * 30); i > 0 && !Engine.quit; i--) {
					Engine.Frame();
				}
				break;
			case "send":
				Find(w[1]).SendMessage(w[2], w.ElementAtOrDefault(3));
				break;
			case "gyro":
				Input.gyro.attitude = Quaternion.Euler(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
				break;
			case "get":
				Component c = Find(w[1]).GetComponent(w[2]) ?? throw new Exception("no component " + w[2]);
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				object value = c.GetType().GetField(w[3], all)?.GetValue(c) ?? c.GetType().GetProperty(w[3], all)?.GetValue(c);
				Console.WriteLine(value is IEnumerable list && !(value is string) ? "[" + string.Join(", ", list.Cast<object>()) + "]" : value);
				break;
			case "ui":
				foreach (UIRect r in UnityEngine.Object.FindObjectsOfType<UIRect>()) {
					Console.WriteLine(r is UILabel l ? $"{r.name}: \"{l.text}\"" : r is UISlider s ? $"{r.name}: value {s.value}" : $"{r.name}: alpha {r.alpha}");
				}
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	} catch (Exception e) {
		Console.WriteLine(e.Message);
	}
}

static GameObject Find(string name) => GameObject.Find(name) ?? throw new Exception("no object " + name);

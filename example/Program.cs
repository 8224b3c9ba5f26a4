// The host: loads "Title" and runs the game's frames, reading one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	// What the camera sees; the code parks what it hides far outside this.
	const float ViewWidth = 10;
	const float ViewHeight = 8;

	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("Title");
		Engine.Step();

		string line;
		while(!Engine.HasQuit && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	/// <summary>
	/// click X Y, drag X1 Y1 X2 Y2, key K, wait S or show.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		string command = words.Length > 0 ? words[0] : "";

		if(command == "click" && numbers.Length == 2 && !numbers.Any(float.IsNaN))
		{
			Drag(numbers[0], numbers[1], numbers[0], numbers[1]);
		}
		else if(command == "drag" && numbers.Length == 4 && !numbers.Any(float.IsNaN))
		{
			Drag(numbers[0], numbers[1], numbers[2], numbers[3]);
		}
		else if(command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key))
		{
			Engine.PressKey(key);
			Engine.Step();
		}
		else if(command == "wait" && numbers.Length == 1 && numbers[0] >= 0)
		{
			for(int i = 0; i < numbers[0] * 60; i++)
			{
				Engine.Step();
			}
		}
		else if(command == "show")
		{
			foreach(string text in Show())
			{
				Console.WriteLine(text);
			}
		}
		else if(command != "")
		{
			Console.WriteLine("commands: click X Y, drag X1 Y1 X2 Y2, key R|N|M, wait S, show");
		}
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		Engine.Press(x1, y1);
		Engine.Step();
		Engine.Release(x2, y2);
		Engine.Step();
	}

	/// <summary>
	/// Each text the camera sees, top to bottom and left to right: NAME (X, Y): TEXT.
	/// </summary>
	public static List<string> Show()
	{
		return Engine.SceneObjects
			.Select(go => (go, text: go.GetComponent<TextMesh>(), at: go.transform.position))
			.Where(t => t.text != null && t.text.text != "" && t.text.color.a > 0 && Math.Abs(t.at.x) <= ViewWidth && Math.Abs(t.at.y) <= ViewHeight)
			.OrderByDescending(t => Math.Round(t.at.y, 2)).ThenBy(t => t.at.x)
			.Select(t => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}): {3}", t.go.name, t.at.x, t.at.y, t.text.text))
			.ToList();
	}
}

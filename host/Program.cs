// The start: does the host's part of Unity and no more. It creates the boot scene's object with the classes Unity starts first,
// runs the engine loop for the given number of seconds (5 by default) and the engine log goes to the console.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		GameObject boot = new GameObject("Global Managers");
		boot.AddComponent<GlobalManagers>();
		boot.AddComponent<LoadGame>();
		Engine.Run(seconds);
		Console.WriteLine("Ran " + Time.frameCount + " frames (" + seconds + " s); loaded scene: " + Application.loadedLevelName + "; objects: " + string.Join(", ", Engine.Objects.ConvertAll(o => o.name)));
		return 0;
	}
}

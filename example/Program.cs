// The example does Unity's part: it starts the "Menu" scene and takes one command a line from standard input
// until the end of input or Application.Quit.
using System;
using UnityEngine;

public static class Program {
	public static void Main() {
		bool quit = false;
		Application.quitting += () => quit = true;
		player.Start();
		for (string line; !quit && (line = Console.ReadLine()) != null;) {
			try {
				player.Run(line);
			}
			catch (Exception e) {
				Console.WriteLine("? " + e.Message);
			}
		}
	}
}

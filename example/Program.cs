using System;
using System.IO;
using UnityEngine;

// Does the engine's part for one round: loads the main scene, runs frames, and passes on the
// player's presses and the contacts the physics engine would report.
class Program
{
	static MainScene scene;

	static void Main()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Directory.GetCurrentDirectory(), "game.prefs"));
		scene = MainScene.Build();
		EngineHost.RunFrames(2);
		BaddieController baddie = scene.generator.baddie;
		Show("Round starts");

		// On the first launch the Facebook login box is up; the player taps its close button.
		if (scene.fbLogin.gameObject.activeInHierarchy)
		{
			Console.WriteLine("Facebook login box shown: closing it");
			scene.fbLogin.gameObject.SendMessage("Hide");
		}

		// A tap on the floor: the generator's collider takes the press and drops the current weapon there.
		Vector3 floor = new Vector3(3f, 0f, 0f);
		EngineHost.SetInput(floor);
		scene.generator.gameObject.SendMessage("OnMouseDown");
		EngineHost.RunFrame();
		EngineHost.SetInput(floor, true);
		scene.generator.gameObject.SendMessage("OnMouseUp");
		EngineHost.RunFrames(10);
		GameObject hammer = scene.generator.weapons[scene.generator.weapons.Count - 1];
		Console.WriteLine("Tap drops " + hammer.name + " at " + hammer.transform.position);

		// Pressing the hammer picks it up; held, it is a trigger, and each swing onto a part is a contact.
		EngineHost.SetInput(hammer.transform.position);
		hammer.SendMessage("OnMouseDown");
		GameObject[] parts = { baddie.head, baddie.body, baddie.leftArm, baddie.rightArm };
		for (int i = 0; baddie.health > 0 && i < 100; i++)
		{
			GameObject part = parts[i % parts.Length];
			Vector3 at = part.transform.position;
			EngineHost.SetInput(at);
			EngineHost.RunFrames(6);
			// The hook's joint pulls the hammer onto the pointer, where its collider meets the part's.
			hammer.transform.position = new Vector3(at.x, at.y, hammer.transform.position.z);
			hammer.SendMessage("OnTriggerEnter2D", part.GetComponent<Collider2D>());
			part.SendMessage("OnTriggerEnter2D", hammer.GetComponent<Collider2D>());
			EngineHost.RunFrames(6);
			Console.WriteLine("Hammer hits " + part.name + ": health " + baddie.health + ", coins " + scene.coinLabel.text
				+ ", TotalHits " + Stat(Statistic.TotalHits));
		}
		Console.WriteLine("He is down: TotalKills " + Stat(Statistic.TotalKills) + ", slow motion " + scene.slowMotion.isSlowMotionOn
			+ ", head shows " + baddie.head.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

		// The finger leaves the screen; then the game runs on until he stands up.
		EngineHost.SetInput(floor, true);
		hammer.SendMessage("OnMouseUp");
		float down = Time.realtimeSinceStartup;
		while (baddie.health < 100 && Time.realtimeSinceStartup - down < 30f) EngineHost.RunFrame();
		Console.WriteLine("He stands up after " + (Time.realtimeSinceStartup - down).ToString("F1") + " s: health " + baddie.health
			+ ", head shows " + baddie.head.GetComponent<tk2dSpriteAnimator>().CurrentClip.name + ", slow motion " + scene.slowMotion.isSlowMotionOn);
		EngineHost.RunFor(1f);
		Show("Round over");

		// The back key asks to quit; the player answers yes, and on quitting the engine writes PlayerPrefs.
		EngineHost.SetInput(Vector3.zero, false, true);
		EngineHost.RunFrame();
		Console.WriteLine("Player answers: Yes");
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		if (EngineHost.QuitRequested) PlayerPrefs.Save();
		Console.WriteLine("Quit; saved to " + Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"));
	}

	static string Stat(Statistic s) { return scene.statistics.GetStatValue(s); }

	static void Show(string when)
	{
		Console.WriteLine(when + ": coins " + scene.coinLabel.text + ", gems " + scene.gemsLabel.text + ", " + scene.spinLabel.text
			+ ", TotalHits " + Stat(Statistic.TotalHits) + ", TotalKills " + Stat(Statistic.TotalKills) + ", TotalGamesPlayed " + Stat(Statistic.TotalGamesPlayed));
	}
}

/*
 * Tests the settings code: the volume slider sets AudioListener.volume and tints its highlight,
 * and AVPrefs keeps ints, floats, bools, strings and int arrays in the single PlayerPrefs entry
 * "Preferences". Relaunch stands in for a restart. It loads a second copy of the game assembly,
 * which has its own statics, lets that copy's AVPrefs read PlayerPrefs, and refills the live
 * AVPrefs from what it read. As a result, only values that were actually written to PlayerPrefs
 * survive. Game time moves only through EngineHost.RunFrame and RunFor, so the save delay can be
 * stepped past exactly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// These are the three highlight stops. With three colours a value of 0.75 sits halfway between
	/// Yellow and Green, and 0.25 sits halfway between Red and Yellow, which is what the first test
	/// asserts.
	/// </summary>
	static readonly Color Red = new Color(1f, 0f, 0f), Yellow = new Color(1f, 1f, 0f), Green = new Color(0f, 1f, 0f);

	// The settings page's volume slider as the scene holds it, its highlight running red, yellow, green.
	static VolumeSlider Slider()
	{
		GameObject go = new GameObject("VolumeSlider");
		// The object stays inactive while it is wired, so the slider wakes with its highlight,
		// message target and colours already in place.
		go.SetActive(false);
		VolumeSlider v = go.AddComponent<VolumeSlider>();
		// GetComponent is used here, not AddComponent, so the scrollbar must already exist once
		// VolumeSlider has been added, or the next line fails.
		tk2dUIScrollbar bar = go.GetComponent<tk2dUIScrollbar>();
		bar.highlightProgressBar = new GameObject("Highlight");
		bar.highlightProgressBar.transform.parent = go.transform;
		bar.highlightProgressBar.AddComponent<tk2dClippedSprite>();
		bar.sendMessageTarget = go;
		// The scrollbar reports scrolling by sending this message to the object. This is how a
		// change of Value reaches VolumeSlider.
		bar.SendMessageOnScrollMethodName = "SFXDidChange";
		v.colors = new[] { Red, Yellow, Green };
		go.SetActive(true);
		// One frame after activation lets the slider apply the stored volume before callers assert
		// on it.
		EngineHost.RunFrame();
		return v;
	}

	static Color Tint(VolumeSlider v) { return v.GetComponent<tk2dUIScrollbar>().highlightProgressBar.GetComponent<tk2dClippedSprite>().color; }

	// A new run of the game: a fresh copy of its code reads the settings back from PlayerPrefs.
	static void Relaunch()
	{
		// The context is unnamed and collectible. Loading the same assembly path into it gives a
		// separate AVPrefs type with no in-memory values, so it can only see what reached
		// PlayerPrefs.
		Type fresh = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(AVPrefs).Assembly.Location).GetType("AVPrefs");
		Dictionary<string, string> read = (Dictionary<string, string>)fresh.GetMethod("GetPreferences").Invoke(null, null);
		// The live store is wiped and then refilled from the fresh copy's view, so keys that were
		// only ever set in memory vanish, just as they would after a real restart.
		AVPrefs.DeleteAll();
		foreach (KeyValuePair<string, string> kv in read)
			AVPrefs.SetString(kv.Key, kv.Value);
	}

	[Fact]
	public void VolumeStartsFullThenFollowsTheSliderAcrossLaunches()
	{
		VolumeSlider v = Slider();
		// Nothing has been saved yet, so the slider starts at full volume with the top (green)
		// tint.
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(Green, Tint(v));

		v.GetComponent<tk2dUIScrollbar>().Value = 0.75f;
		// The scroll message is only acted on during a frame, so the volume is checked after one.
		EngineHost.RunFrame();
		Assert.Equal(0.75f, AudioListener.volume);
		Assert.Equal(Color.Lerp(Yellow, Green, 0.5f), Tint(v));
		v.GetComponent<tk2dUIScrollbar>().Value = 0.25f;
		// Six seconds passes the five-second save delay, so the 0.25 value is in PlayerPrefs
		// before Relaunch runs.
		EngineHost.RunFor(6f);
		Assert.Equal(Color.Lerp(Red, Yellow, 0.5f), Tint(v));

		Relaunch();
		// Clearing the host drops the old slider, so the one built next is the only slider and has
		// to take its value from the stored preferences.
		EngineHost.Clear();
		v = Slider();
		Assert.Equal(0.25f, AudioListener.volume);
		// The restored slider sets both the listener volume and its own position from the saved
		// value.
		Assert.Equal(0.25f, v.GetComponent<tk2dUIScrollbar>().Value);
	}

	[Fact]
	public void SettingsRoundTripScrambledUnderPreferences()
	{
		AVPrefs.SetInt("Coins", 1234);
		AVPrefs.SetFloat("Volume", 0.25f);
		AVPrefs.SetBool("Muted", true);
		AVPrefs.SetString("Name", "Zed \"Z\" \\ Quux");
		AVPrefs.SaveIntArray("Weapons", new[] { 3, -1, 20 });
		AVPrefs.Save();
		// This key is set after Save, so it exists only in memory and should be gone after
		// Relaunch.
		AVPrefs.SetInt("Unsaved", 1);
		string stored = PlayerPrefs.GetString("Preferences");
		// The raw PlayerPrefs string must not hold key names or values in plain text.
		Assert.DoesNotContain("Coins", stored);
		Assert.DoesNotContain("Quux", stored);

		Relaunch();
		Assert.Equal(1234, AVPrefs.GetInt("Coins"));
		Assert.Equal(0.25f, AVPrefs.GetFloat("Volume"));
		Assert.True(AVPrefs.GetBool("Muted"));
		Assert.Equal("Zed \"Z\" \\ Quux", AVPrefs.GetString("Name"));
		Assert.Equal(new[] { 3, -1, 20 }, AVPrefs.LoadIntArray("Weapons"));
		Assert.False(AVPrefs.HasKey("Unsaved"));
	}

	[Fact]
	public void GettersFallBackToDefaultsAndIntArraysKeepTheirForm()
	{
		// A missing key returns the default that is passed in, and a missing int array comes back
		// empty rather than null.
		Assert.Equal(7, AVPrefs.GetInt("Missing", 7));
		Assert.Equal(0.5f, AVPrefs.GetFloat("Missing", 0.5f));
		Assert.True(AVPrefs.GetBool("Missing", true));
		Assert.Equal("none", AVPrefs.GetString("Missing", "none"));
		Assert.Empty(AVPrefs.LoadIntArray("Missing"));

		AVPrefs.SaveIntArray("Weapons", new[] { 3, -1, 20 });
		// Int arrays are stored as a string with a comma after each element: {3, -1, 20} becomes
		// "3,-1,20,".
		Assert.Equal("3,-1,20,", AVPrefs.GetString("Weapons"));
		AVPrefs.SaveIntArray("Weapons", new int[0]);
		Assert.Empty(AVPrefs.LoadIntArray("Weapons"));
		AVPrefs.SetString("Weapons", "1,x,");
		// A non-numeric element makes LoadIntArray throw rather than skip that entry.
		Assert.Throws<FormatException>(() => AVPrefs.LoadIntArray("Weapons"));

		AVPrefs.GetPreferences()["Coins"] = "5";
		// Writing into the dictionary that GetPreferences returns does not add the key to the
		// store.
		Assert.False(AVPrefs.HasKey("Coins"));
		AVPrefs.DeleteKey("Weapons");
		// After DeleteKey the getter falls back to the default of 0.
		Assert.Equal(0, AVPrefs.GetInt("Weapons"));
	}

	[Fact]
	public void ScheduledSavesWaitOutTheFiveSecondWindow()
	{
		// The explicit Save gives a baseline string to compare against.
		AVPrefs.Save();
		string before = PlayerPrefs.GetString("Preferences");
		AVPrefs.SetInt("Kills", 3);
		AVPrefs.ScheduleSave();
		AVPrefs.ScheduleSave();
		// Scheduling, even twice in a row, writes nothing straight away.
		Assert.Equal(before, PlayerPrefs.GetString("Preferences"));
		EngineHost.RunFor(4.5f);
		Assert.Equal(before, PlayerPrefs.GetString("Preferences"));
		// At 4.5 s the string is still the baseline. By 5.5 s the scheduled save has run, which
		// Relaunch then confirms by reading Kills back.
		EngineHost.RunFor(1f);
		Relaunch();
		Assert.Equal(3, AVPrefs.GetInt("Kills"));
	}
}

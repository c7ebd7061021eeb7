using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using GSDKUnityLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devildom.Tests
{
	// Starts the game the way the host does (the scene data, a fresh save folder, a seed) and plays it with the host's commands.
	public static class Game
	{
		// A fresh game (nothing saved) unless a save folder of an earlier run is given; channel = the GSDK channel (GSDK_CHANNEL), none by default.
		public static string Start(int seed = 1, string save = null, bool named = true, string channel = null) {
			Host.Reset();
			ResetStatics();
			GSDK.PaidForTests = false;
			Environment.SetEnvironmentVariable("GSDK_CHANNEL", channel);
			Host.SaveDir = save ?? Path.Combine(Path.GetTempPath(), "devildom-test-" + Guid.NewGuid().ToString("N"));
			Host.Seed(seed);
			Host.LoadScene();
			Host.Frames(10);
			if (named && save == null) {
				Play("click Canvas/namePanel/Button");
			}
			return Host.SaveDir;
		}

		// Restarts on a save (a new one unless given) past the guide (step 4) whose best floor is bestFloor, so a tower run
		// starts on the floor after it; superGuideSeen: the god-mode guide of floor 5 was seen already.
		public static void StartPastGuide(int bestFloor, string save = null, bool superGuideSeen = false) {
			save = save ?? Start();
			PlayerPrefs.SetInt("devildom_guide", 4);
			PlayerPrefs.SetInt("devildom_level", bestFloor);
			PlayerPrefs.SetInt("devildom_level_use", bestFloor);
			if (superGuideSeen) {
				PlayerPrefs.SetInt("devildom_super_guide", 1);
			}
			PlayerPrefs.Save();
			Start(1, save);
		}

		// From the entrance into the main city, with the guide notice read and closed.
		public static void EnterCity() {
			Play("enter", "wait 6", "enter");
		}

		// Walks one cell a letter: u d l r.
		public static void Walk(string moves) {
			foreach (char m in moves) {
				Play(m == 'u' ? "up" : m == 'd' ? "down" : m == 'l' ? "left" : "right");
			}
		}

		// From character 0's spot in the city (9,6) into the city portal (15,10), then the seconds the floor takes to appear.
		public static void WalkToTower(int seconds) {
			Walk("uuurrrrrru");
			Play("wait " + seconds);
		}

		public static void Play(params string[] commands) {
			foreach (string c in commands) {
				Assert.True(Program.Run(c), c);
				Host.Frames(10);
			}
		}

		// The text of the active Text at that scene path, or null.
		public static string Text(string path) {
			foreach (KeyValuePair<string, string> t in Host.Texts()) {
				if (t.Key == path) {
					return t.Value;
				}
			}
			return null;
		}

		public static bool Shows(string fragment) {
			return Host.Texts().Any(t => t.Value.Contains(fragment));
		}

		public static bool Active(string path) {
			GameObject g = Host.At(path);
			return g != null && g.activeInHierarchy;
		}

		public static Player Player {
			get { return GameManager.Instance.player; }
		}

		public static SaveData Save {
			get { return GameManager.Instance.savedata; }
		}

		// The singletons the game keeps in statics live as long as the process: a new game starts them anew, as a new process would.
		static void ResetStatics() {
			foreach (Type t in typeof(GameManager).Assembly.GetTypes()) {
				if (t.IsGenericTypeDefinition) {
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsLiteral || f.IsInitOnly || f.FieldType != t) {
						continue;
					}
					f.SetValue(null, typeof(Component).IsAssignableFrom(t) ? null : Activator.CreateInstance(t, true));
				}
			}
			UIControl.controlList.Clear();
			UIControl.NowShowControlUITV = null;
			UIControl.CanResponseKeyControlUITV = true;
			GSDKpay.IsCheckOrder = false;
		}
	}
}

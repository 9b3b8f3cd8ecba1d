/*
 * Stand-in for CodeStage's Anti-Cheat Toolkit: the obscured types hold the plain value, ObscuredPrefs
 * reads and writes PlayerPrefs under the same keys, and the detectors keep their callback and never
 * fire by themselves (the host sends OnCheatingDetected to report a detection).
 */
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int value;

		ObscuredInt (int value) { this.value = value; }

		public static implicit operator ObscuredInt (int value) { return new ObscuredInt (value); }
		public static implicit operator int (ObscuredInt value) { return value.value; }
		public static ObscuredInt operator ++ (ObscuredInt input) { return new ObscuredInt (input.value + 1); }

		public override string ToString () { return value.ToString (); }
	}

	public struct ObscuredBool
	{
		readonly bool value;

		ObscuredBool (bool value) { this.value = value; }

		public static implicit operator ObscuredBool (bool value) { return new ObscuredBool (value); }
		public static implicit operator bool (ObscuredBool value) { return value.value; }
	}

	public static class ObscuredPrefs
	{
		public static int GetInt (string key, int defaultValue = 0) { return PlayerPrefs.GetInt (key, defaultValue); }
		public static void SetInt (string key, int value) { PlayerPrefs.SetInt (key, value); }
		public static string GetString (string key, string defaultValue = "") { return PlayerPrefs.GetString (key, defaultValue); }
		public static void SetString (string key, string value) { PlayerPrefs.SetString (key, value); }
		public static void Save () { PlayerPrefs.Save (); }
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		internal static Action callback;

		public static void StartDetection (Action detectionCallback) { callback = detectionCallback; }
	}

	public static class InjectionDetector
	{
		internal static Action callback;

		public static void StartDetection (Action detectionCallback) { callback = detectionCallback; }
	}
}

// Stands in for the Unity engine's input: it answers what the host set with Set, and NextFrame
// ends a frame, after which a button held down is no longer new.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Dictionary<string, float> values = new Dictionary<string, float>();
		static HashSet<string> pressed = new HashSet<string>();

		public static void Set(string name, float value)
		{
			if (value != 0 && GetAxis(name) == 0) {
				pressed.Add(name);
			}
			values[name] = value;
		}

		public static void NextFrame()
		{
			pressed.Clear();
		}

		public static void ResetInputAxes()
		{
			values.Clear();
			pressed.Clear();
		}

		public static float GetAxis(string axisName)
		{
			float value;
			values.TryGetValue(axisName, out value);
			return value;
		}

		public static bool GetButton(string buttonName)
		{
			return GetAxis(buttonName) != 0;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return pressed.Contains(buttonName);
		}
	}
}

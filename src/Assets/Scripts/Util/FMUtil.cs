/*
 * Small helpers for number formatting, file reads and writes, colors, tweens and LitJson key
 * checks.
 */
using System.Globalization;
using System.IO;
using LitJson;
using UnityEngine;

namespace Assets.Scripts.Util
{
	public static class FMUtil
	{
		// 1234567 -> "1,234,567"
		public static string FormatComma(int value)
		{
			// Invariant culture keeps the comma separator on every device locale.
			return value.ToString("#,##0", CultureInfo.InvariantCulture);
		}

		// 파일이 없으면 buffer = null
		public static void ReadFile(string path, out byte[] buffer)
		{
			buffer = File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		public static void WriteFile(byte[] buffer, string path)
		{
			// Missing parent folders are created first, so writing into a new folder works.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, buffer);
		}

		public static Color ColorPercentFromBinary(int r, int g, int b, int a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		public static void ResetTweener(GameObject target)
		{
			UIHelper.ResetForwardTweener(target, true);
		}

		public static bool JsonDataContainsKey(JsonData data, string key)
		{
			try
			{
				// LitJson throws on a missing key or on data that is not an object, and the catch
				// turns both cases into false.
				return data[key] != null;
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	}
}

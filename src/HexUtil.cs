/*
 * Converts hex strings and ints, and writes a Color as four two-digit hex channels scaled to
 * 0-255.
 */
using UnityEngine;
using System.Globalization;

public static class HexUtil {
	
	public static int HexToInt(string value) {
		int result = 0;

		try {
			// Unparsable input returns 0 instead of throwing.
			result = int.Parse(value,NumberStyles.HexNumber);
		}
		catch(System.Exception) {
            result = 0;
        }
		
		return result;
	}
	
	public static string IntToHex(int value) {
		string result = value.ToString("X");
		
		// Pads single digits, so 5 gives "05".
		if (result.Length == 1) {
			result = "0" + result;
		}
		
		return result;
	}
	
	public static string FloatToHex(float value) {
		return IntToHex(Mathf.RoundToInt(value));
	}
	
	public static string ColorToHex(Color color) {
		return
			FloatToHex(color.r*255) +
            FloatToHex(color.g * 255) +
			FloatToHex(color.b * 255) +
            FloatToHex(color.a * 255);
	}
}

namespace TorriRo
{
	public static class Utility
	{
		private const string CipherKey = "Settings:Key#7";

		/// <summary>
		/// Each printable ASCII character (space to '~') is mirrored within that range around a key
		/// character that changes with its position; other characters are left as they are. So the
		/// result is still plain text, applying it twice gives the text back, and "" stays "".
		/// </summary>
		public static string SimpleReversibleStringCipher(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				int c = chars[i] - ' ';
				if (c >= 0 && c < 95)
					chars[i] = (char)(' ' + (CipherKey[i % CipherKey.Length] - ' ' - c + 95) % 95);
			}
			return new string(chars);
		}

		/// <summary>
		/// The same text always gives the same scrambled text, so it can serve as a settings key.
		/// </summary>
		public static string ScrambleString(string text)
		{
			char[] chars = text.ToCharArray();
			System.Array.Reverse(chars);
			return SimpleReversibleStringCipher(new string(chars));
		}
	}
}

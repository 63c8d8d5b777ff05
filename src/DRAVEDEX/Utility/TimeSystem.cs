namespace DRAVEDEX.Utility
{
    public static class TimeSystem
    {
        public enum TimeStringType
        {
            Minimal,
            OneLetter,
        }

        /// <summary>
        /// Minimal gives a clock, "4:05" or "1:02:03" past an hour. OneLetter gives "1h 2m 3s",
        /// leaving out zero parts (so zero gives "") and keeping at most maxParts of them (0 keeps all).
        /// </summary>
        public static string secondsToTimeString(int seconds, int maxParts, TimeStringType type)
        {
            int h = seconds / 3600;
            int m = seconds / 60 % 60;
            int s = seconds % 60;

            if (type == TimeStringType.Minimal)
            {
                if (h > 0)
                    return h + ":" + m.ToString("00") + ":" + s.ToString("00");
                return m + ":" + s.ToString("00");
            }

            string text = "";
            int parts = 0;
            int[] values = { h, m, s };
            string[] letters = { "h", "m", "s" };
            for (int i = 0; i < values.Length && (maxParts <= 0 || parts < maxParts); i++)
            {
                if (values[i] > 0)
                {
                    text += (parts > 0 ? " " : "") + values[i] + letters[i];
                    parts++;
                }
            }
            return text;
        }
    }
}

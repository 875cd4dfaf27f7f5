/*
 * Extension methods that format numbers for display: thousands-separated strings for int, float
 * and double, rounding to int, and single-glyph Roman numerals for 0 to 10.
 */
namespace Torravan
{
    public static class NumberExtensions
    {
        /// <summary>
        /// "{0:#,0}" 千の位毎に"，"が入る
        /// その他の数値表示はこの"{0:#,0}"をフォーマットに使用する
        /// </summary>
        private const string ThousandsSeparatorFormat = "{0:#,0}";

        public static string ToThousandsString(this int self)
        {
            // Uses the current culture's group separator, so 1234567 prints as "1,234,567" where
            // that separator is a comma.
            return string.Format(ThousandsSeparatorFormat, self);
        }

        public static string ToThousandsString(this float self)
        {
            // The "0" placeholder shows no decimals, so fractions are rounded: 1234.6f prints as
            // "1,235".
            return string.Format(ThousandsSeparatorFormat, self);
        }

        public static int Round2Int(this float self)
        {
            // Mathf.RoundToInt sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
            return UnityEngine.Mathf.RoundToInt(self);
        }

        public static string ToThousandsString(this double self)
        {
            return string.Format(ThousandsSeparatorFormat, self);
        }
        
        private static readonly string[] romanArray = new string[] {
            "",
            "Ⅰ",
            "Ⅱ",
            "Ⅲ",
            "Ⅳ",
            "Ⅴ",
            "Ⅵ",
            "Ⅶ",
            "Ⅷ",
            "Ⅸ",
            "Ⅹ",
        };

        public static string ToRomanString(this int number) 
        {
            // Clamps the value to the table: negatives give the empty string at index 0, and
            // anything above 10 gives "Ⅹ".
            if (number < 0) {
                number = 0;
            } else if (romanArray.Length <= number) {
                number = romanArray.Length - 1;
            }

            return romanArray[number];
        }
    }
}

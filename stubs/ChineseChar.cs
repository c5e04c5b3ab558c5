// Stand-in for Microsoft.International.Converters.PinYinConverter.ChineseChar, which no served
// package has. The readings come from Debian's Unihan data (package unicode-data), loaded once:
// a character's kHanyuPinyin and kXHC1983 readings followed by its kMandarin reading, each written as plain
// letters plus a tone digit (5 for the neutral tone), ü as V, e.g. "ZHONG1".
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        const string ReadingsFile = "/usr/share/unicode/Unihan_Readings.txt.bz2";
        static Dictionary<char, List<string>> readings;
        static readonly object loadLock = new object();

        /// <summary>
        /// Here a character with no readings gets an empty Pinyins, where the library's constructor
        /// throws NotSupportedException for a character it does not support.
        /// </summary>
        public ChineseChar(char ch)
        {
            List<string> list;
            Readings.TryGetValue(ch, out list);
            Pinyins = (list ?? new List<string>()).Distinct().ToList().AsReadOnly();
        }

        public ReadOnlyCollection<string> Pinyins { get; }

        public static bool IsValidChar(char ch)
        {
            return Readings.ContainsKey(ch);
        }

        static Dictionary<char, List<string>> Readings
        {
            get
            {
                lock (loadLock)
                {
                    return readings ?? (readings = Load());
                }
            }
        }

        static Dictionary<char, List<string>> Load()
        {
            Dictionary<char, List<string>> hanyu = new Dictionary<char, List<string>>();
            Dictionary<char, List<string>> mandarin = new Dictionary<char, List<string>>();
            using (StreamReader reader = new StreamReader(new BZip2InputStream(File.OpenRead(ReadingsFile)), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // U+4E2D<TAB>kHanyuPinyin<TAB>10028.100:zhōng,zhòng, U+957F<TAB>kXHC1983<TAB>0121.040:cháng 1456.020:zhǎng
                    string[] fields = line.Split('\t');
                    if (fields.Length < 3 || !fields[0].StartsWith("U+") || fields[0].Length > 6)
                    {
                        continue;
                    }
                    char ch = (char)int.Parse(fields[0].Substring(2), NumberStyles.HexNumber);
                    Dictionary<char, List<string>> target = fields[1] == "kHanyuPinyin" || fields[1] == "kXHC1983" ? hanyu : fields[1] == "kMandarin" ? mandarin : null;
                    if (target == null)
                    {
                        continue;
                    }
                    List<string> list;
                    if (!target.TryGetValue(ch, out list))
                    {
                        target[ch] = list = new List<string>();
                    }
                    foreach (string entry in fields[2].Split(' '))
                    {
                        list.AddRange(entry.Substring(entry.IndexOf(':') + 1).Split(',').Select(ToLettersAndTone));
                    }
                }
            }
            foreach (KeyValuePair<char, List<string>> pair in mandarin)
            {
                List<string> list;
                if (hanyu.TryGetValue(pair.Key, out list))
                {
                    list.AddRange(pair.Value);
                }
                else
                {
                    hanyu[pair.Key] = pair.Value;
                }
            }
            return hanyu;
        }

        /// <summary>"zhōng" gives "ZHONG1", "lǜ" gives "LV4", "de" gives "DE5".</summary>
        static string ToLettersAndTone(string reading)
        {
            StringBuilder letters = new StringBuilder();
            char tone = '5';
            foreach (char c in reading.Normalize(NormalizationForm.FormD))
            {
                switch (c)
                {
                    case '\u0304': tone = '1'; break;
                    case '\u0301': tone = '2'; break;
                    case '\u030C': tone = '3'; break;
                    case '\u0300': tone = '4'; break;
                    case '\u0308': letters[letters.Length - 1] = 'v'; break;
                    default: letters.Append(c); break;
                }
            }
            return letters.Append(tone).ToString().ToUpperInvariant();
        }
    }
}

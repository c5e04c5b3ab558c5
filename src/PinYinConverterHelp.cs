/*
 * Turns a string into the concatenation of every distinct pinyin spelling of it. Each character
 * becomes a list of candidates: its ChineseChar readings, or else the character itself. Digits are
 * stripped, and the list is lowercased and de-duplicated. The lists are combined in character
 * order into all spellings, which are joined with no separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace EvveNix
{
    /// <summary>
    /// Chinese到拼音的转换器
    /// </summary>
    public class PinYinConverterHelp
    {
        public static string GetTotalPingYin(string str)
        {
            char[] arr = str.ToCharArray();
            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();

            for (int index = 0; index < arr.Length; index++)
            {
                List<string> dicList = new List<string>();
                char oChar = arr[index];
                if (Microsoft.International.Converters.PinYinConverter.ChineseChar.IsValidChar(oChar))
                {
                    Microsoft.International.Converters.PinYinConverter.ChineseChar chnChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(oChar);
                    dicList = chnChar.Pinyins.Where(p => !string.IsNullOrWhiteSpace(p)).ToList();
                }
                else
                {
                    dicList.Add(oChar.ToString());
                }
                dicList = dicList.ConvertAll(p => Regex.Replace(p, @"\d", String.Empty)).ConvertAll(p => p.ToLower());

                // Whitespace, and digits in the input, become empty here and are dropped, so they
                // add nothing to the result.
                dicList = dicList.Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList();
                if (dicList.Any())
                {
                    dic[index] = dicList;
                }
            }

            List<string> workList = new List<string>();

            foreach (KeyValuePair<int,List<string>> kv in dic)
            {
                List<string> valueItem = kv.Value;
                if (workList.Count <= 0)
                {
                    workList= valueItem;
                    continue;
                }

                // Each character multiplies the combinations. For example, {p, q} then {r, s}
                // gives pr, ps, qr, qs and the result "prpsqrqs". An empty input returns "".
                List<string> tempList = new List<string>();
                foreach(string totalPingYin in workList)
                {
                    tempList.AddRange(valueItem.Select(item => totalPingYin + item));
                }
                tempList = tempList.Distinct().ToList();
                workList = tempList;
            }
            StringBuilder chnSb = new StringBuilder();

            foreach(var s in workList)
            {
                chnSb.Append(s);
            }

            return chnSb.ToString();

        }

    }
}

/*
 * Replace and EReplace both substitute each non-overlapping occurrence of a pattern, scanning left
 * to right without rescanning inserted text. Replace moves a source cursor and a pattern cursor
 * together. Each time the whole pattern has matched, it rebuilds the source through GetNewString
 * and resumes just past the inserted text. EReplace copies characters into a list instead, and
 * emits the replacement wherever the full pattern matches. An empty pattern leaves the input
 * unchanged in both methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvveNix
{
    public class JReplace
    {
        /// <summary>
        /// Example: Replace("xabx", "ab", "Q") matches at index 1, calls GetNewString with start 2
        /// and end 3, and returns "xQx". If find is empty or longer than source, source comes back
        /// unchanged.
        /// </summary>
        public static string Replace(string source, string find, string replace)
        {
            if (find.Length > source.Length || find.Length == 0)
            {
                return source;
            }
            int count = 0;
            bool sourceFlag = true;
            // findPosinSource is the next source index to compare, and findPosinFind is the next
            // pattern index.
            int findPosinSource = 0;
            int findPosinFind = 0;
            // Both positions sit one past a character. startPostionInSource is set after the first
            // matched character is consumed, and endPositionInSource is the index after the last
            // one, which is the form GetNewString takes.
            int startPostionInSource = 0;
            int endPositionInSource = 0;
            while (true)
            {
                // A match grows only while the next pair of characters also agrees. At the last
                // character of either string, the lookahead is skipped and the current pair alone
                // decides.
                if (source.ToCharArray()[findPosinSource] == find.ToCharArray()[findPosinFind])
                {
                    //预读是否重复
                    if (source.Length > findPosinSource + 1 && find.Length > findPosinFind + 1)
                    {
                        //重复
                        if (source.ToCharArray()[findPosinSource + 1] == find.ToCharArray()[findPosinFind + 1])
                        {
                            findPosinSource++;
                            if (findPosinFind == 0)
                            {
                                startPostionInSource = findPosinSource;
                            }
                            findPosinFind++;
                            sourceFlag = true;
                        }
                        else//不重复
                        {
                            sourceFlag = false;
                            // A partial match that fails here is retried from the character after
                            // its first one, which may start a real match.
                            findPosinSource = findPosinFind == 0 ? findPosinSource + 1 : startPostionInSource;
                            findPosinFind = 0;
                        }
                    }
                    else
                    {
                        findPosinSource++;
                        if (findPosinFind == 0)
                        {
                            startPostionInSource = findPosinSource;
                        }
                        findPosinFind++;
                        sourceFlag = true;
                    }

                }
                else
                {
                    sourceFlag = false;
                    findPosinFind = 0;
                    findPosinSource++;
                }

                if (findPosinFind == find.Length)
                {
                    if (sourceFlag == true)
                    {
                        count++;
                    }
                    endPositionInSource = findPosinSource;
                    // This is the first index after the inserted text in the rebuilt string. For
                    // "xabx" it is 2 - 1 + 1 = 2, the trailing "x".
                    findPosinSource = startPostionInSource - 1 + replace.Length;
                    findPosinFind = 0;
                    source = GetNewString(source, find, replace, startPostionInSource, endPositionInSource);
                }

                if (findPosinSource >= source.Length)
                {
                    break;
                }
            }
            // Unfilled slots of the char array are '\0'. They are trimmed at the ends and turned
            // into spaces inside; spaces the source already had are kept.
            string tempSource = source.TrimEnd('\0');
            tempSource = tempSource.Trim('\0');
            tempSource = tempSource.Replace('\0', ' ');
            return tempSource;
        }

        /// <summary>
        /// Replaces source characters from startIndex - 1 up to, but not including, endIndex. The
        /// new length is source.Length - (endIndex - startIndex + 1) + replace.Length. Example:
        /// "abc" with replace "X", start 2 and end 2 gives length 3 and "aXc".
        /// </summary>
        public static string GetNewString(string source, string find, string replace, int startIndex, int endIndex)
        {
            int newLength = source.Length - (endIndex - startIndex) + replace.Length - 1;
            char[] newCharSource = new char[newLength];
            for (int i = 0; i < startIndex - 1; i++)
            {
                newCharSource[i] = source.ToCharArray()[i];
            }
            int n = startIndex - 1;
            if (!String.IsNullOrEmpty(replace))
            {
                for (int i = n; i < n + replace.Length; i++)
                {
                    newCharSource[i] = replace.ToCharArray()[i - n];
                }
            }

            for (int i = endIndex; i < source.Length; i++)
            {
                if (i - 1 < source.Length)
                {
                    newCharSource[n + replace.Length + i - endIndex] = source.ToCharArray()[i];
                }
            }
            return string.Concat(newCharSource);
        }

        /// <summary>
        /// At each index whose character equals the pattern's first, checks the whole pattern
        /// within bounds. It then appends strToReplace and skips the match, or appends that single
        /// character. Example: ("aaa", "aa", "b") gives "ba". strToReplace must not be null, since
        /// ToCharArray is called on it.
        /// </summary>
        public static string EReplace(string originalString, string strToBeReplaced, string strToReplace)
        {
            string repString = null;

            if (string.IsNullOrEmpty(strToBeReplaced))
            {
                repString = originalString;
            }
            else
            {
                char[] origin = originalString.ToCharArray();
                char[] to = strToBeReplaced.ToCharArray();
                char[] by = strToReplace.ToCharArray();
                List<char> newCl = new List<char>();

                for (int o = 0; o < origin.Count(); o++)
                {

                    if (origin[o] == to[0])
                    {
                        bool matched = false;

                        for (int i = 0; i < to.Count(); i++)
                        {
                            if((o+i)< origin.Count() && origin[o + i] == to[i])
                            {
                                matched = true;
                            }
                            else
                            {
                                matched = false;
                                break;
                            }
                        }

                        if (matched)
                        {
                            // Lands on the match's last character, so the loop's o++ moves past it
                            // and matches never overlap.
                            o += to.Count() - 1;

                            for (int p = 0; p < by.Count(); p++)
                            {
                                newCl.Add(by[p]);
                            }

                        }
                        else
                        {
                            newCl.Add(origin[o]);
                        }


                    }
                    else
                    {
                        newCl.Add(origin[o]);
                    }

                }
                repString = string.Join("", newCl);
            }
            return repString;
        }
    }
}

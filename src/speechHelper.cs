/*
 * Speaks a text into an audio file for a given operator id, stored under the site's Audio folder,
 * and returns the file's relative URL. One SpeechSynthesizer is created lazily and shared through
 * a static field. speakLock serializes pointing it at a file, speaking, and detaching it, so
 * concurrent calls can't write into each other's files.
 */
using System;
using System.Web;
using System.IO;
using System.Speech.Synthesis;

namespace EvveNix
{
    public class speechHelper
    {

        static SpeechSynthesizer synth;
        /// <summary>One request at a time speaks through the shared synthesizer.</summary>
        static readonly object speakLock = new object();
        static SpeechSynthesizer GetSpeechSynthesizerInstance()
        {
            if (synth == null)
            {
                synth = new SpeechSynthesizer();
            }
            return synth;
        }

        /// <summary>
        /// The trailing separator stops a sibling such as "Audio2" from passing. Example: czyid
        /// "..\x" resolves beside Audio, so SaveMp3 throws before creating a folder.
        /// </summary>
        static bool IsUnder(string root, string path)
        {
            string fullRoot = Path.GetFullPath(root);
            if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullRoot += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase);
        }


        public static string SaveMp3(HttpRequest request, string czyid, object text)
        {
            synth = GetSpeechSynthesizerInstance();
            string reqText = text.ToString();

            //语速和音量设置
            synth.Rate = 1;
            synth.Volume = 100;
            //了解SpeechSynthesizer类SetOutputToWaveFile方法  
            string siteroot = request.MapPath("/");
            string audioRoot = siteroot + @"Audio\";
            string audioPath = audioRoot + czyid + @"\";
            string file = audioPath + czyid + @".mp3";
            if (!IsUnder(audioRoot, audioPath) || !IsUnder(audioRoot, file))
            {
                throw new ArgumentException("Invalid operator id.", "czyid");
            }
            if (!Directory.Exists(audioPath))
            {
                Directory.CreateDirectory(audioPath);
            }
            string url = @"Audio/" + czyid + "/" + czyid + @".mp3";
            lock (speakLock)
            {
                synth.SetOutputToWaveFile(file);
                //朗读传入的文本  
                synth.Speak(reqText);
                // Detaching the output releases the file before the lock is freed for the next
                // call.
                synth.SetOutputToNull();
            }
            return url;
        }
    }
}

// Stand-in for System.Speech.Synthesis.SpeechSynthesizer, which Mono does not have. It is not a
// speech engine: Speak hands the text to Debian's espeak-ng (Mandarin voice), which writes the
// WAV file set by SetOutputToWaveFile.
using System.Diagnostics;
using System.IO;
using System.Text;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
        string waveFile;

        /// <summary>-10 (slowest) to 10 (fastest); 0 is espeak-ng's default speed.</summary>
        public int Rate { get; set; }

        /// <summary>0 to 100; 100 is espeak-ng's default amplitude.</summary>
        public int Volume { get; set; } = 100;

        public void SetOutputToWaveFile(string path)
        {
            waveFile = Path.GetFullPath(path);
        }

        public void SetOutputToNull()
        {
            waveFile = null;
        }

        public void Speak(string textToSpeak)
        {
            if (waveFile == null)
            {
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo("espeak-ng")
            {
                Arguments = string.Format("-v cmn -s {0} -a {1} -w \"{2}\" --stdin", 175 + Rate * 12, Volume, waveFile),
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            using (Process process = Process.Start(info))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(textToSpeak);
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                process.StandardInput.Close();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("espeak-ng failed with exit code " + process.ExitCode);
                }
            }
        }
    }
}

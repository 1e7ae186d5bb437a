using Java.Lang;
using System.Collections.Generic;
using System.IO;

namespace FoodSafety.Droid.Utility
{
    public class AndroidLogReader
    {
        public string ReadLog(string tag)
        {
            // With -d, logcat dumps the current buffer and exits instead of streaming.
            var commandLineOptions = new List<string> { "logcat", "-d" };

            // With a tag, -s limits output to that tag. A null or empty tag returns the whole log.
            if (string.IsNullOrEmpty(tag) == false)
            {
                commandLineOptions.Add("-s");
                commandLineOptions.Add(tag);
            }

            // Get the whole log and parse it line by line from here if we need
            Process logcatProcess = Runtime.GetRuntime().Exec(commandLineOptions.ToArray());

            using (var sr = new StreamReader(logcatProcess.InputStream))
            {
                // Reading ends when logcat closes its output.
                return sr.ReadToEnd();
            }
        }
    }
}

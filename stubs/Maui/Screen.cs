// Stand-in for the phone's screen: each stand-in that shows the user something (a page loaded, a script run,
// a browser tab, a launched URI, a started activity, the store's sheet) prints one line and keeps it here.
namespace Stubs
{
    public static class Screen
    {
        private static readonly List<string> lines = new List<string>();

        public static string[] Lines
        {
            get { lock (lines) { return lines.ToArray(); } }
        }

        public static void Show(string line)
        {
            lock (lines)
            {
                lines.Add(line);
            }
            System.Console.WriteLine("> " + line);
        }

        public static void Clear()
        {
            lock (lines)
            {
                lines.Clear();
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FalseToothWebBrowser.Tests
{
    // What the CUPS-PDF printer (CardPDF) made: the PDFs land in $HOME/PDF.
    internal static class Pdf
    {
        private static readonly string Folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

        // Runs print, pumping messages, until it has made count PDFs; returns them oldest first.
        public static string[] Printed(Action print, int count = 1)
        {
            string[] before = Files();
            print();
            string[] made = null;
            Ui.WaitFor(() => (made = Files().Except(before).ToArray()).Length >= count && made.All(Complete), 60000);
            return made.OrderBy(File.GetLastWriteTimeUtc).ToArray();
        }

        // The pages' text, pages split by form feeds.
        public static string[] Pages(string pdf)
        {
            return Run("pdftotext", "-layout \"" + pdf + "\" -").TrimEnd('\f').Split('\f');
        }

        // The box of a word, in points from the page's top left.
        public static float[] Word(string pdf, string word)
        {
            Match m = Regex.Match(Run("pdftotext", "-bbox \"" + pdf + "\" -"),
                "xMin=\"([\\d.]+)\" yMin=\"([\\d.]+)\" xMax=\"([\\d.]+)\" yMax=\"([\\d.]+)\">" + Regex.Escape(word) + "<");
            return m.Success ? m.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value)).ToArray() : null;
        }

        // "width x height" of the first page, in points.
        public static string PageSize(string pdf)
        {
            return Regex.Match(Run("pdfinfo", "\"" + pdf + "\""), @"Page size:\s+(\S+ x \S+)").Groups[1].Value;
        }

        // The first page as grey pixels, 100 a inch (the client's card units), [y, x].
        public static byte[,] Pixels(string pdf)
        {
            string png = Path.GetTempFileName();
            Run("pdftoppm", "-r 100 -gray -singlefile \"" + pdf + "\" \"" + png + "\"");
            byte[] pgm = File.ReadAllBytes(png + ".pgm");
            string[] head = System.Text.Encoding.ASCII.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
            int width = int.Parse(head[1]), height = int.Parse(head[2]);
            int start = pgm.Length - width * height;
            byte[,] pixels = new byte[height, width];
            Buffer.BlockCopy(pgm, start, pixels, 0, width * height);
            File.Delete(png);
            File.Delete(png + ".pgm");
            return pixels;
        }

        private static string[] Files()
        {
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0];
        }

        private static bool Complete(string pdf)
        {
            return Run("pdfinfo", "\"" + pdf + "\"").Contains("Pages:");
        }

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}

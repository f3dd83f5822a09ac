// Stand-in for the Windows API Code Pack shell (assembly Microsoft.WindowsAPICodePack.Shell),
// which no registry serves and which asks the Windows shell for thumbnails. Only the members
// SoldeRo calls: a picture is scaled down with System.Drawing, and a video's first frame is
// taken with ffmpeg (found on PATH, or as resource\ffmpeg.exe beside the program).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        private ShellFile(string path)
        {
            Thumbnail = new ShellThumbnail(path);
        }

        public ShellThumbnail Thumbnail { get; }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);
            return new ShellFile(path);
        }
    }

    public class ShellThumbnail
    {
        private const int ExtraLarge = 256;
        private readonly string path;

        internal ShellThumbnail(string path)
        {
            this.path = path;
        }

        public Bitmap ExtraLargeBitmap
        {
            get
            {
                using (Image image = Load())
                {
                    double scale = Math.Min(1.0, (double)ExtraLarge / Math.Max(image.Width, image.Height));
                    return new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
                }
            }
        }

        private Image Load()
        {
            try
            {
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch (ArgumentException)
            {
                return FirstVideoFrame();
            }
        }

        private Image FirstVideoFrame()
        {
            string ffmpeg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resource", "ffmpeg.exe");
            var start = new ProcessStartInfo(File.Exists(ffmpeg) ? ffmpeg : "ffmpeg",
                "-v quiet -i \"" + path + "\" -frames:v 1 -f image2pipe -vcodec png -")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            var frame = new MemoryStream();
            using (Process process = Process.Start(start))
            {
                process.StandardOutput.BaseStream.CopyTo(frame);
                process.WaitForExit();
            }
            frame.Position = 0;
            return Image.FromStream(frame);
        }
    }
}

using System;
using System.Linq;
using Sytazo.Files.Pdf;

namespace Sytazo.Examples
{
    /// <summary>
    /// Console example of the suite's libraries: one command a job.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            switch (args.FirstOrDefault())
            {
                case "pdf":
                    // pdf <out.pdf> <width> <height> <picture>...
                    var document = new PdfImageDocument { PageWidth = int.Parse(args[2]), PageHeight = int.Parse(args[3]) };
                    foreach (var picture in args.Skip(4))
                    {
                        document.ImageSourceCollection.Add(picture);
                    }
                    document.Save(args[1]);
                    Console.WriteLine(args[1]);
                    return 0;
                case "jpegs":
                    // jpegs <in.pdf> <temp folder>
                    foreach (var jpeg in PdfResolver.Resolve(args[1], args[2]))
                    {
                        Console.WriteLine(jpeg);
                    }
                    return 0;
                default:
                    Console.WriteLine("commands: pdf <out.pdf> <width> <height> <picture>... | jpegs <in.pdf> <temp folder>");
                    return 1;
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Sytazo.Files.Pdf;
using Velsatec.Application.Service.Common;
using Velsatec.Application.Service.Common.Update_.DownloadTools;
using Velsatec.Application.Service.Common.Zip;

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
                        document.ImageSourceCollection.Add(Path.GetFullPath(picture));
                    }
                    document.Save(args[1]);
                    Console.WriteLine(args[1]);
                    return 0;
                case "jpegs":
                    // jpegs <in.pdf> <temp folder> (made absolute: Ghostscript runs in the PDF's folder)
                    foreach (var jpeg in PdfResolver.Resolve(args[1], Path.GetFullPath(args[2])))
                    {
                        Console.WriteLine(jpeg);
                    }
                    return 0;
                case "zip":
                    // zip <file> <out.zip>
                    ZipCorporation.ZipFile(args[1], args[2]);
                    Console.WriteLine(args[2]);
                    return 0;
                case "unzip":
                    // unzip <in.zip> <folder> (made absolute: Mono leaves a relative "folder\name" unresolved)
                    ZipCorporation.DeCompressionZip(args[1], Path.GetFullPath(args[2]));
                    Console.WriteLine(args[2]);
                    return 0;
                case "download":
                    // download <url> <file> (resumes a partial file)
                    var downloaded = HttpWebRequestTool.Download(args[1], args[2]);
                    Console.WriteLine(downloaded);
                    return downloaded ? 0 : 1;
                case "update":
                    // update [Param.json] (default: beside the program)
                    var param = args.Length > 1 ? new Param(args[1]) : new Param();
                    var updated = VelsatecServiceUpdateProcedure.Update(param);
                    Console.WriteLine(param.AppParam.AppName + " " + param.AppParam.AppVersion + (updated ? " (updated)" : " (no update)"));
                    return 0;
                default:
                    Console.WriteLine("commands: pdf <out.pdf> <width> <height> <picture>... | jpegs <in.pdf> <temp folder> | zip <file> <out.zip> | unzip <in.zip> <folder> | download <url> <file> | update [Param.json]");
                    return 1;
            }
        }
    }
}

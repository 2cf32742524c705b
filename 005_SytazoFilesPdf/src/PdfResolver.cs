/*
 * Turns a PDF into one JPEG per page and returns the image paths in page order. The PDF is first
 * copied into the temp directory under a fresh GUID name. Ghostscript's console program then
 * renders the pages into a new GUID subdirectory. The resulting files are collected recursively
 * and sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Sytazo.Files.Pdf
{
    public static class PdfResolver
    {
        public static List<string> Resolve(string fileName, string tempDirectory)
        {
            var filecoll = new List<string>();
            //copy to a new file path
            var targetFile = tempDirectory + "\\" + Guid.NewGuid() + Path.GetExtension(fileName);
            // Ghostscript works on the copy, so the caller's file is never opened by the external
            // process.
            File.Copy(fileName, targetFile);
            fileName = targetFile;
            //make new result directory
            var fileonlyname = Path.GetFileNameWithoutExtension(fileName);
            var outputDirectory = tempDirectory + "\\" + Guid.NewGuid() + "\\";
            string output_base = outputDirectory;
            Directory.CreateDirectory(output_base);
            // %08d is Ghostscript's page counter, zero-padded to eight digits: page 3 of abc.pdf
            // becomes abc-00000003.jpg, so an ordinal sort matches page order.
            output_base = output_base + fileonlyname + "-%08d.jpg";
            //set argument
            var start = new ProcessStartInfo();
            //下边两句控制进程启动时隐藏dos窗
            start.CreateNoWindow = true;
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                                                  "PDF");
            // -dBATCH and -dNOPAUSE make Ghostscript exit after the last page without prompting;
            // -r150 renders at 150 dpi; GraphicsAlphaBits=4 smooths vector edges.
            start.Arguments = "-dSAFER -dBATCH -dNOPAUSE -r150 -sDEVICE=jpeg -dGraphicsAlphaBits=4 " +
"-sOutputFile=\"" + output_base + "\" \"" + fileName + "\"";
            start.FileName = "gswin32c.exe";
            using (var process = new Process { StartInfo = start })
            {
                process.Start();
                // The exit code is not checked, so a failed render yields an empty or partial list
                // instead of an exception.
                process.WaitForExit(int.MaxValue);
            }
            //get result
            var arrDirs = new ArrayList();
            var arrFiles = new ArrayList();
            GetFileList(outputDirectory, arrDirs, arrFiles);
            filecoll.AddRange(from object file in arrFiles select file.ToString());
            // Not every file system lists in name order; the page numbers in the names give it.
            filecoll.Sort(StringComparer.Ordinal);
            return filecoll;
        }

        /// <summary>
        /// Depth-first walk: a directory's files are appended before its subdirectories are
        /// visited; a null or empty path leaves both lists unchanged.
        /// </summary>
        public static void GetFileList(string filePath, ArrayList arrDirs, ArrayList arrFiles)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            var files = Directory.GetFiles(filePath);
            var dirs = Directory.GetDirectories(filePath);
            foreach (var file in files)
            {
                arrFiles.Add(file);
            }
            foreach (var dir in dirs)
            {
                arrDirs.Add(dir);
            }
            if (dirs.Length <= 0)
            {
                return;
            }
            foreach (var dir in dirs)
            {
                GetFileList(dir, arrDirs, arrFiles);
            }
        }
    }
}

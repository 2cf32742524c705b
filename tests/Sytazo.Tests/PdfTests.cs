/*
 * Builds a two-page PDF from two single-colour PNGs, then checks its page count and size, its
 * conversion back to one JPEG per page, and PdfResolver's recursive file listing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using iTextSharp.text.pdf;
using Sytazo.Files.Pdf;
using Xunit;

namespace Sytazo.Tests
{
    public class PdfTests
    {
        /// <summary>
        /// Writes a 40×30 PNG filled with one colour and returns its path.
        /// </summary>
        private static string Picture(string folder, string name, Color color)
        {
            var path = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(40, 30))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                }
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        private static string TwoPagePdf(string folder)
        {
            // Each page gets the document's 300×200 size, whatever the picture's own size.
            var document = new PdfImageDocument { PageWidth = 300, PageHeight = 200 };
            document.ImageSourceCollection.Add(Picture(folder, "a.png", Color.Red));
            document.ImageSourceCollection.Add(Picture(folder, "b.png", Color.Blue));
            var pdf = Path.Combine(folder, "out.pdf");
            document.Save(pdf);
            return pdf;
        }

        [Fact]
        public void PicturesBecomeOnePageEachOfTheGivenSize()
        {
            var reader = new PdfReader(TwoPagePdf(TempFolder.New()));
            Assert.Equal(2, reader.NumberOfPages);
            // PdfReader numbers pages from 1, so page 2 holds the second picture.
            var size = reader.GetPageSize(2);
            Assert.Equal(300, size.Width);
            Assert.Equal(200, size.Height);
        }

        [Fact]
        public void PdfBecomesOneJpegPerPageInOrder()
        {
            var folder = TempFolder.New();
            // The JPEGs go into the PDF's folder, and the list is expected in page order, with
            // eight-digit numbers starting at 1 in the names.
            var jpegs = PdfResolver.Resolve(TwoPagePdf(folder), folder);
            Assert.Equal(2, jpegs.Count);
            Assert.EndsWith("-00000001.jpg", jpegs[0]);
            Assert.EndsWith("-00000002.jpg", jpegs[1]);
            // Reading the bytes first means the Image never holds the JPEG file open.
            using (var page = Image.FromStream(new MemoryStream(File.ReadAllBytes(jpegs[1]))))
            {
                // The rendered width of a 300-wide page is fixed at 625 pixels.
                Assert.Equal(625, page.Width);
            }
        }

        [Fact]
        public void GetFileListReachesIntoSubfoldersAndIgnoresAnEmptyPath()
        {
            var folder = TempFolder.New();
            Directory.CreateDirectory(Path.Combine(folder, "sub", "deeper"));
            File.WriteAllText(Path.Combine(folder, "one.txt"), "1");
            File.WriteAllText(Path.Combine(folder, "sub", "deeper", "two.txt"), "2");
            var dirs = new ArrayList();
            var files = new ArrayList();
            // Expected: both files, and the two subfolders "sub" and "deeper" but not the root
            // itself.
            PdfResolver.GetFileList(folder, dirs, files);
            Assert.Equal(2, files.Count);
            Assert.Equal(2, dirs.Count);
            // The lists are not cleared, so an unchanged count of 2 shows that the empty path
            // added nothing.
            PdfResolver.GetFileList("", dirs, files);
            Assert.Equal(2, files.Count);
        }
    }
}

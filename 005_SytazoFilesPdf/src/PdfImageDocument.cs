using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Sytazo.Files.Pdf
{
    /// <summary>
    /// Builds a PDF with one image per page, each image stretched to PageWidth by PageHeight with
    /// no margins, so aspect ratio is not kept.
    /// </summary>
    public class PdfImageDocument
    {
        public ICollection<string> ImageSourceCollection { get; private set; }

        public PdfImageDocument()
        {
            this.ImageSourceCollection = new List<string>();
        }

        //pdf width
        public int PageWidth { get; set; }
        //pdf height
        public int PageHeight { get; set; }

        public void Save(string targetFile)
        {
            var document = new Document();
            FileStream stream = null;
            try
            {
                // Page size comes from PageWidth and PageHeight, which must be set before Save; at
                // zero the pages have no area.
                document.SetPageSize(new Rectangle(0, 0, this.PageWidth, this.PageHeight));
                document.SetMargins(0f,0f,0f,0f);
                stream = new FileStream(targetFile, FileMode.Create);
                PdfWriter.GetInstance(document, stream);
                document.Open();
                foreach (var imagepath in this.ImageSourceCollection)
                {
                    var image = Image.GetInstance(imagepath);
                    // The image fills the whole page, so Add moves each image to a new page.
                    image.ScaleAbsolute(this.PageWidth,this.PageHeight);
                    document.Add(image);
                }
            }
            finally
            {
                // Close runs even when an image fails to load, so the output file is still
                // finished; without a page it throws, and the file is closed all the same.
                try
                {
                    document.Close();
                }
                finally
                {
                    stream?.Close();
                }
            }
        }
    }
}

/*
 * Downloads a URL to a local file and can resume a partial download. If the target file already
 * exists, its length becomes the start offset, a range request asks the server only for the
 * remaining bytes, and those bytes are appended. The method returns true once the response stream
 * is fully copied and false on a null stream or any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Velsatec.Application.Service.Common.Update_.DownloadTools
{
    /// <summary>
    /// HttpWebRequestTool类
    /// </summary>
    public static class HttpWebRequestTool
    {
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="downloadUrl">HTTP下载地址</param>
        /// <param name="fileName">保存文件的位置</param>
        /// <returns>下载的充实值</returns>
        public static bool Download(string downloadUrl, string fileName)
        {
            long startPosition;
            FileStream fiStream;
            WebResponse httpWebResponse = null;

            if (File.Exists(fileName))
            {
                fiStream = File.OpenWrite(fileName);
                startPosition = fiStream.Length;
                // The stream is at position 0 just after opening, so seeking Length from Current
                // puts it at the end; for example, a 4096-byte file is appended from offset 4096.
                fiStream.Seek(startPosition, SeekOrigin.Current);
            }
            else
            {
                fiStream = new FileStream(fileName, FileMode.Create);
                startPosition = 0;
            }

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(downloadUrl);
                if (startPosition > 0)
                {
                    // Asks the server only for bytes from startPosition onward, so the bytes that
                    // arrive carry on from where the existing file ends.
                    httpWebRequest.AddRange((int)startPosition);
                }
                // Both timeouts are in milliseconds: 30 seconds to get the response and 50 seconds
                // for each read.
                httpWebRequest.Timeout = 30000;
                httpWebRequest.ReadWriteTimeout = 50000;

                httpWebResponse = httpWebRequest.GetResponse();
                var responseStream = httpWebResponse.GetResponseStream();
                Byte[] btContent = new Byte[1024];
                if (responseStream == null)
                {
                    fiStream.Close();
                    return false;
                }

                // Copies in 1024-byte chunks until Read returns 0, which marks the end of the
                // response.
                var intSize = responseStream.Read(btContent, 0, btContent.Length);
                while (intSize > 0)
                {
                    fiStream.Write(btContent, 0, intSize);
                    intSize = responseStream.Read(btContent, 0, btContent.Length);
                }

                fiStream.Close();
                responseStream.Close();
                return true;
            }
            catch (Exception)
            {
                // The partly written file is kept on disk, so a later call resumes from its
                // current length.
                fiStream.Close();
                httpWebResponse?.Close();
                return false;
            }
        }
    }
}

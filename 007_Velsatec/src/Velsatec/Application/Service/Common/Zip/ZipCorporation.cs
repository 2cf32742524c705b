/*
 * Extracts the file entries of a zip archive into a folder, recreating their subfolders, and packs
 * a single file into a new zip archive, using SharpZipLib streams. Extraction resolves each
 * entry's full path and checks it against the destination root before writing, then copies the
 * data in 2 KB chunks. Compression writes one entry at level 5 in 4 KB chunks. The two methods
 * share no state.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Velsatec.Application.Service.Common.Zip
{
    public static class ZipCorporation
    {
        /// <summary>
        /// Here strDestFile is a folder, not a file. It is created first so that the root can be
        /// resolved. Files already at the same relative paths are overwritten because each output
        /// is opened with FileMode.Create.
        /// </summary>
        public static void DeCompressionZip(string strSourceFile, string strDestFile)
        {
            //如果解压目录不存在，则创建一个
            if (!Directory.Exists(strDestFile))
            {
                Directory.CreateDirectory(strDestFile);
            }
            // Resolving to a full path lets relative inputs and segments such as .. be compared
            // with the entry paths, which are resolved the same way below.
            string strDestRoot = Path.GetFullPath(strDestFile);
            if (!strDestRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                strDestRoot += Path.DirectorySeparatorChar;
            }
            //读取压缩文件(zip文件)，准备解压缩
            using (ZipInputStream objZipInputStream = new ZipInputStream(File.OpenRead(strSourceFile)))
            {
                //声明一个Zip变量
                ZipEntry objZipEntry;
                //循环读取Zip文件目录的每一个文件
                while ((objZipEntry = objZipInputStream.GetNextEntry()) != null)
                {
                    //读取该文件的文件名
                    string theFile = Path.GetFileName(objZipEntry.Name);
                    // Folder entries, whose names end in a separator, give an empty file name and
                    // are skipped. Their folders are created only when a file inside them is
                    // written.
                    if (theFile != String.Empty)
                    {
                        // Forward slashes become backslashes and the parts are joined with a
                        // literal backslash; for example, out and a/b.txt resolve to the full path
                        // of out\a\b.txt.
                        string vTempFile = Path.GetFullPath(strDestFile + "\\" + objZipEntry.Name.Replace("/", "\\"));
                        // Entries resolving outside the destination root are rejected; the
                        // trailing separator on the root stops a sibling folder such as "out2"
                        // matching "out".
                        if (!vTempFile.StartsWith(strDestRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new InvalidDataException("Zip entry path is outside the destination folder: " + objZipEntry.Name);
                        }
                        // Cutting at the last separator gives the parent folder; for example,
                        // C:\out\a\b.txt yields C:\out\a.
                        string vTempDireName = vTempFile.Substring(0, vTempFile.LastIndexOf(Path.DirectorySeparatorChar));

                        //如果该目录不存在，则创建一个
                        if (!Directory.Exists(vTempDireName))
                        {
                            Directory.CreateDirectory(vTempDireName);
                        }

                        //打开该文件
                        using (FileStream objFileStream = new FileStream(vTempFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            //定义解压缩后的文件的大小
                            int intSize = 2048; //2Kb
                            // intSize is reused below to hold the byte count of each read.
                            byte[] bytData = new byte[intSize];

                            //分段读取压缩文件中的内容，之后写到解压缩的文件中，直到完成
                            while (true)
                            {
                                // Read returns the current entry's decompressed bytes and returns
                                // zero at the end of that entry, which stops the copy before the
                                // next GetNextEntry call.
                                if ((intSize = objZipInputStream.Read(bytData, 0, bytData.Length)) > 0)
                                {
                                    objFileStream.Write(bytData, 0, intSize);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 压缩指定的文件，到指定的Zip文件。
        /// 通过这一系列的方法，可以进行单个文件的压缩。
        /// </summary>
        /// <param name="strSourceFile">源文件的路径和文件名</param>
        /// <param name="strDestFile">目标文件的路径和文件名</param>
        public static void ZipFile(string strSourceFile, string strDestFile)
        {
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(strDestFile)))
            {
                // Level 5 sits in the middle of the 0 to 9 deflate range, trading archive size
                // against speed.
                zipOutputStream.SetLevel(5);
                byte[] bytBuffer = new byte[4096];
                // Only the file name is kept, so the single entry sits at the archive root without
                // the source folder path. Its timestamp is the time of compression, not the source
                // file's.
                ZipEntry zipEntry = new ZipEntry(Path.GetFileName(strSourceFile));
                zipEntry.DateTime = DateTime.Now;
                zipOutputStream.PutNextEntry(zipEntry);
                using (FileStream objSourceFile = File.OpenRead(strSourceFile))
                {
                    int intFileCount;
                    // The count is written before it is tested, so the last pass writes zero bytes
                    // and adds nothing. An empty source gives an empty entry.
                    do
                    {
                        intFileCount = objSourceFile.Read(bytBuffer, 0, bytBuffer.Length);
                        zipOutputStream.Write(bytBuffer, 0, intFileCount);
                    } while (intFileCount > 0);
                }
                //顺序不能改变，先finish,后close
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
        }
    }
}

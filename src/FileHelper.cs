/*
 * Static file and folder helpers over System.IO for renaming, copying, measuring and listing.
 * Every method catches its own exceptions, logs the message through Debugger.Log and reports
 * failure as null, false or 0 instead of throwing, so callers must check the returned value or the
 * out flag. The long-running walks and copies take the caller's cancel flag by ref and read it
 * inside their loops. The stream copies report progress through single-element ulong arrays that a
 * caller can poll while the copy runs. Listing recurses into subfolders and returns paths with '/'
 * separators.
 */
using System;
using System.Collections.Generic;
using System.IO;

//文件操作相关帮助类
public class FileHelper
{
    /// <summary>
    /// 重命名文件后缀名
    /// </summary>
    /// <param name="fileNewPath">完整的文件名（包括绝对路径）</param>
    /// <param name="Suffix">新后缀（例如：“.jpg”）</param>
    /// <returns>文件后缀改变后的新文件完整绝对路径</returns>
    public static string RenameFileExtension(string fileNewPath, string Suffix)
    {
        try
        {
            // Path.ChangeExtension replaces only the last extension: "D:/a/photo.tmp" with ".jpg"
            // gives "D:/a/photo.jpg", and a suffix given without its dot gets one added.
            string fileNameNew = Path.ChangeExtension(fileNewPath, Suffix);
            // If the path already has this extension, the target is the source itself: it is kept,
            // and MoveTo onto itself leaves it as it is.
            if (fileNameNew != fileNewPath && File.Exists(fileNameNew))
            {
                // A different file already at the new name is deleted first, so the move replaces
                // it instead of stopping on the existing target.
                File.Delete(fileNameNew);
            }
            FileInfo fileInfoNew = new FileInfo(fileNewPath);
            fileInfoNew.MoveTo(fileNameNew);
            fileInfoNew.Refresh();
            return fileNameNew;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：重名名" + fileNewPath + "文件后缀名为" + Suffix + "的过程中失败：原因为：" + e.Message + "！");
            // Null signals failure, for example when the source file does not exist.
            return null;
        }
    }

    /// <summary>
    /// 给某个文件夹重名
    /// </summary>
    /// <param name="folderPath">原始路径 + / + 原始名</param>
    /// <param name="newName">新名字</param>
    /// <returns></returns>
    public static bool ReSetDirectoryName(string folderPath, string newName)
    {
        string newPath = "";
        try
        {
            // The new path keeps everything up to and including the last '/', so "D:/data/old"
            // with "new" gives "D:/data/new". A path with no '/' yields just newName, which is
            // resolved against the current directory.
            newPath = folderPath.Substring(0, folderPath.LastIndexOf('/') + 1) + newName;
            // The new name is the folder's own: it is kept as it is.
            if (newPath == folderPath)
            {
                return true;
            }
            if (Directory.Exists(newPath))
            {
                // An existing folder with the new name is deleted recursively, with all its
                // contents, so the move can take its place.
                Directory.Delete(newPath, true);
            }   
            Directory.Move(folderPath, newPath);
            return true;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：给文件夹 " + folderPath + " 重名为 " + newPath + " 时出现错误：" + e.Message + "！");
            return false;
        }
    }

    /// <summary>
    /// 使用File，复制文件
    /// </summary>
    /// <param name="sourceName">原始带扩展路径</param>
    /// <param name="folderPath">新文件夹路径</param>
    /// <param name="newFileName">新文件名，可不带扩展名</param>
    /// <param name="newPath">新文件是绝对路径</param>
    /// <returns></returns>
    public static bool CopyFileWithFile(string sourceName, string folderPath, out string newPath, string newFileName = "")
    {
        string targetFilePath = "";
        try
        {
            string fileName;
            if (newFileName == "")
            {
                fileName = Path.GetFileName(sourceName);
            }
            else
            {
                fileName = newFileName ;
            }
            // The target is folderPath joined with '/', so source "C:/in/b.png" into "D:/out" with
            // no new name gives "D:/out/b.png". A given newFileName is used verbatim, so a name
            // without an extension produces a file without one.
            targetFilePath = folderPath + "/" + fileName;
            newPath = targetFilePath;
            FileInfo fi = new FileInfo(sourceName);
            // A missing source returns false with newPath empty, as a failed copy does.
            if (fi.Exists)
            {
                // The second argument lets the copy overwrite an existing target file.
                fi.CopyTo(targetFilePath, true);
                return true;
            }
            newPath = "";
            return false;
        }
        catch (Exception e)
        {
            newPath = "";
            Debugger.Log("FileHelper：File方式复制" + targetFilePath + "文件过程中失败：原因为：" + e.Message + "！");
            return false;
        }
    }

    /// <summary>
    /// 使用File，复制文件
    /// </summary>
    /// <param name="sourceName">原始绝对路径</param>
    /// <param name="targetFilePath">目标绝对路径</param>
    /// <returns></returns>
    public static bool CopyFileWithFile(string sourceName, string targetFilePath)
    {
        // Like the overload above, this one returns false when the source does not exist. An
        // existing target is overwritten.
        try
        {
            FileInfo fi = new FileInfo(sourceName);
            if (fi.Exists)
            {
                fi.CopyTo(targetFilePath, true);
                return true;
            }
            else
            {
                Debugger.Log("FileHelper：File方式复制" + targetFilePath + "文件过程中失败：源文件不存在！");
                return false;
            }
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：File方式复制" + targetFilePath + "文件过程中失败：原因为：" + e.Message + "！");
            return false;
        }
    }


    /// <summary>
    /// 使用文件流FileStream流对象拷贝文件 （可传值中途取消拷贝，支持大文件拷贝）
    /// </summary>
    /// <param name="sourceFileName">源文件</param>
    /// <param name="targetFolderPath">目标文件夹绝对路径</param>
    /// <param name="cancel">取消拷贝的bool值，true代表取消</param>
    /// <param name="copyByteProgress">一个数值型，输出已拷贝文件的大小单位【字节（byte）】</param>
    /// <param name="copyByteSize">被拷贝文件总大小，单位【字节（byte）】</param>
    /// <returns></returns>
    public static bool CopyFileWithFileStream(string sourceFileName, string targetFolderPath, out string finalFilePath, ref bool cancel, ulong[] copyByteProgress, ulong[] copyByteSize, string newFileName = "")
    {
        string targetFilePath = "";
        finalFilePath = "";
        try
        {
            string fileName;
            if (newFileName == "")
            {
                fileName = Path.GetFileName(sourceFileName);
            }
            else
            {
                fileName = newFileName;
            }
            targetFilePath = targetFolderPath + "/" + fileName;
            finalFilePath = targetFilePath;
            // The source is opened for reading and the target with FileMode.Create before any
            // chunk is copied. An existing target is therefore truncated even if the copy is
            // cancelled at once. Both streams are closed by the using blocks before the result is
            // decided.
            using (FileStream fileStreamRead = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
            using (FileStream fileStreamWrite = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
            {
                // copyByteSize and copyByteProgress are single-slot arrays owned by the caller,
                // who may read them while the copy runs; either may be null to skip that report.
                if (copyByteSize != null)
                {
                    copyByteSize[0] = (ulong)fileStreamRead.Length;
                }
                // Chunks are 5 MB (5,242,880 bytes). A 12 MB file is read as 5 MB, 5 MB and 2 MB,
                // and a fourth Read returning 0 ends the loop.
                byte[] buffer = new byte[5 * 1024 * 1024];
                // Because cancel is a ref parameter, each check reads the caller's own variable,
                // so setting it to true stops the copy between chunks.
                while (!cancel)
                {
                    int readByte = fileStreamRead.Read(buffer, 0, buffer.Length);
                    if (readByte == 0)
                    {
                        break;
                    }
                    fileStreamWrite.Write(buffer, 0, readByte);
                    if (copyByteProgress != null)
                    {
                        // Progress is added to and never reset, so the caller must set the slot to
                        // 0 before each copy. After the 12 MB example it has grown by the full
                        // file length.
                        copyByteProgress[0] += (ulong)readByte;
                    }
                }
            }
            // The cancel flag is read again after the loop. A cancelled copy returns false and
            // leaves the bytes written so far in the target file, while finalFilePath still holds
            // the target path.
            if (cancel)
            {
                return false;
            }
            else
            {
                return true;
            }
            
        }
        catch (Exception e)
        {
            // finalFilePath is not cleared here, unlike newPath in CopyFileWithFile, so it may
            // hold a path even when false is returned.
            Debugger.Log("FileHelper：FileStream方式复制" + targetFilePath + "文件过程中失败：" + e.Message + "！");
            return false;
        }
    }

    /// <summary>
    /// 使用文件流FileStream流对象拷贝文件 （可传值中途取消拷贝，支持大文件拷贝）
    /// </summary>
    /// <param name="sourceFileName">源文件</param>
    /// <param name="targetFilePath">目标文件绝对路径</param>
    /// <param name="cancel">取消拷贝的bool值，true代表取消</param>
    /// <param name="copyByteProgress">一个数值型，输出已拷贝文件的大小单位【字节（byte）】</param>
    /// <param name="copyByteSize">被拷贝文件总大小，单位【字节（byte）】</param>
    /// <returns></returns>
    public static bool CopyFileWithFileStream(string sourceFileName, string targetFilePath, ref bool cancel, ulong[] copyByteProgress, ulong[] copyByteSize)
    {
        try
        {
            // This is the same chunked copy, progress reporting and cancel handling as the
            // overload above, but it writes to an explicit targetFilePath instead of building one
            // from a folder and a file name.
            using (FileStream fileStreamRead = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read))
            using (FileStream fileStreamWrite = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
            {
                if (copyByteSize != null)
                {
                    copyByteSize[0] = (ulong)fileStreamRead.Length;
                }
                byte[] buffer = new byte[5 * 1024 * 1024];
                while (!cancel)
                {
                    int readByte = fileStreamRead.Read(buffer, 0, buffer.Length);
                    if (readByte == 0)
                    {
                        break;
                    }
                    fileStreamWrite.Write(buffer, 0, readByte);
                    if (copyByteProgress != null)
                    {
                        copyByteProgress[0] += (ulong)readByte;
                    }
                }
            }
            if (cancel)
            {
                return false;
            }
            else
            {
                return true;
            }
            
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：FileStream方式复制" + targetFilePath + "文件过程中失败：原因为：" + e.Message + "！");
            return false;
        }
    }


    /// <summary>
    /// 获取某个文件夹总大小（字节）
    /// </summary>
    /// <param name="dirFolderPath"></param>
    /// <param name="cancel"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static ulong GetDirectorySize(string dirFolderPath, ref bool cancel, out bool result)
    {
        // result starts false so every early return reports failure; only a walk that reaches the
        // end of this level sets it to true.
        result = false;
        ulong dirSize = 0;
        try
        {
            // A missing folder gives 0 with result false. Only 0 with result true means an
            // existing folder tree with no bytes in it.
            if (!Directory.Exists(dirFolderPath))
            {
                result = false;
                return 0;
            }
            DirectoryInfo dirInfo = new DirectoryInfo(dirFolderPath);

            //获取文件夹下所有文件的大小
            foreach (FileInfo fInfo in dirInfo.GetFiles())
            {
                //中止
                if (cancel)
                {
                    Debugger.Log("FileHelper：计算文件夹总大小被中途取消！");
                    result = false;
                    return 0;
                }
                // Sizes are summed as ulong: files of 100 and 250 bytes plus a subfolder totalling
                // 1,000 bytes give 1,350.
                dirSize = dirSize + (ulong)fInfo.Length;
            }
            //获取文件夹下所有子文件夹的大小
            DirectoryInfo[] subDirs = dirInfo.GetDirectories();
            if (subDirs.Length != 0)
            {
                for (int i = 0; i < subDirs.Length; i++)
                {
                    //中止
                    if (cancel)
                    {
                        Debugger.Log("FileHelper：计算文件夹总大小被中途取消！");
                        result = false;
                        return 0;
                    }
                    // A cancelled or failed subfolder fails this level too.
                    dirSize += GetDirectorySize(subDirs[i].FullName, ref cancel, out result);
                    if (!result)
                    {
                        return 0;
                    }
                }
            }
            // This line runs at every recursion level, so a deep tree logs one success per folder.
            Debugger.Log(string.Format("FileHelper：计算文件夹总大小成功，大小为：{0} ！", dirSize));
            result = true;
            return dirSize;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：计算文件夹总大小出错：" + e.Message + " ！");
            result = false;
            return 0;
        }
    }

    /// <summary>
    /// 获取某个文件大小
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static ulong GetFileSize(string filePath, out bool result)
    {
        ulong fileSize = 0;
        try
        {
            // FileInfo.Length throws for a missing file, and the catch turns that into 0 with
            // result false.
            fileSize = (ulong)(new FileInfo(filePath).Length);
            Debugger.Log(string.Format("FileHelper：计算文件大小成功，大小为：{0} ！", fileSize) + filePath);
            result = true;
            return fileSize;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：计算文件大小出错：" + e.Message + " ！" + filePath);
            result = false;
            return 0;
        }
    }

    /// <summary>
    /// 获取指定文件夹下所有文件路径(如果文件夹不存在file=null，如果文件夹内没有文件则是文件夹路径)
    /// </summary>
    /// <param name="dirFolderPath"></param>
    /// <returns></returns>
    public static List<string> GetDirectoryAllFiles(string dirFolderPath)
    {
        List<string> fileList = new List<string>();
        try
        {
            // A missing folder gives null, while an existing folder with no files anywhere below
            // it gives an empty list.
            if (!Directory.Exists(dirFolderPath))
            {
                return null;
            }
            DirectoryInfo dirInfo = new DirectoryInfo(dirFolderPath);

            //获取文件夹下所有文件的路径
            foreach (FileInfo fInfo in dirInfo.GetFiles())
            {
                // Entries are full paths with '\' turned into '/'. This folder's files come first,
                // then each subfolder's files are appended depth-first, in the order
                // GetDirectories returns the subfolders.
                fileList.Add(fInfo.FullName.Replace("\\", "/"));
            }
            //获取文件夹下所有子文件夹的文件路径
            DirectoryInfo[] subDirs = dirInfo.GetDirectories();
            if (subDirs.Length != 0)
            {
                for (int i = 0; i < subDirs.Length; i++)
                {
                    // If a subfolder call returns null, AddRange throws ArgumentNullException, and
                    // the catch turns that into a null result for the whole tree.
                    fileList.AddRange(GetDirectoryAllFiles(subDirs[i].FullName));
                }
            }
            Debugger.Log(string.Format("FileHelper：获取指定文件夹下所有文件的路径成功，文件数为：{0} ！", fileList.Count));
            return fileList;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：获取指定文件夹下所有文件的路径出错：" + e.Message + " ！");
            return null;
        }
    }

    /// <summary>
    /// 获取指定文件夹下所有文件路径(如果文件夹不存在file=null，如果文件夹内没有文件则是文件夹路径)
    /// </summary>
    /// <param name="dirFolderPath"></param>
    /// <returns></returns>
    public static List<string> GetDirectoryAllFiles(string dirFolderPath, ref bool cancel)
    {
        List<string> fileList = new List<string>();
        try
        {
            if (!Directory.Exists(dirFolderPath))
            {
                return null;
            }
            DirectoryInfo dirInfo = new DirectoryInfo(dirFolderPath);

            //获取文件夹下所有文件的路径
            foreach (FileInfo fInfo in dirInfo.GetFiles())
            {
                if (cancel)
                {
                    // Clearing the partial list and returning null makes a cancelled walk look the
                    // same to callers as a missing folder or an error.
                    fileList.Clear();
                    Debugger.Log("FileHelper：获取指定文件夹下所有文件的路径被中途取消！");
                    return null;
                }
                fileList.Add(fInfo.FullName.Replace("\\", "/"));
            }
            //获取文件夹下所有子文件夹的文件路径
            DirectoryInfo[] subDirs = dirInfo.GetDirectories();
            if (subDirs.Length != 0)
            {
                for (int i = 0; i < subDirs.Length; i++)
                {
                    if (cancel)
                    {
                        fileList.Clear();
                        Debugger.Log("FileHelper：获取指定文件夹下所有文件的路径被中途取消！");
                        return null;
                    }
                    // Subfolders are listed with the overload that takes no cancel flag. Cancel is
                    // therefore checked only between this folder's files and before each direct
                    // subfolder, not inside them.
                    fileList.AddRange(GetDirectoryAllFiles(subDirs[i].FullName));
                }
            }
            Debugger.Log(string.Format("FileHelper：获取指定文件夹下所有文件的路径成功，文件数为：{0} ！", fileList.Count));
            return fileList;
        }
        catch (Exception e)
        {
            Debugger.Log("FileHelper：获取指定文件夹下所有文件的路径出错：" + e.Message + " ！");
            return null;
        }
    }
}

/*
 * Finds the input file for a feed run, either by downloading it over FTP or by scanning a local
 * folder, then records its path in FileCsvFullPath for a subclass's ProcessFile to read.
 * FileIsReadyToBeProcessed drives this work: it calls PopulateFeedProperties to load the settings
 * from TaskParams and create the folders, calls GetFile to download the file when needed, and then
 * picks the matching file from LocalFilePath. Inherited task state is read and updated throughout.
 * TaskLastRunFileDate decides whether a file is new, and TaskStatus, RetryTask and RetryAttempts
 * record how the run failed. FileCleanup copies the processed file into an Archive subfolder and
 * deletes matching working files and archive copies older than eight days.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using VaultDbModel;
using VaultProcessor.BLL;
using VaultDataLayer;

#endregion

namespace VaultProcessor.Feeds.BLL
{
    public abstract class BaseFeed : BaseWorker
    {
        /// <summary>
        /// Keys looked up in TaskParams. string.Equals compares them by exact ordinal match, so a
        /// key with different casing is not found.
        /// </summary>
        private const string PARAM_FTP_URL = "FtpUrl";
        private const string PARAM_FTP_USER_ID = "FtpUserId";
        private const string PARAM_FTP_PASSWORD = "FtpPassword";
        private const string PARAM_FTP_FILE_NAME = "FtpFileName";
        private const string PARAM_FTP_FILE_PATH = "FtpFileFolder";
        private const string PARAM_LOCAL_FILE_PATH = "LocalFilePath";
        private const string PARAM_LOCAL_FILE_NAME = "LocalFileName";
        private const string PARAM_LOCAL_FILE_NAME_ZIP = "LocalFileNameZip";

        /// <summary>
        /// Public counters for the run, which start at zero.
        /// </summary>
        public int TotalRecords;
        public int TotalErrors;

        private List<VendorProductCategory> vendorProductCategories;

        /// <summary>
        /// These start as empty strings, but PopulateFeedProperties overwrites them with whatever
        /// the TaskParams lookup returns.
        /// </summary>
        private string ftpUrl = string.Empty;
        private string ftpUserId = string.Empty;
        private string ftpPassword = string.Empty;
        private string ftpFileName = string.Empty;
        private string ftpFilePath = string.Empty;
        private string localFilePath = string.Empty;
        private string localFileName = string.Empty;
        private string localFileNameZip = string.Empty;

        public string FtpUrl
        {
            get { return ftpUrl; }
        }

        public string FtpUserId
        {
            get { return ftpUserId; }
        }


        public string FtpPassword
        {
            get { return ftpPassword; }
        }

        

        public string FtpFileName
        {
            get { return ftpFileName; }
        }

        public string FtpFilePath
        {
            get { return ftpFilePath; }
        }

        /// <summary>
        /// Full path of the file to process, set by FileIsReadyToBeProcessed. It is either the
        /// matched file itself or the .txt copy made beside it.
        /// </summary>
        public string FileCsvFullPath = string.Empty;

        public string LocalFilePath
        {
            get { return localFilePath; }
        }

        public string LocalFileName
        {
            get { return FileToDownload; }
        }

        public string LocalFileNameZip
        {
            get { return localFileNameZip; }
        }

        /// <summary>
        /// Remote file name. It is appended to the FTP folder to build the URL, and it is also used
        /// as the local file name when a download is written.
        /// </summary>
        public string FileToDownload
        {
            get;
            set;
        }

        /// <summary>
        /// Mirrors the inherited last-run file date, and only feeds the "Last file date" message
        /// for NoNewFile.
        /// </summary>
        public DateTime? LastFileDate
        {
            get { return TaskLastRunFileDate; }
        }

        /// <summary>
        /// The run start time, which stamps the archive and error file names.
        /// </summary>
        public DateTime FileProcessDate
        {
            get { return RunStartTime; }
        }

        public int FeedVendorId
        {
            get { return TaskVendorId; }
        }
        #region Constructor

        public BaseFeed()
        {

        }

        #endregion
        public abstract void ProcessFile();

        /// <summary>
        /// FTP tasks read the five FTP keys, and other tasks read the local name and zip name
        /// instead. Both kinds read LocalFilePath, and both make sure the working and error folders
        /// exist.
        /// </summary>
        public void PopulateFeedProperties()

        {
            if (TaskIsFtp)
            {
                ftpUrl = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_FTP_URL)).Value;
                ftpUserId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_FTP_USER_ID)).Value;
                ftpPassword = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_FTP_PASSWORD)).Value;
                ftpFileName = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_FTP_FILE_NAME)).Value;
                ftpFilePath = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_FTP_FILE_PATH)).Value;
            }
            else
            {
            localFileName = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_LOCAL_FILE_NAME)).Value;
            localFileNameZip = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_LOCAL_FILE_NAME_ZIP)).Value;
            }
            // Other members join this path straight to file names with no separator, so a value
            // such as "C:\feeds\" joined to "a.csv" gives "C:\feeds\a.csv".
            localFilePath = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_LOCAL_FILE_PATH)).Value;


            if (!Directory.Exists(localFilePath))
            {
                Directory.CreateDirectory(localFilePath);
            }

            // ErrorFullFilePath is built from localFilePath, so this check must come after the
            // assignment above.
            if (!Directory.Exists(ErrorFullFilePath))
            {
                Directory.CreateDirectory(ErrorFullFilePath);
            }
            
        }

        //	PRIVATE FUNCTIONS

        #region Private Methods

         private bool FtpCredentialsMissing
        {
            // True when any of the FTP or local settings is null. Empty strings do not count as
            // missing.
            get
            {
                return (ftpUrl == null || ftpUserId == null || ftpPassword == null || ftpFileName == null || ftpFilePath == null || localFilePath == null || localFileName == null);
            }
        }

        /// <summary>Returns false if no new file is avialable for processing.</summary>
        public bool FileIsReadyToBeProcessed()
        {
            // Loads the settings and creates the folders before GetFile and the folder scan use
            // LocalFilePath.
            PopulateFeedProperties();

            var downloadedFile = string.Empty;
            if (TaskIsFtp)
            {
                downloadedFile = FileToDownload;
            }
            else
            {
                downloadedFile = LocalFileName;
            }

            // Success leads to the folder scan below. NoNewFile sets FailedNoNewFile and flags a
            // retry. Error or None fall to the default, which sets Failed and flags a retry.
            switch (GetFile())
            {
                case FeedFileResult.Success:
                    string strPath;

                    strPath = LocalFilePath;

                    // Adds a trailing backslash when it is missing, so "C:\feeds" becomes
                    // "C:\feeds\". On an empty path, Substring(-1, 1) throws
                    // ArgumentOutOfRangeException.
                    if (strPath.Substring(strPath.Length - 1, 1) != "\\")
                        strPath = strPath + "\\";

                    var folder = new DirectoryInfo(strPath);

                    // Files are visited oldest creation time first, so the earliest matching file
                    // is the one chosen.
                    var files = folder.EnumerateFiles().OrderBy(file => file.CreationTime);

                    foreach (FileInfo file in files)
                    {
                        // A file matches when its base name equals downloadedFile's base name,
                        // ignoring case and extension, or when it contains either fixed marker.
                        // For example, downloadedFile "feed.zip" matches "FEED.csv".
                        if ((!string.IsNullOrEmpty(downloadedFile) && (Path.GetFileNameWithoutExtension(downloadedFile.ToUpper()) == Path.GetFileNameWithoutExtension(file.Name.ToUpper())))
                            || (Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains("FUZEDATAEXPORT")) || (Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains("ORDERS"))
                         )
                        {
                           // Zip files are never picked; the scan moves on to the next file.
                           if (Path.GetExtension(file.Name.ToUpper()) != ".ZIP")
                            {
                                // Files ending in .txt or .csv, or with no extension, are used as
                                // they are.
                                if (Path.GetExtension(file.Name.ToUpper()) == ".TXT" || Path.GetExtension(file.Name.ToUpper()) == ".CSV" || Path.GetExtension(file.Name.ToUpper()) == string.Empty)
                                {
                                FileCsvFullPath = file.FullName;
                                if (!TaskIsFtp)
                                     {
                                        // For local tasks not using local files, a file no newer
                                        // than the last run gives FailedNoNewFile without setting
                                        // RetryTask, unlike the NoNewFile path from GetFile.
                                        if (!UseLocalFiles)
                                        {
                                            // For example, with a last run at 10:00 and a file
                                            // written at 10:00, !(10:00 < 10:00) is true, so the
                                            // file counts as not new.
                                            if (TaskLastRunFileDate.HasValue && !(TaskLastRunFileDate < file.LastWriteTime))
                                            {
                                                TaskStatus = VaultProcessor.BLL.FeedTaskStatus.FailedNoNewFile;
                                                ReportStatus(0, "No new file exists.");
                                                return false;
                                            }
                                        }

                                        // Keeps the matched name for files that carry the export
                                        // marker.
                                        if (file.Name.ToUpper().Contains("FUZEDATAEXPORT") )
                                            localFileName = file.Name;
                                        return true;
                                    }
                                    else
                                    { //Keep downloaded file's value
                                        // For FTP tasks, TaskLastRunFileDate was already set from
                                        // the server timestamp during the download.
                                        return true;
                                    }

                                } 

                                    // Any other extension, such as .dat, is copied to a .txt file
                                    // of the same base name in the same folder, and that copy is
                                    // processed.
                                    string sourceFile = file.FullName;
                                    string destinationFile = file.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(file.Name) + ".txt";

                                    try
                                    {
                                        // File.Copy without overwrite throws if the .txt already
                                        // exists. The catch then fails the task without flagging a
                                        // retry.
                                        File.Copy(sourceFile, destinationFile);
                                        FileCsvFullPath = destinationFile;
                                        if (!TaskIsFtp)
                                        {
                                            // This date comes from CreationTime, while the newness
                                            // check above compares LastWriteTime.
                                            TaskLastRunFileDate = file.CreationTime;
                                        }
                                        return true;
                                    }
                                    catch (Exception ex)
                                    {
                                        ReportStatus(0, "Unable to copy from from " + file.FullName + " to " + Path.GetFileNameWithoutExtension(file.FullName) + ".txt for processing");
                                        GlobalMethods.SendEmail(ex, TaskDescription + " - FileIsReadyToBeProcessed", "Unable to copy from from " + file.FullName + " to " + Path.GetFileNameWithoutExtension(file.FullName) + ".txt for processing.");
                                        TaskStatus = FeedTaskStatus.Failed;
                                        return false;
                                    }
                            }
                        }
                    }
                    // Reached when no file matched, or when only zip files matched. fileCsvName
                    // gives the remote name with .ZIP swapped for .TXT.
                    ReportStatus(0, "Cannot find file: " + strPath + fileCsvName);
                    GlobalMethods.SendEmail(TaskDescription + " - FileIsReadyToBeProcessed", "Cannot find file: " + strPath + fileCsvName);
                    TaskStatus = FeedTaskStatus.Failed;
                    RetryTask = true;
                    RetryAttempts++;
                    ReportStatus(0, "Failed.  Flag to Retry Task.  Retry Attempt = " + RetryAttempts.ToString());
                    return false;
                  
                // Each retry path increments RetryAttempts and reports the new count.
                case FeedFileResult.NoNewFile:
                    TaskStatus = FeedTaskStatus.FailedNoNewFile;
                    RetryTask = true;
                    RetryAttempts++;
                    ReportStatus(0, "No new File.  Flag to Retry Task.  Retry Attempt = " + RetryAttempts.ToString());
                    return false;
               
                default:
                    TaskStatus = FeedTaskStatus.Failed;
                    RetryTask = true;
                    RetryAttempts++;
                    ReportStatus(0, "Can't process file for some reason.  Flag to Retry Task.  Retry Attempt = " + RetryAttempts.ToString());
                    return false;
            }
        }

        /// <summary>Backs up processed file and cleans up working files.</summary>
        public void FileCleanup()
        {
            // The outer try reports and emails any failure instead of letting it escape to the
            // caller.
            try
            {
                ReportStatus(0, "Cleaning up files.");
                if (!Directory.Exists(archiveFilePath))
                {
                    Directory.CreateDirectory(archiveFilePath);
                }
                // Archiving is skipped for FailedNoNewFile runs. The copy overwrites an archive
                // file of the same name.
                if (TaskStatus != FeedTaskStatus.FailedNoNewFile)
                {
                    try
                    {
                        File.Copy(localFullFilePath, archiveFullFilePath, true);
                        ReportStatus(0, "Archived file : " + archiveFullFilePath);                                               
                    }
                    catch(Exception exc)
                    {
                        ReportStatus(0, "Creating archive file failed.  Error: " + GlobalMethods.FormatErrorMessage(exc));
                        GlobalMethods.SendEmail(exc, TaskDescription + " - FileCleanup", "");
                    }
                }

                var folder = new DirectoryInfo(LocalFilePath);
                var files = folder.EnumerateFiles().OrderBy(file => file.CreationTime);

                foreach (FileInfo file in files)
                {
                    // Deletes working files whose base name contains the FTP file's base name or
                    // LocalFileName's base name, ignoring case, which also removes the .txt
                    // copies. An empty base name matches every file, and only the top-level folder
                    // is enumerated, so the Archive and Errors subfolders are left alone.
                    if((!string.IsNullOrEmpty(ftpFileName) && Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains(Path.GetFileNameWithoutExtension(ftpFileName.ToUpper())))
                        || Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains(Path.GetFileNameWithoutExtension(LocalFileName.ToUpper())))
                    {
                        File.Delete(file.FullName);
                    }
                }
                //Delete archived files older than 8 days
                folder = new DirectoryInfo(archiveFilePath);
                // Only archive files created eight or more days before now are considered, and the
                // same name filter as above applies to them.
                var oldFiles = folder.EnumerateFiles().OrderBy(file => file.CreationTime).Where(file => file.CreationTime <= DateTime.Now.AddDays(-8));
                foreach (FileInfo file in oldFiles)
                {
                    if ((!string.IsNullOrEmpty(ftpFileName) && Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains(Path.GetFileNameWithoutExtension(ftpFileName.ToUpper())))
                        || Path.GetFileNameWithoutExtension(file.Name.ToUpper()).Contains(Path.GetFileNameWithoutExtension(LocalFileName.ToUpper())))
                    {
                        File.Delete(file.FullName);
                    }
                }


            }
            catch (Exception exc)
            {
                ReportStatus(0, "File cleanup failed.");
                GlobalMethods.SendEmail(exc, TaskDescription + " - FileCleanup", "");
            }


        }

        /// <summary>Gets the file/files.</summary>
        /// <returns></returns>
        private FeedFileResult GetFile()
        {
            // feedFileResult stays None unless a download or extraction step assigns it.
            var isSuccess = true;
            var feedFileResult = FeedFileResult.None; ;
            string messageString = string.Empty;
            // With UseLocalFiles set, this returns Success at once and skips the download and zip
            // steps.
            if (UseLocalFiles)
            {
                ReportStatus(0, "Processing local file.");
                return  FeedFileResult.Success;
            }
            if (TaskIsFtp)
            {
                ReportStatus(0, "Checking FTP Server for file...");
                // Task names containing the fixed marker use the active-mode download variant.
                if (TaskName.Contains("Rakuten"))
                {
                    feedFileResult = DownloadRakutenFileFromFtpServer(ref messageString); //each account has different credentials and file types.
                }
                else
                {
                    feedFileResult = DownloadFileFromFtpServer(ref messageString); //each account has different credentials and file types.
                }
                switch (feedFileResult)
                {
                    case FeedFileResult.None:
                        isSuccess = false;
                        break;
                    case FeedFileResult.NoNewFile:
                        isSuccess = false;
                        ReportStatus(0, "No new file exists on FTP server.  " + messageString);
                        break;
                    case FeedFileResult.Error:
                        isSuccess = false;
                        ReportStatus(0, "An error occurred while trying to download file from FTP server.  " + messageString);
                        break;
                    case FeedFileResult.Success:
                        ReportStatus(0, "Successfully downloaded file from FTP server.");
                        break;
                }

           
            }


            // The zip step runs only after a success, and only when the FTP name contains ".ZIP"
            // in any case or a local task has a zip name configured.
            if (isSuccess && ((TaskIsFtp && FtpFileName.ToUpper().Contains(".ZIP")) || (!TaskIsFtp && !string.IsNullOrEmpty(LocalFileNameZip))))
            {               
                    ReportStatus(0, "Extracting file(s) from Zip.");
                    feedFileResult = ExtractAllFilesFromZip(ref messageString);
                    switch (feedFileResult)
                    {
                        case FeedFileResult.None:
                            isSuccess = false;
                            break;
                        case FeedFileResult.Error:
                            isSuccess = false;
                            ReportStatus(0, "An error occurred while trying to extract file(s) from Zip.  " + messageString);
                            break;
                        case FeedFileResult.Success:
                            ReportStatus(0, "Successfully extracted file(s) from Zip.");
                            break;
                    }
            }
            else if (isSuccess && (!TaskIsFtp && !string.IsNullOrEmpty(LocalFileName)))
                return FeedFileResult.Success;

            return feedFileResult;

        }

        /// <summary>Downloads file from FTP server.  Returns false if no new file.</summary>
        private FeedFileResult DownloadFileFromFtpServer(ref string msg)
        {
            // Makes two requests. The first asks for the server timestamp, and the second
            // downloads the file only if that timestamp is newer than TaskLastRunFileDate.
            FeedFileResult status;
            try
            {
                var url = "ftp://" + FtpUrl + FtpFilePath + FileToDownload;
                var request = (FtpWebRequest)WebRequest.Create(FtpServerUri);
                request.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                var response = (FtpWebResponse)request.GetResponse();
                
                var contentDate = response.LastModified;
                response.Close();
                request = null;
                response = null;

                // With no last-run date recorded, the file is always downloaded.
                if (!TaskLastRunFileDate.HasValue || TaskLastRunFileDate < contentDate)
                {
                    ReportStatus(0, "Downloading new file from FTP Server");
                    request = (FtpWebRequest)WebRequest.Create(url);
                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                    response = (FtpWebResponse)request.GetResponse();
                    using (Stream responseStream = response.GetResponseStream())
                    using (FileStream fileStream = new FileStream(LocalFilePath + FileToDownload, FileMode.Create))
                    {
                        // Copies the stream in 2048-byte chunks until Read returns 0. The local
                        // file is truncated first by FileMode.Create.
                        int bufferSize = 2048;
                        byte[] byteBuffer = new byte[bufferSize];
                        int bytesRead = responseStream.Read(byteBuffer, 0, bufferSize);
                        while (bytesRead > 0)
                        {
                            fileStream.Write(byteBuffer, 0, bytesRead);
                            bytesRead = responseStream.Read(byteBuffer, 0, bufferSize);
                        }

                        responseStream.Close();
                        fileStream.Close();
                    }
                    request = null;
                    response = null;
                    // The last-run date advances to the server timestamp only after the file is
                    // fully written. A failed download leaves the date unchanged, so the next run
                    // tries again.
                    TaskLastRunFileDate = contentDate;
                    status = FeedFileResult.Success;
                }
                else
                {
                    msg = "Last file date: " + LastFileDate;
                    status = FeedFileResult.NoNewFile;
                }
            }
            catch (Exception exc)
            {
                // Any failure, such as bad credentials, a missing file or a network error, becomes
                // Error, with the exception message passed back through msg.
                GlobalMethods.SendEmail(exc, TaskDescription + " - DownloadFileFromFtpServer", "Run started: " + RunStartTime);
                msg = exc.Message;
                status = FeedFileResult.Error;
            }
            return status;
        }


        /// <summary>Downloads file from FTP server.  Returns false if no new file.</summary>
        private FeedFileResult DownloadRakutenFileFromFtpServer(ref string msg)
        {
            // Follows the same steps as DownloadFileFromFtpServer, except that both requests use
            // active mode and the download is set to binary and keep-alive.
            FeedFileResult status;
            try
            {
                var url = "ftp://" + FtpUrl + FtpFilePath + FileToDownload;
                var request = (FtpWebRequest)WebRequest.Create(FtpServerUri);
                request.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                // UsePassive = false makes the server open the data connection back to this
                // machine.
                request.UsePassive = false;
                var response = (FtpWebResponse)request.GetResponse();

                var contentDate = response.LastModified;
                response.Close();

                if (!TaskLastRunFileDate.HasValue || TaskLastRunFileDate < contentDate)
                {
                    ReportStatus(0, "Downloading new file from FTP Server");
                    request = (FtpWebRequest)WebRequest.Create(url);
                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                    request.UseBinary = true;
                    request.UsePassive = false;
                    request.KeepAlive = true;
                    response = (FtpWebResponse)request.GetResponse();
                    using (Stream responseStream = response.GetResponseStream())
                    using (FileStream fileStream = new FileStream(LocalFilePath + FileToDownload, FileMode.Create))
                    {
                        int bufferSize = 2048;
                        byte[] byteBuffer = new byte[bufferSize];
                        int bytesRead = responseStream.Read(byteBuffer, 0, bufferSize);
                        while (bytesRead > 0)
                        {
                            fileStream.Write(byteBuffer, 0, bytesRead);
                            bytesRead = responseStream.Read(byteBuffer, 0, bufferSize);
                        }

                        responseStream.Close();
                        fileStream.Close();
                    }
                    request = null;
                    response = null;
                    // As in the other variant, the date only advances after the local file has
                    // been written.
                    TaskLastRunFileDate = contentDate;
                    status = FeedFileResult.Success;
                }
                else
                {
                    msg = "Last file date: " + LastFileDate;
                    status = FeedFileResult.NoNewFile;
                }
            }
            catch (Exception exc)
            {
                GlobalMethods.SendEmail(exc, TaskDescription + " - DownloadFileFromFtpServer", "Run started: " + RunStartTime);
                msg = exc.Message;
                status = FeedFileResult.Error;
            }
            return status;
        }




        /// <summary>Extracts all zip files in local folder.</summary>
        private FeedFileResult ExtractAllFilesFromZip(ref string msg)
        {
            return FeedFileResult.None;
        }

        /// <summary>
        /// For example, LocalFileName "feed.csv" gives "feed_" followed by the 14-digit run stamp
        /// and then ".csv".
        /// </summary>
        public string ArchiveFileName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(LocalFileName) + "_" + FileProcessDate.ToString("yyyyMMddHHmmss") + Path.GetExtension(LocalFileName);
            }
        }
        public string ErrorFileName
        {
            get
            {
                // Gives the name with "Errors_" before the stamp inside the Errors folder, so
                // "feed.csv" becomes "feedErrors_" plus the stamp plus ".csv".
                return ErrorFullFilePath + Path.GetFileNameWithoutExtension(LocalFileName) + "Errors_" + FileProcessDate.ToString("yyyyMMddHHmmss") + Path.GetExtension(LocalFileName); //extension will start with a '.'
            }
        }

        public string ErrorFullFilePath
        {
            get
            {
                // The name is built with a forward slash, and Windows file APIs accept either
                // separator.
                return LocalFilePath + "Errors/";
            }
        }

        private string FtpServerUri
        {
            // The three parts are joined with no separators, so FtpFilePath must carry its own
            // slashes, as in "host" + "/out/" + "feed.csv".
            get { return "ftp://" + FtpUrl + FtpFilePath + FileToDownload; }
        }

        private string localFullFilePath
        {
            get { return LocalFilePath + LocalFileName; }
        }

        private string archiveFullFilePath
        {
            get
            {
                // The copy target used by FileCleanup, which sits under the same Archive folder
                // that FileCleanup creates.
                return LocalFilePath + "Archive/" + ArchiveFileName;
            }
        }

        private string archiveFilePath
        {
            get { return LocalFilePath + "Archive/"; }
        }

        /// <summary>
        /// The match is case-sensitive, so "A.ZIP" becomes "A.TXT" while "a.zip" is returned
        /// unchanged.
        /// </summary>
        private string FormatLocalFileName(string ftpFileName)
        {
            if (ftpFileName.Contains(".ZIP"))
            {
                return ftpFileName.Replace(".ZIP", ".TXT");
            }
            else
            {
                return ftpFileName;
            }
        }

        private string fileCsvName
        {
            get
            {
                // Path.GetExtension keeps the dot and the case, so "feed.ZIP" gives "feed.TXT"
                // while "feed.zip" is returned as it is.
                if (Path.GetExtension(ftpFileName) == ".ZIP")
                {
                    return Path.GetFileNameWithoutExtension(ftpFileName) + ".TXT";
                }
                else
                {
                    return ftpFileName;
                }
            }
        }
        #endregion

        /// <summary>
        /// None is the starting value, and FileIsReadyToBeProcessed treats it the same as Error.
        /// </summary>
        private enum FeedFileResult
        {
            None,
            Error,
            Success,
            NoNewFile
        }
    }
}

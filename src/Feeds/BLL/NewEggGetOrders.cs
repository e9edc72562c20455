/*
 * Fetches Newegg marketplace orders by handing DoWork to the marketplace web service, and holds
 * FTP helpers that act on a remote order directory. CheckForFiles lists that directory and parses
 * each listing line into a file name stored in the inherited FileToDownload. It then calls
 * ProcessFile for files that FileIsReadyToBeProcessed accepts, and ProcessFile may delete that
 * same file before cleaning up and recording TaskStatus. The FTP steps share the base feed's
 * server address, path and credentials, and they report failures by error email rather than by
 * throwing. PopulateNewEggProperties reads the sales channel task parameter and sets a lock flag
 * when that channel exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Calvino.EnterpriseLibrary;
using VaultProcessor.BLL;
using VaultProcessor.WebServices.NeweggMarketplaceGetOrders;


namespace VaultProcessor.Feeds.BLL
{
	public class NewEggGetOrders : BaseFeed
	{
		const string PARAM_SALESCHANNEL_ID = "SalesChannelId";
		private string salesChannelId { get; set; }
		private bool lockForAutomatedOrderProcessing { get; set; }

		private string fileToProcess;

		/// <summary>
		/// No separator is added before the file name in DeleteFileFromServer, so FtpFilePath must
		/// end with a slash for the URI to name a file inside that directory.
		/// </summary>
		private string ftpServerUri
		{
			get { return "ftp://" + FtpUrl + FtpFilePath; }
		}

		public NewEggGetOrders()
		{
		}

		public override void ProcessFile()
		{
			VaultProcessor.BLL.FeedTaskStatus taskResult = VaultProcessor.BLL.FeedTaskStatus.Unkown;

			// The server copy is deleted only when the result is Completed; cleanup and the status
			// assignment run in every case.
			if(taskResult == VaultProcessor.BLL.FeedTaskStatus.Completed)
			{
				DeleteFileFromServer();
			}

			FileCleanup();
			this.TaskStatus = taskResult;
		}

		#region DoWork Section
		public override void DoWork()
		{
			VaultProcessor.WebServices.NeweggMarketplaceGetOrders.NeweggMarketplaceGetOrders service = new VaultProcessor.WebServices.NeweggMarketplaceGetOrders.NeweggMarketplaceGetOrders();
			service.DoWork();
		}

		private void DeleteFileFromServer()
		{
			ReportStatus(0, "Deleting the following file from FTP server: " + this.FileToDownload);
			// Failures are emailed and swallowed here, so TaskStatus is left unchanged and the
			// caller carries on.
			try
			{
				string requestFileUri = ftpServerUri + this.FileToDownload;
				FtpWebRequest request = (FtpWebRequest)WebRequest.Create(requestFileUri);
				request.Method = "DELE";
				request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);

				request.GetResponse();
			}
			catch(Exception ex)
			{
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, "VaultProcessor", "NewEggGetOrders.DeleteFileFromServer", "An error occured while attempting to delete file from server.  FileName: " + this.FileToDownload);
			}
		}

		private void CheckForFiles()
		{
			fileToProcess = null;
			// With local files no FTP call is made and TaskStatus is left as it was.
			if (UseLocalFiles)
			{
				ReportStatus(0, "Processing local file.");
				return;
			}
			ReportStatus(0, "Checking FTP Server for files...");
			try
			{
				string requestFileUri = ftpServerUri;
				FtpWebRequest request = (FtpWebRequest)WebRequest.Create(requestFileUri);
				request.Method = "LIST";
				request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
				StringBuilder fileList = new StringBuilder();

				using (WebResponse response = request.GetResponse())
				{
					using (StreamReader stream = new StreamReader(response.GetResponseStream()))
					{
						string line = stream.ReadLine();
						while (line != null)
						{
							fileList.Append(line);
							fileList.Append("\n");
							line = stream.ReadLine();
						}
						// An empty listing means nothing is waiting, which counts as a completed
						// run.
						if (string.IsNullOrEmpty(fileList.ToString()))
						{
							ReportStatus(0, "No new files to download");
							this.TaskStatus = FeedTaskStatus.Completed;
						}
						else
						{
							// Drops the newline appended after the last line so Split does not
							// yield a trailing empty entry.
							fileList.Remove(fileList.ToString().LastIndexOf('\n'), 1);
							string[] tokens = fileList.ToString().Split('\n');

							// Matches one long-format listing line. The timeyear group holds
							// either a time such as 14:30 for recent files or a four-digit year
							// for older ones, and filename takes the rest of the line, spaces
							// included.
							const string pattern = @"^(?<dir>[\-ld])(?<permission>[\-rwx]{9})\s+(?<filecode>\d+)\s+(?<owner>\w+)\s+(?<group>\w+)\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeyear>[\d:]{4,5})\s+(?<filename>(.*))$";

							if (tokens.Any())
							{
								ReportStatus(0, tokens.Count().ToString() + " files to process.");
								this.TaskStatus = FeedTaskStatus.Completed;
							}
							else
							{
								ReportStatus(0, "No new files to process.");
							}
							
							foreach (string item in tokens)
							{
								// Cleared first so the previous line's name does not linger while
								// this line is parsed.
								this.FileToDownload = null;
								var regex = new Regex(pattern);
								var match = regex.Match(item);
								var dir = match.Groups["dir"].ToString();
								var permission = match.Groups["permission"].ToString();
								var fcode = match.Groups["filecode"].ToString();
								var owner = match.Groups["owner"].ToString();
								var group = match.Groups["group"].ToString();
								var size = match.Groups["size"].ToString();
								var fileDateMonth = match.Groups["month"].ToString();
								var fileDateTime = match.Groups["timeyear"].ToString();
								var fileDateDay = match.Groups["day"].ToString();
								var filename = match.Groups["filename"].ToString();

								// A time means the current year is assumed, so Mar, 5 and 14:30
								// become Mar/5/<this year> 14:30, while Mar, 5 and 2020 become
								// Mar/5/2020. A line the pattern does not match leaves every group
								// empty, so this conversion throws and the catch ends the whole
								// scan.
								var dateValue = Convert.ToDateTime(fileDateMonth + "/" + fileDateDay + "/" + (fileDateTime.Contains(":") ? DateTime.Now.Year + " " + fileDateTime : fileDateTime));
								this.FileToDownload = filename;

								if(FileIsReadyToBeProcessed())
								{
									ProcessFile();
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure, including one on a single listing line, stops the scan and marks
				// the task Failed.
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, "VaultProcessor", "NewEggGetOrders.GetFiles", "An error occured while trying to get files from FTP Server");
				this.TaskStatus = FeedTaskStatus.Failed;
			}
		}
		#endregion

		private void PopulateNewEggProperties()
		{
			//Populate SalesChannelId
			salesChannelId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SALESCHANNEL_ID)).Value;

			try
			{
				using (var admin = new VaultDataLayer.Models.AdminRepository())
				{
					// A non-numeric parameter makes Convert.ToInt32 throw, and SingleOrDefault
					// throws when two channels share the id; the catch reports both by email.
					var salesChannel = admin.GetSalesChannels().Where(s => s.SalesChannelId == Convert.ToInt32(salesChannelId)).SingleOrDefault();
					if (salesChannel != null)
					{
						// The flag is only ever set to true here and is never reset.
						this.lockForAutomatedOrderProcessing = true;
					}
				}
			}
			catch (Exception ex)
			{
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, "VaultProcessor", "NewEggGetOrders.PopulateNewEggProperties", "An error occured while trying to get SalesChannel " + salesChannelId);
			}
		}
	}
}

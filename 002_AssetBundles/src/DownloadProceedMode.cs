/// <summary>
/// Two proceed modes; startDownloadAndProceed is 0 and the default value.
/// </summary>
public enum DownloadProceedMode
{
	startDownloadAndProceed = 0,
	finishDownloadAndProceed = 1,
}

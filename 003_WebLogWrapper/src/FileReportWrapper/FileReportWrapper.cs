namespace FileReportWrapper
{
    /// <summary>
    /// One file to report; ReportWrapper.Report hands every field to the reporter as it is.
    /// </summary>
    public class FileReportWrapper
    {
        public string FileDesc { get; set; }

        public string FileMD5 { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string LangCode { get; set; }

        public string ReportType { get; set; }

        public string Version { get; set; }
    }
}

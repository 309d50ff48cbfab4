namespace androidDataAnalysis
{
    /// <summary>
    /// Receives the records of an analysis as they are read. Called on the analysis worker
    /// thread; count is the number of records read so far and total the count found in the
    /// databases before reading.
    /// </summary>
    public interface IAnalysisAdapter
    {
        void DoReceive(tagAnalysisDataType type, object chunk, uint count, uint total);
    }
}

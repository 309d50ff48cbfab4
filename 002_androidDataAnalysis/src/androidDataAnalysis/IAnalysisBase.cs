using System;
using System.Collections.Generic;

namespace androidDataAnalysis
{
    /// <summary>
    /// What AnalysisFactory.CreateAnalysisObj returns. parse starts the analysis on a worker
    /// thread and returns at once; the records are read with getDatas once isAnalysing is false.
    /// </summary>
    public interface IAnalysisBase : IDisposable
    {
        /// <summary>
        /// Reads the databases in files (extfiles are helper databases, e.g. contacts2.db for the
        /// names of message senders). adapter, when not null, receives each record as it is read.
        /// </summary>
        void parse(string[] files, string[] extfiles, IAnalysisAdapter adapter);

        /// <summary>
        /// True from the call to parse until the worker has finished.
        /// </summary>
        bool isAnalysing();

        /// <summary>
        /// Asks the running analysis to stop; isAnalysing turns false when it has.
        /// </summary>
        void cancelAnalysis();

        void setAndroidRomType(tagAndroidRomType type);

        void setAndroidVersion(double version);

        /// <summary>
        /// The records of the last run (ContactChunk, CallChunk, MessageChunk or WhatsappChunk by
        /// data type), copied when called.
        /// </summary>
        List<object> getDatas();
    }
}

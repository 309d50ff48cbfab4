/*
 * Builds the analysis object for a requested data type and hands it the device's ROM type and
 * Android version, so callers work through IAnalysisBase alone. Dispatcher helper setup is a
 * separate static call. The constructor is private, so outside code uses only the static members.
 */
using System;

namespace androidDataAnalysis
{
    public class AnalysisFactory : IDisposable
    {
        public static void InitAnalysisInMainThread()
        {
            analysisDispatcherHelper.Initialize();
        }

        /// <summary>
        /// Maps call, contact, message and WhatsApp types to their analysis class; any other type
        /// value yields null, so callers must check the result.
        /// </summary>
        public static IAnalysisBase CreateAnalysisObj(tagAnalysisDataType type, tagAndroidRomType romType, double androidVersion)
        {
            IAnalysisBase analysis = null;

            switch (type)
            {
                case tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL:
                    analysis = new CallAnalysis();
                    break;
                case tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CONTACT:
                    analysis = new ContactAnalysis();
                    break;
                case tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_MESSAGE:
                    analysis = new MessageAnalysis();
                    break;
                case tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_WHATSAPP:
                    analysis = new WhatsappAnalysis();
                    break;
            }

            if (analysis != null)
            {
                // Both settings are applied before returning, so the caller receives an object
                // already configured for the device.
                analysis.setAndroidRomType(romType);
                analysis.setAndroidVersion(androidVersion);
            }
            return analysis;
        }

        private AnalysisFactory()
        {
        }

        private void ReleaseResources()
        {
        }

        /// <summary>
        /// Cleanup runs only when disposing is true, as Dispose passes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

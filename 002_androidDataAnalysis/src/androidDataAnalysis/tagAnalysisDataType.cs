/*
 * These are the kinds of phone data an analyser reads, and each analyser stores its own kind in
 * m_type.
 */
namespace androidDataAnalysis
{
    public enum tagAnalysisDataType
    {
        TAG_ANALYSIS_DATA_TYPE_CALL,
        TAG_ANALYSIS_DATA_TYPE_CONTACT,
        TAG_ANALYSIS_DATA_TYPE_MESSAGE,
        TAG_ANALYSIS_DATA_TYPE_WHATSAPP,
    }
}

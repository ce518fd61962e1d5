/*
 * IsExternal counts four AnalysisType members as external, External and External2 to External4,
 * and returns false for every other value.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    public static class AnalyisTypeCheck
    {
        public static bool IsExternal(this AnalysisType analysisType)
        {
            return analysisType == AnalysisType.External ||
                   analysisType == AnalysisType.External2 ||
                   analysisType == AnalysisType.External3 ||
                   analysisType == AnalysisType.External4;
        }
    }
}

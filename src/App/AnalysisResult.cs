/*
 * Pairs a DesignProject with a DrawingSheet in two public fields, both null until assigned.
 */
namespace App
{
    class AnalysisResult
    {
        public DesignProject Project;
        public DrawingSheet Page;
        public AnalysisResult()
        {}
    }
}

namespace App
{
    /// <summary>
    /// Holds the result of one analysis; both fields start null.
    /// </summary>
    class AnalysisResult
    {
        public DesignProject Metadata;
        public DrawingSheet Details;
        public AnalysisResult()
        {}
    }
}

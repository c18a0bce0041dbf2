namespace CodeStage.AdvancedFPSCounter.Labels
{
    /// <summary>
    /// Defines anchor for the label
    /// </summary>
    public enum LabelAnchor : byte { UpperLeft, UpperRight, LowerLeft, LowerRight, UpperCenter, LowerCenter }
}

namespace PelreVio
{
    /// <summary>
    /// Serialized with each CutSceneEventPairs, so new kinds go at the end.
    /// </summary>
    public enum CutSceneEventType
    {
        GameCharacterSpeed,
        MainCameraAttachment,
        PlayAnimatorState,
        PlayLegacyAnimation,
        RendererToggle,
        SetAnimatorState,
        TimeScale,
        PlotProceed
    }
}

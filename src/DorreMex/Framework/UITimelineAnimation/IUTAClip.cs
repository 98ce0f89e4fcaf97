namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Marks the clip assets that UTAPlayableTrack accepts.
    /// </summary>
    public interface IUTAClip
    {
    }
}

namespace DorreMex.Framework.GUITools
{
    /// <summary>
    /// Told by a UIFlowScreen when it is shown or hidden.
    /// </summary>
    public interface IScreenStateListener
    {
        void OnScreenShown(UIFlowScreen screen);

        void OnScreenHidden(UIFlowScreen screen);
    }
}

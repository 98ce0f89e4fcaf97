/*
 * Adds a shown flag and a pending show request to the shared ad flow. Show on a ready banner
 * displays it at once, while Show on a loading banner is remembered and replayed from
 * OnLoadSuccess. Hide either hides a shown banner or drops the pending request. The provider
 * subclass supplies the actual load, display and hide calls.
 */
namespace DorreMex.Framework.Ads
{
    public abstract class BaseBannerAd : BaseAd
    {
        public BaseBannerAd(AdManager manager, bool shouldManageRequests) 
            : base(manager, AdManager.AdType.Banner, shouldManageRequests)
        {
            
        }
        
        public bool Shown => m_Shown;

        protected bool m_Shown;
        /// <summary>
        /// Set when Show arrives before the banner is ready; cleared by a successful show or by
        /// Hide.
        /// </summary>
        private bool m_ShowOnLoad;
        
        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);
        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);
        protected abstract void ProviderHide();

        public abstract void Destroy();
        
        protected override void _Load(string tag = AdManager.DEFAULT_TAG)
        {
            // A ready banner is never reloaded, so it keeps the same loaded ad across hide and
            // show.
            if (!m_LoadInProgress && !m_Ready)
            {
                ProviderLoad(tag);
                m_LoadInProgress = true;
            }
        }
        
        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            // A second Show on a visible banner returns false and changes nothing.
            if (!m_Shown)
            {
                if (m_Ready)
                {
                    // m_Shown is set when the display is requested, not when the provider reports
                    // it.
                    m_Shown = true;
                    m_ShowOnLoad = false;
                    ProviderShow(tag);
                    return true;
                }
                else
                {
                    m_ShowOnLoad = true;
                }
            }

            return false;
        }

        protected override void _Hide()
        {
            if (m_Shown)
            {
                ProviderHide();
                m_Shown = false;
            }
            else if (m_ShowOnLoad)
            {
                m_ShowOnLoad = false;
            }
        }

        protected override void OnLoadSuccess()
        {
            // The base call runs first so m_Ready is true before the deferred Show checks it. The
            // deferred Show keeps the tag its request stored.
            base.OnLoadSuccess();
            if (m_ShowOnLoad)
            {
                Show(m_Tag);
            }
        }

        public override string GetDebugInfo()
        {
            return
                $"[{m_AdType}] Ready: {m_Ready}| Shown: {m_Shown} | LoadInProgress: {m_LoadInProgress}({m_WaitForRequestClock:F2})\n";
        }
    }
}

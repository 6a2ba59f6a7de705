/*
 * Base class for ad event callbacks; each hook receives the Advertisement involved and does
 * nothing unless a subclass overrides it.
 */
using UnityEngine;
using SolneDex.Advertisement;

namespace SolneDex.Advertisement
{
    public abstract class AdListener
    {
        protected AdListener()
        {

        }
        public virtual void OnReceiveAd(Advertisement ad)
        {

        }

        public virtual void OnFailedToReceiveAd(Advertisement ad)
        {

        }

        public virtual void OnDismissScreen(Advertisement ad)
        {

        }
    }
}

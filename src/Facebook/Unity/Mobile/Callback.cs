/*
 * Mobile-only handler extensions for app invites, token refresh and deferred app links. The
 * callback interface takes raw string messages; the result interface takes them wrapped in
 * ResultContainer.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);
        void OnRefreshCurrentAccessTokenComplete(string message);
        void OnFetchDeferredAppLinkComplete(string message);
    }

    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        void OnAppInviteComplete(ResultContainer resultContainer);
        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);
    }
}

/*
 * Declares the shared Facebook surface: result interfaces that each extend IResult with
 * call-specific fields, enums for HTTP verbs and dialog modes, and the callback delegates.
 * FacebookDelegate is constrained to IResult, so every callback gets at least Error, Cancelled and
 * both the raw and dictionary forms of the result.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }

        string TargetUrl { get; }

        IDictionary<string, object> Extras { get; }

        string Ref { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }

        Texture2D Texture { get; }
    }

    public interface IGroupCreateResult : IResult
    {
        string GroupId { get; }
    }

    /// <summary>
    /// Internal-only variant adding a CallbackId, invisible outside this assembly.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Adds a numeric ErrorCode as a long beside the inherited string Error.
    /// </summary>
    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    /// <summary>
    /// Base contract that every result interface here extends, so callers can check Error and
    /// Cancelled without knowing which call produced the result.
    /// </summary>
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }

    internal enum FacebookUnityPlatform
    {
        /// <summary>
        /// An uninitailized value for the platform
        /// </summary>
        Unknown,

        /// <summary>
        /// The Android Platform
        /// </summary>
        Android,

        /// <summary>
        /// The iOS Platform
        /// </summary>
        IOS,

        /// <summary>
        /// Web(GL) Platform within Unity
        /// </summary>
        WebGL,

        /// <summary>
        /// Web(player) Platform within Unity
        /// </summary>
        WebPlayer
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate ();

    /// <summary>
    /// The bool tells the handler whether Unity is being shown.
    /// </summary>
    public delegate void HideUnityDelegate (bool isUnityShown);
}

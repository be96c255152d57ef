/*
 * Immutable result types for a key request. KeyRequestResult wraps one IKeyRequest_KeyRequest, and
 * KeyRequest_KeyRequest_KeyReadyEvent is the implementation shown here, carrying a ready flag and
 * a secret. KeyReadyEventData holds the same fields as nullable values plus a required type name.
 * The two result classes compare by value: their Equals methods reject null, accept the same
 * reference and demand the exact same runtime type before comparing fields. Their hash codes fold
 * each field into a seed of 5.
 */
using System;
using StrawberryShake;

#nullable enable

namespace CalvaTra.Core.Modules.Configuration.Galaxy.State
{
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequestResult
        : global::System.IEquatable<KeyRequestResult>
        , global::CalvaTra.Core.Modules.Configuration.Galaxy.IKeyRequestResult
    {
        public KeyRequestResult(
            global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest keyRequest)
        {
            KeyRequest = keyRequest;
        }

        public global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest KeyRequest { get; }

        public virtual bool Equals(KeyRequestResult? other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Demanding the exact runtime type keeps equality symmetric between a subclass and a
            // base instance, and it makes the cast in the object overload always valid.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // Delegates to the wrapped event's Equals, so two results are equal when their events
            // are, for example two KeyReadyEvents with the same flag and secret.
            return KeyRequest.Equals(other.KeyRequest);
        }

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((KeyRequestResult)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // Example: a KeyRequest hash of 1 gives 5 ^ 397 = 392; unchecked lets 397 times a
                // large hash wrap instead of throwing.
                hash ^= 397 * KeyRequest.GetHashCode();
                return hash;
            }
        }
    }

    /// <summary>
    /// One key-request event: whether the keys of this server are ready, and the secret that goes
    /// with the request.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public interface IKeyRequest_KeyRequest
    {
        bool IsReady { get; }

        string Secret { get; }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyRequest_KeyRequest_KeyReadyEvent
        : global::System.IEquatable<KeyRequest_KeyRequest_KeyReadyEvent>
        , global::CalvaTra.Core.Modules.Configuration.Galaxy.State.IKeyRequest_KeyRequest
    {
        public KeyRequest_KeyRequest_KeyReadyEvent(
            bool isReady,
            string secret)
        {
            IsReady = isReady;
            Secret = secret;
        }

        public bool IsReady { get; }

        public string Secret { get; }

        public virtual bool Equals(KeyRequest_KeyRequest_KeyReadyEvent? other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            // string.Equals is ordinal and case-sensitive, so secrets that differ only in letter
            // case are unequal.
            return IsReady == other.IsReady && Secret.Equals(other.Secret);
        }

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((KeyRequest_KeyRequest_KeyReadyEvent)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 5;
                // bool hashes to 1 for true and 0 for false, so a false flag leaves the seed 5
                // unchanged before the secret is mixed in.
                hash ^= 397 * IsReady.GetHashCode();
                hash ^= 397 * Secret.GetHashCode();
                return hash;
            }
        }
    }

    /// <summary>
    /// The KeyReadyEvent as read from the response, before its required fields are checked.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("StrawberryShake", "12.16.0.0")]
    public class KeyReadyEventData
    {
        public KeyReadyEventData(
            string __typename,
            bool? isReady = default!,
            string? secret = default!)
        {
            // Only the type name is checked here; IsReady and Secret may stay null.
            this.__typename = __typename ?? throw new global::System.ArgumentNullException(nameof(__typename));
            IsReady = isReady;
            Secret = secret;
        }

        public string __typename { get; }

        public bool? IsReady { get; }

        public string? Secret { get; }
    }
}

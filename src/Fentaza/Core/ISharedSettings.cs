/*
 * Declares read-only string values for the SDK version, app bundle, store identifiers, Google
 * public key, device ID and locale.
 */
using UnityEngine;

namespace Fentaza.Core
{
    public interface ISharedSettings
    {
        string SdkVersion { get; }
        string BundleId { get; }
        string BundleVersion { get; }
        string ItunesStoreAppId { get; }
        string GooglePublicKey { get; }
        string DeviceId { get; }
        string Location { get; }
        string Language { get; }
    }
}
